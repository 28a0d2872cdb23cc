/*
 * Shows one character tile in the library grid. Init sets the image and reads the character's
 * ownership flag. An unowned tile shows its number text and grey images, while an owned tile shows
 * "USED". Ids listed in SPECIAL_SKILL_CHARA_ID swap the plain dish for the special dish and hand
 * images. A tap opens the description popup through LibrarySceneManager only for an owned
 * character.
 */
using UnityEngine;
using UnityEngine.UI;

public class LibraryCharaPanel : MonoBehaviour
{/*
* ライブラリーのキャラクターパネルのスクリプト
*/
	[SerializeField] GameObject _charaImage;
	[SerializeField] GameObject _dishImage;
	[SerializeField] GameObject _dishSpecialImage;
	[SerializeField] GameObject _specialRareHandImage;
	[SerializeField] GameObject _noText;
	[SerializeField] GameObject _nameText;
	
	//キャラクター選択時のIDを格納して、選択された際に特定できるようにする
	private int _id = 0;
	
	/// <summary>
	/// 初期化用メソッド
	/// </summary>
	public void Init(Texture tex, string name, string number, int id) {
		_id = id;
		//画像の変更
		_charaImage.GetComponent<RawImage>().texture = tex;
		// "USED" is the default and is replaced below for unowned characters.
		_noText.GetComponent<Text>().text = "USED";
			// GetInt returns 0 for a missing key, so a character that was never bought counts as
			// unowned.
			if (PlayerPrefs.GetInt("chara_stock_id_prefs"+id.ToString()) == 0) {
				_noText.GetComponent<Text>().text = number;
				_charaImage.GetComponent<RawImage>().color = Color.gray;
				_dishImage.GetComponent<RawImage>().color = Color.gray;
				_dishSpecialImage.GetComponent<RawImage>().color = Color.gray;
				_specialRareHandImage.GetComponent<RawImage>().color = Color.gray;

			}
                // Each enum value is compared as an int with the tile id; the loop stops at the
                // first match.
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
	/// Descriptionを開く
	/// </summary>
	public void OnTapOpenDescription() {
		// SEのReset
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SEPlay(0);
		
		// Only a stored value of exactly 1 counts as owned.
		if(PlayerPrefs.GetInt("chara_stock_id_prefs"+ _id.ToString()) == 1 ) {
			//説明を開く
			LibrarySceneManager librarySceneManager = SingletonMonoBehaviour<LibrarySceneManager>.Instance;
			librarySceneManager.DescriptionPopOpen(_id);
		}else{
			SingletonMonoBehaviour<CommonObjectManager>.Instance.CommonMessagePopUpOneButtonOpen(SingletonMonoBehaviour<LibrarySceneManager>.Instance.transform,"You do not have this\nLet's buy it at the shop",null);
		}
	}
}
