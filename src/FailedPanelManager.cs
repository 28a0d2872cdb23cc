/*
 * Runs the stage-failed result panel. Init shows one random character and places a rectangle ad at
 * the top. It rolls a consolation reward from the per-stage failed tables, passes it to
 * ChangeSPAndSave, and outside endless mode has StageControl record the death position. It shares
 * the static game-over counter with the clear and endless panels, and on every third result it
 * shows an interstitial and briefly blocks taps. The buttons reload the game scene or go to the
 * title, hiding the rectangle ad.
 */
using UnityEngine;
using System.Collections.Generic;

public class FailedPanelManager : SingletonMonoBehaviour<FailedPanelManager> {

	/// <summary>
	/// キャラ一覧.
	/// </summary>
	[SerializeField]
	private List<GameObject> _charaList;
	/// <summary>
	/// 所持ポイントのテキスト.
	/// </summary>
	[SerializeField]
	private GameObject _failedStockSPText;
	/// <summary>
	/// 取得ポイントのテキスト.
	/// </summary>
	[SerializeField]
	private GameObject _failedGetSPText;
	/// <summary>
	/// 連打防止用.
	/// </summary>
	[SerializeField]
	private GameObject _interstitalDisableTapObject;

	/// <summary>
	/// 初期化処理.
	/// </summary>
	public void Init(){
		int _chara_num = Random.Range(0,_charaList.Count);
		int _chara_count = 0;
		foreach(GameObject _chara in _charaList){
			if(_chara_num == _chara_count){
				_chara.SetActive(true);
			}
			else{
				_chara.SetActive(false);
			}
			_chara_count ++;
		}
		
		SingletonMonoBehaviour<CommonObjectManager>.Instance.ShowRectangle(SingletonMonoBehaviour<AdRectangleManager>.Instance.gamefailedId,GoogleMobileAds.Api.AdPosition.Top, 0, 0, false);

		JumpGameSceneManager._gameOverCount ++;
		if(JumpGameSceneManager._gameOverCount >= 3){
			JumpGameSceneManager._gameOverCount = 0;
			SingletonMonoBehaviour<CommonObjectManager>.Instance.ShowInterstitial(SingletonMonoBehaviour<AdInterstitialManager>.Instance.movieErrorId);
			// The blocker stays active for 0.2 seconds. Invoke looks the method up by its string
			// name, so renaming InterstitialDisableTapPanelClose stops the blocker from being
			// turned off.
			_interstitalDisableTapObject.SetActive(true);
			Invoke("InterstitialDisableTapPanelClose",0.2f);
		}

		// The int overload excludes the max, and both tables need an entry for the selected stage
		// index.
		int _spValue = Random.RandomRange(ConstantsManager.FAILED_STAGE_SCORE_MIN[JumpGameSceneManager._selectStage],ConstantsManager.FAILED_STAGE_SCORE_MAX[JumpGameSceneManager._selectStage]);
		SingletonMonoBehaviour<CommonObjectManager>.Instance.ChangeSPAndSave(_spValue);

		_failedGetSPText.GetComponent<UnityEngine.UI.Text>().text = _spValue.ToString() + "pt";
		// This is read after ChangeSPAndSave, so the shown total reflects what that call stored
		// under this key.
		_failedStockSPText.GetComponent<UnityEngine.UI.Text>().text = PlayerPrefs.GetInt("susi_point_prefs").ToString() + "pt";

		if(!JumpGameSceneManager._endlessMode){
			SingletonMonoBehaviour<StageControl>.Instance.RemenberSetDeathPosition();
		}
	}
	/// <summary>
	/// 連打防止が終わる時のコール.
	/// </summary>
	public void InterstitialDisableTapPanelClose(){
		_interstitalDisableTapObject.SetActive(false);
	}
	/// <summary>
	/// リトライボタン.
	/// </summary>
	public void OnStageBackButton(){

		SingletonMonoBehaviour<CommonObjectManager>.Instance.SEPlay(0);
		// Reloads the JumpGame scene for a retry rather than returning to stage select.
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SceneChange("JumpGame");
		SingletonMonoBehaviour<CommonObjectManager>.Instance.HiddenRectangle();
		
		SingletonMonoBehaviour<JumpGameSceneManager>.Instance.CancelFakeContinueCheck();

	}
	/// <summary>
	/// タイトルシーンへのボタン.
	/// </summary>
	public void OnTitleSceneButton(){
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SEPlay(0);
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SceneChange("Title");
		SingletonMonoBehaviour<CommonObjectManager>.Instance.HiddenRectangle();
		SingletonMonoBehaviour<JumpGameSceneManager>.Instance.CancelFakeContinueCheck();

	}
	/// <summary>
	/// Twitterのツイートボタン.
	/// </summary>
	public void OnTwitterButton(){
		
		string tweetText = ConstantsManager.TWEET_STAGE_FAILED_MESSAGE[Random.RandomRange(0,ConstantsManager.TWEET_STAGE_FAILED_MESSAGE.Length)];
		
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SEPlay(0);
		SingletonMonoBehaviour<CommonObjectManager>.Instance.OnTwitterButton(tweetText);
		
	}
}
