/*
 * Builds the shop grid at four ShopCharaPanel tiles per page and owns the buy popup and the point
 * display. Init destroys the old tiles and creates one tile for each existing index from
 * _nowPage*4 to _nowPage*4+3. BuyPopupManager calls back into ResetStockSpPanelText,
 * BuyConfirmClose and Init after a purchase, so the tiles are rebuilt with their new ownership
 * state. The left and right buttons wrap between the first page and the last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopSceneManager : SingletonMonoBehaviour<ShopSceneManager>
{/*
* ショップシーンを管理するクラス
*/
	[SerializeField] GameObject _contents;
	[SerializeField] GameObject _charaPrefab;
	[SerializeField] GameObject _buyPopup;
	[SerializeField] GameObject _stockSpText;
	[SerializeField] List<Texture> _nowCharaList;
	
	private int _nowPage = 0;
	/// <summary>
	/// Tiles of the current page, kept so that Init can destroy them before it rebuilds.
	/// </summary>
	private List<GameObject> _nowPanelObjectList = new List<GameObject>();
	

	/// <summary>
	/// ショップシーンの初期化用メソッド
	/// </summary>
	public void Start () {
		Init ();
	}

	/// <summary>
	/// キャラクターパネルを生成しなおす
	/// </summary>
	public void Init () {
		//一度クリアしてから生成しなおす
		foreach(GameObject obj in _nowPanelObjectList) {
			Destroy(obj);
		}
		_nowPanelObjectList.Clear();
		
		// リストを作る
		int startIndex = _nowPage * 4;
		// Example: page 1 covers i from 4 to 7, and only indices below _nowCharaList.Count are
		// built.
		for (int i = startIndex; i < startIndex + 4; i ++) {
			if (_nowCharaList.Count > i) {
				GameObject charaObj = Instantiate(_charaPrefab);
				charaObj.transform.SetParent(_contents.transform, false);
				charaObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				charaObj.SetActive(true);
				//画像、名前、金額
				charaObj.GetComponent<ShopCharaPanel>().Init(_nowCharaList[i], String.Empty,"PT:" + ConstantsManager.CHARA_GET_NEED_SP[i], i);
				_nowPanelObjectList.Add(charaObj);
			}
		}
		
		// SPをレプリ
		ResetStockSpPanelText();
	}
	
	/// <summary>
	/// ストックSP表示の更新処理
	/// </summary>
	public void ResetStockSpPanelText() {
		_stockSpText.GetComponent<Text>().text = PlayerPrefs.GetInt("susi_point_prefs",0).ToString() + "pt";
	}
	
	/// <summary>
	/// バイポップアップの開きを行う処理
	/// </summary>
	public void BuyConfirmOpen(int id) {
		_buyPopup.SetActive(true);
		BuyPopupManager manager = _buyPopup.GetComponent<BuyPopupManager>();
		// The popup text is the price followed by a question on a new line.
		manager.Init(id,_nowCharaList[id],ConstantsManager.CHARA_GET_NEED_SP[id] + "\nDo you want to buy it?");
	}
	
	/// <summary>
	/// BuyPopupを閉じる処理
	/// </summary>
	public void BuyConfirmClose() {
		_buyPopup.SetActive(false);
	}	
	
	/// <summary>
	/// 戻りボタン
	/// </summary>
	public void OnTopButton() {
		// SEのReset
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SEPlay(0);
		
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SceneChange("Title");
	}
	
	/// <summary>
	/// 左の矢印ボタン
	/// </summary>
	public void LeftButton() {
		// SEのReset
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SEPlay(0);

		// Pressing left on page 0 jumps to the last page.
		if (_nowPage > 0) {
			_nowPage--;
			Init();
		}else{
			// Example: 8 characters give 2-1=1 and 9 give 2; an empty list gives -1, which is
			// clamped to 0.
			int maxPage = _nowCharaList.Count / 4;
			if (_nowCharaList.Count % 4 == 0) {
				maxPage = maxPage -1;
			}
			if (maxPage < 0) {
				maxPage = 0; 
			}
			_nowPage = maxPage;
			Init();
		}
	}
	
	/// <summary>
	/// 右の矢印ボタン
	/// </summary>
	public void RightButton() {
		// SEのReset
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SEPlay(0);

		int maxPage = _nowCharaList.Count / 4;
		if (_nowCharaList.Count % 4 == 0) {
			maxPage = maxPage -1;
		}
		if (maxPage < 0) {
			maxPage = 0; 
		}
		// Pressing right on the last page wraps back to page 0.
		if (maxPage > _nowPage) {
			_nowPage++;
			Init();
		}else{
			_nowPage=0;
			Init();
		}
	}
}
