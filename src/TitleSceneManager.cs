/*
 * Runs the title screen. On the first start it sets up the background, push initialization, the
 * common object prefab, saved prefs, screen chrome and BGM. On later starts it schedules a
 * rectangle ad half a second out. Every start syncs the sound icons and the point text from
 * PlayerPrefs. Buttons play a sound effect and change scenes through CommonObjectManager. The
 * reward offer works out points from a stored view count and confirms through a two-button popup,
 * while Update shows the reward button only when a video can play. The static flags keep their
 * values across scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Firebase.Messaging;

public class TitleSceneManager : SingletonMonoBehaviour<TitleSceneManager> {

    /// <summary>初期化されているか</summary>
	private static bool _initialize = false;
	
	/// <summary>パーティクル、パーティクルを取り扱うクラス</summary>
	[SerializeField] private GameObject _partyTrack;

	/// <summary>fireBase初期化用</summary>
	[SerializeField] private GameObject _firebase;

	/// <summary>リワード動画ボタン</summary>
	[SerializeField] private GameObject _rewardMovieButton;

	/// <summary>SE状態を視覚的に表現するオブジェクト</summary>
	[SerializeField] private GameObject _soundButton;

	/// <summary>Spの視覚的表現</summary>
	[SerializeField] private GameObject _spText;

	/// <summary>ヘルプパネル</summary>
	[SerializeField] private GameObject _helpPanel;

	/// <summary>this宣言、Adrectでシーンチェンジした時用判定ステータス</summary>
	private static bool _stopAdrectCheck = false;

	/// <summary>
	/// 初期化処理
	/// </summary>
	private void Start(){

		//二度目以降起動用
		if(_initialize){
			// The previous instance's OnDestroy left this true, so it must be cleared or the
			// delayed ad would never show again.
			_stopAdrectCheck = false;
			// Invoke looks the method up by its string name, so renaming CunningTapWaitShow would
			// silently stop the ad.
			Invoke("CunningTapWaitShow", 0.5f);
		}

		//初回起動用
		if(!_initialize){
			// The flag is static, so this block runs only on the first title load while the flag
			// keeps its value.
			_initialize = true;
			//背景
			_partyTrack.GetComponent<launch>().Init();
			//fireBase初期化
			_firebase.GetComponent<FireBasePushInitializer>().Init();
			//必要なプレファブを生成
			Instantiate(Resources.Load("Prefab/CommonObjectManager") as GameObject);

			//先頭キャラのIDセット。
			PlayerPrefs.SetInt("chara_stock_id_prefs0",1);
			// Slot 0 is set to 1 on every first start, overwriting any stored value, and the write
			// is saved at once.
			PlayerPrefs.Save();

			//ステージセレクト、課題が書き変わる条件解放
			if(PlayerPrefs.GetInt("stage_select_can_prefs0",(int)ConstantsManager.STAGE_SELECT_CAN_INDEX.DEFAULT) == (int)ConstantsManager.STAGE_SELECT_CAN_INDEX.FALSE){
				// Only a locked or missing entry is made playable. Any other stored value is kept.
				PlayerPrefs.SetInt("stage_select_can_prefs0",(int)ConstantsManager.STAGE_SELECT_CAN_INDEX.PLAYABLE);
			}

			// Screen chrome and full screen are set only on the first start, not on returning to
			// the title.
			ApplicationChrome.statusBarState = ApplicationChrome.States.Hidden;
			ApplicationChrome.navigationBarState = ApplicationChrome.States.TranslucentOverContent;
            Screen.fullScreen = true;
            // BGM track 0 is started only here, so returning to the title does not restart it.
            CommonObjectManager.Instance.BGMPlay(0);
		}

		//SEのオンオフ確認
		SoundOnOffCheck();

		//sp取得状態に合わせて書き替える
		PointReset();
	}

	/// <summary>
	/// アドレクトのセット
	/// </summary>
	private void CunningTapWaitShow(){
		
		// OnDestroy sets this flag, so leaving the scene within the 0.5 s delay skips the ad.
		if(_stopAdrectCheck){
			return;
		}

		// Shows the rectangle ad at the bottom using the title transition ID from
		// AdRectangleManager.
		CommonObjectManager.Instance.ShowRectangle(AdRectangleManager.Instance.titletransitionId, GoogleMobileAds.Api.AdPosition.Bottom, 0, 75,true);
	}

	/// <summary>
	/// アドレクト処理を止める
	/// </summary>
	private void OnDestroy(){

		//アドレクトを止めるフラグ
		_stopAdrectCheck = true;
	}

	/// <summary>
	/// 状態に合わせてspの取得状態を変更する
	/// </summary>
	public void PointReset(){
		//獲得したSPに書き換える。
		_spText.GetComponent<Text>().text = PlayerPrefs.GetInt("susi_point_prefs",0).ToString() + "pt";
	}

	/// <summary>
	/// セレクトボタン、タップした際にステージセレクトシーンにいく
	/// </summary>
	public void OnStageSelectButton(){
		//SE再生
		CommonObjectManager.Instance.SEPlay(0);
		//シーンの移行
		CommonObjectManager.Instance.SceneChange("StageSelect");
	}

	/// <summary>
	/// 図鑑ボタン、タップした際に図鑑シーンにいく
	/// </summary>
	public void OnLibraryButton(){
		//SE再生
		CommonObjectManager.Instance.SEPlay(0);
		//シーンの移行
		CommonObjectManager.Instance.SceneChange("Library");
	}

	/// <summary>
	/// ショップボタン、タップした際にショップシーンにいく
	/// </summary>
	public void OnShopButton(){
		//SE再生
		CommonObjectManager.Instance.SEPlay(0);
		//シーンの移行
		CommonObjectManager.Instance.SceneChange("Shop");
	}

	/// <summary>
	/// ツイートボタン
	/// </summary>
	public void OnTweetButton(){
	}

	/// <summary>
	/// リワード動画の演出処理
	/// </summary>
	public void OnRewardMovie(){
		//取得SP確認条件値取得
		var showCount = PlayerPrefs.GetInt("reward_movie_show_count_prefs",0);
		// The incremented count is not stored here, so the tier is picked for the view about to
		// happen.
		showCount += 1;
		//条件データから取得スターを決める
		var addStar = 0;
		// Thresholds are tested from highest to lowest, so the first one exceeded wins; with
		// thresholds 3, 6 and 9, a count of 7 passes JUDGE[1] but not JUDGE[2] and gets POINT[2].
		// This needs three judge entries and four point entries.
		if(showCount > ConstantsManager.REWARD_VIDEO_COUNT_JUDGE[2]){
			addStar = ConstantsManager.REWARD_VIDEO_GET_POINT[3];
		}else if(showCount > ConstantsManager.REWARD_VIDEO_COUNT_JUDGE[1]){
			addStar = ConstantsManager.REWARD_VIDEO_GET_POINT[2];
		}else if(showCount > ConstantsManager.REWARD_VIDEO_COUNT_JUDGE[0]){
			addStar = ConstantsManager.REWARD_VIDEO_GET_POINT[1];
		}else{
			// A count at or below JUDGE[0], including the first view, gets the base amount.
			addStar = ConstantsManager.REWARD_VIDEO_GET_POINT[0];
		}

		// Nothing is granted here: the popup only offers, and the OK callback starts the video
		// while Cancel just closes it.
		CommonObjectManager.Instance.CommonMessagePopUpTwoButtonOpen(this.transform, string.Format("You can get {0}sp when you view the ad. Would you like to watch a video?",addStar.ToString()),RewardOKCallback,RewardCancelCallback);
	}
	
	/// <summary>
	/// 動画表示確認ポップアップで、はいを選んだ際のコールバック
	/// </summary>
	private void RewardOKCallback(){
		//SE再生
		CommonObjectManager.Instance.SEPlay(0);
		//コモンオブジェクトからリワード広告を行う際に生成されるゲームオブジェクトにコールバックをセットし、インデックスナンバーを渡す。
		CommonObjectManager.Instance.ShowShowAdMovie(ConstantsManager.JUMP_GAME_SCENE_REWARD_ID.HOME);
		
		//確認ポップアップ非表示
		CommonObjectManager.Instance.CommonMessagePopUpClose();
	}

	/// <summary>
	/// 動画表示確認ポップアップで、いいえを選んだ際のコールバック
	/// </summary>
	private void RewardCancelCallback(){
		//確認ポップアップ非表示
		CommonObjectManager.Instance.CommonMessagePopUpClose();
	}

	/// <summary>
	/// たすけてボタン、タップした際にヘルプ表示パネルをだす
	/// </summary>
	public void OnHelpOpenButton(){
		//SE再生
		CommonObjectManager.Instance.SEPlay(0);
		// The panel is only toggled active; its contents are not reset.
		_helpPanel.SetActive(true);
	}


	/// <summary>
	/// ヘルプ表示パネルの閉じるボタンを押した際にパネルを非表示にする
	/// </summary>
	public void OnHelpCloseButton(){
		//SE再生
		CommonObjectManager.Instance.SEPlay(0);
		_helpPanel.SetActive(false);
	}
	
	/// <summary>
	/// エンドレス始める
	/// </summary>
	public void OnEndlessModeButton(){
		//SE再生
		CommonObjectManager.Instance.SEPlay(0);
		//エンドレスモードで動作する処理。
		JumpGameSceneManager._endlessMode = true;
		//シーンの移行
		CommonObjectManager.Instance.SceneChange("JumpGame");
	}

	/// <summary>
	/// PlayerPrefesを参考に現在のSの状態をオブジェクトを視覚的に表現する
	/// </summary>
	private void SoundOnOffCheck(){
		// A missing key reads as 1, so sound starts on, and only a stored 0 means off.
		if(PlayerPrefs.GetInt("sound_onoff_state_prefs",1) == 0){

			//オフ状態にする
			_soundButton.GetComponent<RawImage>().enabled = false;
			// The button's image and its first child's image act as the on and off icons, and
			// exactly one is enabled. The button needs at least one child.
			_soundButton.transform.GetChild(0).GetComponent<RawImage>().enabled = true;
			// The audio state is pushed to CommonObjectManager as well as the icons, so the two
			// stay in step.
			CommonObjectManager.Instance.SoundSetOnOff(false);
		}else{

			//オン状態に
			_soundButton.GetComponent<RawImage>().enabled = true;
			_soundButton.transform.GetChild(0).GetComponent<RawImage>().enabled = false;
			CommonObjectManager.Instance.SoundSetOnOff(true);
		}
	}

	/// <summary>
	/// サウンドのオンオフを押した際に状態を切り替える
	/// </summary>
	public void OnSoundOnOff(){
		//オンの状態でタップ、オフにする
		if(_soundButton.GetComponent<RawImage>().enabled){
			
			//オフ状態にする
			_soundButton.GetComponent<RawImage>().enabled = false;
			// The toggle reads the current state from the icon, not from PlayerPrefs, so the icons
			// must match the saved state, which SoundOnOffCheck ensures at Start.
			_soundButton.transform.GetChild(0).GetComponent<RawImage>().enabled = true;
			CommonObjectManager.Instance.SoundSetOnOff(false);
			// Unlike the first-start write, no PlayerPrefs.Save call follows this one.
			PlayerPrefs.SetInt("sound_onoff_state_prefs",0);
			
		}else{ //オフの状態でタップ、アクティブにする

			//オン状態に
			_soundButton.GetComponent<RawImage>().enabled = true;
			_soundButton.transform.GetChild(0).GetComponent<RawImage>().enabled = false;
			CommonObjectManager.Instance.SoundSetOnOff(true);
			PlayerPrefs.SetInt("sound_onoff_state_prefs",1);
		}
	}

	/// <summary>
	/// リワードの表示条件を満たしているかのチェック
	/// </summary>
	private void Update(){

		// Polled every frame, so the button appears or hides as soon as video availability
		// changes.
		if(CommonObjectManager.Instance.CanShowVideo(ConstantsManager.JUMP_GAME_SCENE_REWARD_ID.HOME)){
			//リワードボタン、表示
			_rewardMovieButton.SetActive(true);
			
		}else{

			//リワードボタン、非表示
			_rewardMovieButton.SetActive(false);
		}
	}
}
