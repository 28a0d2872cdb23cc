using System;
using System.Globalization;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The Unity player's part: sets the engine up, loads Title and takes the commands
/// show, click NAME [N], tap, wait SECONDS and quit from standard input.
/// </summary>
public static class GameHost {

	/// <summary>A new world on the given prefs file (a new file is a new install), with Title loaded.</summary>
	public static void Start(string prefsPath) {
		Engine.Reset(prefsPath);
		Scheduler.DefaultSchedulers.TimeBasedOperations = new FrameScheduler();
		Views.Register();
		SceneManager.LoadScene("Title");
		Engine.Step();
	}

	/// <summary>Runs one command; returns what it has to say beyond the lines printed while it ran.</summary>
	public static string Run(string line) {
		var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.Length == 0 ? "" : words[0]) {
		case "show":
			return Engine.Describe();
		case "click":
			int n = 1;
			if (words.Length < 2 || (words.Length > 2 && !int.TryParse(words[2], out n))) return "usage: click NAME [N]";
			if (!Engine.Click(words[1], n)) return "no active, enabled button named " + words[1] + (n > 1 ? " #" + n : "");
			Engine.Step();
			return "";
		case "tap":
			Engine.Tap();
			return "";
		case "wait":
			if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds)) return "usage: wait SECONDS";
			Engine.Wait(seconds);
			return "";
		default:
			return "commands: show, click NAME [N], tap, wait SECONDS, quit";
		}
	}

	static void Main(string[] args) {
		Start(args.Length > 0 ? args[0] : "save.prefs");
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
			Console.WriteLine("> " + line.Trim());
			string said = Run(line);
			if (said.Length > 0) Console.WriteLine(said.TrimEnd('\n'));
		}
		PlayerPrefs.Save();
	}
}
