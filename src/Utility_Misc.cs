using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;

/// <summary>
/// Helpers shared by the game: layout to screen conversion, text and texture drawing, child
/// lookup, materials, hashing and formatting.
/// </summary>
public static class Utility_Misc
{
	public enum MB_ScreenSize
	{
		MB_Small,
		MB_Medium,
		MB_Large
	};

	// ------------------------------------------------------------------ //
	// VARIABLES
	// ------------------------------------------------------------------ //

	// Every Rect of the game is given in this 640x960 layout and mapped to the screen on drawing.
	public static Rect					m_screenRect							= new Rect(0.0f, 0.0f, 640.0f, 960.0f);

	// ------------------------------------------------------------------ //
	// DIMENSIONS
	// ------------------------------------------------------------------ //

	/// <summary>
	/// Layout to screen.
	/// </summary>
	public static Rect					UpdateDimension							(Rect rect)
	{
		float sx = Screen.width / m_screenRect.width;
		float sy = Screen.height / m_screenRect.height;

		return new Rect(rect.x * sx, rect.y * sy, rect.width * sx, rect.height * sy);
	}

	/// <summary>
	/// Layout to screen, moved first by the offset's x and y (the callers' offsets have no size).
	/// </summary>
	public static Rect					UpdateDimension							(Rect rect, Rect offset)
	{
		return UpdateDimension(new Rect(rect.x + offset.x, rect.y + offset.y, rect.width, rect.height));
	}

	/// <summary>
	/// Screen to layout.
	/// </summary>
	public static Rect					GetDimensionInv							(Rect rect)
	{
		float sx = m_screenRect.width / Screen.width;
		float sy = m_screenRect.height / Screen.height;

		return new Rect(rect.x * sx, rect.y * sy, rect.width * sx, rect.height * sy);
	}

	/// <summary>
	/// Screen size band by width: under 480 small, under 640 medium, else large (the inspector
	/// fonts are kept).
	/// </summary>
	public static MB_ScreenSize			SmallScreen								()
	{
		if(Screen.width < 480)
			return MB_ScreenSize.MB_Small;

		if(Screen.width < 640)
			return MB_ScreenSize.MB_Medium;

		return MB_ScreenSize.MB_Large;
	}

	// ------------------------------------------------------------------ //
	// DRAWING
	// ------------------------------------------------------------------ //

	public static void					DrawText								(Rect rect, string text, GUIStyle style, bool shadow, float shadowX, float shadowY, Color color, Color shadowColor, TextAnchor anchor)
	{
		DrawText(rect, text, style, shadow, shadowX, shadowY, color, shadowColor, anchor, Vector3.one);
	}

	/// <summary>
	/// Draws the text in a screen rect: first, when shadow is set, in shadowColor moved by
	/// (shadowX, shadowY) pixels, then in color. The style's alignment and colour are restored.
	/// scale enlarges the text around the anchor's point of the rect.
	/// </summary>
	public static void					DrawText								(Rect rect, string text, GUIStyle style, bool shadow, float shadowX, float shadowY, Color color, Color shadowColor, TextAnchor anchor, Vector3 scale)
	{
		TextAnchor alignment = style.alignment;
		Color textColor = style.normal.textColor;
		Matrix4x4 matrix = GUI.matrix;

		style.alignment = anchor;

		if(scale.x != 1.0f || scale.y != 1.0f)
		{
			// TextAnchor runs Upper/Middle/Lower by Left/Center/Right.
			int column = (int)anchor % 3;
			int row = (int)anchor / 3;

			GUIUtility.ScaleAroundPivot(new Vector2(scale.x, scale.y), new Vector2(rect.x + rect.width * column / 2.0f, rect.y + rect.height * row / 2.0f));
		}

		if(shadow == true)
		{
			style.normal.textColor = shadowColor;
			GUI.Label(new Rect(rect.x + shadowX, rect.y + shadowY, rect.width, rect.height), text, style);
		}

		style.normal.textColor = color;
		GUI.Label(rect, text, style);

		GUI.matrix = matrix;
		style.normal.textColor = textColor;
		style.alignment = alignment;
	}

