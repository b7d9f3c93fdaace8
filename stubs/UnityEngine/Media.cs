// Stand-in for Unity's media and view components: Camera, textures, audio, particles, animation, GUI.
// Nothing is drawn or heard: each keeps what the game sets and whether it is playing.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 1f;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.AllObjects(false))
					if (go.tag == "MainCamera") return go.GetComponent<Camera>();
				return null;
			}
		}

		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }

		// one world unit a pixel, centred on the camera
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + p.x - Screen.width / 2f, c.y + p.y - Screen.height / 2f, p.z);
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureFormat { ARGB32, RGBA32 }

	public class Texture2D : Texture
	{
		byte[] m_Data;

		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height) { }

		public bool LoadImage(byte[] data)
		{
			// Only keeps the bytes, unlike Unity, which decodes them and resizes the texture;
			// EncodeToPNG returns them unchanged.
			m_Data = data;
			return data != null && data.Length > 0;
		}

		public byte[] EncodeToPNG() { return m_Data ?? new byte[0]; }
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// A fixed half second for every clip, unlike Unity, which gives the clip's real length.
		/// </summary>
		public float length { get { return 0.5f; } }
	}

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class AudioSource : Behaviour
	{
		float m_EndTime = -1;

		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public AudioRolloffMode rolloffMode;

		public bool isPlaying { get { return m_EndTime >= 0 && (loop || Time.time < m_EndTime); } }

		public void Play() { m_EndTime = Time.time + (clip != null ? clip.length : 0f); }
		public void Stop() { m_EndTime = -1; }
	}

	public class ParticleSystem : Component
	{
		float m_EndTime = -1;

		public Color startColor = Color.white;
		public float duration = 1f;

		public bool isPlaying { get { return m_EndTime >= 0 && Time.time < m_EndTime; } }
		public void Play() { m_EndTime = Time.time + duration; }
		public void Stop() { m_EndTime = -1; }
	}

	public class Animation : Behaviour
	{
		public int playCount;

		public bool Play()
		{
			playCount++;
			return true;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public static class GUI
	{
		public static void Label(Rect position, string text) { }
	}
}
