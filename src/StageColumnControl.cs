/*
 * One scrolling column of the stage. Init takes the CSV rows for this column and, for each row
 * with a prefab id, instantiates the prefab chosen by the row's type and index. The prefab's
 * StageObjectBaseControl then parents and places itself under this column. The column destroys
 * itself once it has scrolled past x = -2000.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class StageColumnControl : MonoBehaviour {

    //列で出てくるオブジェクトプレファブ参照
    [SerializeField]
    private List<GameObject> _DishCreatePrefabList;

    //列で出てくるオブジェクトプレファブ参照
    [SerializeField]
    private List<GameObject> _enemyCreatePrefabList;

    //列で出てくるオブジェクトプレファブ参照
    [SerializeField]
    private List<GameObject> _itemCreatePrefabList;

    //列で出てくるオブジェクトプレファブ参照
    [SerializeField]
    private List<GameObject> _labelCreatePrefabList;

    public void Init(List<string[]> data_list)
    {
        foreach (string[] line_text in data_list)
        {
            //ID一致プレファブ識別
            GameObject targetGameObject = null;

            // Rows with an empty prefab id are skipped, so a row can carry no object.
            if (!String.IsNullOrEmpty(line_text[(int)ConstantsManager.PANEL_DATA_LOAD_INDEX.PREFAB_ID]))
            {
                // ID indexes the list for the row's type, so it must be smaller than that list's
                // count; for example ID 2 needs three entries.
                int ID = int.Parse(line_text[(int)ConstantsManager.PANEL_DATA_LOAD_INDEX.PREFAB_ID]);

                switch (int.Parse(line_text[(int)ConstantsManager.PANEL_DATA_LOAD_INDEX.TYPE_ID]))
                {
                    case (int)ConstantsManager.CSV_OBJECT_TYPE.DISH:
                        targetGameObject = Instantiate(_DishCreatePrefabList[ID]);
                        break;
                    case (int)ConstantsManager.CSV_OBJECT_TYPE.ITEM:
                        targetGameObject = Instantiate(_itemCreatePrefabList[ID]);
                        break;
                    case (int)ConstantsManager.CSV_OBJECT_TYPE.ENEMY:
                        targetGameObject = Instantiate(_enemyCreatePrefabList[ID]);
                        break;
                    case (int)ConstantsManager.CSV_OBJECT_TYPE.LABEL:
                        targetGameObject = Instantiate(_labelCreatePrefabList[ID]);
                        break;

                    default:
                        break;
                }

                // The instance arrives unparented; each subclass's Init attaches it to this column
                // and positions it from the row.
                targetGameObject.GetComponent<StageObjectBaseControl>().Init(line_text, targetGameObject, this.transform);
            }
        }
    }

    void Update()
    {
        // StageControl.PanelPositionUpdate moves columns left. Past -2000 the column and every
        // object under it are freed.
        if(transform.localPosition.x < -2000.0f)
        {
            Destroy(this.gameObject);
        }
    }
}
