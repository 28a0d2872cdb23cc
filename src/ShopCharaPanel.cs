/*
 * Shows one character tile in the shop grid. Init sets the image, name and number text. An owned
 * character gets its button disabled, a bought mark and grey images. Ids listed in
 * SPECIAL_SKILL_CHARA_ID show the special dish and hand images. A tap opens ShopSceneManager's buy
 * popup for this id, and the popup shows and enforces whether the balance is enough.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCharaPanel : MonoBehaviour
{/*
* ショップシーンのキャラクター選択パネルを管理するクラス
*/
	[SerializeField] GameObject _charaImage;
	[SerializeField] GameObject _dishImage;
	[SerializeField] GameObject _dishSpecialImage;
	[SerializeField] GameObject _specialRareHandImage;
	[SerializeField] GameObject _boughtImage;
	[SerializeField] GameObject _noText;
	[SerializeField] GameObject _nameText;
	//キャラクター選択時のIDを格納して、選択された際に特定できるようにする
	private int _id = 0;

	/// <summary>
	/// 初期化用メソッド
	/// </summary>
	public void Init (Texture tex, string name, string number, int id) {
		_id = id;
		_charaImage.GetComponent<RawImage>().texture = tex;
		_nameText.GetComponent<Text>().text = name;
		_noText.GetComponent<Text>().text = number;
		if (PlayerPrefs.GetInt("chara_stock_id_prefs"+id.ToString()) == 1) {
			// Disabling the Button component stops taps on a character that is already bought.
			this.gameObject.GetComponent<Button>().enabled = false;
			_boughtImage.SetActive(true);
			_dishImage.GetComponent<RawImage>().color = Color.gray;
			_dishSpecialImage.GetComponent<RawImage>().color = Color.gray;
			_charaImage.GetComponent<RawImage>().color = Color.gray;
			_specialRareHandImage.GetComponent<RawImage>().color = Color.gray;
		}
        // Each enum value is compared as an int with the id; the loop stops at the first match.
        foreach (ConstantsManager.SPECIAL_SKILL_CHARA_ID id2 in System.Enum.GetValues(typeof(ConstantsManager.SPECIAL_SKILL_CHARA_ID))) {
            if(_id == (int)id2){
                _dishImage.SetActive(false);
                _dishSpecialImage.SetActive(true);
                _specialRareHandImage.SetActive(true);
                break;
            }
        }
	}
	
	/// <summary>
	/// キャラ購入・選択用メソッド
	/// </summary>
	public void OnTapBuyConfirm() {
		// SEのReset
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SEPlay(0);

		// The popup opens with this id whatever the balance is.
		if(PlayerPrefs.GetInt("susi_point_prefs") >= ConstantsManager.CHARA_GET_NEED_SP[_id]) {
			SingletonMonoBehaviour<ShopSceneManager>.Instance.BuyConfirmOpen(_id);
		}else{
			SingletonMonoBehaviour<ShopSceneManager>.Instance.BuyConfirmOpen(_id);
		}
	}
}
