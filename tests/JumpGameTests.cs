/*
 * Plays stages in the JumpGame scene frame by frame and checks scrolling, jumps, items, enemies,
 * moving dishes, death, the goal and the rate slider. Helpers reach the current character, its
 * body, the columns under PanelContents and the components on their children. Play opens a stage
 * and closes stage 0's help panel, and Until runs single frames until a condition holds. Timings
 * are asserted as ranges because they come from these frame steps.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Stage play in JumpGame (G1-G8, A4) and the stage rate and gap rules.</summary>
public class JumpGameTests : GameTest {

	static JumpGameSceneManager M { get { return JumpGameSceneManager.Instance; } }
	static GameObject Chara { get { return M.GetUseCharacter(); } }
	static Rigidbody2D Body { get { return Chara.GetComponent<Rigidbody2D>(); } }
	static bool Alive { get { return Chara.GetComponent<PlayerCharaControl>().IsAlive(); } }
	static float Rate { get { return ((Slider)Object.FindObjectOfType(typeof(Slider))).value; } }
	static IEnumerable<Transform> Kids(Transform t) { return t.Cast<Transform>(); }
	static Transform Child(Transform t, string name) { return Kids(t).First(c => c.gameObject.name == name); }
	/// <summary>
	/// Columns come in creation order, so index 0 is the oldest and leftmost.
	/// </summary>
	static List<Transform> Cols { get { return Kids(Child(M.transform, "PanelContents")).ToList(); } }
	static List<T> Objs<T>() where T : class {
		return Cols.SelectMany(Kids).Select(t => t.gameObject.GetComponent<T>()).Where(c => c != null).ToList();
	}

	static void Play(int stage) {
		OpenStage(stage);
		// One frame of about 1/60 s lets the stage start before the test acts.
		Run("wait 0.0167");
		if (stage == 0) Run("click HideHelpPanel");
	}

	/// <summary>Runs frames until the condition holds (at most max seconds); returns the seconds run.</summary>
	static float Until(System.Func<bool> done, float max) {
		int f = 0;
		// Frames are counted at 60 per second, so the result moves in steps of 1/60 s. If done
		// never holds, it returns about max, so callers that check a range fail. Example: max 2
		// allows 120 frames.
		for (; f < max * 60 && !done(); f++) Run("wait 0.0167");
		return f / 60f;
	}

	[Fact]
	public void G1_Stage0OpensWithTheHelpPanelPausedAndClosingItStarts() {
		Run("click OnStageSelectButton", "click StagePanel(Clone)", "wait 10", "click OnMoveGameScene", "wait 2");
		string shown = Show();
		Assert.StartsWith("scene JumpGame", shown);
		Assert.Contains("HideHelpPanel", shown);
		// Until the help panel closes, play is paused with no columns, no character and no stage
		// data.
		Assert.DoesNotContain("StageColumn", shown);
		Assert.DoesNotContain("Chara0", shown);
		Assert.True(M.GetPause());
		Assert.Null(StageControl.Instance.GetStageData(20));
		Run("click HideHelpPanel", "wait 0.1");
		shown = Show();
		Assert.DoesNotContain("HelpPanel", shown);
		Assert.Contains("Chara0(Clone)", shown);
		Assert.Equal(11, Cols.Count);
		Assert.Equal("2", StageControl.Instance.GetStageData(20)[0][2]);
	}

	[Fact]
	public void G2_TenStartingColumnsThenOneEveryHalfSecondScrollingLeft() {
		Play(1);
		Run("wait 0.3");
		var xs = Cols.Select(c => c.localPosition.x).ToList();
		Assert.Equal(11, xs.Count);
		// Neighbouring columns stand 227.5 apart and move 87.5 in 0.2 s, which is 437.5 per
		// second. A new column enters near x 2200 to 2275.
		for (int i = 0; i < 9; i++) Assert.Equal(227.5f, xs[i + 1] - xs[i], 1);
		Run("wait 0.2");
		Assert.Equal(xs[0] - 87.5f, Cols[0].localPosition.x, 1);
		Run("wait 0.1");
		Assert.Equal(12, Cols.Count);
		Assert.InRange(Cols.Last().localPosition.x, 2200f, 2275f);
		Run("wait 4.8");
		// Columns past about x -2010 are gone, so the count stays under 20.
		Assert.All(Cols, c => Assert.True(c.localPosition.x >= -2010f));
		Assert.True(Cols.Count < 20);
	}

	[Fact]
	public void G2_TheSelectedCharacterPlaysIsOnTheSliderAndSpeaksEveryFiveSeconds() {
		PlayerPrefs.SetInt("now_select_chara_id_prefs", 3);
		Play(1);
		Assert.Contains("Chara3(Clone)", Show());
		var slider = Object.FindObjectOfType(typeof(Slider)) as Slider;
		Assert.Same(Chara.GetComponent<SpriteRenderer>().sprite.texture, slider.transform.GetChild(0).gameObject.GetComponent<RawImage>().texture);
		float x = Cols[0].localPosition.x;
		Run("wait 0.2");
		// Character 3 scrolls 96.25 in 0.2 s, 1.1 times character 0's 87.5.
		Assert.Equal(x - 96.25f, Cols[0].localPosition.x, 1);
		var message = Child(Chara.transform.parent, "CharacterMessage");
		Run("wait 4.7");
		Assert.DoesNotContain("CharacterMessage", Show());
		// The message first shows at 5 s, 200 above the character with a RUN_MESSAGE text. It
		// stays 1 s and returns 5 s after it first showed.
		Run("wait 0.3");
		Assert.Contains(message.GetChild(0).gameObject.GetComponent<Text>().text, ConstantsManager.RUN_MESSAGE);
		Assert.Contains("CharacterMessage", Show());
		Assert.Equal(Chara.transform.localPosition.y + 200f, message.localPosition.y, 1);
		Run("wait 1");
		Assert.DoesNotContain("CharacterMessage", Show());
		Run("wait 4");
		Assert.Contains("CharacterMessage", Show());
	}

	[Fact]
	public void G3_ATapJumpsWithTheCharactersPowerWhileJumpsRemainAndLandingRefills() {
		PlayerPrefs.SetInt("now_select_chara_id_prefs", 2);
		Play(1);
		Run("wait 2");
		// Character 2 stands at y 85. Each of two taps adds 6.5 to 7 upward, a third adds nothing,
		// and landing gives the jumps back.
		Assert.Equal(85f, Chara.transform.localPosition.y, 1);
		Run("tap", "wait 0.05");
		float v = Body.velocity.y;
		Assert.InRange(v, 6.5f, 7f);
		Run("tap", "wait 0.05");
		Assert.InRange(Body.velocity.y - v, 6.5f, 7f);
		v = Body.velocity.y;
		Run("tap", "wait 0.05");
		Assert.True(Body.velocity.y < v);
		Run("wait 4");
		Assert.Equal(85f, Chara.transform.localPosition.y, 1);
		Run("tap", "wait 0.05");
		Assert.InRange(Body.velocity.y, 6.5f, 7f);
	}

	[Fact]
	public void G4_AnItemTouchedIsRemovedShowsThreePtForOneAndAHalfSecondsAndAddsThree() {
		Play(3);
		Run("wait 5");
		// Touching an item adds 3 points, removes it in the next frame and shows a rising 3pt text
		// for about 1.5 s.
		Assert.Equal(2, Objs<StageObjectItemControl>().Count);
		Until(() => Points > 0, 2);
		Assert.Equal(3, Points);
		Run("wait 0.0167");
		Assert.Single(Objs<StageObjectItemControl>());
		Assert.Contains("GetSpText(Clone) \"3pt\"", Show());
		var text = Child(M.transform, "GetSpText(Clone)");
		float y = text.localPosition.y;
		Run("wait 1.4");
		Assert.True(text.localPosition.y > y);
		Assert.Contains("GetSpText", Show());
		Run("wait 0.15");
		Assert.DoesNotContain("GetSpText", Show());
	}

	[Fact]
	public void G5_MovingDishesPingPongByTheirOffsetAndAWaitForTouchOneStartsWhenLandedOn() {
		Play(4);
		Run("wait 2.3");
		var dish = Objs<StageObjectMoveControl>().Single().transform;
		float x = dish.localPosition.x;
		// The dish swings between x and 40 - x, 1 s each way, keeping y at 0.
		Assert.InRange(x, 0.5f, 20f);
		Run("wait 1");
		Assert.Equal(40f - x, dish.localPosition.x, 0);
		Run("wait 1");
		Assert.Equal(x, dish.localPosition.x, 0);
		Assert.Equal(0f, dish.localPosition.y);
		// line 13 waits for a touch; taps clear the enemy (line 6) and the gap (line 8)
		Run("wait 2.7");
		var waiting = Objs<StageObjectMoveControl>().Last().transform;
		Run("wait 0.3", "tap", "wait 1.9", "tap", "wait 2");
		// The waiting dish stays at x 0 until the character lands on it, with its column near the
		// middle, and then moves off.
		Assert.Equal(0f, waiting.localPosition.x);
		Until(() => waiting.localPosition.x > 0f, 2);
		Assert.InRange(waiting.parent.localPosition.x, -150f, 150f);
		Assert.Equal(85f, Chara.transform.localPosition.y, 1);
		Run("wait 1");
		Assert.True(waiting.localPosition.x > 25f);
	}

	[Fact]
	public void G6_AnEnemyTouchedIsRemovedThenDeathMotionAndTwoSecondsLaterTheFailedPanel() {
		Play(3);
		float t = Until(() => !Alive, 10);
		// The enemy is hit around 8 s: it is removed, play pauses, the body is thrown left
		// spinning, and the failed panel comes 2 s later.
		Assert.InRange(t, 7.5f, 8.5f);
		Assert.Empty(Objs<StageObjectEnemyControl>());
		Assert.True(M.GetPause());
		Assert.True(Body.velocity.x < 0f && Body.angularVelocity > 0f);
		Run("wait 1.9");
		Assert.DoesNotContain("FailedPanel", Show());
		Run("wait 0.2");
		Assert.Contains("FailedPanel(Clone)", Show());
		Assert.DoesNotContain("Chara0", Show());
	}

	[Fact]
	public void G7_FallingInTheStage1GapOrPastXMinus600KillsAndATapJumpsTheGap() {
		Play(1);
		// The stage 1 gap kills between 10.5 and 12.5 s, and the continue panel replaces the
		// failed panel 0.5 s later.
		Assert.InRange(Until(() => !Alive, 13), 10.5f, 12.5f);
		Assert.Contains("FailedPanel(Clone)", Show());
		Run("wait 0.5");
		Assert.Contains("ContinuePanel(Clone)", Show());
		Assert.DoesNotContain("FailedPanel", Show());
		// In the run started by the back button, a tap at 9.9 s clears the gap. Then x -700, past
		// -600, kills at once.
		Run("click OnContinueCancel", "click OnStageBackButton", "wait 9.9", "tap", "wait 4");
		Assert.True(Alive);
		Assert.Equal(85f, Chara.transform.localPosition.y, 1);
		Assert.DoesNotContain("FailedPanel", Show());
		Chara.transform.localPosition = new Vector3(-700f, 85f, -50f);
		Run("wait 0.05");
		Assert.False(Alive);
		Assert.Contains("FailedPanel(Clone)", Show());
	}

	[Fact]
	public void G8_TheGoalPausesFillsTheSliderBouncesAndOpensTheClearPanelFourSecondsLater() {
		Play(0);
		// The goal comes between 15 and 16.5 s: play pauses, the rate is 1, and the character
		// bounces above y 200 before the clear panel opens about 4 s later.
		Assert.InRange(Until(() => M.GetPause(), 20), 15f, 16.5f);
		Assert.Equal(1f, Rate);
		float top = 0f;
		for (int i = 0; i < 39; i++) {
			Run("wait 0.1");
			top = System.Math.Max(top, Chara.transform.localPosition.y);
		}
		Assert.True(top > 200f);
		Assert.DoesNotContain("Clearpanel", Show());
		Run("wait 0.2");
		Assert.Contains("Clearpanel(Clone)", Show());
	}

	[Fact]
	public void StageRateIsLineOverLastLinePlusTenCappedAtOneAndALineWithoutRowsIsAGap() {
		// stage3: last line 23 (22 lines with rows, 28 rows), line 8 without rows
		Play(3);
		Run("wait 4.4");
		Assert.Equal(9f / 33f, Rate, 4);
		Run("wait 0.5");
		Assert.Equal(10f / 33f, Rate, 4);
		Assert.InRange(Cols[Cols.Count - 1].localPosition.x - Cols[Cols.Count - 2].localPosition.x, 447f, 463f);
		// stage0: jumping over the goal (line 20) lets lines run past 30 before the fall
		Play(0);
		Run("wait 15", "tap", "wait 3");
		Assert.False(Alive);
		// Stage 0 divides by 20 + 10 = 30, so lines past 30 still read 1.
		Assert.Equal(1f, Rate);
		Assert.DoesNotContain("Clearpanel", Show());
	}

	[Fact]
	public void A4_TheInfiniteScrollIsItemScaleTimesMaxWideAndHidesItemsOutsideZeroToMax() {
		Play(1);
		var scroll = (InfiniteScroll)Object.FindObjectOfType(typeof(InfiniteScroll));
		var items = Kids(scroll.transform).Select(t => t.gameObject).Where(i => i.name == "Item(Clone)").ToList();
		// Width is item scale times max: 3000 by default and 500 with max 5, which puts the scale
		// at 100.
		Assert.Equal(3000f, scroll.GetComponent<RectTransform>().sizeDelta.x);
		Assert.Equal(9, items.Count(i => i.activeSelf));
		var control = scroll.GetComponent<StageObjectControllerInfinite>();
		control.SetMax(5);
		control.OnPostSetupItems();
		Assert.Equal(500f, scroll.GetComponent<RectTransform>().sizeDelta.x);
		// Items get indexes -1 to 7, and only 0 to 4, inside 0 to max, stay active.
		for (int i = 0; i < 9; i++) scroll.onUpdateItem.Invoke(i - 1, items[i]);
		Assert.Equal(new[] { false, true, true, true, true, true, false, false, false }, items.Select(i => i.activeSelf));
	}
}
