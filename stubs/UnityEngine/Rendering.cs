// Stand-in for the Unity engine (UnityEngine): renderers, materials, textures, fonts, meshes, cameras
// and sounds. Nothing is drawn or heard: the player lists what is shown and prints what is played.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		// A blank placeholder has no pixels: a builder may give it a size.
		public int width = 1;
		public int height = 1;
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Font : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			foreach (var p in source.m_textures) m_textures[p.Key] = p.Value;
			foreach (var p in source.m_scales) m_scales[p.Key] = p.Value;
			foreach (var p in source.m_offsets) m_offsets[p.Key] = p.Value;
			foreach (var p in source.m_colors) m_colors[p.Key] = p.Value;
		}

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetTexture(string propertyName, Texture texture) { m_textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { Texture t; return m_textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTextureScale(string propertyName, Vector2 scale) { m_scales[propertyName] = scale; }
		public Vector2 GetTextureScale(string propertyName) { Vector2 v; return m_scales.TryGetValue(propertyName, out v) ? v : new Vector2(1, 1); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return m_offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
		public void SetColor(string propertyName, Color color) { m_colors[propertyName] = color; }
		public Color GetColor(string propertyName) { Color c; return m_colors.TryGetValue(propertyName, out c) ? c : Color.white; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material m_material = new Material();

		/// <summary>
		/// Unlike Unity, where reading a renderer's material gives it its own copy of the shared
		/// material on first access, this getter hands back the one stored instance, so a change
		/// through it reaches whatever else holds that material.
		/// </summary>
		public Material material { get { return m_material; } set { m_material = value; } }
	}

	public class LineRenderer : Renderer
	{
		readonly List<Vector3> m_positions = new List<Vector3>();

		public void SetVertexCount(int count)
		{
			while (m_positions.Count < count) m_positions.Add(Vector3.zero);
			if (m_positions.Count > count) m_positions.RemoveRange(count, m_positions.Count - count);
		}

		public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
	}

	public class Mesh : Object
	{
		public Bounds bounds;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}

	/// <summary>
	/// Its mainCamera returns the first Camera found, with no check for the MainCamera tag that
	/// Unity's main camera needs.
	/// </summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5.0f;

		// The scene's camera.
		public static Camera mainCamera { get { return Object.FindObjectOfType(typeof(Camera)) as Camera; } }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;

		public void Play() { Player.Log("sound play " + (clip != null ? clip.name : gameObject.name)); }
		public void Stop() { Player.Log("sound stop " + (clip != null ? clip.name : gameObject.name)); }
	}
}
