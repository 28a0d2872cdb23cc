/*
 * A persistent hub that Awake keeps across scene loads. It plays BGM and SE clips by list index,
 * mutes both sources together, loads scenes, adds to a saved point total, passes ad calls to
 * _admobControlManager and builds message popups. A reward video is paid out in two steps:
 * ShowShowAdMovie records where it was requested, and RewardMovieCallBack later reads that record.
 * Another show in between replaces the record.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;

/// <summary>
/// シーンをまたいで残る共通オブジェクト. 広告、サウンド、シーン遷移、ポイント保存、共通メッセージを扱う.
/// </summary>
public class CommonObjectManager : SingletonMonoBehaviour<CommonObjectManager> {

	/// <summary>広告をまとめて扱うクラス</summary>
	[SerializeField] private AdmobControlManager _admobControlManager;

	/// <summary>BGMとSEの再生</summary>
	[SerializeField] private AudioSource _bgmAudioSource;
	[SerializeField] private AudioSource _seAudioSource;
	[SerializeField] private List<AudioClip> _bgmClipList;
	[SerializeField] private List<AudioClip> _seClipList;

	/// <summary>共通メッセージ(ボタン1つ、2つ)</summary>
	[SerializeField] private GameObject _messagePopUpOneButtonPrefab;
	[SerializeField] private GameObject _messagePopUpTwoButtonPrefab;

	private GameObject _messagePopUp = null;

	/// <summary>再生中のリワード動画を出した場所</summary>
	private ConstantsManager.JUMP_GAME_SCENE_REWARD_ID _rewardId;

	private void Awake(){
		DontDestroyOnLoad(gameObject);
	}

	public void BGMPlay(int index){
		// The clip is replaced and restarted on each call, so only one BGM plays; an index outside
		// _bgmClipList throws ArgumentOutOfRangeException.
		_bgmAudioSource.clip = _bgmClipList[index];
		_bgmAudioSource.Play();
	}

	public void SEPlay(int index){
		_seAudioSource.clip = _seClipList[index];
		_seAudioSource.Play();
	}

	public void SoundSetOnOff(bool flag){
		// A flag of true means sound on; Play still runs while muted, so unmuting resumes whatever
		// clip was started.
		_bgmAudioSource.mute = !flag;
		_seAudioSource.mute = !flag;
	}

	public void SceneChange(string scene_name){
		SceneManager.LoadScene(scene_name);
	}

	/// <summary>
	/// ポイントを足して保存する(マイナスで使う).
	/// </summary>
	public void ChangeSPAndSave(int add_point){
		// Reads, adds and writes under one key, and Save flushes it so the total survives a quit;
		// e.g. 40 stored plus -25 leaves 15, and a first call stores add_point itself.
		PlayerPrefs.SetInt("susi_point_prefs", PlayerPrefs.GetInt("susi_point_prefs", 0) + add_point);
		PlayerPrefs.Save();
	}

	public void ShowBanner(){
		_admobControlManager.ShowBanner();
	}

	public void HiddenBanner(){
		_admobControlManager.HiddenBanner();
	}

	public void ShowRectangle(string show_id, AdPosition ad_position, int x_slide = 0, int y_slide = 0, bool panel_on = false){
		_admobControlManager.ShowRectangle(show_id, ad_position, x_slide, y_slide, panel_on);
	}

	public void HiddenRectangle(){
		_admobControlManager.HiddenRectangle();
	}

	public void ShowInterstitial(string show_id){
		_admobControlManager.ShowInterStitial(show_id);
	}

	public bool CanShowVideo(ConstantsManager.JUMP_GAME_SCENE_REWARD_ID reward_id){
		return _admobControlManager.CanShowVideo(AdmobRewardVideoManager.REWARD_VIDEO_ID);
	}

	/// <summary>
	/// リワード動画を出す. 見終わったら RewardMovieCallBack で出した場所の報酬を渡す.
	/// </summary>
	public void ShowShowAdMovie(ConstantsManager.JUMP_GAME_SCENE_REWARD_ID reward_id){
		// Recorded before showing, because RewardMovieCallBack takes no argument; before any call
		// it holds HOME, the enum's zero value.
		_rewardId = reward_id;
		_admobControlManager.ShowVideo(AdmobRewardVideoManager.REWARD_VIDEO_ID);
	}

	/// <summary>
	/// リワード動画を見終わった時の報酬.
	/// </summary>
	public void RewardMovieCallBack(){
		switch(_rewardId){
		case ConstantsManager.JUMP_GAME_SCENE_REWARD_ID.HOME:
			// タイトルで案内した段階(視聴回数が 3, 6, 9 回を超えるごと)のポイント
			int showCount = PlayerPrefs.GetInt("reward_movie_show_count_prefs", 0) + 1;
			// showCount is this viewing's number; the loop counts the thresholds it exceeds, e.g.
			// view 4 passes 3 but not 6, so tier 1 gives 20 points, and view 10 passes all three,
			// so tier 3 gives 50.
			int tier = 0;
			while(tier < ConstantsManager.REWARD_VIDEO_COUNT_JUDGE.Length && showCount > ConstantsManager.REWARD_VIDEO_COUNT_JUDGE[tier]){
				tier++;
			}
			// The new count is stored even though Save runs only inside ChangeSPAndSave on the
			// next line.
			PlayerPrefs.SetInt("reward_movie_show_count_prefs", showCount);
			ChangeSPAndSave(ConstantsManager.REWARD_VIDEO_GET_POINT[tier]);
			// The title manager is told only when FindObjectOfType finds one, so rewards earned in
			// other scenes just save points.
			if(TitleSceneManager.Instance != null){
				TitleSceneManager.Instance.PointReset();
			}
			break;
		case ConstantsManager.JUMP_GAME_SCENE_REWARD_ID.RESULT_CLEAR:
			// Result rewards are handed to the panel managers; BUY has no case, so a BUY reward
			// does nothing here.
			ClearPanelManager.Instance.RewardDoublePointCallback();
			break;
		case ConstantsManager.JUMP_GAME_SCENE_REWARD_ID.RESULT_CONTINUE:
			ContinuePanelManager.Instance.ContinueMovieRewardCallBack();
			break;
		}
	}

	public void OnTwitterButton(string tweet_text){
		// EscapeDataString percent-encodes the text, so spaces, & and line breaks stay inside the
		// text parameter.
		Application.OpenURL("https://twitter.com/intent/tweet?text=" + Uri.EscapeDataString(tweet_text));
	}

	public void CommonMessagePopUpOneButtonOpen(Transform parent, string message, Action ok_callback){
		MessagePopUpOpen(_messagePopUpOneButtonPrefab, parent, message, ok_callback, null);
	}

	public void CommonMessagePopUpTwoButtonOpen(Transform parent, string message, Action yes_callback, Action no_callback){
		MessagePopUpOpen(_messagePopUpTwoButtonPrefab, parent, message, yes_callback, no_callback);
	}

	/// <summary>
	/// メッセージを出す. 子0がテキスト、子1、2がボタン. コールバックが無いボタンは閉じるだけ.
	/// </summary>
	private void MessagePopUpOpen(GameObject prefab, Transform parent, string message, Action first_callback, Action second_callback){
		// Closing first keeps at most one popup alive and _messagePopUp pointing at the visible
		// one.
		CommonMessagePopUpClose();
		_messagePopUp = Instantiate(prefab);
		_messagePopUp.transform.SetParent(parent, false);
		_messagePopUp.transform.GetChild(0).GetComponent<Text>().text = message;
		Action[] callbacks = { first_callback, second_callback };
		for(int i = 1; i < _messagePopUp.transform.childCount; i++){
			// Child i gets callbacks[i - 1], and a null callback falls back to closing; a given
			// callback does not close the popup itself. The variable is declared inside the loop,
			// so each lambda keeps its own callback.
			Action callback = callbacks[i - 1] ?? CommonMessagePopUpClose;
			_messagePopUp.transform.GetChild(i).GetComponent<Button>().onClick.AddListener(() => callback());
		}
	}

	public void CommonMessagePopUpClose(){
		if(_messagePopUp != null){
			Destroy(_messagePopUp);
			// Cleared so later closes do nothing instead of destroying again.
			_messagePopUp = null;
		}
	}
}