	/// <summary>
	/// Draws the text in a layout rect, turned by angle degrees around the rect's centre.
	/// </summary>
	public static void					DrawTextRotation						(Rect rect, Rect offset, float angle, string text, GUIStyle style)
	{
		Rect position = UpdateDimension(rect, offset);
		Matrix4x4 matrix = GUI.matrix;

		GUIUtility.RotateAroundPivot(angle, new Vector2(position.x + position.width / 2.0f, position.y + position.height / 2.0f));
		GUI.Label(position, text, style);

		GUI.matrix = matrix;
	}

	/// <summary>
	/// Draws the texture in a layout rect, turned by angle degrees around the rect's centre.
	/// </summary>
	public static void					DrawTextureRotation						(Rect rect, Rect offset, float angle, Texture2D texture)
	{
		Rect position = UpdateDimension(rect, offset);
		Matrix4x4 matrix = GUI.matrix;

		GUIUtility.RotateAroundPivot(angle, new Vector2(position.x + position.width / 2.0f, position.y + position.height / 2.0f));
		GUI.DrawTexture(position, texture);

		GUI.matrix = matrix;
	}

	// ------------------------------------------------------------------ //
	// OBJECTS
	// ------------------------------------------------------------------ //

	/// <summary>
	/// The object of that name under the transform, at any depth; null when there is none.
	/// </summary>
	public static GameObject			FindChildByName							(Transform parent, string name)
	{
		foreach(Transform child in parent)
		{
			if(child.name == name)
				return child.gameObject;

			GameObject found = FindChildByName(child, name);

			if(found != null)
				return found;
		}

		return null;
	}

	/// <summary>
	/// All objects under the transform, at any depth, whose name begins with the prefix.
	/// </summary>
	public static List<GameObject>		FindChildrenByName						(Transform parent, string prefix)
	{
		List<GameObject> list = new List<GameObject>();

		foreach(Transform child in parent)
		{
			if(child.name.StartsWith(prefix, StringComparison.Ordinal))
				list.Add(child.gameObject);

			list.AddRange(FindChildrenByName(child, prefix));
		}

		return list;
	}

	public static T						FindObjectOfType<T>						() where T : Component
	{
		return UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
	}

	/// <summary>
	/// Gives the object a material of its own, a copy of the given one, with the texture
	/// folder + name + "_" + world as two digits (as MB_Wheel names its textures). The copy keeps
	/// the source's shader, so forceSetShader needs nothing more.
	/// </summary>
	public static void					InstantiateMaterial						(GameObject obj, Material material, string folder, string name, int world, bool forceSetShader)
	{
		Material copy = new Material(material);

		copy.SetTexture("_MainTex", Resources.Load(folder + name + "_" + world.ToString("d2")) as Texture2D);
		obj.renderer.material = copy;
	}

	// ------------------------------------------------------------------ //
	// STRINGS
	// ------------------------------------------------------------------ //

	/// <summary>
	/// Lowercase hex MD5 of the UTF-8 bytes.
	/// </summary>
	public static string				Md5Sum									(string str)
	{
		byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(str));
		StringBuilder sb = new StringBuilder(hash.Length * 2);

		for(int i = 0; i < hash.Length; i++)
			sb.Append(hash[i].ToString("x2"));

		return sb.ToString();
	}

	/// <summary>
	/// Keeps only the letters A-Z, a-z and the digits (the name is sent as is in a url).
	/// </summary>
	public static string				SetValidAlphaNumeric					(string str)
	{
		StringBuilder sb = new StringBuilder(str.Length);

		foreach(char c in str)
		{
			if((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9'))
				sb.Append(c);
		}

		return sb.ToString();
	}

	/// <summary>
	/// Seconds to "mm:ss:fff" ("mm:ss" without milliseconds), as the level screen writes times.
	/// </summary>
	public static string				ConvertTimeString						(float seconds, bool milliseconds)
	{
		// Rounded to the millisecond, so 3.1f reads 00:03:100 and not 00:03:099.
		TimeSpan span = TimeSpan.FromMilliseconds(Math.Round(seconds * 1000.0));
		string str = span.Minutes.ToString("d2") + ":" + span.Seconds.ToString("d2");

		if(milliseconds == true)
			str += ":" + span.Milliseconds.ToString("d3");

		return str;
	}

	public static string				GetStreamingAssetPath					()
	{
		return Application.streamingAssetsPath + "/";
	}
}
