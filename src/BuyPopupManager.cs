/*
 * Fills the shop's purchase popup for one character and then completes or cancels the purchase.
 * Init reads the stored point balance and shows three values: the balance, the balance minus the
 * character's price from ConstantsManager.CHARA_GET_NEED_SP, and the price as a negative number.
 * OnBuyDesideButton checks the balance again, marks the character owned and deducts the price. It
 * then has ShopSceneManager refresh its point text, close this popup and rebuild its panels, and
 * finally shows a video or interstitial ad. Init must run before either button handler, since both
 * rely on the id it stores.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyPopupManager : MonoBehaviour
{/*
* ショップ画面のDescriptionPopupを管理するクラス
*/
	[SerializeField] GameObject _charaImage;
	[SerializeField] GameObject _description;
	[SerializeField] GameObject _currentStockSPText;
	[SerializeField] GameObject _boughtStockSPText;
	[SerializeField] GameObject _needbuySPText;
	[SerializeField] GameObject _buyButtonObject;
	[SerializeField] GameObject _closeButtonObject;
	//Index取得用
	private int _id = 0;

	/// <summary>
	/// 初期化用メソッド
	/// </summary>
	public void Init(int id, Texture tex, string description) {
		this._id = id;
		_charaImage.GetComponent<RawImage>().texture = tex;
		_description.GetComponent<Text>().text = description;
		_currentStockSPText.GetComponent<Text>().text = PlayerPrefs.GetInt("susi_point_prefs",0).ToString() + "pt";
		// Example: a balance of 300 and a price of 500 shows "-200pt", which the check below
		// colours red.
		_boughtStockSPText.GetComponent<Text>().text = (PlayerPrefs.GetInt("susi_point_prefs",0) - ConstantsManager.CHARA_GET_NEED_SP[_id]).ToString() + "pt";
		_needbuySPText.GetComponent<Text>().text = (-ConstantsManager.CHARA_GET_NEED_SP[_id]).ToString() + "pt";
		// A balance that lands exactly on zero counts as affordable and stays black.
		if (PlayerPrefs.GetInt("susi_point_prefs",0) - ConstantsManager.CHARA_GET_NEED_SP[_id] < 0) {
			_boughtStockSPText.GetComponent<Text>().color = Color.red;
		}else{
			_boughtStockSPText.GetComponent<Text>().color = Color.black;
		}
		// The same popup object is reused for every character, so the buy button is re-enabled
		// here after an earlier purchase disabled it.
		_buyButtonObject.GetComponent<Image>().color = Color.white;
		_buyButtonObject.GetComponent<Button>().enabled = true;
	}
	
	/// <summary>
	/// ボタンによる購入処理(処理）
	/// </summary>
	public void OnBuyDesideButton() {
		// A balance equal to the price is enough to buy.
		if (PlayerPrefs.GetInt("susi_point_prefs",0) >= ConstantsManager.CHARA_GET_NEED_SP[_id]) {
		// SEのReset
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SEPlay(0);
		
			// ポイントをマイナスしてセーブ
			PlayerPrefs.SetInt("chara_stock_id_prefs" + _id.ToString(),1);
			// The ownership flag is written first, then ChangeSPAndSave is passed the negated
			// price.
			SingletonMonoBehaviour<CommonObjectManager>.Instance.ChangeSPAndSave(-ConstantsManager.CHARA_GET_NEED_SP[_id]);
			
			// テキストのレプラ
			ShopSceneManager shopSceneManager = SingletonMonoBehaviour<ShopSceneManager>.Instance;
			// The shop's own point display is refreshed because the balance just changed.
			shopSceneManager.ResetStockSpPanelText();
			_buyButtonObject.GetComponent<Button>().enabled = false;
			
			// ダイアログだけ閉じる
			SingletonMonoBehaviour<ShopSceneManager>.Instance.BuyConfirmClose();
			// Rebuilding the panels lets ShopCharaPanel.Init read the new ownership flag and show
			// this character as bought.
			SingletonMonoBehaviour<ShopSceneManager>.Instance.Init();
			//広告を出現させる
			if(SingletonMonoBehaviour<CommonObjectManager>.Instance.CanShowVideo(ConstantsManager.JUMP_GAME_SCENE_REWARD_ID.BUY)){
				SingletonMonoBehaviour<CommonObjectManager>.Instance.ShowShowAdMovie(ConstantsManager.JUMP_GAME_SCENE_REWARD_ID.BUY);
			}else{
			//インタースティシャル広告を出現させる。(ビデオが出なかったら代わりに出てくる、ビデオと読み込みタイミングが違うので。)
			SingletonMonoBehaviour<CommonObjectManager>.Instance.ShowInterstitial(SingletonMonoBehaviour<AdInterstitialManager>.Instance.movieErrorId);

			}

		}else{
			// When points are short, a one-button message opens on the shop manager's transform
			// and the popup stays open.
			SingletonMonoBehaviour<CommonObjectManager>.Instance.CommonMessagePopUpOneButtonOpen(SingletonMonoBehaviour<ShopSceneManager>.Instance.transform,"sp is not enough",null);
		}
	}
	
	/// <summary>
	/// キャンセルボタン
	/// </summary>
	public void OnBuyCancelButton() {
		// SEのReset
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SEPlay(0);

		ShopSceneManager shopSceneManager = SingletonMonoBehaviour<ShopSceneManager>.Instance;
		// Cancelling only hides the popup; nothing is saved.
		shopSceneManager.BuyConfirmClose();
	}
}
