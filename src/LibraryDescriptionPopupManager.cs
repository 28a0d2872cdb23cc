/*
 * Shows the description popup for one owned character, with two images that alternate when tapped.
 * Init picks both textures by id from the two serialized lists and shows a two-digit number. The
 * use button stores the id as the selected character and moves to the StageSelect scene. A tap
 * starts a UniRx timer that swaps the images every 0.05 s. The timer is tied to a holder object,
 * so destroying that object ends the animation, and ReactionStop does this one second later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class LibraryDescriptionPopupManager : MonoBehaviour
{/*
* ライブラリーのDescriptionPopupを管理するクラス
*/
	[SerializeField] GameObject _charaImage;
	[SerializeField] GameObject _charaImage2;
	[SerializeField] GameObject _numberText;
	[SerializeField] GameObject _nameText;
	[SerializeField] GameObject _buyButtonObject;
	[SerializeField] GameObject _closeButtonObject;
	//各キャラクター画像のリスト
	[SerializeField] List<Texture> _imageCharaList;
	[SerializeField] List<Texture> _imageCharaList2;
	/// <summary>
	/// Empty object that owns the timer subscription through AddTo; destroying it disposes the
	/// timer.
	/// </summary>
	private GameObject _tapReactionObject;
	//Index取得用
	private int _id = 0;
	
	/// <summary>
	/// 初期化用メソッド
	/// </summary>
	public void Init(int id, Texture tex, string description) {
		this._id = id;
		//画像変更
		_charaImage.GetComponent<RawImage>().texture = _imageCharaList[id];
		_charaImage2.GetComponent<RawImage>().texture = _imageCharaList2[id];
		string idIndex = String.Empty;
		// Example: _id 4 gives "No.05", and _id 11 gives "No.12".
		if(_id + 1 < 10) {
			idIndex = "0" + (_id + 1).ToString();
		}else{
			idIndex = (_id+1).ToString();
		}
		_numberText.GetComponent<Text>().text = "No."+idIndex;
	}
	
	/// <summary>
	/// ボタンによる使用処理
	/// </summary>
	public void OnUseDesideButton() {
		// SEのReset
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SEPlay(0);
		
			//選択VIを変更
			PlayerPrefs.SetInt("now_select_chara_id_prefs",_id);
			// Written to disk right away, before the scene change.
			PlayerPrefs.Save();
			//ステージセレクト画面に遷移
			SingletonMonoBehaviour<CommonObjectManager>.Instance.SceneChange("StageSelect");
	}
	
	/// <summary>
	/// 戻るボタン
	/// </summary>
	public void OnCloseButton() {
		// SEのReset
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SEPlay(0);

		LibrarySceneManager librarySceneManagerInstance = SingletonMonoBehaviour<LibrarySceneManager>.Instance;
		librarySceneManagerInstance.DescriptionPopClose();
	}
	
	public void OnTapReaction() {
		// A repeated tap destroys the previous holder so that timers don't stack.
		if (_tapReactionObject != null) {
			Destroy( _tapReactionObject );
			_tapReactionObject = null;
		}
		
		_tapReactionObject = new GameObject();

		// The first tick fires at once, then one every 0.05 s, which is about 20 swaps a second.
		Observable.Timer(
			System.TimeSpan.FromSeconds(0),
			System.TimeSpan.FromSeconds(0.05f)
		).Subscribe(_ => {
			FootStepAction();
		}).AddTo(_tapReactionObject);
		// After one second the holder is destroyed and the first image is left showing. A stop
		// pending from an earlier tap is cancelled, so it can't cut this one short.
		CancelInvoke("ReactionStop");
		Invoke("ReactionStop",1f);
	}
	
	/// <summary>
	/// Ends the animation and always leaves the first image showing.
	/// </summary>
	private void ReactionStop() {
		if (_tapReactionObject != null) {
			Destroy( _tapReactionObject );
			_tapReactionObject = null;
		}
		_charaImage.GetComponent<RawImage>().enabled = true;
		_charaImage2.GetComponent<RawImage>().enabled = false;
	}
	
	private void FootStepAction() {
		// Exactly one of the two images is enabled after each swap.
		if (_charaImage.GetComponent<RawImage>().enabled) {
			_charaImage.GetComponent<RawImage>().enabled = false;
			_charaImage2.GetComponent<RawImage>().enabled = true;
		}else{
			_charaImage.GetComponent<RawImage>().enabled = true;
			_charaImage2.GetComponent<RawImage>().enabled = false;
		}
	}
}
