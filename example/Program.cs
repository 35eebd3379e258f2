// The example host: builds a scene of the game on the stand-in engine, then reads commands on stdin.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		// With no argument the host starts the "knight" scene.
		string scene = args.Length > 0 ? args[0] : "knight";
		if (!Scenes.Start(scene))
		{
			Console.Error.WriteLine("unknown scene '" + scene + "'; scenes: " + string.Join(", ", Scenes.Names));
			// Exit code 2 marks an unknown scene name; the message lists every key Scenes has a
			// builder for.
			return 2;
		}
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// RemoveEmptyEntries keeps runs of spaces from producing empty words, so w[0] is
			// always the command word.
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			if (w[0] == "quit" || Application.QuitRequested) break;
			// A bad number, too few words (w[1] past the end) or an unknown key or touch phase
			// name prints "? " plus the line, and the loop reads on; any other exception is not
			// caught here.
			try { Command(w, line.Trim()); }
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
			{ Console.WriteLine("? " + line.Trim()); }
			// QuitRequested is checked again here so that a command that quits the game ends the
			// loop at once.
			if (Application.QuitRequested) break;
		}
		return 0;
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
	/// <summary>
	/// Rest drops the first words and joins the rest with single spaces. For example, "type 3
	/// hello   world" with words 2 gives "hello world".
	/// </summary>
	static string Rest(string line, int words) { return string.Join(" ", line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(words)); }

	static void Command(string[] w, string line)
	{
		switch (w[0])
		{
			case "run": Host.Run(F(w[1])); break;
			case "key": Host.PressKey(Enum.Parse<KeyCode>(w[1], true)); Host.Step(); break;
			case "mouse":
				Host.MoveMouse(F(w[1]), F(w[2]));
				// A fourth word of "down" presses button 0, and any other fourth word releases it.
				if (w.Length > 3) Host.MouseButton(0, w[3] == "down");
				Host.Step();
				break;
			case "touch": Host.Touch(F(w[1]), F(w[2]), Enum.Parse<TouchPhase>(w[3], true)); Host.Step(); break;
			case "click":
				// Scenes.Click steps a frame only when it finds an active, enabled collider, so a
				// failed click leaves the frame count unchanged.
				if (!Scenes.Click(Rest(line, 1))) Console.WriteLine("no clickable object " + Rest(line, 1));
				break;
			case "gui": Host.ClickGUI(Rest(line, 1)); Host.Step(); break;
			case "type": Host.TypeGUI(int.Parse(w[1]), Rest(line, 2)); Host.Step(); break;
			case "show": Console.Write(Scenes.Show()); break;
			default: Console.WriteLine("? " + line); break;
		}
	}
}
