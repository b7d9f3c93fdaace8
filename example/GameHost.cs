using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Servers;
using UnityEngine;

// The host plays Unity's and the player's part: it starts the Entry scene, steps frames and reads commands,
// one a line (from a file given as argument, or standard input):
//   wait SECONDS              let the game run
//   tap PATH [HANDLER]        click the object at PATH (first segment: an object's name, the rest a path under it,
//                             NAME[i] the i-th child of that name);
//                             OnClick goes to the object and HANDLER is called on the nearest holder that has it
//   key NAME | keydown NAME | keyup NAME     a key press (Escape, LeftArrow, RightArrow, Space...)
//   touch left|right | touch X Y | release   a finger on one half of the screen (or at a point), then lifted
//   drag PATH DX DY           drag the scroll view at PATH by DX, DY pixels
//   type PATH TEXT            type into the UIInput at PATH
//   pause | resume            the app goes to the background and comes back
//   show                      print the active screens, coins, stars, the game state and the ball (and the other's)
// It prints what OpenURL, Quit, the store, the ads and the other outside services were asked to do.
public class GameHost
{
	readonly TextWriter m_Out;

	public GameHost(TextWriter output)
	{
		m_Out = output;
		// Engine messages go to the same writer as the host's own lines, so they appear in order
		// between the echoed commands.
		Engine.Echo = line => m_Out.WriteLine(line);
	}

	// the local servers stand-in, started here unless one already answers at GAME_SERVER
	public static LocalServers Servers;

	public void Start()
	{
		string url = Engine.Setting("GAME_SERVER", "http://127.0.0.1:8765");
		// Local servers start only once, and only when nothing already answers at the URL. Their
		// port comes from that URL, so the default one listens on 8765.
		if (Servers == null && !LocalServers.IsListening(url)) Servers = new LocalServers(new Uri(url).Port);
		Engine.Start("Entry");
		// One frame runs before the first command, so the Entry scene's first Update has already
		// happened when the script begins.
		Engine.Step();
	}

	public static int Main(string[] args)
	{
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		GameHost host = new GameHost(Console.Out);
		host.Start();
		string line;
		// Reading stops as soon as the engine stops running, even if script lines remain.
		while (Engine.Running && (line = input.ReadLine()) != null)
		{
			line = line.Trim();
			// Blank lines and lines starting with # are skipped without being echoed.
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			host.Execute(line);
		}
		return 0;
	}

	public void Execute(string line)
	{
		// Runs of spaces give no empty words. Each command must carry its arguments, because they
		// are read by index without a check.
		string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (words[0])
		{
			case "wait": Engine.Run(Number(words[1])); break;
			case "tap": Tap(words[1], words.Length > 2 ? words[2] : null); Engine.Step(); break;
			// A frame is stepped between press and release so the game sees the key held for
			// exactly one frame.
			case "key": Input.PressKey(Key(words[1])); Engine.Step(); Input.ReleaseKey(Key(words[1])); Engine.Step(); break;
			case "keydown": Input.PressKey(Key(words[1])); Engine.Step(); break;
			case "keyup": Input.ReleaseKey(Key(words[1])); Engine.Step(); break;
			case "touch": Input.Touch(TouchPoint(words)); Engine.Step(); break;
			case "release": Input.Release(); Engine.Step(); break;
			case "drag": Drag(words[1], Number(words[2]), Number(words[3])); break;
			// The text is rejoined with single spaces, so runs of spaces inside it become one.
			case "type": Type(words[1], string.Join(" ", words.Skip(2))); break;
			case "pause": Engine.Pause(true); Engine.Step(); break;
			case "resume": Engine.Pause(false); Engine.Step(); break;
			case "show": Show(); break;
			default: m_Out.WriteLine("[host] unknown command: " + words[0]); break;
		}
	}

