// Stand-in for the Unity engine: camera (plain orthographic mapping), renderers and art assets as data holders.
using System.Collections.Generic;

namespace UnityEngine
{
	// Screen centre looks at the camera's position; orthographicSize is half the screen height in world units.
	public partial class Camera : Behaviour
	{
		[SerializeField] float m_OrthographicSize = 5;
		public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }

		float UnitsPerPixel => 2 * m_OrthographicSize / Screen.height;

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			// The camera's rotation is never applied, so the mapping matches Unity only for an
			// unrotated orthographic camera.
			var c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			var c = transform.position;
			return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
		}
	}

	public class Renderer : Component
	{
		[SerializeField] Material m_Material;
		public int sortingLayerID, sortingOrder, lightmapIndex = -1;
		public Vector4 lightmapScaleOffset = new Vector4(1, 1, 0, 0);
		public Material material { get => m_Material ?? (m_Material = new Material(null)); set => m_Material = value; }
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public Vector2 size = Vector2.one;
	}

	public class LineRenderer : Renderer
	{
		readonly List<Vector3> positions = new List<Vector3>();
		public int positionCount
		{
			get => positions.Count;
			set { while (positions.Count < value) positions.Add(Vector3.zero); if (positions.Count > value) positions.RemoveRange(value, positions.Count - value); }
		}
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
	}

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		/// <summary>
		/// Any name gives a new Shader here, unlike Unity, which returns null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
		public static int PropertyToID(string name) => ids.TryGetValue(name, out var id) ? id : ids[name] = ids.Count + 1;
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Color color = Color.white;
		/// <summary>
		/// The shader argument is dropped; in Unity the material keeps it.
		/// </summary>
		public Material(Shader shader) { }
		public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
		public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public partial class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect, name = texture?.name ?? "" };
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }
	}

	public class LightmapData
	{
		public Texture2D lightmapColor, lightmapDir;
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		/// <summary>
		/// Play and PlayOneShot do nothing here, where Unity starts playback.
		/// </summary>
		public void Play() { }
		public void PlayOneShot(AudioClip clip) { }
	}
}
