/*
 * Places the goal from its CSV row and reports a stage clear on the first touch by the player
 * character.
 */
using UnityEngine;
using System;


public class StageObjectGoalControl : StageObjectBaseControl {

    /// <summary>
    /// Latches on the first hit so that repeat contacts during the clear sequence do not call
    /// StageClear again.
    /// </summary>
    bool _collision = false;

    public override void Init(string[] line_text, GameObject game_obj, Transform parent_transform)
    {
        //ヒエラルキー
        game_obj.transform.SetParent(parent_transform.transform, false);

        //生成
        game_obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        // Same placement as the enemy: Z − 1 for both the depth and the sibling index.
        game_obj.transform.localPosition = new Vector3(float.Parse(line_text[(int)ConstantsManager.PANEL_DATA_LOAD_INDEX.POS_X]),
            float.Parse(line_text[(int)ConstantsManager.PANEL_DATA_LOAD_INDEX.POS_Y]),
            float.Parse(line_text[(int)ConstantsManager.PANEL_DATA_LOAD_INDEX.POS_Z]) - 1.0f);

        //描画順
        game_obj.transform.SetSiblingIndex((Int32.Parse(line_text[(int)ConstantsManager.PANEL_DATA_LOAD_INDEX.POS_Z])) - 1);
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "PlayerChara")
        {
            if (!_collision)
            {
                _collision = true;

                JumpGameSceneManager.Instance.StageClear();
            }
        }
    }
}