	// a side of the screen, or a screen point in pixels from the bottom left
	static Vector3 TouchPoint(string[] words)
	{
		if (words.Length > 2) return new Vector3(Number(words[1]), Number(words[2]), 0);
		// For an 800 by 600 screen, left is (200, 300) and right is (600, 300). Any word other
		// than "left" counts as right.
		return new Vector3(Screen.width * (words[1] == "left" ? 0.25f : 0.75f), Screen.height * 0.5f, 0);
	}

	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name); }

	// script numbers are written with a dot whatever the machine's culture
	static float Number(string word) { return float.Parse(word, System.Globalization.CultureInfo.InvariantCulture); }

	// the object at a path whose first segment is an active object's name; NAME[i] is the i-th child of that name
	public GameObject Find(string path)
	{
		string[] parts = path.Split('/');
		// Only active objects are searched, and the first one with a matching name wins.
		GameObject top = Engine.ActiveObjects().FirstOrDefault(g => g.name == parts[0]);
		Transform t = top == null ? null : top.transform;
		for (int i = 1; i < parts.Length && t != null; i++)
		{
			// LastIndexOf lets a name contain '[' itself. For "Row[2]", open is 3, so the name is
			// "Row" and the index is the one character at 4, which is 2.
			int open = parts[i].LastIndexOf('[');
			if (open < 0 || !parts[i].EndsWith("]")) { t = t.Find(parts[i]); continue; }
			string name = parts[i].Substring(0, open);
			int index = int.Parse(parts[i].Substring(open + 1, parts[i].Length - open - 2));
			// The index counts only direct children with that name, in sibling order. An index
			// past the end gives null and ends the walk.
			t = t.Cast<Transform>().Where(c => c.name == name).Skip(index).FirstOrDefault();
		}
		return t == null ? null : t.gameObject;
	}

	public void Tap(string path, string handler)
	{
		GameObject target = Find(path);
		if (target == null || !target.activeInHierarchy)
		{
			m_Out.WriteLine("[host] not on screen: " + path);
			return;
		}
		// UIButton.current is set before OnClick so handlers that read it see this button, or null
		// when the target has none.
		UIButton.current = target.GetComponent<UIButton>();
		Engine.Message(target, "OnClick");
		if (handler == null) return;
		// The search starts at the target itself. The first component with a method of that name
		// is used, and only once, even if the call threw.
		for (Transform t = target.transform; t != null; t = t.parent)
		{
			foreach (MonoBehaviour b in t.GetComponents<MonoBehaviour>())
			{
				MethodInfo m = b.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m == null) continue;
				// A one-parameter method receives the tapped object. Any other method is called
				// with no arguments.
				try { m.Invoke(b, m.GetParameters().Length == 1 ? new object[] { target } : null); }
				catch (TargetInvocationException e) { m_Out.WriteLine("[error] " + handler + ": " + e.InnerException); }
				return;
			}
		}
		m_Out.WriteLine("[host] no handler " + handler + " above " + path);
	}

	// the player drags a scroll view's content by DX, DY pixels
	void Drag(string path, float dx, float dy)
	{
		GameObject target = Find(path);
		if (target == null || !target.activeInHierarchy) { m_Out.WriteLine("[host] not on screen: " + path); return; }
		target.GetComponent<UIScrollView>().Drag(new Vector3(dx, dy, 0));
		Engine.Step();
	}

	void Type(string path, string text)
	{
		GameObject target = Find(path);
		if (target == null) { m_Out.WriteLine("[host] not on screen: " + path); return; }
		target.GetComponent<UIInput>().value = text;
		Engine.Step();
	}

	// the active screens with their visible objects (labels' texts, sprites' names), then the player's coins and stars,
	// the game state and the ball
	public void Show()
	{
		Dictionary<Transform, List<string>> groups = new Dictionary<Transform, List<string>>();
		foreach (GameObject go in Engine.ActiveObjects())
		{
			Transform holder = Holder(go.transform);
			// Only objects under a FrameBase, or whose root holds a RootBase, are listed.
			if (holder.GetComponents<FrameBase>().Length == 0 && holder.GetComponents<RootBase>().Length == 0) continue;
			// The group is made before the leaf filter, so a screen with nothing listable still
			// prints its header.
			if (!groups.ContainsKey(holder)) groups[holder] = new List<string>();
			// Only leaves are listed: the holder itself and objects with an active child are
			// skipped.
			if (go.transform == holder || go.transform.Cast<Transform>().Any(c => c.gameObject.activeSelf)) continue;
			UILabel label = go.GetComponents<UILabel>().FirstOrDefault();
			UISprite sprite = go.GetComponents<UISprite>().FirstOrDefault();
			UIToggle toggle = go.GetComponents<UIToggle>().FirstOrDefault();
			string text = "";
			if (label != null && label.text.Length > 0) text += " \"" + label.text.Replace("\n", "\\n") + "\"";
			if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) text += " [" + sprite.spriteName + "]";
			if (toggle != null) text += toggle.value ? " (checked)" : " (unchecked)";
			groups[holder].Add("  " + Relative(go.transform, holder) + text);
		}
		foreach (KeyValuePair<Transform, List<string>> kv in groups)
		{
			m_Out.WriteLine("== " + kv.Key.name);
			foreach (string l in kv.Value) m_Out.WriteLine(l);
		}
		m_Out.WriteLine("coins " + UserData.instance.getCoin() + "  stars " + UserData.instance.getTotalStarCount());
		MgrGamePlay play = UnityEngine.Object.FindObjectOfType<MgrGamePlay>();
		if (play != null && play.ballObject != null && play.ballObject.gameObject.activeInHierarchy)
		{
			Vector3 p = play.ballObject.transform.localPosition;
			Vector2 cell = play.getCoordinate(new Vector2(p.x, p.y));
			m_Out.WriteLine("state " + play.getGamePlayState() + "  ball " + p + " cell (" + cell.x + ", " + cell.y + ")");
			MgrGPG gpg = UnityEngine.Object.FindObjectOfType<MgrGPG>();
			if (gpg != null && gpg.gameService.MultiBall != null && gpg.gameService.MultiBall.gameObject.activeInHierarchy)
				m_Out.WriteLine("other ball " + gpg.gameService.MultiBall.localPosition);
		}
	}

	static Transform Holder(Transform t)
	{
		// The nearest FrameBase counts, starting with the object itself. Without one, the root is
		// the holder.
		for (Transform p = t; p != null; p = p.parent)
			if (p.GetComponents<FrameBase>().Length > 0) return p;
		return t.root;
	}

	static string Relative(Transform t, Transform holder)
	{
		List<string> names = new List<string>();
		for (Transform p = t; p != null && p != holder; p = p.parent) names.Insert(0, p.name);
		// "." stands for the holder itself.
		return names.Count == 0 ? "." : string.Join("/", names);
	}
}
