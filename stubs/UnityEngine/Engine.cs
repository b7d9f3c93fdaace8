// The stand-in engine's own entry (not a Unity type): loads scenes from their layouts, makes placeholders,
// steps frames (Awake/OnEnable/Start/FixedUpdate/physics/Update/coroutines/LateUpdate/OnDestroy) with a fixed delta,
// and records the outside effects (URLs, quit, store, ads, social...) for the host and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Each Step hands this fixed 0.02 s to Time.BeginFrame, so frames advance by the same
		/// amount whatever real time passes. In Unity, deltaTime follows the real length of each
		/// frame.
		/// </summary>
		public const float FrameDelta = 0.02f;

		internal static List<GameObject> s_Roots = new List<GameObject>();
		internal static List<Object> s_PendingDestroy = new List<Object>();
		static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static List<Coroutine> s_Coroutines = new List<Coroutine>();
		static List<Action> s_NextFrame = new List<Action>();
		static Dictionary<string, GameObject> s_Assets = new Dictionary<string, GameObject>();
		static int s_Loading;
		static double s_FixedAccumulator;
		internal static AsyncOperation s_PendingScene;

		public static readonly List<string> Records = new List<string>();
		public static readonly List<string> Errors = new List<string>();
		public static Action<string> Echo;
		public static int FrameCount { get; private set; }
		public static bool Running { get; internal set; }
		public static string SceneName { get; private set; }

		public static string Setting(string name, string fallback)
		{
			string v = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(v) ? fallback : v;
		}

		public static string DataFolder
		{
			get
			{
				string dir = Setting("GAME_DATA_DIR", Path.Combine(Directory.GetCurrentDirectory(), "gamedata"));
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		// Assets folder copied beside the game's assembly (Resources and Scenes)
		public static string AssetsFolder
		{
			get { return Path.Combine(Path.GetDirectoryName(typeof(Engine).Assembly.Location), "Assets"); }
		}

		public static void Record(string kind, string text)
		{
			Records.Add("[" + kind + "] " + text);
			if (Echo != null) Echo("[" + kind + "] " + text);
		}

		public static void NextFrame(Action action) { s_NextFrame.Add(action); }

		internal static void Error(string text)
		{
			Errors.Add(text);
			if (Echo != null) Echo("[error] " + text);
			else Console.Error.WriteLine(text);
		}

		//-------------------------------------------------------------------------------------------------------
		// start and frames

		public static void Start(string scene)
		{
			Reset();
			Running = true;
			LoadScene(scene);
		}

		public static void Reset()
		{
			foreach (GameObject go in new List<GameObject>(s_Roots)) DestroyNow(go);
			s_Roots.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_NextFrame.Clear();
			s_PendingDestroy.Clear();
			s_Assets.Clear();
			s_PendingScene = null;
			Records.Clear();
			Errors.Clear();
			FrameCount = 0;
			s_FixedAccumulator = 0;
			Time.Reset();
			Input.Reset();
			Physics2D.Reset();
			PlayerPrefs.Reload();
		}

		public static void Step(int frames)
		{
			for (int i = 0; i < frames && Running; i++) Step();
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / FrameDelta);
			Step(Math.Max(1, frames));
		}

		public static void Step()
		{
			FrameCount++;
			Time.BeginFrame(FrameDelta);

			List<Action> actions = new List<Action>(s_NextFrame);
			s_NextFrame.Clear();
			foreach (Action a in actions) Guard(a);

			foreach (MonoBehaviour b in Snapshot())
			{
				if (b.m_Started || !b.isActiveAndEnabled) continue;
				b.m_Started = true;
				Call(b, "Start", null);
			}

			s_FixedAccumulator += Time.deltaTime;
			while (Time.timeScale > 0 && s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6)
			{
				s_FixedAccumulator -= Time.fixedDeltaTime;
				Time.BeginFixed();
				RunMessage("FixedUpdate");
				Physics2D.Simulate();
				Time.EndFixed();
			}

			RunMessage("Update");
			RunCoroutines(false);
			RunMessage("LateUpdate");
			RunCoroutines(true);

			while (s_PendingDestroy.Count > 0)
			{
				List<Object> list = new List<Object>(s_PendingDestroy);
				s_PendingDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}

			if (s_PendingScene != null && s_PendingScene.allowSceneActivation)
			{
				AsyncOperation op = s_PendingScene;
				s_PendingScene = null;
				LoadScene(op.m_Scene);
				op.isDone = true;
				op.progress = 1f;
			}

			Input.EndFrame();
		}

		static void RunMessage(string message)
		{
			foreach (MonoBehaviour b in Snapshot())
				if (b.m_Started && b.isActiveAndEnabled) Call(b, message, null);
		}

		static List<MonoBehaviour> Snapshot() { return new List<MonoBehaviour>(s_Behaviours); }

		// OnApplicationPause / OnApplicationFocus to every behaviour, as the device does when the app goes to the background
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in Snapshot())
			{
				if (!b.isActiveAndEnabled) continue;
				Call(b, "OnApplicationPause", paused);
				Call(b, "OnApplicationFocus", !paused);
			}
		}

		//-------------------------------------------------------------------------------------------------------
		// messages

		static Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				if (found != null) break;
			}
			s_Methods[key] = found;
			return found;
		}

		// calls a message on one component; an IEnumerator result runs as a coroutine
		internal static bool Send(Component c, string name, object value)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null) return false;
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			object result = null;
			try { result = m.Invoke(m.IsStatic ? null : c, args); }
			catch (TargetInvocationException e) { Error(c.GetType().Name + "." + name + ": " + e.InnerException); }
			catch (ArgumentException e) { Error(c.GetType().Name + "." + name + ": " + e.Message); }
			if (result is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)result, name);
			return true;
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (Component c in new List<Component>(go.m_Components))
			{
				if (c.m_Destroyed || !(c is MonoBehaviour)) continue;
				if (Send(c, name, value)) received = true;
			}
			return received;
		}

		static void Call(MonoBehaviour b, string name, object value) { Send(b, name, value); }

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Error(e.ToString()); }
		}

		//-------------------------------------------------------------------------------------------------------
		// components and lifecycle

		static Dictionary<string, Type> s_ClassByName;

		static Type ClassNamed(string name)
		{
			if (s_ClassByName == null)
			{
				s_ClassByName = new Dictionary<string, Type>();
				foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
					foreach (Type t in types)
						if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !s_ClassByName.ContainsKey(t.Name))
							s_ClassByName[t.Name] = t;
				}
			}
			Type found;
			s_ClassByName.TryGetValue(name, out found);
			return found;
		}

		// a placeholder may gain a component it lacks when the game asks for it; physics comes only from layouts
		internal static bool CanStandIn(Type type)
		{
			return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface
				&& type != typeof(Transform) && !typeof(Rigidbody2D).IsAssignableFrom(type) && !typeof(Collider2D).IsAssignableFrom(type);
		}

		internal static GameObject MakePlaceholder(string name, Transform parent)
		{
			GameObject go = new GameObject(name, true, parent);
			Type type = ClassNamed(name);
			if (type != null && type.IsSubclassOf(typeof(MonoBehaviour))) AddComponent(go, type);
			return go;
		}

		internal static Component AddComponent(GameObject go, Type type) { return AddComponent(go, type, 0); }

		static Component AddComponent(GameObject go, Type type, int depth)
		{
			if (type == typeof(Transform)) return go.transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (go.m_Placeholder) FillReferences(c, depth);
			if (c is MonoBehaviour) s_Behaviours.Add((MonoBehaviour)c);
			if (s_Loading == 0 && go.activeInHierarchy) Wake(c);
			return c;
		}

		// the inspector's references: a blank child for each null public field holding a GameObject or a concrete component
		static void FillReferences(Component c, int depth)
		{
			if (depth > 2) return;
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.DeclaringType.Assembly != c.GetType().Assembly && f.DeclaringType.Namespace == "UnityEngine") continue;
				if (f.GetValue(c) != null && (!(f.GetValue(c) is Object) || (Object)f.GetValue(c))) continue;
				if (f.FieldType == typeof(GameObject))
				{
					f.SetValue(c, ChildFor(c.gameObject, f.Name).gameObject);
				}
				else if (typeof(Component).IsAssignableFrom(f.FieldType) && CanStandIn(f.FieldType) && f.FieldType != c.GetType())
				{
					GameObject child = ChildFor(c.gameObject, f.Name).gameObject;
					Component fc = child.FindComponent(f.FieldType) ?? AddComponent(child, f.FieldType, depth + 1);
					f.SetValue(c, fc);
				}
			}
		}

		static Transform ChildFor(GameObject go, string name)
		{
			foreach (Transform t in go.transform.m_Children) if (t.name == name) return t;
			return new GameObject(name, true, go.transform).transform;
		}

		static void Wake(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null) return;
			if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				if (b is MonoBehaviour) Send(b, "Awake", null);
			}
			if (b.m_Enabled && b.gameObject.activeInHierarchy && b is MonoBehaviour && !b.m_Destroyed) Send(b, "OnEnable", null);
		}

		internal static List<KeyValuePair<GameObject, bool>> ActiveSnapshot(GameObject go)
		{
			List<KeyValuePair<GameObject, bool>> list = new List<KeyValuePair<GameObject, bool>>();
			Gather(go, list);
			return list;
		}
		static void Gather(GameObject go, List<KeyValuePair<GameObject, bool>> list)
		{
			list.Add(new KeyValuePair<GameObject, bool>(go, go.activeInHierarchy));
			foreach (Transform t in go.transform.m_Children) Gather(t.gameObject, list);
		}

		internal static void ApplyActiveChanges(List<KeyValuePair<GameObject, bool>> before)
		{
			if (s_Loading > 0) return;
			foreach (KeyValuePair<GameObject, bool> kv in before)
			{
				GameObject go = kv.Key;
				bool now = go.activeInHierarchy;
				if (now == kv.Value || go.m_Destroyed) continue;
				foreach (Component c in new List<Component>(go.m_Components))
				{
					if (c.m_Destroyed) continue;
					if (now) Wake(c);
					else
					{
						Behaviour b = c as Behaviour;
						if (b is MonoBehaviour && b.m_Awoken && b.m_Enabled) Send(b, "OnDisable", null);
						if (b is MonoBehaviour) StopCoroutines((MonoBehaviour)b, x => true);
					}
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in new List<Transform>(go.transform.m_Children)) DestroyNow(child.gameObject);
				foreach (Component c in new List<Component>(go.m_Components)) DestroyComponent(c, go.activeInHierarchy);
				Transform p = go.transform.m_Parent;
				if (p != null) p.m_Children.Remove(go.transform);
				else s_Roots.Remove(go);
				go.m_Destroyed = true;
			}
			else if (obj is Component && !(obj is Transform))
			{
				Component c = (Component)obj;
				DestroyComponent(c, c.gameObject.activeInHierarchy);
				c.gameObject.m_Components.Remove(c);
			}
			else obj.m_Destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.m_Destroyed) return;
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				if (active && b.m_Awoken && b.m_Enabled) Send(b, "OnDisable", null);
				if (b.m_Awoken) Send(b, "OnDestroy", null);
				StopCoroutines(b, x => true);
				s_Behaviours.Remove(b);
			}
			c.m_Destroyed = true;
		}

		// for the host: the active objects of the scene, parents first
		public static IEnumerable<GameObject> ActiveObjects() { return AllObjects(false); }

		// for the host: a message to an object's scripts, as NGUI sends OnClick
		public static void Message(GameObject go, string name) { if (go.activeInHierarchy) Send(go, name, null); }

		internal static IEnumerable<GameObject> AllObjects(bool includeInactive)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject root in new List<GameObject>(s_Roots)) Walk(root, includeInactive, list);
			return list;
		}
		static void Walk(GameObject go, bool includeInactive, List<GameObject> list)
		{
			if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy)) return;
			list.Add(go);
			foreach (Transform t in go.transform.m_Children) Walk(t.gameObject, includeInactive, list);
		}

		// GameObject.Find: a path from a root, or a name anywhere; a missing object becomes a blank placeholder
		internal static GameObject FindPath(string path)
		{
			// Unity's GameObject.Find gives null for a name it cannot find. Here a missing root or
			// name gives the new placeholder instead, so game code that checks the result for null
			// takes the found branch.
			if (path.Contains("/"))
			{
				string[] parts = path.Split(new char[] { '/' }, 2);
				GameObject root = s_Roots.FirstOrDefault(r => r.name == parts[0] && r.activeInHierarchy);
				if (root == null) root = MakePlaceholder(parts[0], null);
				return root.transform.Find(parts[1]).gameObject;
			}
			GameObject found = AllObjects(false).FirstOrDefault(g => g.name == path);
			return found ?? MakePlaceholder(path, null);
		}

		//-------------------------------------------------------------------------------------------------------
		// Instantiate

		internal static GameObject Clone(GameObject source, Transform parent)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			s_Loading++;
			GameObject clone;
			try
			{
				clone = CloneTree(source, null, map);
				clone.name = source.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> kv in map)
					if (kv.Key is Component && !(kv.Key is Transform)) CopyFields((Component)kv.Key, (Component)kv.Value, map);
				Transform t = clone.transform;
				if (parent != null)
				{
					s_Roots.Remove(clone);
					t.m_Parent = parent;
					parent.m_Children.Add(t);
				}
			}
			finally { s_Loading--; }
			Activate(clone);
			return clone;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name, src.m_Placeholder, parent);
			go.m_IsAsset = false;
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			Transform st = src.transform, t = go.transform;
			t.m_LocalPosition = st.m_LocalPosition;
			t.m_LocalRotation = st.m_LocalRotation;
			t.m_LocalScale = st.m_LocalScale;
			map[src] = go;
			map[st] = t;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_GameObject = go;
				go.m_Components.Add(nc);
				if (nc is Behaviour) ((Behaviour)nc).m_Enabled = ((Behaviour)c).m_Enabled;
				if (nc is MonoBehaviour) s_Behaviours.Add((MonoBehaviour)nc);
				map[c] = nc;
			}
			foreach (Transform child in st.m_Children) CloneTree(child.gameObject, t, map);
			return go;
		}

		// the engine's own components keep all their state when cloned; the others keep what Unity serializes
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Unity copies only serialized data into a clone. It skips public fields of
					// types it cannot serialize (a Dictionary, say) or marked NonSerialized, and
					// gives the clone its own copy of serialized lists and arrays. Here every
					// public or SerializeField field is assigned as it is. Only arrays of Objects
					// are copied, with their references remapped; other arrays, lists and
					// reference-type values end up shared between the source and the clone.
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && t.Namespace != "UnityEngine") continue;
					if (f.IsInitOnly) continue;
					object v = f.GetValue(from);
					Object o = v as Object;
					if (o != null && map.ContainsKey(o)) v = map[o];
					else if (v is Array && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
					{
						Array a = (Array)((Array)v).Clone();
						for (int i = 0; i < a.Length; i++)
						{
							Object e = a.GetValue(i) as Object;
							if (e != null && map.ContainsKey(e)) a.SetValue(map[e], i);
						}
						v = a;
					}
					f.SetValue(to, v);
				}
			}
		}

		static void Activate(GameObject go)
		{
			List<KeyValuePair<GameObject, bool>> before = ActiveSnapshot(go).Select(kv => new KeyValuePair<GameObject, bool>(kv.Key, false)).ToList();
			ApplyActiveChanges(before);
		}

		//-------------------------------------------------------------------------------------------------------
		// scenes, prefabs and layouts

		public static void LoadScene(string scene)
		{
			foreach (GameObject go in new List<GameObject>(s_Roots))
				if (!go.m_KeepOnLoad) DestroyNow(go);
			SceneName = scene;
			List<GameObject> made = new List<GameObject>();
			s_Loading++;
			try
			{
				string path = Path.Combine(AssetsFolder, "Scenes", scene + ".layout");
				if (!File.Exists(path)) Error("no scene layout: " + scene);
				else ApplyLayout(File.ReadAllLines(path), null, made);
			}
			finally { s_Loading--; }
			foreach (GameObject root in made.Select(g => g.transform.root.gameObject).Distinct().ToList()) Activate(root);
		}

		internal static GameObject LoadPrefab(string path)
		{
			GameObject asset;
			if (s_Assets.TryGetValue(path, out asset) && asset) return asset;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			s_Loading++;
			try
			{
				asset = new GameObject(name, true, null);
				s_Roots.Remove(asset);
				asset.m_IsAsset = true;
				Type type = ClassNamed(name);
				if (type != null) AddComponent(asset, type);
				string layout = Path.Combine(AssetsFolder, "Resources", path + ".layout");
				if (File.Exists(layout)) ApplyLayout(File.ReadAllLines(layout), asset, new List<GameObject>());
			}
			finally { s_Loading--; }
			s_Assets[path] = asset;
			return asset;
		}

		// one line an object: `path: Component field=value ...` or `path: tag=... active=false`; `.` is the root
		static void ApplyLayout(string[] lines, GameObject root, List<GameObject> made)
		{
			List<KeyValuePair<Component, string[]>> fields = new List<KeyValuePair<Component, string[]>>();
			foreach (string raw in lines)
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				int colon = line.IndexOf(':');
				string path = line.Substring(0, colon).Trim();
				string[] tokens = line.Substring(colon + 1).Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				GameObject go = LayoutObject(root, path);
				made.Add(go);
				int first = 0;
				Component target = null;
				if (tokens.Length > 0 && !tokens[0].Contains("="))
				{
					Type type = TypeNamed(tokens[0]);
					if (type == null) { Error("layout: no type " + tokens[0]); continue; }
					target = go.FindComponent(type) ?? AddComponent(go, type);
					first = 1;
				}
				List<string> rest = new List<string>();
				for (int i = first; i < tokens.Length; i++)
				{
					string[] kv = tokens[i].Split(new char[] { '=' }, 2);
					if (target == null && kv[0] == "tag") go.tag = kv[1];
					else if (target == null && kv[0] == "active") go.m_ActiveSelf = kv[1] == "true";
					else rest.Add(tokens[i]);
				}
				if (target != null && rest.Count > 0) fields.Add(new KeyValuePair<Component, string[]>(target, rest.ToArray()));
			}
			// values after every object exists, so references may point anywhere in the layout
			foreach (KeyValuePair<Component, string[]> kv in fields)
				foreach (string token in kv.Value)
				{
					string[] pair = token.Split(new char[] { '=' }, 2);
					SetMember(kv.Key, pair[0], pair[1], root);
				}
		}

		static GameObject LayoutObject(GameObject root, string path)
		{
			if (root != null) return path == "." ? root : root.transform.Find(path).gameObject;
			string[] parts = path.Split(new char[] { '/' }, 2);
			GameObject top = s_Roots.FirstOrDefault(r => r.name == parts[0]) ?? MakePlaceholder(parts[0], null);
			return parts.Length == 1 ? top : top.transform.Find(parts[1]).gameObject;
		}

		static Type TypeNamed(string name)
		{
			Type t = ClassNamed(name);
			if (t != null) return t;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				t = asm.GetType("UnityEngine." + name) ?? asm.GetType(name);
				if (t != null) return t;
			}
			return null;
		}

		static void SetMember(Component c, string name, string text, GameObject root)
		{
			Type type = c.GetType();
			FieldInfo f = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			PropertyInfo p = f == null ? type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
			if (f == null && p == null) { Error("layout: " + type.Name + " has no " + name); return; }
			Type valueType = f != null ? f.FieldType : p.PropertyType;
			object value = Parse(valueType, text, c.gameObject, root);
			if (f != null) f.SetValue(c, value);
			else p.SetValue(c, value);
		}

		static object Parse(Type type, string text, GameObject self, GameObject root)
		{
			CultureInfo ci = CultureInfo.InvariantCulture;
			if (type == typeof(string)) return text;
			if (type == typeof(int)) return int.Parse(text, ci);
			if (type == typeof(long)) return long.Parse(text, ci);
			if (type == typeof(float)) return float.Parse(text, ci);
			if (type == typeof(double)) return double.Parse(text, ci);
			if (type == typeof(bool)) return text == "true";
			if (type.IsEnum) return Enum.Parse(type, text);
			float[] n = type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4) || type == typeof(Color)
				? text.Split(',').Select(s => float.Parse(s, ci)).ToArray() : null;
			if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
			if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
			if (type == typeof(Vector4)) return new Vector4(n[0], n[1], n[2], n[3]);
			if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
			if (type.IsArray)
			{
				string[] items = text.Split(';');
				Array a = Array.CreateInstance(type.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++) a.SetValue(Parse(type.GetElementType(), items[i], self, root), i);
				return a;
			}
			GameObject target = text.StartsWith("./") ? self.transform.Find(text.Substring(2)).gameObject : LayoutObject(root, text);
			if (type == typeof(GameObject)) return target;
			if (type == typeof(Transform)) return target.transform;
			return target.FindComponent(type) ?? AddComponent(target, type);
		}

		//-------------------------------------------------------------------------------------------------------
		// coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Routine = routine;
			co.m_MethodName = name;
			co.m_Stack.Push(routine);
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				co.m_Done = true;
				return co;
			}
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in s_Coroutines.ToList())
				if (co.m_Owner == (object)owner && which(co)) { co.m_Done = true; s_Coroutines.Remove(co); }
		}

		static void Advance(Coroutine co)
		{
			while (!co.m_Done)
			{
				if (co.m_Stack.Count == 0) { Finish(co); return; }
				IEnumerator top = co.m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Error(co.m_Owner.GetType().Name + " coroutine: " + e);
					Finish(co);
					return;
				}
				if (!more) { co.m_Stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { co.m_Stack.Push((IEnumerator)y); continue; }
				co.m_Wait = y;
				co.m_WaitFrame = FrameCount;
				co.m_WaitUntil = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).m_Seconds : 0;
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			s_Coroutines.Remove(co);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_Coroutines.ToList())
			{
				if (co.m_Done) continue;
				if (!co.m_Owner || !co.m_Owner.gameObject.activeInHierarchy) { Finish(co); continue; }
				object w = co.m_Wait;
				if ((w is WaitForEndOfFrame) != endOfFrame) continue;
				bool ready;
				if (w is WaitForEndOfFrame) ready = true;
				else if (w is WaitForSeconds) ready = FrameCount > co.m_WaitFrame && Time.time >= co.m_WaitUntil - 1e-5f;
				else if (w is Coroutine) ready = ((Coroutine)w).m_Done;
				else if (w is WWW) ready = ((WWW)w).isDone;
				else if (w is AsyncOperation) ready = ((AsyncOperation)w).isDone;
				else ready = FrameCount > co.m_WaitFrame;
				if (ready) Advance(co);
			}
		}

		internal static IEnumerator Delay(float seconds, Action action)
		{
			yield return new WaitForSeconds(seconds);
			action();
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal int m_WaitFrame;
		internal float m_WaitUntil;
		internal bool m_Done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal string m_Scene;
		public bool isDone { get; internal set; }
		/// <summary>
		/// This stays at 0 until Step loads the scene, then jumps to 1. Unity instead reports
		/// progress up to 0.9 while allowSceneActivation is false.
		/// </summary>
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
}
