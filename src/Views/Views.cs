using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// シーンとプレファブ. Unity のシーン/プレファブファイルの代わりに、同じオブジェクトをコードで組み立てる.
/// ボタンは onClick で呼ぶメソッドの名前にする. 絵は空のプレースホルダ.
/// </summary>
public static partial class Views {

	/// <summary>キャラクター8体の絵(2コマ目つき).</summary>
	static readonly Texture[] CharaArt = Enumerable.Range(0, 8).Select(i => (Texture)new Texture2D("chara" + i)).ToArray();
	static readonly Texture[] CharaArt2 = Enumerable.Range(0, 8).Select(i => (Texture)new Texture2D("chara" + i + "_2")).ToArray();

	/// <summary>シーンとプレファブを登録する.</summary>
	public static void Register(){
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
			int id = i;
			Engine.Prefabs["Prefab/Character/Chara" + id] = () => Character(id);
		}
	}

	static GameObject Make(string name, GameObject parent, params Type[] components){
		var go = new GameObject(name);
		if(parent != null){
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
		var go = Make(method, parent, components);
		Wire(go, target, method);
		return go;
	}

	static void Wire(GameObject go, Component target, string method){
		(go.GetComponent<Button>() ?? go.AddComponent<Button>()).onClick.AddPersistentListener(target, method);
	}

	static GameObject Hidden(GameObject go){
		go.SetActive(false);
		return go;
	}

	/// <summary>[SerializeField] の値をセットする(インスペクタの代わり).</summary>
	static void Set(Component target, string field, object value){
		Engine.SetField(target, field, value);
	}

	static List<GameObject> Charas(GameObject parent){
		return Enumerable.Range(0, 3).Select(i => Hidden(Picture("Chara" + i, parent, CharaArt[i]))).ToList();
	}

	static GameObject PopUp(string name, params string[] buttons){
		return Engine.Prefab(() => {
			var root = Make(name, null);
			Label("MessageText", root);
			foreach(var button in buttons){
				Make(button, root, typeof(Button));
			}
			return root;
		});
	}

	static GameObject CommonObjectManagerPrefab(){
		var root = Make("CommonObjectManager", null);
		var common = root.AddComponent<CommonObjectManager>();
		var control = Make<AdmobControlManager>("AdmobControlManager", root);
		var banner = Make("AdmobBannerManager", root, typeof(AdmobBannerManager));
		var rectangle = Make<AdRectangleManager>("AdRectangleManager", root);
		var background = Hidden(Make("RectangleBackgroundPanel", rectangle.gameObject));
		Button("HiddenRectangle", background, control);
		Set(rectangle, "_rectangleBackgroundPanelObject", background);
		Set(rectangle, "_rectangleBackgroundAdjustPanelUpObject", Hidden(Make("RectangleAdjustPanelUp", rectangle.gameObject)));
		Set(rectangle, "_rectangleBackgroundAdjustPanelDownObject", Hidden(Make("RectangleAdjustPanelDown", rectangle.gameObject)));
		var collision = Hidden(Make("RectangleCollisionPanel", root));
		Set(control, "_admobBannerManager", banner);
		Set(control, "_admobRectangleManager", rectangle.gameObject);
		Set(control, "_rectangleCollisionPanel", collision);
		Set(control, "_charaList", Charas(collision));
		Set(control, "_admobInterstitialManager", Make("AdInterstitialManager", root, typeof(AdInterstitialManager)));
		Set(control, "_admobRewardManager", Make("AdmobRewardVideoManager", root, typeof(AdmobRewardVideoManager)));
		Set(common, "_admobControlManager", control);
		Set(common, "_bgmAudioSource", Make<AudioSource>("BGM", root));
		Set(common, "_seAudioSource", Make<AudioSource>("SE", root));
		Set(common, "_bgmClipList", new List<AudioClip> { new AudioClip("bgm0") });
		Set(common, "_seClipList", new List<AudioClip> { new AudioClip("se0") });
		Set(common, "_messagePopUpOneButtonPrefab", PopUp("MessagePopUpOneButton", "OkButton"));
		Set(common, "_messagePopUpTwoButtonPrefab", PopUp("MessagePopUpTwoButton", "YesButton", "NoButton"));
		return root;
	}

	static GameObject Title(){
		var root = Make("Title", null);
		var manager = root.AddComponent<TitleSceneManager>();
		Set(manager, "_partyTrack", Make("PartyTrack", root, typeof(launch)));
		Set(manager, "_firebase", Make("Firebase", root, typeof(FireBasePushInitializer)));
		Set(manager, "_spText", Label("SpText", root));
		Button("OnStageSelectButton", root, manager);
		Button("OnEndlessModeButton", root, manager);
		Button("OnShopButton", root, manager);
		Button("OnLibraryButton", root, manager);
		Button("OnHelpOpenButton", root, manager);
		Set(manager, "_rewardMovieButton", Hidden(Button("OnRewardMovie", root, manager)));
		var sound = Button("OnSoundOnOff", root, manager, typeof(RawImage));
		Picture("SoundOff", sound);
		Set(manager, "_soundButton", sound);
		var help = Hidden(Make("HelpPanel", root));
		Label("HelpText", help, "Tap the screen to jump from dish to dish.\nReach the goal dish to clear the stage!");
		Button("OnHelpCloseButton", help, manager);
		Set(manager, "_helpPanel", help);
		return root;
	}

	static GameObject StageSelect(){
		var root = Make("StageSelect", null);
		var manager = root.AddComponent<StageSelectSceneManager>();
		Set(manager, "_stagePanelPrefab", Engine.Prefab(() => {
			var panel = Make("StagePanel", null, typeof(RawImage));
			var stagePanel = panel.AddComponent<StagePanel>();
			Wire(panel, stagePanel, "OnTapToJumpStage");
			Set(stagePanel, "_stageText", Label("StageText", panel));
			Set(stagePanel, "_finishedMark", Hidden(Picture("FinishedMark", panel)));
			return panel;
		}));
		Set(manager, "_stageContentsPanel", Make("StageContents", root));
		Set(manager, "_currentSPPoint", Label("SpText", root));
		Button("OnLeftButton", root, manager);
		Button("OnRightButton", root, manager);
		Button("OnTopButton", root, manager);
		return root;
	}

	static GameObject LoadingDummyStartPanel(){
		var root = Make("LoadingDummyStartPanel", null);
		var manager = root.AddComponent<LoadingDummyStartManager>();
		Set(manager, "_slider", Make("Slider", root, typeof(Slider)));
		Set(manager, "_loadingText", Label("LoadingText", root, "Loading..."));
		Set(manager, "_startButton", Hidden(Button("OnMoveGameScene", root, manager)));
		Set(manager, "_rectPanel", Make("RectPanel", root));
		return root;
	}
}
