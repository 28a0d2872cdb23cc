/*
 * Runs the stage-clear result panel. Init shows one random character portrait and rolls a point
 * reward from the per-stage min/max tables. It passes that reward to ChangeSPAndSave, displays it
 * with the point total read from PlayerPrefs, and updates the stage flags. Init also advances the
 * game-over counter shared with the failed and endless panels, which shows an interstitial on
 * every third result. The exit buttons go through ReviewOpenCheck, and the reward button can grant
 * the rolled amount once more through RewardDoublePointCallback.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClearPanelManager : SingletonMonoBehaviour<ClearPanelManager> {

	/// <summary>
	/// キャラ一覧.
	/// </summary>
	[SerializeField]
	private List<GameObject> _charaList;

	/// <summary>
	/// 所持ポイントのテキスト.
	/// </summary>
	[SerializeField]
	private GameObject _clearStockSPText;

	/// <summary>
	/// 取得ポイントのテキスト.
	/// </summary>
	[SerializeField]
	private GameObject _clearGetSPText;

	/// <summary>
	/// 得点2倍ボタン.
	/// </summary>
	[SerializeField]
	private GameObject _pointUpRewardButton;

	/// <summary>
	/// ポイント2倍ボタンを押した後に表示するメッセージ.
	/// </summary>
	[SerializeField]
	private GameObject _pointUpRewardMessage;

	/// <summary>
	/// 表示した回数.
	/// </summary>
	public static int _rectangleShowCount = 0;

	/// <summary>
	/// 取得ポイント.
	/// </summary>
	int _getPoint;

	/// <summary>
    /// Init this instance.
    /// </summary>
	public void Init(){
		
		// The counter is static on JumpGameSceneManager and is also advanced by the failed and
		// endless panels, so results from any of them count. For example, it goes 1, 2, 3, and on
		// the third it resets to 0 and shows the interstitial.
		JumpGameSceneManager._gameOverCount++;
		if(JumpGameSceneManager._gameOverCount >= 3){
			JumpGameSceneManager._gameOverCount = 0;
			SingletonMonoBehaviour<CommonObjectManager>.Instance.ShowInterstitial(SingletonMonoBehaviour<AdInterstitialManager>.Instance.movieErrorId);
		}

		// The drawn character is shown and the others are hidden.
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

		// The int overload excludes the max, so a stage with min 10 and max 20 yields 10 to 19.
		// Both tables are indexed by the selected stage and need an entry for it.
		int _spValue = Random.RandomRange(ConstantsManager.CLEAR_STAGE_SCORE_MIN[JumpGameSceneManager._selectStage],ConstantsManager.CLEAR_STAGE_SCORE_MAX[JumpGameSceneManager._selectStage]);
		SingletonMonoBehaviour<CommonObjectManager>.Instance.ChangeSPAndSave(_spValue);

		_clearGetSPText.GetComponent<UnityEngine.UI.Text>().text = _spValue.ToString() + "pt";
		// This is read after ChangeSPAndSave, so the shown total reflects what that call stored
		// under this key.
		_clearStockSPText.GetComponent<UnityEngine.UI.Text>().text = PlayerPrefs.GetInt("susi_point_prefs").ToString() + "pt";

		// Kept so that RewardDoublePointCallback can grant the same amount again.
		_getPoint = _spValue;

		// Marks the next stage as playable only if it was still locked, so an already cleared next
		// stage stays cleared.
		if(PlayerPrefs.GetInt("stage_select_can_prefs" + (JumpGameSceneManager._selectStage + 1).ToString(),(int)ConstantsManager.STAGE_SELECT_CAN_INDEX.DEFAULT) == (int)ConstantsManager.STAGE_SELECT_CAN_INDEX.FALSE){
			PlayerPrefs.SetInt("stage_select_can_prefs" + (JumpGameSceneManager._selectStage + 1).ToString(),(int)ConstantsManager.STAGE_SELECT_CAN_INDEX.PLAYABLE);
		}

		PlayerPrefs.SetInt("stage_select_can_prefs" + JumpGameSceneManager._selectStage.ToString(),(int)ConstantsManager.STAGE_SELECT_CAN_INDEX.CLEARED_COMPLETE);
		SingletonMonoBehaviour<JumpGameSceneManager>.Instance.GetUseCharacter().SetActive(false);

		// Outside endless mode, a clear resets this stage's stored last-death value to 0.
		if(!JumpGameSceneManager._endlessMode){
			PlayerPrefs.SetFloat("stage_last_death_prefs" + JumpGameSceneManager._selectStage.ToString(),0f);
		}
	}
	/// <summary>
	/// ステージセレクトに戻るボタン.
	/// </summary>
	public void OnStageBackButton(){

		SingletonMonoBehaviour<CommonObjectManager>.Instance.SEPlay(0);
		SingletonMonoBehaviour<CommonObjectManager>.Instance.HiddenRectangle();
		ReviewOpenCheck("StageSelect");

	}
	/// <summary>
	/// タイトルシーンへのボタン.
	/// </summary>
	public void OnTitleSceneButton(){
		
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SEPlay(0);
		SingletonMonoBehaviour<CommonObjectManager>.Instance.HiddenRectangle();
		ReviewOpenCheck("Title");

	}
	/// <summary>
	/// レビューの表示チェックをして、シーンを切り替える。.
	/// </summary>
	public void ReviewOpenCheck(string next_jump_scene_name){

		// 5の倍数のレベルの時に表示する。
		if((JumpGameSceneManager._selectStage+1)%5 == 0){
			// Destroy is deferred to the end of the frame, so the lines below still run. The
			// review panel receives the target scene name and handles the transition.
			Destroy(this.gameObject);
			
			GameObject fader = Instantiate(Resources.Load("Prefab/ReviewPanel") as GameObject);
			fader.transform.SetParent(SingletonMonoBehaviour<JumpGameSceneManager>.Instance.transform,false);
			fader.GetComponent<ReviewPanelmanager>().Init(next_jump_scene_name);

		}else{
			SingletonMonoBehaviour<CommonObjectManager>.Instance.SceneChange(next_jump_scene_name);
		}
	}
	/// <summary>
	/// Twitterのツイートボタン.
	/// </summary>
	public void OnTwitterButton(){

		string tweetText = ConstantsManager.TWEET_STAGE_CLEAR_MESSAGE[Random.RandomRange(0,ConstantsManager.TWEET_STAGE_CLEAR_MESSAGE.Length)];
		
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SEPlay(0);
		SingletonMonoBehaviour<CommonObjectManager>.Instance.OnTwitterButton(tweetText);

	}
	/// <summary>
	/// ポイント２倍報酬.
	/// </summary>
	public void OnRewardButton(){

		SingletonMonoBehaviour<CommonObjectManager>.Instance.SEPlay(0);

		// Only the fallback branch grants the bonus here. When the video can be shown, this method
		// does not call RewardDoublePointCallback itself.
		if(SingletonMonoBehaviour<CommonObjectManager>.Instance.CanShowVideo(ConstantsManager.JUMP_GAME_SCENE_REWARD_ID.RESULT_CLEAR)){
			SingletonMonoBehaviour<CommonObjectManager>.Instance.ShowShowAdMovie(ConstantsManager.JUMP_GAME_SCENE_REWARD_ID.RESULT_CLEAR);
		}
		else{
			SingletonMonoBehaviour<CommonObjectManager>.Instance.ShowInterstitial(SingletonMonoBehaviour<AdInterstitialManager>.Instance.movieErrorId);
			RewardDoublePointCallback();
		}

	}
	/// <summary>
	/// ポイントアップ計算.
	/// </summary>
	public void RewardDoublePointCallback(){
		_pointUpRewardButton.GetComponent<UnityEngine.UI.Image>().color = Color.gray;
		_pointUpRewardButton.GetComponent<UnityEngine.UI.Button>().enabled = false;
		_pointUpRewardButton.SetActive(false);
		_pointUpRewardMessage.GetComponent<UnityEngine.UI.Text>().text = "Thank You！";
		// Passing the original amount a second time makes the total gain twice the roll, for
		// example 15 and then 15 more, which matches the 30pt shown below.
		SingletonMonoBehaviour<CommonObjectManager>.Instance.ChangeSPAndSave(_getPoint);

		_clearGetSPText.GetComponent<UnityEngine.UI.Text>().text = (_getPoint * 2).ToString() + "pt";
		_clearStockSPText.GetComponent<UnityEngine.UI.Text>().text = PlayerPrefs.GetInt("susi_point_prefs").ToString() + "pt";

	}
}
