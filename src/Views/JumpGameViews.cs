using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ジャンプゲームのシーン、ステージの列とお皿、キャラクター、結果パネル.
/// キャラとお皿は同じ縮尺(0.01)で当たる. 列の幅は 227.5 (0.52秒 × 437.5).
/// </summary>
public static partial class Views {

	const float ColumnWidth = 227.5f;
	static readonly Vector3 SpriteScale = new Vector3(0.01f, 0.01f, 1f);

	/// <summary>キャラごとのジャンプ回数、ジャンプ力、進む速さ.</summary>
	static readonly int[] JumpCount = { 1, 1, 2, 1, 2, 2, 1, 2 };
	static readonly float[] JumpPower = { 7.5f, 8.5f, 7f, 9f, 7.5f, 8f, 9.5f, 8.5f };
	static readonly float[] ScrollSpeed = { 1f, 1f, 1f, 1.1f, 1f, 1f, 1.1f, 1f };

	static GameObject JumpGame(){
		var root = Make("JumpGame", null);
		var manager = root.AddComponent<JumpGameSceneManager>();
		var stageControl = Make<StageControl>("StageControl", root);
		var sprites = Make("SpriteObjects", root);
		sprites.transform.localScale = SpriteScale;
		var contents = Make("PanelContents", root);
		contents.transform.localScale = SpriteScale;
		Set(stageControl, "_PanelContents", contents);
		Set(stageControl, "_PanelPrefab", Engine.Prefab(Column));
		Set(manager, "_spriteObjects", sprites);

		var message = Hidden(Make("CharacterMessage", sprites));
		Set(manager, "_characterMessageObject", message);
		Set(manager, "_characterMessageObjectText", Label("MessageText", message));

		var scroll = Make<ScrollRect>("StageScroll", root);
		var content = Make("Content", scroll.gameObject);
		var item = Hidden(Make("Item", content));
		var infinite = content.AddComponent<InfiniteScroll>();
		Set(infinite, "itemPrototype", item.transform);
		infinite.itemScale = 100f;
		content.AddComponent<StageObjectControllerInfinite>();
		Set(manager, "_scrollObject", scroll.gameObject);
		Set(manager, "_infiniteObject", content);

		var slider = Make("StageRateSlider", root, typeof(Slider));
		Set(manager, "_StageRateSlider", slider);
		Set(manager, "_sliderChara", Picture("SliderChara", slider));
		Set(manager, "_uiObject", Make("UI", root));

		var help = Hidden(Make("HelpPanel", root));
		Label("HelpText", help, "Tap the screen to jump.\nJump over the gaps and reach the goal dish!");
		Button("HideHelpPanel", help, manager);
		Set(manager, "_helpPanel", help);
		var tapPanel = Hidden(Make("ContinueTapPanel", root));
		Label("TapText", tapPanel, "Tap to restart!");
		Button("OnContinueTap", tapPanel, manager);
		Set(manager, "_continueDesideTapPanel", tapPanel);
		return root;
	}

	/// <summary>ステージの1列. CSVの種類(お皿、アイテム、敵、ラベル)とプレファブ番号で中身を作る.</summary>
	static GameObject Column(){
		var root = Make("StageColumn", null);
		root.GetComponent<RectTransform>().sizeDelta = new Vector2(ColumnWidth, 0f);
		var column = root.AddComponent<StageColumnControl>();
		Set(column, "_DishCreatePrefabList", new List<GameObject> {
			Engine.Prefab(() => Solid("Dish", typeof(StageObjectNormalControl), ColumnWidth, 50f)),
			Engine.Prefab(() => Solid("MoveDish", typeof(StageObjectMoveControl), ColumnWidth, 50f)),
			Engine.Prefab(() => Solid("GoalDish", typeof(StageObjectGoalControl), ColumnWidth, 50f)),
		});
		Set(column, "_itemCreatePrefabList", new List<GameObject> { Engine.Prefab(() => {
			var go = Solid("Item", typeof(StageObjectItemControl), 50f, 50f);
			go.GetComponent<BoxCollider2D>().isTrigger = true;
			return go;
		}) });
		Set(column, "_enemyCreatePrefabList", new List<GameObject> { Engine.Prefab(() => Solid("Enemy", typeof(StageObjectEnemyControl), 60f, 60f)) });
		Set(column, "_labelCreatePrefabList", new List<GameObject> { Engine.Prefab(() => Make("RestartLabel", null, typeof(Text), typeof(StageObjectNormalControl))) });
		return root;
	}

