// Stand-in for the Unity engine's screen, orthographic camera, renderers, materials, textures, sprites,
// text meshes and audio. Nothing is drawn or heard: renderers keep their state, sources count their plays.
using System.Linq;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 960, height = 640;
		public static float dpi = 160;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main => Loop.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
			.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

		float halfWidth => orthographicSize * Screen.width / Screen.height;

		/// <summary>
		/// Orthographic only and blind to the camera's rotation, unlike Unity, which also handles
		/// perspective and rotation.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			var p = transform.position;
			return new Vector3(p.x + (v.x * 2 - 1) * halfWidth, p.y + (v.y * 2 - 1) * orthographicSize, p.z + v.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			var p = transform.position;
			return new Vector3((w.x - p.x) / halfWidth / 2 + 0.5f, (w.y - p.y) / orthographicSize / 2 + 0.5f, w.z - p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			var v = WorldToViewportPoint(w);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	public enum FilterMode { Point, Bilinear }
	public enum TextureFormat { RGBA32 }

	public class Texture : Object
	{
		public int width, height;
		public FilterMode filterMode = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		public static Texture2D whiteTexture => new Texture2D(4, 4);
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		// Reads the size from a PNG's header, which is all the game asks of an image.
		public bool LoadImage(byte[] data)
		{
			// A JPG, which Unity also loads, returns false here.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		/// <summary>
		/// The rect and pivot are ignored, unlike Unity.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
	}

	public class Material
	{
		public Texture mainTexture;
		public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
		internal Material Copy() => (Material)MemberwiseClone();
	}

	public class Renderer : Behaviour
	{
		Material m;
		public Material material { get => m ??= new Material(); set => m = value; }

		// A quad of one unit, scaled by the transform.
		public Bounds bounds
		{
			get
			{
				var s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}

		internal override Component Copy()
		{
			var r = (Renderer)base.Copy();
			r.m = m?.Copy();
			return r;
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class AudioClip
	{
		/// <summary>
		/// Every clip is 1 second long here, unlike Unity, which gives its real length.
		/// </summary>
		public float length = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1;
		public bool mute;
		// Stand-in only: how many times a sound was started.
		public int plays;
		public void Play() => plays++;
		public void PlayOneShot(AudioClip clip, float volumeScale) => plays++;
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}
}
