using System;
using System.Collections.Generic;
using System.IO;
using Servers;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs the game through the host, as a player would, on a data folder of its own.
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// Holds each variable's value from before the test, so Dispose can put it back.
	/// </summary>
	readonly Dictionary<string, string> m_Saved = new Dictionary<string, string>();
	protected readonly StringWriter Output = new StringWriter();
	protected readonly GameHost Host;
	protected readonly string DataDir;
	protected readonly LocalServers Servers;

	protected GameTest()
	{
		// A new random folder for each test keeps saved progress from leaking between tests.
		// Dispose deletes it.
		DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Set("GAME_DATA_DIR", DataDir);
		Set("GAME_LANGUAGE", "en");
		Set("GAME_COUNTRY", "us");
		Servers = new LocalServers(LocalServers.FreePort());
		Set("GAME_SERVER", Servers.Url);
		Host = new GameHost(Output);
	}

	protected void Set(string name, string value)
	{
		// Only the first Set of a name saves the old value, so setting a name twice still restores
		// the value from before the test. An unset variable is saved as null, and restoring null
		// removes it.
		if (!m_Saved.ContainsKey(name)) m_Saved[name] = Environment.GetEnvironmentVariable(name);
		Environment.SetEnvironmentVariable(name, value);
	}

	// the developer tool of the Windows platform, in English
	protected void UseWindows(string platform)
	{
		Set("GAME_PLATFORM", platform);
		Directory.CreateDirectory(Path.Combine(DataDir, "stageData"));
		File.WriteAllText(Path.Combine(DataDir, "stageData/localization.txt"), "language=en\nlocale=US");
	}

	// start the game and wait until the lobby is up
	protected void StartToLobby()
	{
		Host.Start();
		Run("wait 3");
	}

	// close what opens over the lobby at start: the promotion and the attendance reward
	protected void CloseStartModals()
	{
		Run("key Escape", "tap FrameModalAttend/button_ok onClickOk");
	}

	// the lobby's tile of a stage
	protected static string Tile(int stage)
	{
		// Tiles come in groups of 15. Stage 17 is group 1, item 2.
		return "FrameMainLobby/scrollView_stage/grid/StageGroupListItem(Clone)[" + (stage / 15) + "]/StageListItem(Clone)[" + (stage % 15) + "]";
	}

	// frames until the condition holds, at most the seconds given
	protected bool Until(System.Func<bool> done, float seconds)
	{
		// Steps at most seconds / Engine.FrameDelta frames. The final done() is checked after the
		// last step, so it is true even when the condition held before any step.
		for (int i = 0; i < seconds / Engine.FrameDelta && !done(); i++) Engine.Step();
		return done();
	}

	protected void Run(params string[] commands)
	{
		foreach (string c in commands) Host.Execute(c);
	}

	protected string Show()
	{
		StringWriter w = new StringWriter();
		new GameHost(w).Show();
		// Engine.Echo is pointed back at the test's Output after the second host is built, so
		// later lines do not go to the local writer.
		Engine.Echo = line => Output.WriteLine(line);
		return w.ToString();
	}

	protected T Frame<T>() where T : FrameBase { return UnityEngine.Object.FindObjectOfType<T>(); }

	public void Dispose()
	{
		Engine.Reset();
		Servers.Dispose();
		foreach (KeyValuePair<string, string> kv in m_Saved) Environment.SetEnvironmentVariable(kv.Key, kv.Value);
		// The folder may not exist if nothing was written to it. The delete is recursive.
		if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
	}
}
