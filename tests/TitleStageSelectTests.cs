/*
 * Plays the title and stage select through the host, checking printed lines, the scene tree,
 * PlayerPrefs, and static fields on the ad and tracking classes. Load polls until the start button
 * shows and reports the time taken, Panels reduces each stage panel to one letter, and Loaded
 * counts loaded ads held in a manager's private fields. Restart runs the first start again with
 * the saved prefs kept, so settings set before it act as a returning player's.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Title (T1–T6) and stage select (S1, S2) played through the host.</summary>
public class TitleStageSelectTests : GameTest {
	const string Cunning = "YOUR_ADMOB_STAGE_START_CUNNING_AD_UNIT_ID", StageStart = "YOUR_ADMOB_STAGE_START_AD_UNIT_ID";

	/// <summary>
	/// Occurrences are the pieces minus one; for example, "a-b-c" split on "-" gives 3 pieces and a
	/// count of 2.
	/// </summary>
	static int Count(string text, string part) { return text.Split(part).Length - 1; }

	static int Loaded(object manager) {
		// Only private instance fields holding an Ad are counted.
		return manager.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
			.Select(f => f.GetValue(manager)).OfType<Ad>().Count(ad => ad.IsLoaded());
	}

	/// <summary>Taps the n-th enabled stage panel, runs until the start button shows; the lines printed and the time taken.</summary>
	static (string said, float secs) Load(int n) {
		string said = Run("click StagePanel(Clone) " + n);
		float secs = 0f;
		// Polls every 0.05 s for up to 12 s; a result of 12 means the start button never showed.
		for (; !Show().Contains("OnMoveGameScene") && secs < 12f; secs += 0.05f) said += Run("wait 0.05");
		return (said, secs);
	}

	/// <summary>Each stage panel: L locked (grey, not tappable), P playable (white), C cleared (white, finished mark).</summary>
	static string Panels() {
		return string.Concat(StageSelectSceneManager.Instance.transform.Cast<Transform>().First(t => t.gameObject.name == "StageContents").Cast<Transform>().Select(p => {
			bool on = p.GetComponent<Button>().enabled, grey = p.GetComponent<RawImage>().color.r < 1f;
			bool mark = p.GetChild(1).gameObject.activeSelf;
			// Any other mix of button, colour and mark gives '?', so an inconsistent panel breaks
			// the expected string.
			return !on && grey && !mark ? 'L' : on && !grey ? (mark ? 'C' : 'P') : '?';
		}));
	}

	[Fact]
	public void T1_FirstStartRunsItsBlockOncePerRun() {
		// The prefs, tracking id, bar states and full-screen flag are seeded with values that the
		// first start must change.
		PlayerPrefs.SetInt("susi_point_prefs", 120);
		PlayerPrefs.SetInt("chara_stock_id_prefs0", 0);
		PlayerPrefs.SetInt("stage_select_can_prefs0", 0);
		Partytrack.startedAppId = -1;
		ApplicationChrome.statusBarState = ApplicationChrome.navigationBarState = ApplicationChrome.States.Visible;
		Screen.fullScreen = false;
		var log = new StringWriter();
		// Standard error is redirected so the registration token line can be checked.
		System.Console.SetError(log);
		Restart();
		Assert.Equal(0, Partytrack.startedAppId);
		Assert.Contains("Received Registration Token: local-", log.ToString());
		Assert.Contains("[sound] bgm0", Engine.Printed);
		Assert.Equal(1, Loaded(UnityEngine.Object.FindObjectOfType(typeof(AdmobBannerManager))));
		Assert.Equal(2, Loaded(AdInterstitialManager.Instance));
		Assert.Equal(5, Loaded(AdRectangleManager.Instance));
		Assert.True(RewardBasedVideoAd.Instance.IsLoaded());
		Assert.Equal(1, PlayerPrefs.GetInt("chara_stock_id_prefs0"));
		Assert.Equal(1, PlayerPrefs.GetInt("stage_select_can_prefs0"));
		Assert.Contains("SpText \"120pt\"", Show());
		Assert.Equal(ApplicationChrome.States.Hidden, ApplicationChrome.statusBarState);
		Assert.Equal(ApplicationChrome.States.TranslucentOverContent, ApplicationChrome.navigationBarState);
		Assert.True(Screen.fullScreen);

		// The second visit to the title must not rerun the start block: no tracking start and no
		// bgm0, and each of the two trees shows only one CommonObjectManager.
		Partytrack.startedAppId = -1;
		string said = Run("click OnStageSelectButton", "wait 0.1", "show", "click OnTopButton", "wait 0.1", "show");
		Assert.Equal(-1, Partytrack.startedAppId);
		Assert.DoesNotContain("bgm0", said);
		Assert.Equal(2, Count(said, "CommonObjectManager(Clone)"));
	}

	[Fact]
	public void T2_BackOnTheTitleTheRectangleShowsAfterHalfASecondUnlessLeft() {
		Assert.DoesNotContain("[ad] rectangle", Run("wait 1"));
		// The first return is left after 0.1 s, before its half second is up, so only the second
		// return shows the rectangle, between 0.4 and 0.6 s.
		Run("click OnStageSelectButton", "wait 0.1", "click OnTopButton", "wait 0.1", "click OnStageSelectButton", "wait 0.1", "click OnTopButton");
		Assert.DoesNotContain("[ad] rectangle", Run("wait 0.4"));
		Assert.Contains("[ad] rectangle YOUR_ADMOB_TITLE_TRANSITION_AD_UNIT_ID at 30,295", Run("wait 0.2"));
		// The rectangle is shown once, not repeated.
		Assert.DoesNotContain("[ad] rectangle", Run("wait 1"));
		Assert.Contains("RectangleBackgroundPanel", Show());
		Assert.Contains("RectangleAdjustPanelDown", Show());
		// After it is hidden, leaving within 0.2 s of the next return keeps it from showing.
		Run("click HiddenRectangle", "click OnStageSelectButton", "wait 0.1", "click OnTopButton", "wait 0.2");
		Assert.DoesNotContain("[ad] rectangle", Run("click OnShopButton", "wait 1"));
		Assert.DoesNotContain("RectangleBackgroundPanel", Show());
	}

	[Fact]
	public void T3_SoundOffMutesAndSurvivesARestart() {
		Run("click OnSoundOnOff");
		Assert.Contains("OnSoundOnOff (off)", Show());
		Assert.DoesNotContain("SoundOff (off)", Show());
		Assert.DoesNotContain("[sound]", Run("click OnHelpOpenButton"));
		Restart();
		// After the restart, no sound line is printed at all, so the off state was saved.
		Assert.DoesNotContain(Engine.Printed, line => line.StartsWith("[sound]"));
		Assert.Contains("OnSoundOnOff (off)", Show());
		Assert.DoesNotContain("[sound]", Run("click OnHelpOpenButton"));
		Run("click OnHelpCloseButton", "click OnSoundOnOff");
		Assert.Contains("SoundOff (off)", Show());
		Assert.Contains("[sound] se0", Run("click OnHelpOpenButton"));
	}

	[Fact]
	public void T4_HelpPanelOpensAndCloses() {
		Run("click OnHelpOpenButton");
		Assert.Contains("HelpText \"Tap the screen", Show());
		Run("click OnHelpCloseButton");
		Assert.DoesNotContain("HelpPanel", Show());
	}

	[Fact]
	public void T5_RewardVideoGivesTheAnnouncedPoints() {
		Run("click OnRewardMovie");
		Assert.Contains("You can get 10sp", Show());
		Run("click NoButton");
		Assert.DoesNotContain("MessagePopUp", Show());
		Run("click OnRewardMovie");
		Assert.Contains("[ad] video", Run("click YesButton", "wait 0.1"));
		Assert.Equal(10, Points);
		// Each view adds one to the saved count that picks the next tier.
		Assert.Equal(1, PlayerPrefs.GetInt("reward_movie_show_count_prefs"));
		Assert.Contains("SpText \"10pt\"", Show());
		Assert.DoesNotContain("MessagePopUp", Show());

		RewardBasedVideoAd.Unavailable = true;
		Restart();
		// With no video loaded at start, the reward button is not shown.
		Assert.DoesNotContain("OnRewardMovie", Show());
	}

	[Fact]
	public void RewardTiersAreAbove3And6And9ViewsCountedFromTheSavedCount() {
		// The tier is chosen from the count saved before the view: 2 gives 10, 3 to 5 give 20, 6
		// to 8 give 30, and 9 gives 50.
		foreach (var (count, sp) in new[] { (2, 10), (3, 20), (5, 20), (6, 30), (8, 30), (9, 50) }) {
			PlayerPrefs.SetInt("reward_movie_show_count_prefs", count);
			int before = Points;
			Run("click OnRewardMovie");
			Assert.Contains("You can get " + sp + "sp", Show());
			Run("click YesButton", "wait 0.1");
			Assert.Equal(before + sp, Points);
			Assert.Equal(count + 1, PlayerPrefs.GetInt("reward_movie_show_count_prefs"));
			Assert.Contains("SpText \"" + Points + "pt\"", Show());
		}
	}

	[Fact]
	public void T6_TitleButtonsReachEachSceneAndBack() {
		// Each scene is recognised by a text only it shows.
		foreach (var (button, scene, sign) in new[] { ("OnStageSelectButton", "StageSelect", "STAGE"), ("OnLibraryButton", "Library", "USED"), ("OnShopButton", "Shop", "PT:100") }) {
			Run("click " + button, "wait 0.1");
			Assert.StartsWith("scene " + scene + "\n", Show());
			Assert.Contains(sign, Show());
			Run("click OnTopButton", "wait 0.1");
			Assert.StartsWith("scene Title\n", Show());
		}
		Run("click OnEndlessModeButton", "wait 1");
		Assert.StartsWith("scene JumpGame\n", Show());
		Assert.True(JumpGameSceneManager._endlessMode);
		Assert.Contains("Chara0(Clone) at", Show());
		Assert.DoesNotContain("StageRateSlider", Show());
	}

	[Fact]
	public void S1_ThirtyStagesOnTwoPagesWithoutWrapping() {
		PlayerPrefs.SetInt("susi_point_prefs", 345);
		Run("click OnStageSelectButton", "wait 0.1");
		Assert.Contains("SpText \"345pt\"", Show());
		// Page one holds stages 01–20 and page two 21–30; pressing again at either end stays on
		// the same page.
		foreach (var (button, panels, first) in new[] { ("", 20, "01"), ("OnRightButton", 10, "21"), ("OnRightButton", 10, "21"), ("OnLeftButton", 20, "01"), ("OnLeftButton", 20, "01") }) {
			if (button != "") Run("click " + button);
			string show = Show();
			Assert.Equal(panels, Count(show, "StagePanel(Clone)"));
			Assert.Contains("StageText \"STAGE\\n<size=130><b>" + first + "</b></size>\"", show);
			// The last number shown is first + panels − 1; for example, 21 + 10 − 1 = 30.
			Assert.Contains("<b>" + (int.Parse(first) + panels - 1) + "</b>", show);
		}
		// After a fresh start only stage 0 is playable, so there is no second enabled panel to
		// tap.
		Assert.Contains("no active, enabled button", Run("click StagePanel(Clone) 2"));
		Assert.DoesNotContain("LoadingDummyStartPanel", Show());
	}

	[Fact]
	public void StagePanelsShowTheSavedStateOfTheirOwnStage() {
		foreach (var (stage, state) in new[] { (0, 2), (1, 1), (2, 0), (19, 1), (20, 2), (29, 1) }) PlayerPrefs.SetInt("stage_select_can_prefs" + stage, state);
		Run("click OnStageSelectButton", "wait 0.1");
		// Page one holds stages 0–19: 0 cleared, 1 playable, 2 to 18 locked, and 19 playable. Page
		// two holds 20 cleared, 21 to 28 locked, and 29 playable.
		Assert.Equal("CPL" + new string('L', 16) + "P", Panels());
		Run("click OnRightButton");
		Assert.Equal("C" + new string('L', 8) + "P", Panels());
	}

	[Fact]
	public void S2_LoadingThenRectanglesThenStartOpensTheTappedStage() {
		PlayerPrefs.SetInt("stage_select_can_prefs1", 1);
		// Starting the count at 1 makes this load the second, which is the one that shows the
		// loading rectangle.
		SetStatic(typeof(LoadingDummyStartManager), "_startAdCount", 1);
		Run("click OnStageSelectButton", "wait 0.1");
		var (said, secs) = Load(2);
		Assert.InRange(secs, 1.9f, 10.1f);
		// The start tap prints no ad at once; the first rectangle follows after a moment while the
		// scene is still StageSelect.
		Assert.DoesNotContain("[ad]", Run("click OnMoveGameScene"));
		Assert.Contains("[ad] rectangle " + Cunning + " at 30,145", Run("wait 0.5"));
		Assert.StartsWith("scene StageSelect\n", Show());
		Assert.Contains("RectangleAdjustPanelUp", Show());
		// Hiding the first rectangle brings up the stage-start one, and the next start tap hides
		// it and enters the game with the banner.
		said = Run("click HiddenRectangle");
		Assert.Contains("[ad] hide rectangle " + Cunning, said);
		Assert.Contains("[ad] rectangle " + StageStart + " at 30,370", said);
		said = Run("click OnMoveGameScene", "wait 0.1");
		Assert.Contains("[ad] hide rectangle " + StageStart, said);
		Assert.Contains("[ad] banner YOUR_ADMOB_BANNER_AD_UNIT_ID at Bottom", said);
		Assert.DoesNotContain("[ad] rectangle", said);
		Assert.StartsWith("scene JumpGame\n", Show());
		// The second enabled panel is stage 1.
		Assert.Equal(1, JumpGameSceneManager._selectStage);
	}

	[Fact]
	public void TheLoadingRectangleComesEverySecondLoadAndItsCloseCallbackRunsOnce() {
		Run("click OnStageSelectButton", "wait 0.1");
		for (int load = 1; load <= 3; load++) {
			string said = Load(1).said + Run("wait 1");
			// From a fresh count only the second load shows the loading rectangle.
			Assert.Equal(load == 2, said.Contains("[ad] rectangle " + Cunning));
			if (load == 2) Assert.Contains(StageStart, Run("click HiddenRectangle"));
			said = Run("click OnMoveGameScene", "wait 0.1");
			Assert.DoesNotContain("[ad] rectangle", said);
			Assert.StartsWith("scene JumpGame\n", Show());
			// Clearing stage 0 and going back prints no rectangle, so its close callback did not
			// run a second time.
			Assert.DoesNotContain("[ad] rectangle", Run("click HideHelpPanel", "wait 21", "click OnStageBackButton", "wait 0.1"));
			Assert.StartsWith("scene StageSelect\n", Show());
		}
	}
}
