// Stand-in for Unity's runtime services: Time, Input, Screen, Application, PlayerPrefs, Debug and Resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		static float s_Saved;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get { return Engine.FrameCount; } }

		internal static void Reset()
		{
			time = 0;
			deltaTime = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}

		internal static void BeginFrame(float delta)
		{
			unscaledDeltaTime = delta;
			deltaTime = delta * timeScale;
			time += deltaTime;
		}

		// inside FixedUpdate deltaTime is the fixed step, as in Unity
		internal static void BeginFixed() { s_Saved = deltaTime; deltaTime = fixedDeltaTime; }
		internal static void EndFixed() { deltaTime = s_Saved; }
	}

	public enum KeyCode
	{
		None, Escape, Space, Plus, Minus, KeypadPlus, KeypadMinus, LeftArrow, RightArrow, UpArrow, DownArrow,
		A, D, Q, S, W
	}

	// the host presses keys and touches the screen; Down/Up last one frame
	public static class Input
	{
		static HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
		static bool s_Touch, s_TouchDown, s_TouchUp;

		public static Vector3 mousePosition { get; set; }

		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
		/// <summary>
		/// Only button 0 can read as pressed, since touches are the only pointer input, unlike
		/// Unity, which reports every mouse button.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && s_Touch; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_TouchDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_TouchUp; }

		public static void PressKey(KeyCode key) { s_Held.Add(key); s_Down.Add(key); }
		public static void ReleaseKey(KeyCode key) { s_Held.Remove(key); s_Up.Add(key); }
		public static void Touch(Vector3 screenPosition) { mousePosition = screenPosition; s_Touch = true; s_TouchDown = true; }
		public static void Release() { s_Touch = false; s_TouchUp = true; }

		internal static void EndFrame()
		{
			s_Down.Clear();
			s_Up.Clear();
			s_TouchDown = false;
			s_TouchUp = false;
		}

		internal static void Reset()
		{
			s_Held.Clear();
			s_Touch = false;
			mousePosition = Vector3.zero;
			EndFrame();
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 and 320 dpi, unlike Unity, which reports the real screen.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static float dpi { get { return 320f; } }
		public static int sleepTimeout { get; set; }
	}

	public enum RuntimePlatform { WindowsEditor, WindowsPlayer, Android, IPhonePlayer }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static RuntimePlatform platform
		{
			get { return (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), Engine.Setting("GAME_PLATFORM", "Android")); }
		}
		public static string version { get { return "1.0.0"; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static string persistentDataPath { get { return Engine.DataFolder; } }
		// beside the data folder's PlayerPrefs, so dataPath/../stageData is a folder of the data folder
		public static string dataPath { get { return Path.Combine(Engine.DataFolder, "Game_Data"); } }

		public static void OpenURL(string url) { Engine.Record("url", url); }

		public static void Quit()
		{
			Engine.Record("quit", "application quit");
			Engine.Running = false;
		}

		public static void LoadLevel(string name)
		{
			AsyncOperation op = LoadLevelAsync(name);
			op.allowSceneActivation = true;
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			op.m_Scene = name;
			op.progress = 0.9f;
			Engine.s_PendingScene = op;
			return op;
		}
	}

	// kept in a file of the data folder, written on every change
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_Values;

		static string FilePath { get { return Path.Combine(Engine.DataFolder, "PlayerPrefs.json"); } }

		internal static void Reload() { s_Values = null; }

		static Dictionary<string, string> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_Values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				}
				return s_Values;
			}
		}

		static void Set(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			string v;
			int i;
			return Values.TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : defaultValue;
		}
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }

		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float defaultValue)
		{
			string v;
			float f;
			return Values.TryGetValue(key, out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : defaultValue;
		}
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }

		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue)
		{
			string v;
			// A key set with SetInt or SetFloat reads back here as its digits, unlike Unity, which
			// gives the default for a key stored as another type.
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}
		public static void SetString(string key, string value) { Set(key, value); }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			// Prints nothing unless the setting GAME_LOG is 1, unlike Unity, which always writes
			// the message to its log.
			if (Engine.Setting("GAME_LOG", "") == "1") Console.WriteLine(message);
		}
		public static void LogWarning(object message) { Log(message); }
		public static void LogError(object message) { Engine.Error(message == null ? "null" : message.ToString()); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		/// <summary>
		/// Re-encodes the text as UTF-8, unlike Unity, which gives the file's own bytes.
		/// </summary>
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
	}

	public static class Resources
	{
		static readonly string[] s_TextExtensions = { ".txt", ".json", ".csv", ".bytes", ".xml" };

		// text assets from the Resources folder; audio clips and textures are blank placeholders; a prefab path gives a placeholder
		public static Object Load(string path)
		{
			string root = Path.Combine(Engine.AssetsFolder, "Resources");
			foreach (string ext in s_TextExtensions)
			{
				string file = Path.Combine(root, path + ext);
				if (File.Exists(file))
				{
					TextAsset asset = new TextAsset();
					asset.name = Path.GetFileNameWithoutExtension(file);
					asset.text = File.ReadAllText(file);
					return asset;
				}
			}
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (path.StartsWith("Sound/")) return new AudioClip { name = name };
			if (path.StartsWith("Prefabs/")) return Engine.LoadPrefab(path);
			// A path with nothing behind it still gives a blank texture, unlike Unity, which
			// returns null.
			return new Texture2D(0, 0) { name = name };
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}
}

// MgrAdmob names the namespace but uses nothing of it
namespace UnityEngine.SceneManagement
{
}
