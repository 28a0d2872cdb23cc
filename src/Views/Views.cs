/*
 * Builds every scene and prefab in code and registers the builders by name in Engine.Scenes and
 * Engine.Prefabs. Builders share a few helpers: Make creates an object with components, and Panel
 * adds a manager whose buttons call its methods by name. Set fills serialized fields through
 * Engine.SetField. Field and method names are plain strings that must match the target classes
 * exactly, so a misspelling is not caught when compiling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// シーンとプレファブ. Unity のシーン/プレファブファイルの代わりに、同じオブジェクトをコードで組み立てる.
/// ボタンは onClick で呼ぶメソッドの名前にする. 絵は空のプレースホルダ.
/// キャラとお皿は同じ縮尺(0.01)で当たる. 列の幅は 227.5 (0.52秒 × 437.5).
/// キャラクターパネルとステージパネルはそれ自体がボタン.
/// </summary>
public static class Views {
	/// <summary>キャラクター8体の絵(2コマ目つき).</summary>
	static readonly Texture[] CharaArt = Enumerable.Range(0, 8).Select(i => (Texture)new Texture2D("chara" + i)).ToArray();
	/// <summary>
	/// Both arrays hold eight textures in id order. Their length sets how many character prefabs
	/// Register adds, so JumpCount, JumpPower and ScrollSpeed must cover ids 0 to 7.
	/// </summary>
	static readonly Texture[] CharaArt2 = Enumerable.Range(0, 8).Select(i => (Texture)new Texture2D("chara" + i + "_2")).ToArray();

	/// <summary>シーンとプレファブを登録する.</summary>
	public static void Register(){
		// Scenes are stored as builders rather than finished objects, so each call to an entry
		// builds a new tree.
		Engine.Scenes["Title"] = () => Title();
		Engine.Scenes["StageSelect"] = () => StageSelect();
		Engine.Scenes["JumpGame"] = () => JumpGame();
		Engine.Scenes["Shop"] = () => Shop();
		Engine.Scenes["Library"] = () => Library();
		Engine.Prefabs["Prefab/CommonObjectManager"] = CommonObjectManagerPrefab;
		Engine.Prefabs["Prefab/Clearpanel"] = ClearPanel;
		Engine.Prefabs["Prefab/FailedPanel"] = FailedPanel;
		Engine.Prefabs["Prefab/ContinuePanel"] = ContinuePanel;
		Engine.Prefabs["Prefab/EndlessRankingPanel"] = EndlessRankingPanel;
		Engine.Prefabs["Prefab/ReviewPanel"] = ReviewPanel;
		Engine.Prefabs["Prefab/GetSpText"] = () => Make("GetSpText", null, typeof(Text), typeof(GetSpText));
		Engine.Prefabs["Prefab/LoadingDummyStartPanel"] = LoadingDummyStartPanel;
		for(int i = 0; i < CharaArt.Length; i++){
			// The copy gives each lambda its own id; capturing i would give every builder 8 after
			// the loop, past the end of the tables.
			int id = i;
			Engine.Prefabs["Prefab/Character/Chara" + id] = () => Character(id);
		}
	}

	static GameObject Make(string name, GameObject parent, params Type[] components){
		var go = new GameObject(name);
		if(parent != null){
			// With false the object keeps its localPosition, so children are placed relative to
			// the parent.
			go.transform.SetParent(parent.transform, false);
		}
		foreach(var type in components){
			go.AddComponent(type);
		}
		return go;
	}

	static T Make<T>(string name, GameObject parent) where T : Component {
		return Make(name, parent, typeof(T)).GetComponent<T>();
	}

	static GameObject Label(string name, GameObject parent, string text = ""){
		var go = Make(name, parent, typeof(Text));
		go.GetComponent<Text>().text = text;
		return go;
	}

	static GameObject Picture(string name, GameObject parent, Texture texture = null){
		var go = Make(name, parent, typeof(RawImage));
		go.GetComponent<RawImage>().texture = texture;
		return go;
	}

	/// <summary>onClick で target のメソッドを呼ぶボタン. 名前はメソッド名.</summary>
	static GameObject Button(string method, GameObject parent, Component target, params Type[] components){
		// The object takes the method's name; Wire adds a Button when the listed types include
		// none, and types such as Image or RawImage are added besides it.
		var go = Make(method, parent, components);
		Wire(go, target, method);
		return go;
	}

	/// <summary>
	/// An existing Button is reused, so an object never gets a second one; the listener stores the
	/// target and the method name as a string.
	/// </summary>
	static void Wire(GameObject go, Component target, string method){
		(go.GetComponent<Button>() ?? go.AddComponent<Button>()).onClick.AddPersistentListener(target, method);
	}

	/// <summary>マネージャーを持つ画面(パネル)と、そのマネージャーを呼ぶボタン.</summary>
	static GameObject Panel<T>(string name, out T manager, params string[] buttons) where T : Component {
		// The root has no parent and carries the manager; each button is a child named after the
		// manager method it calls.
		var root = Make(name, null);
		manager = root.AddComponent<T>();
		foreach(var method in buttons){
			Button(method, root, manager);
		}
		return root;
	}

	/// <summary>非表示のパネル: 文とボタン1つ.</summary>
	static GameObject TextPanel(string name, GameObject parent, string text, string method, Component target){
		// The label's name comes from the panel's, e.g. "HelpPanel" gives "HelpText" and
		// "ContinueTapPanel" gives "ContinueTapText"; the whole panel starts inactive.
		var panel = Hidden(Make(name, parent));
		Label(name.Replace("Panel", "Text"), panel, text);
		Button(method, panel, target);
		return panel;
	}

	static GameObject Hidden(GameObject go){
		go.SetActive(false);
		return go;
	}

	/// <summary>[SerializeField] の値をセットする(インスペクタの代わり).</summary>
	static void Set(Component target, string field, object value){
		// The fields may be private and are named as strings.
		Engine.SetField(target, field, value);
	}

	static List<GameObject> Charas(GameObject parent){
		return Enumerable.Range(0, 3).Select(i => Hidden(Picture("Chara" + i, parent, CharaArt[i]))).ToList();
	}

	static GameObject PopUp(string name, params string[] buttons){
		return Engine.Prefab(() => {
			// The child order is what MessagePopUpOpen in CommonObjectManager expects: the text is
			// child 0 and the buttons are children 1 and 2 in the order given. The buttons get no
			// listeners here; those are added each time a popup opens.
			var root = Make(name, null);
			Label("MessageText", root);
			foreach(var button in buttons){
				Make(button, root, typeof(Button));
			}
			return root;
		});
	}

	static GameObject CommonObjectManagerPrefab(){
		// Puts CommonObjectManager on the root, AdmobControlManager on a child, and the banner,
		// rectangle, interstitial and reward managers as siblings, then links them with Set.
		var root = Make("CommonObjectManager", null);
		var common = root.AddComponent<CommonObjectManager>();
		var control = Make<AdmobControlManager>("AdmobControlManager", root);
		var banner = Make("AdmobBannerManager", root, typeof(AdmobBannerManager));
		var rectangle = Make<AdRectangleManager>("AdRectangleManager", root);
		var background = Hidden(Make("RectangleBackgroundPanel", rectangle.gameObject));
		// Tapping the rectangle's background panel calls HiddenRectangle on the
		// AdmobControlManager, not on the rectangle manager.
		Button("HiddenRectangle", background, control);
		Set(rectangle, "_rectangleBackgroundPanelObject", background);
		Set(rectangle, "_rectangleBackgroundAdjustPanelUpObject", Hidden(Make("RectangleAdjustPanelUp", rectangle.gameObject)));
		Set(rectangle, "_rectangleBackgroundAdjustPanelDownObject", Hidden(Make("RectangleAdjustPanelDown", rectangle.gameObject)));
		var collision = Hidden(Make("RectangleCollisionPanel", root));
		Set(control, "_admobBannerManager", banner);
		Set(control, "_admobRectangleManager", rectangle.gameObject);
		Set(control, "_rectangleCollisionPanel", collision);
		// The character pictures sit under the collision panel, so they are inactive in the
		// hierarchy while that panel is hidden.
		Set(control, "_charaList", Charas(collision));
		Set(control, "_admobInterstitialManager", Make("AdInterstitialManager", root, typeof(AdInterstitialManager)));
		Set(control, "_admobRewardManager", Make("AdmobRewardVideoManager", root, typeof(AdmobRewardVideoManager)));
		Set(common, "_admobControlManager", control);
		Set(common, "_bgmAudioSource", Make<AudioSource>("BGM", root));
		Set(common, "_seAudioSource", Make<AudioSource>("SE", root));
		// Each list holds one clip, so BGMPlay and SEPlay accept only index 0 with this prefab.
		Set(common, "_bgmClipList", new List<AudioClip> { new AudioClip("bgm0") });
		Set(common, "_seClipList", new List<AudioClip> { new AudioClip("se0") });
		// OkButton becomes child 1 of its popup, and YesButton and NoButton children 1 and 2 of
		// theirs, matching the first and second callback.
		Set(common, "_messagePopUpOneButtonPrefab", PopUp("MessagePopUpOneButton", "OkButton"));
		Set(common, "_messagePopUpTwoButtonPrefab", PopUp("MessagePopUpTwoButton", "YesButton", "NoButton"));
		return root;
	}

	static GameObject Title(){
		var root = Panel("Title", out TitleSceneManager manager, "OnStageSelectButton", "OnEndlessModeButton", "OnShopButton", "OnLibraryButton", "OnHelpOpenButton");
		Set(manager, "_partyTrack", Make("PartyTrack", root, typeof(launch)));
		Set(manager, "_firebase", Make("Firebase", root, typeof(FireBasePushInitializer)));
		Set(manager, "_spText", Label("SpText", root));
		Set(manager, "_rewardMovieButton", Hidden(Button("OnRewardMovie", root, manager)));
		var sound = Button("OnSoundOnOff", root, manager, typeof(RawImage));
		Picture("SoundOff", sound);
		Set(manager, "_soundButton", sound);
		Set(manager, "_helpPanel", TextPanel("HelpPanel", root, "Tap the screen to jump from dish to dish.\nReach the goal dish to clear the stage!", "OnHelpCloseButton", manager));
		return root;
	}

	static GameObject StageSelect(){
		var root = Panel("StageSelect", out StageSelectSceneManager manager, "OnLeftButton", "OnRightButton", "OnTopButton");
		Set(manager, "_stagePanelPrefab", Engine.Prefab(() => {
			var panel = Make("StagePanel", null, typeof(RawImage));
			var stagePanel = panel.AddComponent<StagePanel>();
			// Each stage panel is itself the button: Wire adds a Button to the panel and points it
			// at the panel's own StagePanel, not at the scene manager.
			Wire(panel, stagePanel, "OnTapToJumpStage");
			Set(stagePanel, "_stageText", Label("StageText", panel));
			Set(stagePanel, "_finishedMark", Hidden(Picture("FinishedMark", panel)));
			return panel;
		}));
		Set(manager, "_stageContentsPanel", Make("StageContents", root));
		Set(manager, "_currentSPPoint", Label("SpText", root));
		return root;
	}

	static GameObject LoadingDummyStartPanel(){
		// No button names go to Panel; the only button, the start button, is added hidden below.
		var root = Panel("LoadingDummyStartPanel", out LoadingDummyStartManager manager);
		Set(manager, "_slider", Make("Slider", root, typeof(Slider)));
		Set(manager, "_loadingText", Label("LoadingText", root, "Loading..."));
		Set(manager, "_startButton", Hidden(Button("OnMoveGameScene", root, manager)));
		Set(manager, "_rectPanel", Make("RectPanel", root));
		return root;
	}
	/// <summary>
	/// The same width sizes each column's RectTransform and each dish collider, so dishes in
	/// neighbouring columns meet edge to edge.
	/// </summary>
	const float ColumnWidth = 227.5f;
	/// <summary>
	/// With a parent scale of 0.01, a child at local x 227.5 sits 2.275 world units from its
	/// container.
	/// </summary>
	static readonly Vector3 SpriteScale = new Vector3(0.01f, 0.01f, 1f);

	/// <summary>キャラごとのジャンプ回数、ジャンプ力、進む速さ.</summary>
	static readonly int[] JumpCount = { 1, 1, 2, 1, 2, 2, 1, 2 };
	/// <summary>
	/// Indexed by character id, e.g. Chara2 gets 2 jumps, power 7 and speed 1, and Chara6 gets 1
	/// jump, power 9.5 and speed 1.1.
	/// </summary>
	static readonly float[] JumpPower = { 7.5f, 8.5f, 7f, 9f, 7.5f, 8f, 9.5f, 8.5f };
	static readonly float[] ScrollSpeed = { 1f, 1f, 1f, 1.1f, 1f, 1f, 1.1f, 1f };

	static GameObject JumpGame(){
		var root = Panel("JumpGame", out JumpGameSceneManager manager);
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
		// itemPrototype is filled through Set by name, while itemScale is a public field assigned
		// directly; the prototype item starts hidden.
		Set(infinite, "itemPrototype", item.transform);
		infinite.itemScale = 100f;
		content.AddComponent<StageObjectControllerInfinite>();
		Set(manager, "_scrollObject", scroll.gameObject);
		Set(manager, "_infiniteObject", content);

		var slider = Make("StageRateSlider", root, typeof(Slider));
		Set(manager, "_StageRateSlider", slider);
		Set(manager, "_sliderChara", Picture("SliderChara", slider));
		Set(manager, "_uiObject", Make("UI", root));

		Set(manager, "_helpPanel", TextPanel("HelpPanel", root, "Tap the screen to jump.\nJump over the gaps and reach the goal dish!", "HideHelpPanel", manager));
		// Both panels start hidden and call HideHelpPanel and OnContinueTap on the scene manager.
		Set(manager, "_continueDesideTapPanel", TextPanel("ContinueTapPanel", root, "Tap to restart!", "OnContinueTap", manager));
		return root;
	}

	/// <summary>ステージの1列. CSVの種類(お皿、アイテム、敵、ラベル)とプレファブ番号で中身を作る.</summary>
	static GameObject Column(){
		var root = Make("StageColumn", null);
		// This relies on every new GameObject starting with a RectTransform, as the GameObject
		// constructor in Object.cs attaches one; the height stays 0.
		root.GetComponent<RectTransform>().sizeDelta = new Vector2(ColumnWidth, 0f);
		var column = root.AddComponent<StageColumnControl>();
		// List order is the prefab number: 0 a normal dish, 1 a moving dish, 2 a goal dish. So the
		// endless row in ConstantsManager with 1 in its PREFAB_ID column makes a MoveDish.
		Set(column, "_DishCreatePrefabList", new List<GameObject> {
			Engine.Prefab(() => Solid("Dish", typeof(StageObjectNormalControl), ColumnWidth, 50f)),
			Engine.Prefab(() => Solid("MoveDish", typeof(StageObjectMoveControl), ColumnWidth, 50f)),
			Engine.Prefab(() => Solid("GoalDish", typeof(StageObjectGoalControl), ColumnWidth, 50f)),
		});
		Set(column, "_itemCreatePrefabList", new List<GameObject> { Engine.Prefab(() => {
			var go = Solid("Item", typeof(StageObjectItemControl), 50f, 50f);
			// A trigger collider reports contact without blocking, so the character passes through
			// items instead of landing on them.
			go.GetComponent<BoxCollider2D>().isTrigger = true;
			return go;
		}) });
		Set(column, "_enemyCreatePrefabList", new List<GameObject> { Engine.Prefab(() => Solid("Enemy", typeof(StageObjectEnemyControl), 60f, 60f)) });
		Set(column, "_labelCreatePrefabList", new List<GameObject> { Engine.Prefab(() => {
			var label = Label("RestartLabel", null, "RESTART");
			label.AddComponent<StageObjectNormalControl>();
			return label;
		}) });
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
		// Frame2, Foot and Particle are created in that order, which fixes their child indices at
		// 0, 1 and 2.
		Make<SpriteRenderer>("Frame2", root).sprite = new Sprite { texture = CharaArt2[id] };
		var chara = root.AddComponent<PlayerCharaControl>();
		var foot = Make<FootStepControl>("Foot", root);
		// The foot sits 50 below the centre, at the bottom edge of the 100-tall body collider. Its
		// 60 by 20 collider is narrower than the 80-wide body.
		foot.transform.localPosition = new Vector3(0f, -50f, 0f);
		foot.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(60f, 20f);
		Set(foot, "_parentObject", chara);
		Set(chara, "_particle", Hidden(Make("Particle", root)));
		Set(chara, "_charaJumpCount", JumpCount[id]);
		Set(chara, "_charaJumpPower", JumpPower[id]);
		Set(chara, "_charaScrollSpeed", ScrollSpeed[id]);
		// Particles are on only for characters with more than one jump: ids 2, 4, 5 and 7.
		Set(chara, "_particleEffectShow", JumpCount[id] > 1);
		return root;
	}

	/// <summary>クリアと失敗のパネル: キャラ、取得ポイント、所持ポイント、戻る/タイトル/ツイート.</summary>
	static GameObject ResultPanel<T>(string name, string prefix, out T manager) where T : Component {
		var root = Panel(name, out manager, "OnStageBackButton", "OnTitleSceneButton", "OnTwitterButton");
		Set(manager, "_charaList", Charas(root));
		// Field names are built from the prefix: "clear" gives _clearGetSPText and
		// _clearStockSPText, and "failed" gives _failedGetSPText and _failedStockSPText.
		Set(manager, "_" + prefix + "GetSPText", Label("GetSpText", root));
		Set(manager, "_" + prefix + "StockSPText", Label("StockSpText", root));
		return root;
	}

	static GameObject ClearPanel(){
		var root = ResultPanel("Clearpanel", "clear", out ClearPanelManager manager);
		Set(manager, "_pointUpRewardButton", Button("OnRewardButton", root, manager, typeof(Image)));
		Set(manager, "_pointUpRewardMessage", Label("RewardMessage", root, "Double your points with a video!"));
		return root;
	}

	static GameObject FailedPanel(){
		var root = ResultPanel("FailedPanel", "failed", out FailedPanelManager manager);
		Set(manager, "_interstitalDisableTapObject", Hidden(Make("TapBlockPanel", root)));
		return root;
	}

	static GameObject ContinuePanel(){
		var root = Panel("ContinuePanel", out ContinuePanelManager manager, "OnContinueOKRewardMovieShow", "OnContinueCancel");
		Set(manager, "_charaList", Charas(root));
		Set(manager, "_nearlyClearText", Label("NearlyClearText", root, "Only 10m to the goal!"));
		return root;
	}

	static GameObject EndlessRankingPanel(){
		var root = Panel("EndlessRankingPanel", out EndlessRankingManager manager, "OnRetryButton", "OnTitleSceneButton");
		// Rank labels and update pictures are built in the same 1-to-3 order, so index n of each
		// list refers to the same rank.
		Set(manager, "_rankingTextList", Enumerable.Range(1, 3).Select(i => Label("Rank" + i, root)).ToList());
		Set(manager, "_rankingUpdateImagePanel", Enumerable.Range(1, 3).Select(i => Hidden(Picture("Rank" + i + "Updated", root))).ToList());
		return root;
	}

	static GameObject ReviewPanel(){
		var root = Panel("ReviewPanel", out ReviewPanelmanager manager, "OpenReview", "OpenImprovement", "CancelReview");
		Label("ReviewText", root, "Do you enjoy the game? Please write a review!");
		return root;
	}
	/// <summary>キャラクターパネル: 絵、お皿、特別なお皿と手(非表示)、番号、名前.</summary>
	static GameObject CharaPanel(string name, Type panelType, string method, params string[] more){
		var root = Make(name, null);
		// The caller chooses the panel class through its Type; the root itself is the button,
		// calling method on that panel.
		var panel = root.AddComponent(panelType);
		Wire(root, panel, method);
		Set(panel, "_charaImage", Picture("CharaImage", root));
		Set(panel, "_dishImage", Picture("DishImage", root));
		Set(panel, "_dishSpecialImage", Hidden(Picture("DishSpecialImage", root)));
		Set(panel, "_specialRareHandImage", Hidden(Picture("SpecialRareHandImage", root)));
		foreach(var field in more){
			// Each extra field becomes a hidden picture named without its leading underscore, e.g.
			// "_boughtImage" gives "boughtImage".
			Set(panel, field, Hidden(Picture(field.TrimStart('_'), root)));
		}
		Set(panel, "_noText", Label("NoText", root));
		Set(panel, "_nameText", Label("NameText", root));
		return root;
	}

	/// <summary>ショップと図鑑: 4体ずつのページ、所持ポイント、タイトル/左/右.</summary>
	static GameObject CharaScene<T>(string name, out T manager, string spTextField, GameObject charaPrefab) where T : Component {
		// The SP text field name differs per scene, so the caller passes it: "_stockSpText" for
		// Shop and "_currentStockSPText" for Library.
		var root = Panel(name, out manager, "OnTopButton", "LeftButton", "RightButton");
		Set(manager, "_contents", Make("Contents", root));
		Set(manager, "_charaPrefab", charaPrefab);
		Set(manager, spTextField, Label("SpText", root));
		Set(manager, "_nowCharaList", CharaArt.ToList());
		return root;
	}

	static GameObject Shop(){
		var root = CharaScene("Shop", out ShopSceneManager manager, "_stockSpText",
			Engine.Prefab(() => CharaPanel("ShopCharaPanel", typeof(ShopCharaPanel), "OnTapBuyConfirm", "_boughtImage")));

		// The purchase popup is a hidden child of the scene root, and its buttons call
		// BuyPopupManager rather than ShopSceneManager.
		var popup = Hidden(Make("BuyPopup", root));
		var buy = popup.AddComponent<BuyPopupManager>();
		Set(buy, "_charaImage", Picture("CharaImage", popup));
		Set(buy, "_description", Label("Description", popup));
		Set(buy, "_currentStockSPText", Label("CurrentSpText", popup));
		Set(buy, "_boughtStockSPText", Label("AfterSpText", popup));
		Set(buy, "_needbuySPText", Label("NeedSpText", popup));
		Set(buy, "_buyButtonObject", Button("OnBuyDesideButton", popup, buy, typeof(Image)));
		Set(buy, "_closeButtonObject", Button("OnBuyCancelButton", popup, buy));
		Set(manager, "_buyPopup", popup);
		return root;
	}

	static GameObject Library(){
		var root = CharaScene("Library", out LibrarySceneManager manager, "_currentStockSPText",
			Engine.Prefab(() => CharaPanel("LibraryCharaPanel", typeof(LibraryCharaPanel), "OnTapOpenDescription")));

		var popup = Hidden(Make("DescriptionPopup", root));
		var description = popup.AddComponent<LibraryDescriptionPopupManager>();
		// The character picture is itself a button calling OnTapReaction, with both images as its
		// children.
		var picture = Button("OnTapReaction", popup, description);
		Set(description, "_charaImage", Picture("CharaImage", picture));
		var second = Picture("CharaImage2", picture);
		// Only the RawImage component is disabled, so the object stays active while the second
		// image is not drawn.
		second.GetComponent<RawImage>().enabled = false;
		Set(description, "_charaImage2", second);
		Set(description, "_numberText", Label("NumberText", popup));
		Set(description, "_nameText", Label("NameText", popup));
		Set(description, "_buyButtonObject", Button("OnUseDesideButton", popup, description));
		Set(description, "_closeButtonObject", Button("OnCloseButton", popup, description));
		Set(description, "_imageCharaList", CharaArt.ToList());
		// Both lists keep the same eight-entry id order, pairing each character's first and second
		// frame.
		Set(description, "_imageCharaList2", CharaArt2.ToList());
		Set(manager, "_descriptionPopup", popup);
		return root;
	}
}
