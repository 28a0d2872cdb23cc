/*
 * Records an endless-mode play time into a three-slot PlayerPrefs leaderboard, highlights the slot
 * it reached, and prints all three slots as hours/minutes/seconds text. Init also advances the
 * shared game-over counter, which shows an interstitial on every third result.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// エンドレスモードのランキングを管理します.
/// </summary>
public class EndlessRankingManager : SingletonMonoBehaviour<EndlessRankingManager> {

	/// <summary>
	/// ランキングなどを表示
	/// </summary>
	[SerializeField]
	private List<GameObject> _rankingTextList;
	/// <summary>
	/// ランキング更新時に表示するパネル.
	/// </summary>
	[SerializeField]
	private List<GameObject> _rankingUpdateImagePanel;
	/// <summary>
	/// 表示した回数.
	/// </summary>
	public static int _rectangleShowCount = 0;

	/// <summary>
	/// 初期化処理.
	/// </summary>
	public void Init(float play_time){

		JumpGameSceneManager._gameOverCount++;
		if(JumpGameSceneManager._gameOverCount >= 3){
			JumpGameSceneManager._gameOverCount = 0;
			SingletonMonoBehaviour<CommonObjectManager>.Instance.ShowInterstitial(SingletonMonoBehaviour<AdInterstitialManager>.Instance.movieErrorId);
		}

		for(int _i = 0;_i < 3;_i++){
			// Slots are kept highest first, and the first slot the time meets or beats takes it.
			// For example, with stored 90, 60, 30 and a time of 70, slot 2 becomes 60 and slot 1
			// becomes 70, giving 90, 70, 60. Empty slots read as 0, so any nonnegative time fills
			// one.
			if(play_time >= PlayerPrefs.GetFloat("endless_ranking_id_prefs" + _i.ToString(),0.0f)){
				for(int _z = 2;_z > _i;_z--){
					PlayerPrefs.SetFloat("endless_ranking_id_prefs" + _z.ToString(),PlayerPrefs.GetFloat("endless_ranking_id_prefs" + (_z-1).ToString(),0.0f));
				}
				_rankingUpdateImagePanel[_i].SetActive(true);
				PlayerPrefs.SetFloat("endless_ranking_id_prefs" + _i.ToString(),play_time);
				PlayerPrefs.Save();
				break;
			}
		}

		for(int _i = 0;_i < 3;_i++){
			float _score = PlayerPrefs.GetFloat("endless_ranking_id_prefs" + _i.ToString());
			// Times under one second truncate to 0 and show as blank, the same as empty slots.
			if((int)_score == 0){
				_rankingTextList[_i].GetComponent<Text>().text = string.Empty;
			}else{
				string _text = string.Empty;
				
				// Zero parts are skipped, so 3725 seconds gives 1Hour2min5sec and 3600 gives
				// 1Hour.
				int _hour = (int)_score / 3600;
				if(_hour > 0) _text = _text + _hour.ToString() + "Hour";
				int _min = (int)_score / 60 % 60;
				if(_min > 0) _text = _text + _min.ToString() + "min";
				int _sec = (int)_score % 60;
				if(_sec > 0) _text = _text + _sec.ToString() + "sec";

				_rankingTextList[_i].GetComponent<Text>().text = _text;
			}
		}
	}
	/// <summary>
	/// タイトルシーンへのボタン.
	/// </summary>
	public void OnTitleSceneButton(){
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SEPlay(0);
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SceneChange("Title");
		SingletonMonoBehaviour<JumpGameSceneManager>.Instance.CancelFakeContinueCheck();


	}
	/// <summary>
	/// もう一回のボタン.
	/// </summary>
	public void OnRetryButton(){
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SEPlay(0);
		
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SceneChange("JumpGame");
		SingletonMonoBehaviour<JumpGameSceneManager>.Instance.CancelFakeContinueCheck();
	}
}
