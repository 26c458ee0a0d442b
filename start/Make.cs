using UnityEngine;

using MB_Menu_Texture = MB_Menu.MB_Menu_Texture;
using MB_Menu_Text = MB_Menu.MB_Menu_Text;

/// <summary>
/// What the Unity editor held for the scenes: game objects, blank placeholder art and the inspector
/// values of the screens' buttons, pictures and texts, all laid out in the 640x960 layout.
/// </summary>
public static class Make
{
	public static GameObject Object(string name, Transform parent = null, float x = 0.0f, float y = 0.0f)
	{
		GameObject o = new GameObject(name);
		if (parent != null)
			o.transform.parent = parent;
		o.transform.localPosition = new Vector3(x, y, 0.0f);
		return o;
	}

	// A blank placeholder picture, named like the Resources placeholder where the code reloads it.
	public static Texture2D Texture(string name, int width = 64, int height = 64)
	{
		Texture2D t = new Texture2D(width, height);
		t.name = name;
		return t;
	}

	public static Texture2D[] Textures(string name, int count)
	{
		Texture2D[] t = new Texture2D[count];
		for (int i = 0; i < count; i++)
			t[i] = Texture(name + "_" + (i + 1).ToString("d2"));
		return t;
	}

	public static Font Font(string name)
	{
		Font f = new Font();
		f.name = name;
		return f;
	}

	public static GUIStyle Style(string font, string texture = null)
	{
		GUIStyle s = new GUIStyle();
		s.font = Font(font);
		s.normal.textColor = s.active.textColor = Color.white;
		if (texture != null)
		{
			s.normal.background = Texture(texture);
			s.active.background = Texture(texture + "_Active");
		}
		return s;
	}

	public static MB_Menu_Button Button(string texture, float x, float y, float width, float height)
	{
		MB_Menu_Button b = new MB_Menu_Button();
		b.m_style = Style("Font01", texture);
		b.m_position = new Rect(x, y, width, height);
		b.m_type = MB_Menu_Button.MB_Button_Type.MB_Behaviour_None;
		b.m_typeClick = MB_Menu_Button.MB_Button_TypeClick.MB_Behaviour_StretchXY;
		b.m_timerMax = 1.0f;
		b.m_timerClickedMax = 0.2f;
		b.m_factor = 0.0f;
		b.m_factorClicked = 10.0f;
		return b;
	}

	public static MB_Menu_Texture Picture(string texture, float x, float y, float width, float height)
	{
		MB_Menu_Texture t = new MB_Menu_Texture();
		t.m_texture = texture != null ? Texture(texture) : null;
		t.m_position = new Rect(x, y, width, height);
		return t;
	}

	public static MB_Menu_Text Text(string text, float x, float y, float width, float height)
	{
		MB_Menu_Text t = new MB_Menu_Text();
		t.m_text = text;
		t.m_position = new Rect(x, y, width, height);
		return t;
	}
}
