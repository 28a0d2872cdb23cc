/*
 * A platform that slides along a tween built from extra CSV fields. Init places it without the Z
 * offset the enemy, goal and item use. It adds a TweenPosition from the anchored position to that
 * position plus the row's X and Y offsets, and sets the duration and ping-pong style from the row.
 * A flag chooses whether the tween runs at once or waits for the first player contact, which
 * OnCollisionEnter2D then starts only once.
 */
using UnityEngine;
using System;

using uTools;

public class StageObjectMoveControl : StageObjectBaseControl {

    /// <summary>
    /// True while the tween is waiting for a player touch to start.
    /// </summary>
    bool _moveFlag = true;

    public override void Init(string[] line_text, GameObject game_obj, Transform parent_transform)
    {
        game_obj.transform.SetParent(parent_transform.transform, false);

        //生成
        game_obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        game_obj.transform.localPosition = new Vector3(float.Parse(line_text[(int)ConstantsManager.PANEL_DATA_LOAD_INDEX.POS_X]),
            float.Parse(line_text[(int)ConstantsManager.PANEL_DATA_LOAD_INDEX.POS_Y]),
            float.Parse(line_text[(int)ConstantsManager.PANEL_DATA_LOAD_INDEX.POS_Z]));

        //描画順
        game_obj.transform.SetSiblingIndex((Int32.Parse(line_text[(int)ConstantsManager.PANEL_DATA_LOAD_INDEX.POS_Z])));

        //移動入ってます
        base.gameObject.AddComponent<TweenPosition>();
        gameObject.GetComponent<TweenPosition>().from = GetComponent<RectTransform>().anchoredPosition3D;
        // The extra fields follow the standard ones. With N as the number of PANEL_DATA_LOAD_INDEX
        // names, N and N+1 are the X and Y offsets, N+2 is the duration, N+3 the ping-pong flag
        // and N+4 the wait-for-touch flag; with 8 names, these are fields 8 to 12.
        gameObject.GetComponent<TweenPosition>().to = GetComponent<RectTransform>().anchoredPosition3D + new Vector3(
            float.Parse(line_text[System.Enum.GetNames(typeof(ConstantsManager.PANEL_DATA_LOAD_INDEX)).Length]),
            float.Parse(line_text[System.Enum.GetNames(typeof(ConstantsManager.PANEL_DATA_LOAD_INDEX)).Length + 1]),
            0.0f);                         //移動先座標

        gameObject.GetComponent<TweenPosition>().duration = float.Parse(line_text[System.Enum.GetNames(typeof(ConstantsManager.PANEL_DATA_LOAD_INDEX)).Length + 2]);       //移動時間

        // A value of 1 selects PingPong; any other value keeps the tween's default style.
        if (int.Parse(line_text[System.Enum.GetNames(typeof(ConstantsManager.PANEL_DATA_LOAD_INDEX)).Length + 3]) == 1)
        {
            gameObject.GetComponent<TweenPosition>().style = Tweener.Style.PingPong;
        }

        //最初から動かす人
        if (int.Parse(line_text[System.Enum.GetNames(typeof(ConstantsManager.PANEL_DATA_LOAD_INDEX)).Length + 4]) == 1)
        {
            // Disabled so the platform stays still until touched. Any other flag value plays the
            // tween immediately and never waits for contact.
            gameObject.GetComponent<TweenPosition>().enabled = false;
            _moveFlag = true;
        }
        else
        {
            gameObject.GetComponent<TweenPosition>().enabled = true;
            gameObject.GetComponent<TweenPosition>().Play();
            _moveFlag = false;
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if(other.gameObject.tag == "PlayerChara")
        {
            if (_moveFlag)
            {
                // Cleared before playing, so later touches do not restart the tween.
                _moveFlag = false;
                gameObject.GetComponent<TweenPosition>().Play();
            }
        }
    }
}
