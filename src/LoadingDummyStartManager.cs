/*
 * Fills a fake loading bar on the pre-game panel, then shows the start button. Update adds a
 * random share of the frame time until the total passes 1, then hides the bar and shows the
 * button. On every second reveal it also schedules a rectangle ad. While that ad is pending, a
 * static flag makes OnMoveGameScene ignore taps.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingDummyStartManager : SingletonMonoBehaviour<LoadingDummyStartManager>
{/*
* チュートリアルを一度眺めるかどうか判断するロードパネルを管理するクラス
*/
	[SerializeField] GameObject _slider;
	[SerializeField] GameObject _loadingText;
	[SerializeField] GameObject _startButton;

	[SerializeField] GameObject _rectPanel;

	private float _loadingTime = 0.0f;
	/// <summary>
	/// Static, so the count survives the panel being destroyed and created again for each stage
	/// tap.
	/// </summary>
	static int _startAdCount = 0;
	static bool _stopCheckAd = false;

	public void Init () {
		// レクトパネルの切り替え
		_rectPanel.SetActive(false);
	}
	
	
	private void CunningWaitShowAd () {
		// Clearing the flag here frees the start button 0.5 s after the reveal, once the ad call
		// is made.
		_stopCheckAd = false;
		SingletonMonoBehaviour<CommonObjectManager>.Instance.ShowRectangle(
			SingletonMonoBehaviour<AdRectangleManager>.Instance.stagestartCunningId,
			GoogleMobileAds.Api.AdPosition.Top,
			0,
			125,
			true
		);
		// When this ad is closed, the callback shows a different rectangle ad at the bottom.
		SingletonMonoBehaviour<AdRectangleManager>.Instance._closeCallback = closeButtonAfterReset;
	}
		public void closeButtonAfterReset() { 
			// ここに、広告非表示ボタンを押下したあとの処理を記載
			SingletonMonoBehaviour<CommonObjectManager>.Instance.ShowRectangle(
				SingletonMonoBehaviour<AdRectangleManager>.Instance.stagestartId,
				GoogleMobileAds.Api.AdPosition.Bottom,
				0,
				0,
				false
			);
		}

	public void OnMoveGameScene () {
		if(_stopCheckAd) {
			return;
		}
		// Hides the rectangle ad and shows the banner before the scene change.
		SingletonMonoBehaviour<CommonObjectManager>.Instance.HiddenRectangle();
		SingletonMonoBehaviour<CommonObjectManager>.Instance.ShowBanner();
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SceneChange("JumpGame");
	}

	private void Update() {
		// Once the button is showing, Update does nothing more.
		if (_startButton.activeSelf == false) {
			if (_loadingTime > 1.0f) {
				_stopCheckAd = false;
				_startAdCount += 1;
				// The counter reaches 2 on every second reveal, which triggers the ad and resets
				// it to 0.
				if(_startAdCount >= 2){
					_startAdCount = 0;
					_stopCheckAd = true;
					Invoke("CunningWaitShowAd", 0.5f);
				}
				_startButton.SetActive(true);
				_slider.SetActive(false);
				_loadingText.SetActive(false);
			}
			else {
				// At 0.1 to 0.5 times deltaTime per frame, the bar takes roughly 2 to 10 seconds
				// to pass 1.
				_loadingTime += Time.deltaTime * UnityEngine.Random.Range(0.1f, 0.5f);
				_slider.GetComponent<Slider>().value = _loadingTime / 1.0f;
			}
		}
	}
}//class
