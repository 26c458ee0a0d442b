using UnityEngine;

using MB_Point = MB_FirstTime.MB_Point;

/// <summary>
/// The FirstTime scene: the world's intro picture (640x1920, Bitmaps/Countries/FirstTime_WW) panned
/// from its bottom to its top, then the fade to the level. A tap pauses the pan and shows Start.
/// </summary>
public static class FirstTimeScene
{
	public static void Build()
	{
		GameObject o = Make.Object("FirstTime");
		MB_FirstTime f = o.AddComponent<MB_FirstTime>();
		f.m_depth = -1;
		f.m_style01 = Make.Style("Font01");
		f.m_fonts01_Small = f.m_fonts01_Medium = f.m_style01.font;
		f.m_fadeBackground = Make.Texture("FirstTime_Fade");
		// Its texture is loaded by the world's number.
		f.m_background = Make.Picture(null, 0, 0, 640, 1920);
		f.m_start = Make.Button("FirstTime_Start", 170, 800, 300, 100);
		f.m_fadeSpeed = 2.0f;
		f.m_points = new MB_Point[] { Point(0, -960, 1.0f, 1.5f, 3.0f), Point(-64, -480, 1.2f, 1.0f, 3.0f), Point(0, 0, 1.0f, 2.0f, 1.0f) };

		Make.Object("Camera").AddComponent<Camera>();
	}

	static MB_Point Point(float x, float y, float zoom, float wait, float go)
	{
		MB_Point p = new MB_Point();
		p.m_position = new Vector2(x, y);
		p.m_zoom = zoom;
		p.m_timeWait = wait;
		p.m_timeGo = go;
		return p;
	}
}
