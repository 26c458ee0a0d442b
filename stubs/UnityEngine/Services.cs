// Stand-in for the Unity engine (UnityEngine): time, application, screen, logging, PlayerPrefs,
// Resources and WWW. Settings come from the environment (see the README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		internal static float m_time, m_deltaTime = Engine.FrameTime;

		public static float time { get { return m_time; } }
		public static float deltaTime { get { return m_deltaTime; } }
		public static float fixedDeltaTime { get { return Engine.FixedTime; } }
		/// <summary>
		/// Unity measures real time here, apart from game time; this stub returns the same stepped
		/// frame time as time.
		/// </summary>
		public static float realtimeSinceStartup { get { return m_time; } }
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
	}

	public static class Application
	{
		internal static string m_loadedLevelName = string.Empty;

		public static string loadedLevelName { get { return m_loadedLevelName; } }

		// The scene swaps at the end of the frame.
		public static void LoadLevel(string name) { Engine.m_levelToLoad = name; }

		public static void OpenURL(string url) { Player.Log("open url " + url); }
		/// <summary>
		/// Only printed: the game keeps running, where a Unity build would close.
		/// </summary>
		public static void Quit() { Player.Log("quit"); }

		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

		public static SystemLanguage systemLanguage
		{
			get
			{
				// Unity reads the system's language; this stub takes the first word of the UI
				// culture's English name, so "English (United States)" gives English, and a name
				// with no matching member gives Unknown.
				string english = CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0];
				SystemLanguage l;
				return Enum.TryParse(english, out l) ? l : SystemLanguage.Unknown;
			}
		}
	}

	public static class Screen
	{
		static int Setting(string name, int fallback)
		{
			int v;
			return int.TryParse(Environment.GetEnvironmentVariable(name), out v) && v > 0 ? v : fallback;
		}

		public static int width { get { return Setting("SCREEN_WIDTH", 640); } }
		public static int height { get { return Setting("SCREEN_HEIGHT", 960); } }
		public static float sleepTimeout { get; set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Player.Log("log " + message); }
		public static void LogError(object message) { Player.Log("error " + message); }
	}

	// Kept in a file, one key a line, written on every change so that progress outlives a restart.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> m_values;
		static string m_path;

		internal static void Open(string path)
		{
			m_path = path;
			m_values = new Dictionary<string, string>();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0) m_values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
			}
		}

		static void Set(string key, string value)
		{
			m_values[key] = value;
			string dir = Path.GetDirectoryName(Path.GetFullPath(m_path));
			Directory.CreateDirectory(dir);
			File.WriteAllLines(m_path, m_values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
		}

		static string Get(string key) { string v; return m_values.TryGetValue(key, out v) ? v : null; }

		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			int v;
			return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0.0f)
		{
			float v;
			return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "") { return Get(key) ?? defaultValue; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	// Loads the file under the Resources folder copied beside the build, by its path without extension.
	public static class Resources
	{
		public static Object Load(string path)
		{
			string root = Path.Combine(AppContext.BaseDirectory, "Resources");
			string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? string.Empty);
			string file = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			string found = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == file);
			if (found == null) return null;
			Object asset;
			switch (Path.GetExtension(found).ToLowerInvariant())
			{
				case ".xml":
				case ".txt": asset = new TextAsset { text = File.ReadAllText(found) }; break;
				case ".ttf":
				case ".otf": asset = new Font(); break;
				case ".wav":
				case ".ogg":
				case ".mp3": asset = new AudioClip(); break;
				// Any extension not listed becomes a blank 1x1 Texture2D with no pixels, not an
				// image read from the file.
				default: asset = new Texture2D(); break;
			}
			asset.name = file;
			return asset;
		}

		/// <summary>
		/// Empty in this stub; Unity frees assets that nothing references.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	// A real HTTP GET of its URL; its body as text, empty on failure (a network error or a status
	// other than success), whose reason is then in error (null on success).
	public class WWW
	{
		static readonly HttpClient m_client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<string> m_request;
		string m_error;

		public WWW(string url)
		{
			this.url = url;
			m_request = Fetch(url);
		}

		async Task<string> Fetch(string url)
		{
			try { return await m_client.GetStringAsync(url).ConfigureAwait(false); }
			catch (Exception e) { m_error = e.Message; return string.Empty; }
		}

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }

		public string url { get; private set; }
		public bool isDone { get { return m_request.IsCompleted; } }
		public string text { get { Wait(); return m_request.Result; } }
		public string error { get { Wait(); return m_error; } }

		internal void Wait() { m_request.Wait(); }
	}
}
