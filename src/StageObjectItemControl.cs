/*
 * A pickup placed from its CSV row. Any trigger contact, with no tag check, plays a sound, removes
 * it, shows a short-lived 3pt text where it was and adds 3 to the saved score through
 * CommonObjectManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;


public class StageObjectItemControl : StageObjectBaseControl
{
    public override void Init(string[] line_text, GameObject game_obj, Transform parent_transform)
    {
        //ヒエラルキー
        game_obj.transform.SetParent(parent_transform.transform, false);

        //生成
        game_obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        game_obj.transform.localPosition = new Vector3(float.Parse(line_text[(int)ConstantsManager.PANEL_DATA_LOAD_INDEX.POS_X]),
            float.Parse(line_text[(int)ConstantsManager.PANEL_DATA_LOAD_INDEX.POS_Y]),
            float.Parse(line_text[(int)ConstantsManager.PANEL_DATA_LOAD_INDEX.POS_Z]) - 1.0f);

        //描画順
        game_obj.transform.SetSiblingIndex((Int32.Parse(line_text[(int)ConstantsManager.PANEL_DATA_LOAD_INDEX.POS_Z])) - 1);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        CommonObjectManager.Instance.SEPlay(0);

        // Destroy is deferred to the end of the frame, so this object's position is still valid
        // for the text below.
        Destroy(this.gameObject);

        //演出する
        GameObject sptxt = (GameObject)Instantiate(Resources.Load("Prefab/GetSpText"));
        sptxt.GetComponent<Text>().text = 3.ToString() + "pt";
        // The text is parented to the scene manager's object, so it outlives the pickup.
        sptxt.transform.SetParent(JumpGameSceneManager.Instance.transform,false);
        sptxt.transform.position = gameObject.transform.position;

        // The text is freed after 1.5 seconds.
        Destroy(sptxt, 1.5f);

        //スコアに加算
        CommonObjectManager.Instance.ChangeSPAndSave(3);
    }
}
