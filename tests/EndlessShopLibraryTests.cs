/*
 * Drives the endless mode, shop and library through GameTest's scripted commands. Run clicks named
 * buttons, taps or waits game time and returns what was printed, and Show returns a text dump of
 * the scene for the asserts. Private state is read by reflection through F. Saved values are read
 * and preset through PlayerPrefs keys to give points, owned characters or ranking times. Panels
 * turns a page into one string, so a single equality checks images, numbers and marks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Endless mode (E1, E2), shop (H1-H3) and library (L1-L3).</summary>
public class EndlessShopLibraryTests : GameTest {

	/// <summary>
	/// A private field declared on a base class is not found, so GetField gives null and the read
	/// throws NullReferenceException.
	/// </summary>
	static T F<T>(object o, string field) {
		return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
	}

	/// <summary>
	/// A slot never written reads as 0.
	/// </summary>
	static float[] Ranking() { return Enumerable.Range(0, 3).Select(i => PlayerPrefs.GetFloat("endless_ranking_id_prefs" + i)).ToArray(); }

	static float PlayTime() { return F<float>(JumpGameSceneManager.Instance, "_endlessModeTime"); }

	/// <summary>The shown page: image:number, * special dish and hand, g greyed, d not tappable, b bought mark.</summary>
	static string Panels(MonoBehaviour manager) {
		// Children are looked up by name, so duplicate names make ToDictionary throw, as does a
		// missing child other than boughtImage. Example: chara0:PT:0gdb is texture chara0 with
		// number text PT:0, red below 1 so greyed, button disabled, bought image on.
		return string.Join(",", F<List<GameObject>>(manager, "_nowPanelObjectList").Select(p => {
			var c = p.transform.Cast<Transform>().ToDictionary(t => t.gameObject.name, t => t.gameObject);
			var image = c["CharaImage"].GetComponent<RawImage>();
			return image.texture.name + ":" + c["NoText"].GetComponent<Text>().text
				+ (c["DishSpecialImage"].activeSelf && c["SpecialRareHandImage"].activeSelf && !c["DishImage"].activeSelf ? "*" : "")
				+ (image.color.r < 1f ? "g" : "") + (p.GetComponent<Button>().enabled ? "" : "d")
				+ (c.ContainsKey("boughtImage") && c["boughtImage"].activeSelf ? "b" : "");
		}));
	}

	/// <summary>
	/// Only chara0 is owned from the start; the others sell at rising prices, and chara5 and chara7
	/// on page 2 are the special panels.
	/// </summary>
	const string Shop1 = "chara0:PT:0gdb,chara1:PT:100,chara2:PT:200,chara3:PT:300";
	const string Shop2 = "chara4:PT:500,chara5:PT:800*,chara6:PT:1200,chara7:PT:2000*";

	[Fact]
	public void E1_EndlessHasNoSliderNorStageDataAndRandomColumns() {
		Run("click OnEndlessModeButton", "wait 3");
		string s = Show();
		Assert.DoesNotContain("StageRateSlider", s);
		Assert.Null(StageControl.Instance.GetStageData(0));
		// Split gives one more part than there are matches, so Length minus one counts the
		// columns.
		Assert.True(s.Split("StageColumn(Clone)").Length - 1 > 10);
		Run("tap", "wait 0.3");
		Assert.True(JumpGameSceneManager.Instance.GetUseCharacter().transform.localPosition.y > 150f);
		Run("wait 40");
		Assert.Contains("EndlessRankingPanel(Clone)", Show());
	}

	[Fact]
	public void E2_TwoRunsRankedInOrderThenRetryAndTitle() {
		Run("click OnEndlessModeButton", "wait 40");
		// The first run fills slot 0 only, and its whole seconds show as Rank1 with the update
		// mark.
		float first = PlayTime();
		Assert.Equal(new[] { first, 0f, 0f }, Ranking());
		Assert.Contains("Rank1 \"" + (int)first + "sec\"\n      Rank2 \"\"\n      Rank3 \"\"\n      Rank1Updated\n", Show());
		Run("click OnRetryButton", "wait 40");
		float second = PlayTime();
		// A second time equal to the first goes above it. The single piece left after the first
		// Updated proves exactly one mark is shown.
		Assert.Equal(second >= first ? new[] { second, first, 0f } : new[] { first, second, 0f }, Ranking());
		string s = Show();
		Assert.Contains(second >= first ? "Rank1Updated" : "Rank2Updated", s);
		Assert.Single(s.Split("Updated").Skip(1));
		Run("click OnTitleSceneButton", "wait 0.1");
		Assert.StartsWith("scene Title", Show());
	}

	[Fact]
	public void E2_ContinueCheckReplacesRankingPanelAndCancelGoesBackToIt() {
		// Set before each run so that the end brings the continue check instead of the ranking,
		// rather than relying on what the first run left.
		ContinuePanelManager._rewardRestartCount = 2;
		Run("click OnEndlessModeButton", "wait 40");
		string s = Show();
		Assert.Contains("ContinuePanel(Clone)", s);
		Assert.DoesNotContain("EndlessRankingPanel", s);
		Run("click OnContinueCancel", "wait 0.1");
		Assert.Contains("EndlessRankingPanel(Clone)", Show());

		ContinuePanelManager._rewardRestartCount = 2;
		// The reward video shows in Run's printed output, and tapping to continue restarts the
		// character above y 650.
		Assert.Contains("[ad] video", Run("click OnRetryButton", "wait 40", "click OnContinueOKRewardMovieShow", "wait 0.1"));
		Run("click OnContinueTap");
		Assert.True(JumpGameSceneManager.Instance.GetUseCharacter().transform.localPosition.y > 650f);
		Assert.Contains("CheckCreateRepeat", Show());
	}

	[Fact]
	public void RankingKeepsThreeDescendingTieAboveAndFormatsTimes() {
		System.Func<float, List<GameObject>[]> init = t => {
			// Each call builds a fresh ranking panel from the prefab and calls Init with one time,
			// so Init is tested without playing.
			var m = Object.Instantiate(Resources.Load("Prefab/EndlessRankingPanel") as GameObject).GetComponent<EndlessRankingManager>();
			m.Init(t);
			return new[] { F<List<GameObject>>(m, "_rankingTextList"), F<List<GameObject>>(m, "_rankingUpdateImagePanel") };
		};
		System.Func<List<GameObject>[], string> show = p => string.Join("|", p[0].Select(g => g.GetComponent<Text>().text))
			+ "|" + string.Join("", p[1].Select(g => g.activeSelf ? "U" : "-"));
		float[] start = { 100f, 50f, 20f };
		for (int i = 0; i < 3; i++) PlayerPrefs.SetFloat("endless_ranking_id_prefs" + i, start[i]);
		// From 100, 50, 20, a new 50 ties and goes above the old 50 at rank 2, and 20 drops out.
		// 3725 s is 1 h 2 min 5 s and takes rank 1.
		Assert.Equal("1min40sec|50sec|50sec|-U-", show(init(50f)));
		Assert.Equal("1Hour2min5sec|1min40sec|50sec|U--", show(init(3725f)));
		Assert.Equal(new[] { 3725f, 100f, 50f }, Ranking());
		PlayerPrefs.SetFloat("endless_ranking_id_prefs0", 3600f);
		PlayerPrefs.SetFloat("endless_ranking_id_prefs1", 60.5f);
		PlayerPrefs.SetFloat("endless_ranking_id_prefs2", 0.9f);
		// Zero parts are left out and fractions dropped: 3600 gives 1Hour, 60.5 gives 1min and 0.9
		// an empty text. 0.5 ranks nowhere, so no mark is on.
		Assert.Equal("1Hour|1min||---", show(init(0.5f)));
	}

	[Fact]
	public void RandomColumnsSkipEmptyPatternAndLimitGapsAndEnemies() {
		Run("click OnEndlessModeButton");
		// The child counts taken around each reflected call must change only through that call.
		JumpGameSceneManager.Instance.SetPause(true);
		var control = StageControl.Instance;
		var contents = F<GameObject>(control, "_PanelContents").transform;
		var create = typeof(StageControl).GetMethod("CreateRandomPanel", BindingFlags.Instance | BindingFlags.NonPublic);
		int gaps = 0, run = 0, items = 0, enemies = 0;
		for (int i = 0; i < 600; i++) {
			int empty = F<int>(control, "random_empty"), enemy = F<int>(control, "random_enemy"), count = contents.childCount;
			create.Invoke(control, null);
			// No new child means a gap: random_empty was positive and dropped by one, and at most
			// two gaps come in a row.
			if (contents.childCount == count) {
				Assert.True(empty > 0 && F<int>(control, "random_empty") == empty - 1);
				gaps++;
				Assert.True(++run <= 2);
				continue;
			}
			run = 0;
			// A column holds exactly one dish of either kind and at most one more object. Items
			// sit between y 300 and 599, and each enemy uses up one of random_enemy.
			var names = contents.GetChild(count).Cast<Transform>().Select(t => t.gameObject.name).ToList();
			Assert.Single(names, n => n == "Dish(Clone)" || n == "MoveDish(Clone)");
			Assert.True(names.Count <= 2);
			foreach (Transform t in contents.GetChild(count)) {
				if (t.gameObject.name == "Item(Clone)") { items++; Assert.InRange(t.localPosition.y, 300f, 599f); }
			}
			if (names.Contains("Enemy(Clone)")) {
				enemies++;
				Assert.True(enemy > 0 && F<int>(control, "random_enemy") == enemy - 1);
			}
		}
		Assert.True(gaps > 0 && items > 0 && enemies > 0);
	}

	[Fact]
	public void H1_ShopPagesWrapBothWaysWithPricesOwnedAndSpecialPanels() {
		// With two pages, Left and Right both wrap and so just alternate them.
		Run("click OnShopButton", "wait 0.1");
		var shop = ShopSceneManager.Instance;
		Assert.Equal(Shop1, Panels(shop));
		Run("click LeftButton");
		Assert.Equal(Shop2, Panels(shop));
		Run("click LeftButton");
		Assert.Equal(Shop1, Panels(shop));
		Run("click RightButton");
		Assert.Equal(Shop2, Panels(shop));
		Run("click RightButton");
		Assert.Equal(Shop1, Panels(shop));
		Assert.Contains("SpText \"0pt\"", Show());
	}

	[Fact]
	public void H2_BuyPopupShowsPriceAndPointsNowAndAfter() {
		PlayerPrefs.SetInt("susi_point_prefs", 300);
		// Panels count from 1, so panel 2 of page 2 is chara5 at 800. With 300 points the after
		// value is 300 - 800 = -500, in red.
		Run("click OnShopButton", "wait 0.1", "click RightButton", "click ShopCharaPanel(Clone) 2");
		Assert.Contains("Description \"800\\nDo you want to buy it?\"\n    CurrentSpText \"300pt\"\n    AfterSpText \"-500pt\"\n    NeedSpText \"-800pt\"", Show());
		var popup = (BuyPopupManager)Object.FindObjectOfType(typeof(BuyPopupManager));
		Assert.Equal("chara5", F<GameObject>(popup, "_charaImage").GetComponent<RawImage>().texture.name);
		Assert.Equal(Color.red, F<GameObject>(popup, "_boughtStockSPText").GetComponent<Text>().color);
		Run("click OnBuyCancelButton");
		Assert.DoesNotContain("BuyPopup", Show());
		PlayerPrefs.SetInt("susi_point_prefs", 800);
		Run("click ShopCharaPanel(Clone) 2");
		// With 800 points the after value is 0 and the text is black.
		Assert.Contains("AfterSpText \"0pt\"", Show());
		Assert.Equal(Color.black, F<GameObject>(popup, "_boughtStockSPText").GetComponent<Text>().color);
	}

	[Fact]
	public void H3_BuyNeedsEnoughPointsThenShowsVideoOrInterstitial() {
		PlayerPrefs.SetInt("susi_point_prefs", 900);
		Run("click OnShopButton", "wait 0.1", "click RightButton", "click ShopCharaPanel(Clone) 2");
		RewardBasedVideoAd.Unavailable = true; // the loaded video is shown, the next one fails to load
		Assert.Contains("[ad] video", Run("click OnBuyDesideButton", "wait 0.1"));
		// 900 - 800 leaves 100 points, and chara5 is stocked and marked bought.
		Assert.Equal(100, Points);
		Assert.Equal(1, PlayerPrefs.GetInt("chara_stock_id_prefs5"));
		Assert.Equal(Shop2.Replace("800*", "800*gdb"), Panels(ShopSceneManager.Instance));
		string s = Show();
		Assert.DoesNotContain("BuyPopup", s);
		Assert.Contains("SpText \"100pt\"", s);

		// chara4 costs 500, more than the 100 left, so a message refuses and nothing changes.
		Run("click ShopCharaPanel(Clone) 1", "click OnBuyDesideButton");
		Assert.Contains("MessageText \"sp is not enough\"\n    OkButton", Show());
		Assert.Equal(100, Points);
		Assert.Equal(0, PlayerPrefs.GetInt("chara_stock_id_prefs4"));
		Run("click OkButton", "click OnBuyCancelButton");
		Assert.DoesNotContain("MessagePopUp", Show());

		PlayerPrefs.SetInt("susi_point_prefs", 500);
		// With exactly 500 the buy goes through to 0, and with no video loaded an interstitial is
		// shown instead.
		string ads = Run("click ShopCharaPanel(Clone) 1", "click OnBuyDesideButton", "wait 0.1");
		Assert.Contains("[ad] interstitial", ads);
		Assert.DoesNotContain("[ad] video", ads);
		Assert.Equal(0, Points);
		Assert.Equal(1, PlayerPrefs.GetInt("chara_stock_id_prefs4"));
	}

	[Fact]
	public void L1_LibraryPagesWrapWithUsedOrGreyNumberAndSpecialPanels() {
		PlayerPrefs.SetInt("chara_stock_id_prefs5", 1);
		Run("click OnLibraryButton", "wait 0.1");
		var library = LibrarySceneManager.Instance;
		// Owned characters show USED; the rest show a greyed number counted from 1, so chara1 is
		// No.2.
		string page1 = "chara0:USED,chara1:No.2g,chara2:No.3g,chara3:No.4g";
		string page2 = "chara4:No.5g,chara5:USED*,chara6:No.7g,chara7:No.8*g";
		Assert.Equal(page1, Panels(library));
		Run("click LeftButton");
		Assert.Equal(page2, Panels(library));
		Run("click RightButton");
		Assert.Equal(page1, Panels(library));
		Run("click RightButton");
		Assert.Equal(page2, Panels(library));
	}

	[Fact]
	public void L2_UnownedLibraryCharacterPointsToTheShop() {
		// Panel 2 of page 1 is chara1, which is not owned.
		Run("click OnLibraryButton", "wait 0.1", "click LibraryCharaPanel(Clone) 2");
		string s = Show();
		Assert.Contains("MessageText \"You do not have this\\nLet's buy it at the shop\"\n    OkButton", s);
		Assert.DoesNotContain("DescriptionPopup", s);
		Run("click OkButton");
		Assert.DoesNotContain("MessagePopUp", Show());
	}

	[Fact]
	public void L3_OwnedCharacterDescriptionFlipsAndUseSelectsItForTheNextGame() {
		PlayerPrefs.SetInt("chara_stock_id_prefs5", 1);
		Run("click OnLibraryButton", "wait 0.1", "click LibraryCharaPanel(Clone) 1");
		Assert.Contains("NumberText \"No.01\"", Show());
		Run("click OnCloseButton", "click RightButton", "click LibraryCharaPanel(Clone) 2");
		var popup = (LibraryDescriptionPopupManager)Object.FindObjectOfType(typeof(LibraryDescriptionPopupManager));
		Assert.Equal("chara5_2", F<GameObject>(popup, "_charaImage2").GetComponent<RawImage>().texture.name);
		Assert.Contains("NumberText \"No.06\"", Show());
		Run("click OnTapReaction");
		// The tap reaction swaps the two images every 0.05 s, and after a second the first image
		// is back.
		Assert.Contains("CharaImage (off)\n      CharaImage2\n", Show());
		Run("wait 0.05");
		Assert.Contains("CharaImage\n      CharaImage2 (off)\n", Show());
		Run("wait 0.05");
		Assert.Contains("CharaImage (off)", Show());
		Run("wait 1");
		Assert.Contains("CharaImage\n      CharaImage2 (off)\n", Show());
		// Use saves id 5 as selected, so the next game spawns Chara5 and puts chara5 on the
		// slider.
		Run("click OnUseDesideButton", "wait 0.1");
		Assert.StartsWith("scene StageSelect", Show());
		Assert.Equal(5, PlayerPrefs.GetInt("now_select_chara_id_prefs"));
		Run("click StagePanel(Clone)", "wait 10", "click OnMoveGameScene", "wait 0.1", "click HideHelpPanel");
		Assert.Contains("Chara5(Clone)", Show());
		Assert.Equal("chara5", F<GameObject>(JumpGameSceneManager.Instance, "_sliderChara").GetComponent<RawImage>().texture.name);
	}
}
