// Stand-in for the Unity engine (UnityEngine): the player that the start program and the tests drive.
// It builds the first scene, steps frames, gives input, prints the screen and the objects shown.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Player
	{
		// Every line printed since the start: sounds, URLs, plugin calls, logs.
		public static readonly List<string> Printed = new List<string>();
		public static TextWriter Output = Console.Out;

		public static void Log(string line)
		{
			Printed.Add(line);
			Output?.WriteLine(line);
		}

		// Starts the game afresh on its first scene; builder builds the scene of a name.
		public static void Start(Action<string> builder, string firstScene, string prefsPath)
		{
			Engine.Reset();
			Physics.Reset();
			Input.EndFrame();
			Printed.Clear();
			PlayerPrefs.Open(prefsPath);
			Engine.m_sceneBuilder = builder;
			Engine.LoadNow(firstScene);
		}

		public static void Frame() { Engine.Frame(); }

		public static void Wait(float seconds)
		{
			for (float t = 0; t < seconds - 1e-4f; t += Engine.FrameTime) Frame();
		}

		static Vector2 ScreenPoint(float x, float y)
		{
			return new Vector2(x * Screen.width / 640.0f, Screen.height - y * Screen.height / 960.0f);
		}

		static void Touch(Vector2 position, Vector2 delta, TouchPhase phase, string typed = null)
		{
			Input.m_touch = new Touch { position = position, deltaPosition = delta, phase = phase };
			Input.m_typed = typed;
			Frame();
		}

		// A tap at a point of the 640x960 layout (top-left origin): down one frame, up the next.
		public static void Tap(float x, float y) { Tap(x, y, null); }

		static void Tap(float x, float y, string typed)
		{
			Vector2 p = ScreenPoint(x, y);
			Touch(p, Vector2.zero, TouchPhase.Began);
			Touch(p, Vector2.zero, TouchPhase.Ended, typed);
		}

		// A drag from a point by (dx, dy) layout units over a few frames, then released.
		public static void Drag(float x, float y, float dx, float dy, int steps = 5)
		{
			Vector2 p = ScreenPoint(x, y);
			Vector2 d = new Vector2(dx * Screen.width / 640.0f / steps, -dy * Screen.height / 960.0f / steps);
			Touch(p, Vector2.zero, TouchPhase.Began);
			for (int i = 0; i < steps; i++)
			{
				p += d;
				Touch(p, d, TouchPhase.Moved);
			}
			Touch(p, Vector2.zero, TouchPhase.Ended);
		}

		// Types text into the text field at that point.
		public static void Type(float x, float y, string text) { Tap(x, y, text); }

		public static string LoadedLevel { get { return Application.loadedLevelName; } }

		// What the last frame drew, back to front.
		public static IList<GuiControl> Drawn() { return GUI.m_drawn; }

		// The objects whose renderer is enabled, with their positions.
		public static IEnumerable<string> Objects()
		{
			foreach (Component c in Engine.Live())
			{
				Renderer r = c as Renderer;
				if (r == null || !r.enabled) continue;
				Vector3 p = r.transform.position;
				Texture t = r.material.mainTexture;
				yield return string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.#}, {2:0.#}){3}", r.gameObject.name, p.x, p.y, t != null ? " " + t.name : string.Empty);
			}
		}

		public static T Find<T>() where T : Component { return Object.FindObjectOfType(typeof(T)) as T; }
	}
}
