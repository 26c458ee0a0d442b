// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI and touch input. Controls answer the
// input that the player gives by hit-testing their rect (under GUI.enabled, the group offsets and
// GUI.matrix); every control a frame draws is recorded so that the player can print the screen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public Font font;
		public bool wordWrap;
		public TextAnchor alignment;
		public string name = string.Empty;

		public GUIStyle() { }

		// Unity finds a style of the skin by its name; an empty name is the plain style.
		public static implicit operator GUIStyle(string str) { return new GUIStyle { name = str }; }
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		// This frame's touch, in screen pixels with the origin at the bottom left as Unity gives it.
		internal static Touch? m_touch;
		internal static string m_typed;
		static bool m_reset;

		/// <summary>
		/// At most one touch exists here; Unity reports every finger on the screen.
		/// </summary>
		public static int touchCount { get { return m_touch.HasValue && !m_reset ? 1 : 0; } }
		public static Touch[] touches { get { return touchCount > 0 ? new[] { m_touch.Value } : new Touch[0]; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		/// <summary>
		/// Only button 0 answers, and only from this frame's touch in phase Began; Unity also
		/// answers the other buttons and a real mouse.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && touchCount > 0 && m_touch.Value.phase == TouchPhase.Began; }

		// Drops this frame's input for all that follows in the frame.
		public static void ResetInputAxes() { m_reset = true; }

		internal static bool Reset { get { return m_reset; } }

		internal static void EndFrame()
		{
			m_touch = null;
			m_typed = null;
			m_reset = false;
		}
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			float r = angle * Mathf.Deg2Rad, c = Mathf.Cos(r), s = Mathf.Sin(r);
			Matrix4x4 rot = Matrix4x4.Affine(c, -s, s, c, pivotPoint.x - c * pivotPoint.x + s * pivotPoint.y, pivotPoint.y - s * pivotPoint.x - c * pivotPoint.y);
			GUI.matrix = rot * GUI.matrix;
		}

		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
			GUI.matrix = Matrix4x4.Affine(scale.x, 0, 0, scale.y, pivotPoint.x * (1 - scale.x), pivotPoint.y * (1 - scale.y)) * GUI.matrix;
		}
	}

	public class GuiControl
	{
		public string Kind;
		public string Text;
		public Rect Rect;
		public int Depth;
		public bool Enabled;

		public override string ToString() { return Kind + " \"" + Text + "\" " + Rect + (Enabled ? string.Empty : " disabled"); }
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static bool enabled = true;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		static int m_depth;
		static readonly Stack<Vector2> m_groups = new Stack<Vector2>();
		static readonly Stack<Rect> m_clips = new Stack<Rect>();
		static readonly Dictionary<MonoBehaviour, int> m_depths = new Dictionary<MonoBehaviour, int>();
		static bool m_used;
		internal static List<GuiControl> m_drawn = new List<GuiControl>();
		static List<GuiControl> m_drawing = new List<GuiControl>();

		public static int depth { get { return m_depth; } set { m_depth = value; } }

		// The front-most behaviours (lowest depth of the last frame) get the input first.
		internal static void Frame(List<MonoBehaviour> behaviours)
		{
			m_drawing = new List<GuiControl>();
			m_used = false;
			foreach (MonoBehaviour b in behaviours.OrderBy(x => m_depths.TryGetValue(x, out int d) ? d : 0).ThenBy(x => x.m_order))
			{
				m_depth = 0;
				color = Color.white;
				enabled = true;
				matrix = Matrix4x4.identity;
				m_groups.Clear();
				m_clips.Clear();
				Engine.CallOnGUI(b);
				m_depths[b] = m_depth;
			}
			foreach (MonoBehaviour b in m_depths.Keys.Where(k => k == null).ToList()) m_depths.Remove(b);
			m_drawn = m_drawing.OrderByDescending(c => c.Depth).ToList();
		}

		// A group's rect on the screen: its controls are placed from its corner and clipped to it.
		static Vector2 Offset { get { return m_groups.Count > 0 ? m_groups.Peek() : Vector2.zero; } }

		static bool Clipped(Rect r)
		{
			if (m_clips.Count == 0) return false;
			Rect g = m_clips.Peek();
			Vector2 o = Offset;
			return r.x + o.x >= g.xMax || r.xMax + o.x <= g.x || r.y + o.y >= g.yMax || r.yMax + o.y <= g.y;
		}

		static Rect Placed(Rect r)
		{
			Vector2 o = Offset;
			Vector3 p = matrix.MultiplyPoint3x4(new Vector3(r.x + o.x + r.width / 2, r.y + o.y + r.height / 2, 0));
			return new Rect(p.x - r.width / 2, p.y - r.height / 2, r.width, r.height);
		}

		static void Record(string kind, string text, Rect r)
		{
			if (Clipped(r)) return;
			Rect s = Placed(r);
			// Nothing is drawn outside the screen.
			if (s.x >= Screen.width || s.xMax <= 0 || s.y >= Screen.height || s.yMax <= 0) return;
			float kx = 640.0f / Screen.width, ky = 960.0f / Screen.height;
			m_drawing.Add(new GuiControl { Kind = kind, Text = text ?? string.Empty, Rect = new Rect(s.x * kx, s.y * ky, s.width * kx, s.height * ky), Depth = m_depth, Enabled = enabled });
		}

		// The point of this frame's input, in this control's coordinates.
		static bool Hit(Rect r, TouchPhase phase)
		{
			if (m_used || !enabled || Input.Reset || !Input.m_touch.HasValue || Input.m_touch.Value.phase != phase) return false;
			Vector2 t = Input.m_touch.Value.position;
			Vector3 p = matrix.inverse.MultiplyPoint3x4(new Vector3(t.x, Screen.height - t.y, 0));
			Vector2 o = Offset;
			if (m_clips.Count > 0 && !m_clips.Peek().Contains(new Vector2(p.x, p.y))) return false;
			return r.Contains(new Vector2(p.x - o.x, p.y - o.y));
		}

		static string Name(Texture t) { return t == null ? "(none)" : t.name; }

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Record("Button", text + (style.normal.background != null ? " [" + Name(style.normal.background) + "]" : string.Empty), position);
			if (!Hit(position, TouchPhase.Ended)) return false;
			m_used = true;
			return true;
		}

		public static bool Button(Rect position, string text) { return Button(position, text, new GUIStyle()); }

		public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
		{
			Record(value ? "Toggle on" : "Toggle", text, position);
			if (!Hit(position, TouchPhase.Ended)) return value;
			m_used = true;
			return !value;
		}

		public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
		{
			Record("TextField", text, position);
			// Typing needs no keyboard focus here: a touch that ends on the field replaces its
			// whole text with the typed string, cut to maxLength, while Unity edits the text at
			// the caret.
			if (Input.m_typed == null || !Hit(position, TouchPhase.Ended)) return text;
			m_used = true;
			return Input.m_typed.Length > maxLength ? Input.m_typed.Substring(0, maxLength) : Input.m_typed;
		}

		/// <summary>
		/// The style is not used here; Unity lays out and draws the text by it.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { Record("Label", text, position); }
		public static void Box(Rect position, string text) { Record("Box", text, position); }
		public static void DrawTexture(Rect position, Texture image) { Record("Texture", Name(image), position); }

		public static void BeginGroup(Rect position)
		{
			Vector2 o = Offset;
			Rect g = new Rect(o.x + position.x, o.y + position.y, position.width, position.height);
			if (m_clips.Count > 0)
			{
				Rect p = m_clips.Peek();
				float x = Math.Max(g.x, p.x), y = Math.Max(g.y, p.y);
				g = new Rect(x, y, Math.Max(0, Math.Min(g.xMax, p.xMax) - x), Math.Max(0, Math.Min(g.yMax, p.yMax) - y));
			}
			m_groups.Push(new Vector2(o.x + position.x, o.y + position.y));
			m_clips.Push(g);
		}

		public static void EndGroup()
		{
			// An EndGroup without a matching BeginGroup is ignored here; Unity reports an error
			// for it.
			if (m_groups.Count == 0) return;
			m_groups.Pop();
			m_clips.Pop();
		}
	}
}
