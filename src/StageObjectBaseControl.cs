/*
 * Base type that StageColumnControl looks up on spawned prefabs; its virtual Init does nothing.
 */
using UnityEngine;

public class StageObjectBaseControl : MonoBehaviour {

    protected int _ID = 0;

    public int GetID()
    {
        return _ID;
    }

    public virtual void Init(string[] line_text, GameObject game_obj, Transform parent_transform)
    {

    }
}
