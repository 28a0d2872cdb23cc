/*
 * Builds the library grid at four tiles per page from _nowCharaList and manages the description
 * popup and the point display. Init destroys the current tiles and creates a LibraryCharaPanel for
 * each index from _nowPage*4 to _nowPage*4+3 that exists in the list. The left and right buttons
 * change _nowPage, wrapping at both ends, and then call Init again. The index i is used for the
 * texture, the price and the ownership key, so CHARA_GET_NEED_SP needs at least as many entries as
 * _nowCharaList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LibrarySceneManager : SingletonMonoBehaviour<LibrarySceneManager>
{/*
* ライブラリーシーンを管理するクラス
*/
	[SerializeField] GameObject _contents;
	[SerializeField] GameObject _descriptionPopup;
	[SerializeField] GameObject _charaPrefab;
	[SerializeField] List<Texture> _nowCharaList;
	
	[SerializeField] GameObject _currentStockSPText;
	
	/// <summary>
	/// Zero-based page number.
	/// </summary>
	private int _nowPage = 0;
	/// <summary>
	/// Tiles of the current page, kept so that Init can destroy them before it rebuilds.
	/// </summary>
	private List<GameObject> _nowPanelObjectList = new List<GameObject>();
	
	public void Start() {
		Init ();
	}

	/// <summary>
	/// 初期化用メソッド
	/// </summary>
	public void Init () {
		//参照がリークしないようにクリアしてから生成しなおす
		foreach(GameObject obj in _nowPanelObjectList) {
			Destroy(obj);
		}
		_nowPanelObjectList.Clear();
		
		// リストに格納
		int startIndex = _nowPage * 4;
		// Example: page 2 covers i from 8 to 11; with 10 characters, only tiles 8 and 9 are built.
		for (int i = startIndex; i < startIndex + 4; i ++) {
			if (_nowCharaList.Count > i) {
				GameObject charaObj = Instantiate(_charaPrefab);
				// Passing false keeps the prefab's local layout inside the content panel.
				charaObj.transform.SetParent(_contents.transform, false);
				charaObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				charaObj.SetActive(true);
				// The price text goes into the name parameter and the "No." text into the number
				// parameter.
				charaObj.GetComponent<LibraryCharaPanel>().Init(_nowCharaList[i], ConstantsManager.CHARA_GET_NEED_SP[i].ToString() + "pt", "No."+(i+1).ToString(),i);
				_nowPanelObjectList.Add(charaObj);
			}
		}
		
		// SPをレプリ
		ResetCurrentSPText();
	}
	
	
	/// <summary>
	/// 自分が所持しているSPの更新処理
	/// </summary>
	public void ResetCurrentSPText() {
		_currentStockSPText.GetComponent<Text>().text = PlayerPrefs.GetInt("susi_point_prefs",0).ToString() + "pt";
	}

	/// <summary>
	/// Description画面の開き処理
	/// </summary>
	public void DescriptionPopOpen(int id) {
		_descriptionPopup.SetActive(true);
		LibraryDescriptionPopupManager manager = _descriptionPopup.GetComponent<LibraryDescriptionPopupManager>();
		// The id indexes _nowCharaList; the description is passed empty.
		manager.Init(id,_nowCharaList[id],String.Empty);
	}

	/// <summary>
	/// Description画面の閉じ処理
	/// </summary>
	public void DescriptionPopClose() {
		_descriptionPopup.SetActive(false);
	}

	/// <summary>
	/// タイトルボタン
	/// </summary>
	public void OnTopButton() {
		// SEのReset
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SEPlay(0);
		
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SceneChange("Title");
	}

	/// <summary>
	/// 左ボタン
	/// </summary>
	public void LeftButton() {
		// SEのReset
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SEPlay(0);

		// Pressing left on the first page wraps to the last page.
		if (_nowPage > 0) {
			_nowPage--;
			Init();
		}else{
			// The last zero-based page: 8 characters give 8/4=2, minus 1 because the count divides
			// evenly, so 1; 10 characters give 2; an empty list gives -1, which is clamped to 0.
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
	/// 右ボタン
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
