// Starts the game as the engine would: reads PlayerPrefs.txt, loads "Bridge", then plays frames
// at 60 to a second of game time from commands read on standard input, one a line, and writes
// PlayerPrefs.txt back when the input ends.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
	/// <summary>
	/// A click with exactly two words that both parse as invariant floats is a screen point;
	/// anything else falls through to the next "click" case and is taken as an object name.
	/// </summary>
	static bool IsNumber(string s) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out _);

	const string PrefsFile = "PlayerPrefs.txt";

	public static void Main()
	{
		Scenes.Register();
		Engine.SceneLoaded += scene => Console.WriteLine($"== scene {scene}");
		PlayerPrefs.Load(PrefsFile);
		Engine.LoadScene("Bridge");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// Blank lines and lines starting with # are skipped with no echo and no frame.
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			switch (words[0])
			{
				// Runs the given seconds of game time, prints every text on screen with its
				// newlines shown as \n, and then skips the single frame at the end of the loop.
				case "wait":
					Engine.Run(Number(words[1]));
					Console.WriteLine("   on screen: " + string.Join(" | ", Engine.Texts().Select(t => t.Replace("\n", "\\n"))));
					continue;
				// A key name that is not a KeyCode matches no case and lands in default as an
				// unknown command.
				case "key" when Enum.TryParse<KeyCode>(words[1], out var key): Engine.Press(key); break;
				case "click" when words.Length == 3 && IsNumber(words[1]) && IsNumber(words[2]):
					Engine.Click(Number(words[1]), Number(words[2]));
					break;
				case "click":
					var name = string.Join(" ", words.Skip(1));
					// An object name that is not found is reported and skipped, so no frame runs
					// for it.
					if (Engine.Named(name) == null) { Console.Error.WriteLine($"no object {name}"); continue; }
					var p = Scenes.ScreenPoint(name);
					Engine.Click(p.x, p.y);
					break;
				case "tap": Engine.Tap(Number(words[1]), Number(words[2])); break;
				case "button": Engine.PressButton(string.Join(" ", words.Skip(1))); break;
				case "prefs":
					foreach (var kv in PlayerPrefs.All) Console.WriteLine($"   {kv.Key} = {kv.Value}");
					continue;
				default: Console.Error.WriteLine("unknown command: " + line); continue;
			}
			// Each key, click, tap or button command is followed by exactly one frame, so the
			// input is seen once.
			Engine.Frame();
		}
		// Prefs are written back only after standard input reaches its end.
		PlayerPrefs.Save(PrefsFile);
	}
}
