/*
 * Builds one stage button. Init labels it with a two-digit stage number and sets its look and
 * whether it can be tapped from the stage's stored state. A tap stores the stage in
 * JumpGameSceneManager's static fields and creates the loading panel, which holds the start
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

public class StagePanel : MonoBehaviour
{/*
* ステージ選択パネルを管理するクラス
*/
	[SerializeField] GameObject _stageText;
	[SerializeField] GameObject _finishedMark;
	
    private int _stageNumber = 0;

	/// <summary>
	/// 初期化用メソッド
	/// </summary>
	public void Init (int number) {
		_stageNumber = number;
		string numberText = string.Empty;
		// Example: number 0 shows "01", number 8 shows "09" and number 9 shows "10".
		if(number + 1 >= 10 ) {
			numberText = "stage".ToUpper()+ "\n" + "<size=130>" + "<b>" + (number+1).ToString() + "</b>" + "</size>";
		}else{
			numberText = "stage".ToUpper()+ "\n" + "<size=130>" + "<b>" + "0" + (number+1).ToString() + "</b>" + "</size>";
		}
		_stageText.GetComponent<Text>().text = numberText;
		//まず、選択0(クリア不可）の時
		switch (PlayerPrefs.GetInt("stage_select_can_prefs"+_stageNumber.ToString(),(int)ConstantsManager.STAGE_SELECT_CAN_INDEX.DEFAULT)) {
		//0はいけないようにする
		case((int)ConstantsManager.STAGE_SELECT_CAN_INDEX.FALSE):
			GetComponent<RawImage>().color = Color.gray;
			_finishedMark.SetActive(false);
			this.GetComponent<Button>().enabled = false;
		break;
		//1はクリア記録が無いなので、チャレンジ出来るようにする
		case((int)ConstantsManager.STAGE_SELECT_CAN_INDEX.PLAYABLE):
			GetComponent<RawImage>().color = Color.white;
			_finishedMark.SetActive(false);
			this.GetComponent<Button>().enabled = true;
		break;
		//2はクリアした記録があるのででチャレンジ持でき、使用
		case((int)ConstantsManager.STAGE_SELECT_CAN_INDEX.CLEARED_COMPLETE):
			GetComponent<RawImage>().color = Color.white;
			_finishedMark.SetActive(true);
			this.GetComponent<Button>().enabled = true;
		break;
		}
	}
	


    /// <summary>
    /// タップした時の挙動
    /// </summary>
    public  void OnTapToJumpStage()
    {
		// SEのReset
		SingletonMonoBehaviour<CommonObjectManager>.Instance.SEPlay(0);

		// The stage is played in normal mode, with this panel's stage index.
		JumpGameSceneManager._endlessMode = false;
        JumpGameSceneManager._selectStage = _stageNumber;

		// ダミースタートパネルを生成して、シーンを切り替える前に一回見る。

		GameObject loadingDummyStartPanel = Instantiate(Resources.Load("Prefab/LoadingDummyStartPanel") as GameObject);
		// The panel is parented to the stage-select manager, keeping its local layout, and Init
		// hides its rect panel.
		loadingDummyStartPanel.transform.SetParent(SingletonMonoBehaviour<StageSelectSceneManager>.Instance.transform, false);
		loadingDummyStartPanel.GetComponent<LoadingDummyStartManager>().Init();
    }
}//class
