// The start: builds the first scene and runs frames, taking the player's typed commands from standard
// input and printing, after each, the text the screen shows and the new log lines.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	const string Help =
		"commands: click <button text> | tap <x> <y> | type <text> | enter | key <name> | slide <index> <value> | wait <seconds> | help | quit\n" +
		"  (screen pixels from the bottom left of 1024x768; key names: Escape, Return, A..Z, Alpha0..Alpha9, BackQuote)";

	/// <summary>
	/// Index of the first log entry not yet printed; Show moves it forward, so each entry prints
	/// once.
	/// </summary>
	static int s_logShown;

	public static void Main()
	{
		Application.LogToConsole = false;
		Console.WriteLine(Help);
		FirstScene.Build();
		Player.Run(1f);
		Show();
		string line;
		while (!Player.Quitting && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			// Blank lines and lines starting with # are skipped, so a file of commands can be
			// piped in.
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			Command(line);
			Show();
		}
	}

	/// <summary>Queues the command's input and runs the frames it takes.</summary>
	static void Command(string line)
	{
		int space = line.IndexOf(' ');
		string verb = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
		// For "tap 10 20": verb "tap", rest "10 20", args ["10", "20"]; click and type take rest
		// whole, spaces included.
		string[] args = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// Frames to run after the command; only wait changes it, so "wait 2.5" runs 2.5 seconds.
		float seconds = 1f;
		try
		{
			switch (verb.ToLowerInvariant())
			{
				case "click": Player.Click(rest); break;
				case "tap": Player.Tap(new Vector2(Number(args[0]), Number(args[1]))); break;
				case "type": Player.Type(rest); break;
				case "enter": Player.Enter(); break;
				case "key": Player.Key((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); break;
				case "slide": Player.Slide(int.Parse(args[0], CultureInfo.InvariantCulture), Number(args[1])); break;
				case "wait": seconds = Number(rest); break;
				// These cases return before Player.Run, so they run no frames.
				case "quit": Application.Quit(); return;
				case "help": Console.WriteLine(Help); return;
				default: Console.WriteLine("unknown command; type help"); return;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException)
		{
			Console.WriteLine("bad command: " + e.Message + "; type help");
			return;
		}
		Player.Run(seconds);
	}

	/// <summary>
	/// Invariant culture, so "0.5" parses the same in any locale.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static void Show()
	{
		Console.WriteLine("screen: " + string.Join(" | ", Player.Screen.Select(t => t.Replace("\n", " "))));
		for (; s_logShown < Player.Log.Count; s_logShown++)
			Console.WriteLine("  log: " + Player.Log[s_logShown].Split('\n')[0]);
	}
}
