/*
 * Drives the continue prompt. Init shows one random character, swaps the banner for a bottom
 * rectangle ad and toggles the near-clear text. Both exits restore the banner, destroy the panel
 * and hand control back to JumpGameSceneManager, which either opens the tap-to-continue panel or
 * closes the prompt.
 */
using UnityEngine;
using System.Collections.Generic;

public class ContinuePanelManager : SingletonMonoBehaviour<ContinuePanelManager> {

	[SerializeField]
	private List<GameObject> _charaList;
	/// <summary>
	/// あと10メートルで終わるっていうテキスト.
	/// </summary>
	[SerializeField]
	private GameObject _nearlyClearText;

	public static int _rewardRestartCount = 0;

	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="is_nearly_clear">あと少しクリアの表示かどうか.</param>
	public void Init(bool is_nearly_clear = false){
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
		
		// Both exit paths below hide this rectangle again.
		SingletonMonoBehaviour<CommonObjectManager>.Instance.ShowRectangle(SingletonMonoBehaviour<AdRectangleManager>.Instance.continueId,GoogleMobileAds.Api.AdPosition.Bottom, 0, 0, false);
		SingletonMonoBehaviour<CommonObjectManager>.Instance.HiddenBanner();

		_nearlyClearText.SetActive(is_nearly_clear);
	}
	/// <summary>
	/// 再挑戦するボタン.
	/// </summary>
	public void OnContinueOKRewardMovieShow(){

		if(SingletonMonoBehaviour<CommonObjectManager>.Instance.CanShowVideo(ConstantsManager.JUMP_GAME_SCENE_REWARD_ID.RESULT_CONTINUE)){
			SingletonMonoBehaviour<CommonObjectManager>.Instance.ShowShowAdMovie(ConstantsManager.JUMP_GAME_SCENE_REWARD_ID.RESULT_CONTINUE);
		}
		else{
			// When no reward video can be shown, the continue is granted anyway and an
			// interstitial is shown. The callback's Destroy is deferred to the end of the frame,
			// so the interstitial call still runs.
			ContinueMovieRewardCallBack();
			SingletonMonoBehaviour<CommonObjectManager>.Instance.ShowInterstitial(SingletonMonoBehaviour<AdInterstitialManager>.Instance.movieErrorId);
		}
	}
	/// <summary>
	/// キャンセルボタン.
	/// </summary>
	public void OnContinueCancel(){
		SingletonMonoBehaviour<CommonObjectManager>.Instance.HiddenRectangle();
		SingletonMonoBehaviour<CommonObjectManager>.Instance.ShowBanner();
		Destroy(this.gameObject);
		SingletonMonoBehaviour<JumpGameSceneManager>.Instance.CloseContinuePanel();

	}
	/// <summary>
	/// 再挑戦するボタンを押した時の動画が見れた時のコールバック（遅延）.
	/// </summary>
	public void ContinueMovieRewardCallBack(){
		// This is the same teardown as OnContinueCancel. Only the final call differs: it opens the
		// tap panel instead of closing the prompt.
		SingletonMonoBehaviour<CommonObjectManager>.Instance.HiddenRectangle();
		SingletonMonoBehaviour<CommonObjectManager>.Instance.ShowBanner();
		Destroy(this.gameObject);
		SingletonMonoBehaviour<JumpGameSceneManager>.Instance.OpenContinueCheckTapPanel();
		
	}
}
