/*
 * Builds the stage-select page at up to 20 StagePanel buttons out of 30 stages and shows the point
 * balance. Page 0 holds stages 0 to 19 and page 1 holds stages 20 to 29. Init destroys the
 * previous panels before it creates the new ones. The left and right buttons move one page and
 * stop at either end without wrapping.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageSelectSceneManager : SingletonMonoBehaviour<StageSelectSceneManager>
{/*
* ステージセレクトシーンを管理するクラス
*/
	[SerializeField] GameObject _stagePanelPrefab;
	[SerializeField] GameObject _stageContentsPanel;
	[SerializeField] GameObject _currentSPPoint;
	
	private int _currentStagePage = 0;
	/// <summary>
	/// Panels of the current page, kept so that Init can destroy them.
	/// </summary>
	private List<GameObject> _nowStagePanelList = new List<GameObject>();
	
	private void Start() {
		Init ();
	}
	
	private void Init() {
		//一度クリアしてから生成しなおす
		foreach(GameObject obj in _nowStagePanelList) {
			Destroy(obj);
		}
		_nowStagePanelList.Clear();
		
		// ステージパネルの生成
		int startStage = 20 * _currentStagePage;
		for (int i = 0; i < 20; i++) {
			// 30 is the total stage count, so page 1 builds only 10 panels.
			if (30 > startStage + i) {
				GameObject stagePanel = Instantiate(_stagePanelPrefab);
				stagePanel.transform.SetParent(_stageContentsPanel.transform, false);
				stagePanel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				stagePanel.SetActive(true);
				stagePanel.GetComponent<StagePanel>().Init(startStage + i);
				_nowStagePanelList.Add(stagePanel);
			}
		}
		//SPリプレイ
		ResetCurrentSPText();
	}
	
	/// <summary>
	/// プレイヤーが所持しているSpを再表示する
	/// </summary>
	public void ResetCurrentSPText() {
		_currentSPPoint.GetComponent<Text>().text = PlayerPrefs.GetInt("susi_point_prefs",0).ToString() + "pt";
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
	/// 左ボタン
	/// </summary>
	public void OnLeftButton() {
		// SEのReset
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SEPlay(0);

		// Nothing happens on page 0.
		if (_currentStagePage > 0) {
			_currentStagePage--;
			Init();
		}
	}
	/// <summary>
	/// 右ボタン
	/// </summary>
	public void OnRightButton() {
		// SEのReset
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SEPlay(0);

		// Integer division: 30/20 is 1, so the last page index is 1 and right does nothing there.
		int maxPage = 30 / 20;
		if (maxPage > _currentStagePage) {
			_currentStagePage++;
			Init();
		}
	}
}
