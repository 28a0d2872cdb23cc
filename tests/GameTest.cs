using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh engine world on a new prefs file, as a new install would, and drives
/// the game through the host's own commands.
/// </summary>
public abstract class GameTest : IDisposable {
	readonly string _prefs = Path.GetTempFileName();

	protected GameTest() {
		Console.SetError(TextWriter.Null);
		File.Delete(_prefs);
		// 一度のアプリ起動の間だけ残る static: 新しい起動の値に戻す
		SetStatic(typeof(TitleSceneManager), "_initialize", false);
		SetStatic(typeof(LoadingDummyStartManager), "_startAdCount", 0);
		JumpGameSceneManager._gameOverCount = 0;
		JumpGameSceneManager._endlessMode = false;
		JumpGameSceneManager._selectStage = 0;
		ContinuePanelManager._rewardRestartCount = 0;
		RewardBasedVideoAd.Unavailable = false;
		InterstitialAd.Unavailable = false;
		Screen.dpi = 480f;
		UnityEngine.Random.InitState(7);
		GameHost.Start(_prefs);
	}

	public void Dispose() { File.Delete(_prefs); }

	/// <summary>The app quits (prefs saved) and starts again on the same prefs file.</summary>
	protected void Restart() {
		PlayerPrefs.Save();
		SetStatic(typeof(TitleSceneManager), "_initialize", false);
		GameHost.Start(_prefs);
	}

	/// <summary>Opens JumpGame on a stage straight away (next frame), as the stage panel's start does.</summary>
	protected static void OpenStage(int stage) {
		JumpGameSceneManager._selectStage = stage;
		UnityEngine.SceneManagement.SceneManager.LoadScene("JumpGame");
	}

	protected static void SetStatic(Type type, string field, object value) {
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
	}

	/// <summary>Runs host commands; returns the lines printed and said.</summary>
	protected static string Run(params string[] commands) {
		int from = Engine.Printed.Count;
		string said = string.Concat(commands.Select(GameHost.Run));
		return string.Join("\n", Engine.Printed.Skip(from)) + "\n" + said;
	}

	protected static string Show() { return GameHost.Run("show"); }

	protected static int Points { get { return PlayerPrefs.GetInt("susi_point_prefs"); } }
}
