/*
 * Drives the game through a scripted host: Run sends click and wait commands and returns the lines
 * printed, Show returns the current scene tree as text, and Points reads the saved point total.
 * Helpers chain the title, stage select and loading screen to reach a stage, or open a stage
 * directly. Tests then check result panels, the ad lines printed and PlayerPrefs keys. Static
 * fields on JumpGameSceneManager are set directly to steer counters, and Do captures only the
 * lines printed during a direct method call.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Result panels (R1-R7), the ads around them (A1-A3) and the rules they rest on.</summary>
public class ResultTests : GameTest {
	/// <summary>
	/// Inter is the whole line an interstitial prints, while Fail and Cont are bare ids that the
	/// tests join with a rectangle position.
	/// </summary>
	const string Inter = "[ad] interstitial YOUR_MOVIE_ERROR_AD_UNIT_ID", Fail = "YOUR_ADMOB_GAME_FAILED_AD_UNIT_ID";
	const string Cont = "YOUR_ADMOB_CONTINUE_AD_UNIT_ID", Banner = "[ad] banner YOUR_ADMOB_BANNER_AD_UNIT_ID at Bottom";

	static JumpGameSceneManager Game => JumpGameSceneManager.Instance;

	/// <summary>Title → stage select (first or second playable panel) → loading → the stage.</summary>
	static string Play(int stage) {
		// Stage 0 is already playable after the first start, so once this key is 1 the wanted
		// stage is the first enabled panel for stage 0 and the second for any other.
		PlayerPrefs.SetInt("stage_select_can_prefs" + stage, 1);
		// The ten-second wait covers the loading screen before the start button appears; S2
		// measures that screen at under about 10 s.
		return Run("click OnStageSelectButton", "click StagePanel(Clone) " + (stage > 0 ? 2 : 1), "wait 10", "click OnMoveGameScene");
	}

	/// <summary>
	/// The help panel must be dismissed before play on stage 0, and 21 seconds with no tap lets the
	/// run reach the clear.
	/// </summary>
	static string ClearStage0() { return Play(0) + Run("click HideHelpPanel", "wait 21"); }

	/// <summary>Stage 1 with no tap: death at its gap, past 70 %.</summary>
	static string DieOnStage1() { return Play(1) + Run("wait 14"); }

	/// <summary>
	/// Skips the menus; the short wait lets the scene start before panels are opened by direct
	/// calls.
	/// </summary>
	static void Open(int stage) {
		OpenStage(stage);
		Run("wait 0.1");
	}

	/// <summary>The lines printed while a direct call runs.</summary>
	static string Do(Action action) {
		// The count is taken before the call, so the lines skipped are exactly those already
		// printed.
		int from = Engine.Printed.Count;
		action();
		return string.Join("\n", Engine.Printed.Skip(from));
	}

	/// <summary>
	/// Reads the points just earned from the first GetSpText label of the form "&lt;n&gt;pt"; with
	/// no such label the empty match makes int.Parse throw.
	/// </summary>
	static int Got(string show) { return int.Parse(Regex.Match(show, "GetSpText \"(\\d+)pt\"").Groups[1].Value); }

	/// <summary>
	/// Exactly one Chara line must appear in the tree, so opening a result panel must not add a
	/// second character.
	/// </summary>
	static void OneChara(string show) { Assert.Single(Regex.Matches(show, "\n      Chara\\d")); }

	[Fact]
	public void R1_ClearPanelAddsPointsUnlocksAndResetsDeathLine() {
		// A saved death line and two counted results are seeded: the clear must reset the first,
		// and, being the third result, must show the interstitial.
		PlayerPrefs.SetFloat("stage_last_death_prefs0", 15f);
		JumpGameSceneManager._gameOverCount = 2;
		string said = ClearStage0(), show = Show();
		int got = Got(show);
		Assert.Contains("Clearpanel(Clone)", show);
		Assert.InRange(got, 10, 20);
		Assert.Equal(got + 6, Points); // + two items
		Assert.Contains("StockSpText \"" + Points + "pt\"", show);
		// Clearing sets the next stage to 1 (playable) and this one to 2 (cleared).
		Assert.Equal(1, PlayerPrefs.GetInt("stage_select_can_prefs1"));
		Assert.Equal(2, PlayerPrefs.GetInt("stage_select_can_prefs0"));
		Assert.Equal(0f, PlayerPrefs.GetFloat("stage_last_death_prefs0"));
		OneChara(show);
		Assert.Contains(Inter, said);
	}

	[Fact]
	public void R2_ClearGoesToTitleOrStageSelect() {
		ClearStage0();
		Run("click OnTitleSceneButton", "wait 0.1");
		Assert.StartsWith("scene Title", Show());
		Open(0);
		// The clear panel is reopened by a direct call, so the stage need not be played again.
		Game.OpenClearPanel();
		Run("click OnStageBackButton", "wait 0.1");
		Assert.StartsWith("scene StageSelect", Show());
	}

	[Fact]
	public void R3_DoublePointsWithTheVideo() {
		ClearStage0();
		int got = Got(Show()), points = Points;
		Assert.Contains("[ad] video", Run("click OnRewardButton", "wait 0.1"));
		string show = Show();
		// The panel shows twice the earned points, but the total grows by got only, since got was
		// already added; with got 15 and 100 saved, the panel reads 30 and the total 115.
		Assert.Equal(got * 2, Got(show));
		Assert.Equal(points + got, Points);
		Assert.Contains("RewardMessage \"Thank You！\"", show);
		// The reward button is removed, so doubling cannot be claimed twice.
		Assert.DoesNotContain("OnRewardButton", show);
	}

	[Fact]
	public void R4_ContinueAfterDeathPastSeventyPercent() {
		// Stage 1 kills the idle character past 70 %, so a continue is offered instead of the
		// failed panel.
		string said = DieOnStage1(), show = Show();
		Assert.Contains("ContinuePanel(Clone)", show);
		Assert.DoesNotContain("FailedPanel(Clone)", show);
		OneChara(show);
		Assert.Contains("[ad] rectangle " + Cont + " at 30,370", said);
		Assert.Contains("[ad] video", Run("click OnContinueOKRewardMovieShow", "wait 0.1"));
		Run("click OnContinueTap");
		var chara = Game.GetUseCharacter();
		// Continuing puts the character back at x 0, just above 700 and moving up, with the game
		// unpaused.
		Assert.Equal(0f, chara.transform.localPosition.x);
		Assert.InRange(chara.transform.localPosition.y, 700.01f, 730f);
		Assert.True(chara.GetComponent<Rigidbody2D>().velocity.y > 0f);
		Assert.False(Game.GetPause());
		float rate = StageControl.Instance.GetStageCurrentRate();
		Run("wait 1");
		// A rising stage rate over one second shows play has really resumed.
		Assert.True(StageControl.Instance.GetStageCurrentRate() > rate);
		Assert.DoesNotContain("ContinueTapPanel", Show());
	}

	[Fact]
	public void R5_FailedPanelThenRetryPlacesTheRestartLabel() {
		string said = Play(3) + Run("wait 11"), show = Show(); // enemy on line 6, below 70 %
		Assert.Contains("[ad] rectangle " + Fail + " at 30,20", said);
		Assert.Contains("FailedPanel(Clone)", show);
		OneChara(show);
		Assert.InRange(Got(show), 2, 8);
		Assert.Contains("StockSpText \"" + Points + "pt\"", show);
		float line = PlayerPrefs.GetFloat("stage_last_death_prefs3");
		Assert.InRange(line, 12f, 20f);
		Run("wait 1");
		Assert.DoesNotContain("ContinuePanel", Show());
		// The failed panel's button plus the loading wait starts the same stage again, now with
		// the restart label.
		Run("click OnStageBackButton", "wait 8");
		Assert.Equal(3, JumpGameSceneManager._selectStage);
		Assert.Contains("RestartLabel(Clone)", Show());
		// A row whose second field is "3" is the restart label.
		Assert.Contains(StageControl.Instance.GetStageData((int)line - 10), r => r[1] == "3");
	}

	[Fact]
	public void R6_ReviewPanelAfterStageFive() {
		Open(4);
		Game.OpenClearPanel();
		Run("click OnTitleSceneButton", "wait 0.1");
		Assert.Contains("ReviewPanel(Clone)", Show());
		// The review links print their open-url lines but leave the scene in JumpGame; only
		// CancelReview goes on to the title.
		Assert.Contains("[open url] https://play.google.com/store/apps/details?id=", Run("click OpenReview"));
		Assert.Contains("[open url] mailto:", Run("click OpenImprovement"));
		Assert.StartsWith("scene JumpGame", Show());
		Run("click CancelReview", "wait 0.1");
		Assert.StartsWith("scene Title", Show());
	}

	static string Tweet(int n) {
		// Taps the n-th share button and URL-decodes the text parameter of the printed Twitter
		// intent line.
		string url = Run("click OnTwitterButton " + n).Split('\n').First(l => l.StartsWith("[open url]"));
		return Uri.UnescapeDataString(url.Replace("[open url] https://twitter.com/intent/tweet?text=", ""));
	}

	[Fact]
	public void R7_TweetsARandomMessageOfItsPanel() {
		Open(1);
		Game.OpenClearPanel();
		Game.OpenFailedPanel();
		for (int n = 1; n <= 2; n++) {
			var tweets = Enumerable.Range(0, 8).Select(i => Tweet(n)).ToList();
			Assert.All(tweets, t => Assert.Contains(t, n == 1 ? ConstantsManager.TWEET_STAGE_CLEAR_MESSAGE : ConstantsManager.TWEET_STAGE_FAILED_MESSAGE));
			// Eight draws with more than one distinct text show the message is picked at random
			// rather than fixed.
			Assert.True(tweets.Distinct().Count() > 1);
		}
	}

	[Fact]
	public void A1_BannerShownInGameHiddenWhileContinuePanelShows() {
		// The title shows no banner.
		Assert.DoesNotContain("[ad] banner", Run("wait 1"));
		Assert.Contains(Banner, Play(1));
		// Dying past 70 % opens the continue panel, and hiding the banner is the last thing
		// printed.
		Assert.EndsWith("[ad] hide banner YOUR_ADMOB_BANNER_AD_UNIT_ID", Run("wait 14").TrimEnd());
		// Cancelling the continue shows the banner again.
		Assert.Contains(Banner, Run("click OnContinueCancel"));
	}

	[Fact]
	public void A2_FiveRectanglesPlacedByOffsetWithPanelsAndOneShotCallback() {
		var rect = AdRectangleManager.Instance;
		var ids = new[] { rect.stagestartId, rect.stagestartCunningId, rect.titletransitionId, Fail, Cont };
		// The five ids must differ so that each pass checks its own ad.
		Assert.Equal(5, ids.Distinct().Count());
		int calls = 0;
		foreach (string id in ids) {
			// The offset moves the ad inward from its edge: 25 at Top with offset 5, 360 at Bottom
			// with offset 10 against 370 with none.
			Assert.Contains("[ad] rectangle " + id + " at 30,25", Do(() => rect.Reset(id, AdPosition.Top, 0, 5, true)));
			Assert.Contains("RectangleAdjustPanelUp", Show());
			// The callback is set after the show and counted across all passes; ending at 5 means
			// each id's callback ran on the first Hide only.
			rect._closeCallback = () => calls++;
			Assert.Equal(2, Regex.Matches(Do(rect.Hide), "hide rectangle " + id).Count); // hidden, reloaded hidden
			Assert.DoesNotContain("RectangleBackgroundPanel", Show());
			Assert.Contains("[ad] rectangle " + id + " at 30,360", Do(() => rect.Reset(id, AdPosition.Bottom, 0, 10, true)));
			Assert.Contains("RectangleAdjustPanelDown", Show());
			rect.Hide();
			Assert.Contains("[ad] rectangle " + id + " at 30,370", Do(() => rect.Reset(id, AdPosition.Bottom)));
			Assert.DoesNotContain("RectangleBackgroundPanel", Show());
			rect.Hide();
		}
		Assert.Equal(5, calls);
		Screen.dpi = 420f; // scale 2.625: centred, 20 above the bottom of a 411 x 731 screen
		Assert.Contains("[ad] rectangle " + Fail + " at 55,461", Do(() => rect.Reset(Fail, AdPosition.Bottom)));
	}

	[Fact]
	public void A3_InterstitialShownOnAskAndReloadedAfterCloseOrFailedLoad() {
		InterstitialAd.Unavailable = true; // both fail to load at start; then the network is back
		Restart();
		InterstitialAd.Unavailable = false;
		var ads = CommonObjectManager.Instance;
		// Both ids failed to load at start; each is shown, then the short wait allows the close
		// and reload before the second show must succeed.
		foreach (string id in new[] { AdInterstitialManager.Instance.movieErrorId, AdInterstitialManager.Instance.countshowId }) {
			Assert.Contains("[ad] interstitial " + id, Do(() => ads.ShowInterstitial(id)));
			Run("wait 0.1");
			Assert.Contains("[ad] interstitial " + id, Do(() => ads.ShowInterstitial(id)));
		}
	}

	[Fact]
	public void ContinueEveryThirdDeathOrFromSeventyPercentAfterHalfASecond() {
		// On stage 1 the first two deaths end on the failed panel; the third turns into a continue
		// panel after half a second.
		Open(1);
		for (int death = 1; death <= 3; death++) {
			Game.ContinueConfirmOpen();
			// At 0.4 s the failed panel is still up; by 0.6 s the continue panel replaces it on
			// the third death only.
			Run("wait 0.4");
			Assert.Contains("FailedPanel(Clone)", Show());
			Run("wait 0.2");
			Assert.Equal(death == 3, Show().Contains("ContinuePanel(Clone)"));
			Assert.Equal(death == 3, !Show().Contains("FailedPanel(Clone)"));
		}
		// Cancelling the continue falls back to the failed panel.
		Run("click OnContinueCancel");
		Assert.Contains("FailedPanel(Clone)", Show());
		Run("click OnTitleSceneButton", "wait 0.1");
		Assert.StartsWith("scene Title", Show());
		Open(0);
		Run("click HideHelpPanel");
		foreach (int line in new[] { 20, 21 }) { // of 20 + 10
			while (StageControl.Instance.GetStageCurrentRate() < line / 30f) Run("wait 0.02");
			Game.ContinueConfirmOpen();
			Run("wait 0.6");
			Assert.Equal(line == 21, Show().Contains("ContinuePanel(Clone)"));
		}
	}

	[Fact]
	public void InterstitialEveryThirdResultOfAnyKindAndFailedBlocksTaps() {
		for (int i = 0; i < 9; i++) {
			Open(1);
			Action[] results = { Game.OpenClearPanel, Game.OpenFailedPanel, Game.OpenEndlessRankingPanel };
			// The index (i + i/3) % 3 puts a different result kind on each third call: i 2 gives
			// the ranking panel, i 5 the clear, i 8 the failed panel.
			Assert.Equal(i % 3 == 2, Do(results[(i + i / 3) % 3]).Contains(Inter));
		}
		// The last result was a failed panel, whose tap block lifts by 0.25 s.
		Assert.Contains("TapBlockPanel", Show());
		Run("wait 0.25");
		Assert.DoesNotContain("TapBlockPanel", Show());
	}

	[Fact]
	public void PointsStayInTheStageRangeAndClearKeepsACleared2() {
		Open(0);
		for (int s = 0; s < 30; s++) {
			JumpGameSceneManager._selectStage = s;
			// The next stage's key alternates 0 and 2; a clear raises 0 to 1 but must leave a 2
			// alone.
			PlayerPrefs.SetInt("stage_select_can_prefs" + (s + 1), s % 2 * 2);
			for (int i = 0; i < 6; i++) {
				int before = Points;
				Game.OpenClearPanel();
				Assert.InRange(Points - before, ConstantsManager.CLEAR_STAGE_SCORE_MIN[s], ConstantsManager.CLEAR_STAGE_SCORE_MAX[s]);
				before = Points;
				// The failed panel is built from its prefab and Init is called directly, so its
				// points are counted without a death.
				var failed = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefab/FailedPanel"));
				failed.GetComponent<FailedPanelManager>().Init();
				Assert.InRange(Points - before, ConstantsManager.FAILED_STAGE_SCORE_MIN[s], ConstantsManager.FAILED_STAGE_SCORE_MAX[s]);
				UnityEngine.Object.Destroy(failed);
			}
			Assert.Equal(s % 2 == 1 ? 2 : 1, PlayerPrefs.GetInt("stage_select_can_prefs" + (s + 1)));
		}
	}

	[Fact]
	public void ReviewOnlyAfterStagesFiveTenAndSoOn() {
		for (int s = 0; s < 30; s++) {
			Open(s);
			Game.OpenClearPanel();
			Run("click OnStageBackButton", "wait 0.1");
			// Only stage indices 4, 9, 14 and so on, the fifth, tenth and later multiples of five,
			// show the review panel.
			Assert.Equal((s + 1) % 5 == 0, Show().Contains("ReviewPanel(Clone)"));
		}
	}

	[Fact]
	public void WithoutVideoDoublingAndContinueAreGrantedAtOnceWithAnInterstitial() {
		RewardBasedVideoAd.Unavailable = true; // the video loaded at start is the last one
		Open(1);
		Game.OpenContinuePanel();
		// The last loaded video still serves the continue, so no interstitial is shown.
		Assert.DoesNotContain(Inter, Run("click OnContinueOKRewardMovieShow", "wait 0.1"));
		Game.OpenClearPanel();
		int got = Got(Show());
		// With no video left, doubling falls back to an interstitial and still doubles the points.
		Assert.Contains(Inter, Run("click OnRewardButton"));
		Assert.Equal(got * 2, Got(Show()));
		Game.OpenContinuePanel();
		Assert.Contains(Inter, Run("click OnContinueOKRewardMovieShow"));
		Assert.Contains("OnContinueTap", Show());
	}
}
