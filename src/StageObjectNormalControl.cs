/*
 * A fixed stage object that attaches itself to its column and takes its position and sibling index
 * straight from the row's X, Y and Z, without the Z − 1 offset the enemy, goal and item use.
 */
using UnityEngine;
using System;

public class StageObjectNormalControl : StageObjectBaseControl {

    public override void Init(string[] line_text, GameObject game_obj, Transform parent_transform)
    {
        //ヒエラルキー
        game_obj.transform.SetParent(parent_transform.transform, false);

        //生成
        game_obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        game_obj.transform.localPosition = new Vector3(float.Parse(line_text[(int)ConstantsManager.PANEL_DATA_LOAD_INDEX.POS_X]),
            float.Parse(line_text[(int)ConstantsManager.PANEL_DATA_LOAD_INDEX.POS_Y]),
            float.Parse(line_text[(int)ConstantsManager.PANEL_DATA_LOAD_INDEX.POS_Z]));

        //描画順
        game_obj.transform.SetSiblingIndex((Int32.Parse(line_text[(int)ConstantsManager.PANEL_DATA_LOAD_INDEX.POS_Z])));
    }
}