	static GameObject Solid(string name, Type control, float width, float height){
		var go = Make(name, null, typeof(RawImage), control, typeof(BoxCollider2D));
		go.GetComponent<BoxCollider2D>().size = new Vector2(width, height);
		return go;
	}

	/// <summary>キャラクター: 子0が2コマ目、足元、パーティクル.</summary>
	static GameObject Character(int id){
		var root = Make("Chara" + id, null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D));
		root.tag = "PlayerChara";
		root.transform.localPosition = new Vector3(0f, 300f, -50f);
		root.GetComponent<SpriteRenderer>().sprite = new Sprite { texture = CharaArt[id] };
		root.GetComponent<BoxCollider2D>().size = new Vector2(80f, 100f);
		Make<SpriteRenderer>("Frame2", root).sprite = new Sprite { texture = CharaArt2[id] };
		var chara = root.AddComponent<PlayerCharaControl>();
		var foot = Make<FootStepControl>("Foot", root);
		foot.transform.localPosition = new Vector3(0f, -50f, 0f);
		foot.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(60f, 20f);
		Set(foot, "_parentObject", chara);
		Set(chara, "_particle", Hidden(Make("Particle", root)));
		Set(chara, "_charaJumpCount", JumpCount[id]);
		Set(chara, "_charaJumpPower", JumpPower[id]);
		Set(chara, "_charaScrollSpeed", ScrollSpeed[id]);
		Set(chara, "_particleEffectShow", JumpCount[id] > 1);
		return root;
	}

	static GameObject ClearPanel(){
		var root = Make("Clearpanel", null);
		var manager = root.AddComponent<ClearPanelManager>();
		Set(manager, "_charaList", Charas(root));
		Set(manager, "_clearGetSPText", Label("GetSpText", root));
		Set(manager, "_clearStockSPText", Label("StockSpText", root));
		Set(manager, "_pointUpRewardButton", Button("OnRewardButton", root, manager, typeof(Image)));
		Set(manager, "_pointUpRewardMessage", Label("RewardMessage", root, "Double your points with a video!"));
		Button("OnStageBackButton", root, manager);
		Button("OnTitleSceneButton", root, manager);
		Button("OnTwitterButton", root, manager);
		return root;
	}

	static GameObject FailedPanel(){
		var root = Make("FailedPanel", null);
		var manager = root.AddComponent<FailedPanelManager>();
		Set(manager, "_charaList", Charas(root));
		Set(manager, "_failedGetSPText", Label("GetSpText", root));
		Set(manager, "_failedStockSPText", Label("StockSpText", root));
		Button("OnStageBackButton", root, manager);
		Button("OnTitleSceneButton", root, manager);
		Button("OnTwitterButton", root, manager);
		Set(manager, "_interstitalDisableTapObject", Hidden(Make("TapBlockPanel", root)));
		return root;
	}

	static GameObject ContinuePanel(){
		var root = Make("ContinuePanel", null);
		var manager = root.AddComponent<ContinuePanelManager>();
		Set(manager, "_charaList", Charas(root));
		Set(manager, "_nearlyClearText", Label("NearlyClearText", root, "Only 10m to the goal!"));
		Button("OnContinueOKRewardMovieShow", root, manager);
		Button("OnContinueCancel", root, manager);
		return root;
	}

	static GameObject EndlessRankingPanel(){
		var root = Make("EndlessRankingPanel", null);
		var manager = root.AddComponent<EndlessRankingManager>();
		Set(manager, "_rankingTextList", Enumerable.Range(1, 3).Select(i => Label("Rank" + i, root)).ToList());
		Set(manager, "_rankingUpdateImagePanel", Enumerable.Range(1, 3).Select(i => Hidden(Picture("Rank" + i + "Updated", root))).ToList());
		Button("OnRetryButton", root, manager);
		Button("OnTitleSceneButton", root, manager);
		return root;
	}

	static GameObject ReviewPanel(){
		var root = Make("ReviewPanel", null);
		var manager = root.AddComponent<ReviewPanelmanager>();
		Label("ReviewText", root, "Do you enjoy the game? Please write a review!");
		Button("OpenReview", root, manager);
		Button("OpenImprovement", root, manager);
		Button("CancelReview", root, manager);
		return root;
	}
}
