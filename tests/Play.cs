// Starts a scene as example/ builds it, from a fresh engine and empty PlayerPrefs, and plays it
// with input as a player gives it.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
	static bool registered;
	protected readonly StringWriter log = new StringWriter(), errors = new StringWriter();
	readonly TextWriter console = Console.Out, consoleErrors = Console.Error;

	protected Play()
	{
		if (!registered) { Scenes.Register(); registered = true; }
		Engine.Reset();
		Social.SignOut();
		UnityEngine.Random.InitState(7);
		TitleScript.levelIndex = 0;
		BridgeScriptNew.once = false;
		TimerScript.oldM = 0;
		Console.SetOut(log);
		Console.SetError(errors);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		Console.SetError(consoleErrors);
	}

	protected static void Load(string scene, int level = 0)
	{
		TitleScript.levelIndex = level;
		Engine.LoadScene(scene);
	}

	// Starts S01 on a level whose stored record is given (above 1 skips the tutorial).
	protected static void Level(int level, float record)
	{
		PlayerPrefs.SetFloat("NewRecord" + level, record);
		Load("S01", level);
		Engine.Frame();
	}

	protected static BarrierScript Barriers => Find<BarrierScript>();
	protected static Transform Motor => Engine.Named("Motor").transform;
	protected static TextMesh Info => Find<TextMesh>("Info");

	protected static void Run(float seconds) => Engine.Run(seconds);

	// Runs frames until the condition holds, for at most the given seconds of game time.
	protected static bool RunUntil(Func<bool> condition, float seconds = 30)
	{
		for (int i = 0; i < seconds * 60; i++) { if (condition()) return true; Engine.Frame(); }
		return condition();
	}

	protected static void Key(KeyCode key) { Engine.Press(key); Engine.Frame(); }
	protected static void Button(string name) { Assert.True(Engine.PressButton(name)); Engine.Frame(); }

	protected static void Click(string name)
	{
		var p = Scenes.ScreenPoint(name);
		Engine.Click(p.x, p.y);
		Engine.Frame();
	}

	protected static T Find<T>(string name = null) where T : class =>
		Engine.Objects.Where(o => name == null || o.name == name).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);

	protected static string Texts => string.Join(" | ", Engine.Texts());
}
