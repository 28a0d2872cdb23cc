/*
 * Builds and feeds the stage's columns. LoadDataCSV groups CSV rows by line id and may add a
 * restart label near the last saved death line. Init places ten starter columns and starts a
 * repeating UniRx timer that spawns one column per tick, either from the rows in line order or
 * from random patterns in endless mode. The timer lives on a child object, so destroying that
 * object stops it. _deltaCheckTime keeps time already spent in the current interval, so a restart
 * resumes on the same beat.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UniRx;

public class StageControl : SingletonMonoBehaviour<StageControl> {

    [SerializeField]
    private GameObject _PanelContents;

    [SerializeField]
    private GameObject _PanelPrefab;

    /// <summary>
    /// Destroying this holder disposes the spawn timer. It is non-null exactly while spawning runs.
    /// </summary>
    GameObject _repearCreateCheckObject = null;

    //生成する行数管理用
    int _lineCurrentCount = 0;
    /// <summary>
    /// Highest line id in the CSV. The progress rate divides by this value plus 10.
    /// </summary>
    int _lineMaxCount = 0;

    /// <summary>
    /// Seconds since the last spawn while the timer runs. StartCheckCreatePanel uses it to shorten
    /// the first wait after a restart.
    /// </summary>
    float _deltaCheckTime = 0.0f;

    /// <summary>
    /// Maps each line id to every CSV row for that column, so one column can hold several objects.
    /// </summary>
    Dictionary<int, List<string[]>> _stageDataList = new Dictionary<int, List<string[]>>();

    //エンドレスモード用
    int random_empty = 1;   //何行か続けてから生成なしにしたりする
    /// <summary>
    /// Enemy allowance: while above 0 an enemy roll places an enemy and decrements it; a roll at 0
    /// places none and refills it to 2.
    /// </summary>
    int random_enemy = 1;   //ランダム生成で敵出てこなくする行数

    /// <summary>
    /// Returns null for a line id that has no rows.
    /// </summary>
    public List<string[]> GetStageData(int index)
    {
        if (_stageDataList.ContainsKey(index))
        {
            return _stageDataList[index];
        }
        return null;
    }


    /// <summary>
    /// The character must already exist, because StartCheckCreatePanel reads its scroll speed.
    /// </summary>
    public void Init()
    {
        CreateFirstPanel();
        StartCheckCreatePanel();
    }

    public void StartCheckCreatePanel()
    {
        // Any running timer is destroyed first so only one spawner exists.
        StopCheckCreatePanel();

        // The interval is 0.52 × (2 − scroll speed). Speed 1 gives 0.52 s and speed 1.5 gives 0.26
        // s.
        float timer = 0.52f * (1.0f + (1.0f - JumpGameSceneManager.Instance.GetUseCharacter().GetComponent<PlayerCharaControl>().GetScrollSpeed()));
        float Last = 0.0f;
        // The first tick waits only for the rest of the interval. With a 0.52 s interval and 0.4 s
        // already elapsed, it fires after 0.12 s; with nothing elapsed, it fires at once.
        if (_deltaCheckTime > 0.0f)
        {
            Last = timer - _deltaCheckTime;
        }

        _repearCreateCheckObject = new GameObject("CheckCreateRepeat");
        _repearCreateCheckObject.transform.SetParent(this.transform, false);

        Observable
        .Timer(TimeSpan.FromSeconds(Last), TimeSpan.FromSeconds(timer))
        .Subscribe(_ =>
        {
            //生成側を分ける

            if (JumpGameSceneManager._endlessMode)
            {
                CreateRandomPanel();
            }
            else
            {
                CreateFromObjectData();
            }

            return;                
        }).AddTo(_repearCreateCheckObject);

        // Cleared because the elapsed time has now been used for the first wait.
        _deltaCheckTime = 0.0f;
    }

    public void StopCheckCreatePanel()
    {
        if(_repearCreateCheckObject != null)
        {
            Destroy(_repearCreateCheckObject);
            _repearCreateCheckObject = null;
        }
    }

    public void LoadDataCSV(string filename)
    {
        // Loading restarts spawning from line id 0 and replaces all earlier rows.
        _lineCurrentCount = 0;

        _stageDataList.Clear();

        TextAsset textAsset = Resources.Load("CSV/" + filename) as TextAsset; // ./Resources/CSV ディレクトリ下の CSV ファイルを取得

        string csvText = textAsset.text; // テキストとしてCSVファイルを取り込む

        string[] lineData = csvText.Split('\n'); // まず1行ずつ取り分ける。\nというのは改行記号のこと

        foreach (string line_text in lineData)
        {
            string[] data = line_text.Split(',');
            if (data.Length > 0)
            {
                //はじめに読み込んだ行番をかくにんする
                if (String.IsNullOrEmpty(data[(int)ConstantsManager.PANEL_DATA_LOAD_INDEX.LINE_ID]))
                {
                    // Rows whose LINE_ID field is empty are ignored.
                    continue;
                }
                else
                {
                    int key = int.Parse(data[(int)ConstantsManager.PANEL_DATA_LOAD_INDEX.LINE_ID]);
                    // Rows that share an id are collected into one column.
                    if (_stageDataList.ContainsKey(key))
                    {
                        _stageDataList[key].Add(data);
                    }
                    else
                    {
                        List<string[]> addData = new List<string[]>();
                        addData.Add(data);

                        _stageDataList.Add(key, addData);
                    }
                }
            }
        }

        //最大値を保持しておく
        int last_key = 0;
        // The search starts from 0, so an empty dictionary leaves the maximum at 0.
        foreach (var key_value in _stageDataList)
        {
            if(key_value.Key > last_key)
            {
                last_key = key_value.Key;
            }
        }

        _lineMaxCount = last_key;

        //エンドレスモードじゃないときはゲームオーバーした場所の3つ前か10行前にラベルを生成して再開地点を作る
        if (!JumpGameSceneManager._endlessMode)
        {
            // Reads the tick count saved by RemenberSetDeathPosition. The label goes 10 lines
            // earlier, or on the first of the next two lower ids that exist. For example, death at
            // 25 tries 15, then 14, then 13; death at 10 or less adds nothing.
            float lastRestartLine = PlayerPrefs.GetFloat("stage_last_death_prefs" + JumpGameSceneManager._selectStage.ToString(), 0.0f);
            lastRestartLine -= 10;
            if(lastRestartLine > 0.0f)
            {
                if (_stageDataList.ContainsKey((int)lastRestartLine))
                {
                    // Prefixes the line id to the label pattern and splits the result like a CSV
                    // row.
                    string line = ((int)lastRestartLine).ToString() + ConstantsManager.CREATE_LABEL_OBJECT_DATA[0];

                    _stageDataList[(int)lastRestartLine].Add(line.Split(','));
                }
                else if (_stageDataList.ContainsKey((int)lastRestartLine - 1))
                {
                    string line = ((int)lastRestartLine - 1).ToString() + ConstantsManager.CREATE_LABEL_OBJECT_DATA[0];

                    _stageDataList[(int)lastRestartLine - 1].Add(line.Split(','));
                }
                else if (_stageDataList.ContainsKey((int)lastRestartLine - 2))
                {
                    string line = ((int)lastRestartLine - 2).ToString() + ConstantsManager.CREATE_LABEL_OBJECT_DATA[0];

                    _stageDataList[(int)lastRestartLine - 2].Add(line.Split(','));
                }
            }
        }
    }

    /// <summary>
    /// Fills slots 0 to 9, one column width apart, with ground pattern 1, so there is floor until
    /// spawned columns arrive from slot 10.
    /// </summary>
    void CreateFirstPanel()
    {
        for (int a = 0; a < 10; a++)
        {
            GameObject child = Instantiate(_PanelPrefab);
            child.transform.SetParent(_PanelContents.transform, false);

            List<string[]> addData = new List<string[]>();
            addData.Add(ConstantsManager.CREATE_RANDOM_EARTH_OBJECT_DATA[1].Split(','));
            child.GetComponent<StageColumnControl>().Init(addData);

            child.transform.localPosition = new Vector3(a * child.GetComponent<RectTransform>().sizeDelta.x, 0.0f, 0.0f);
            child.SetActive(true);
        }
    }

    void CreateFromObjectData()
    {
        if (_stageDataList.ContainsKey(_lineCurrentCount))
        {
            GameObject child = Instantiate(_PanelPrefab);
            child.transform.SetParent(_PanelContents.transform, false);

            child.GetComponent<StageColumnControl>().Init(_stageDataList[_lineCurrentCount]);

            // New columns start at slot 10, right of the starter row, and scroll left from there.
            child.transform.localPosition = new Vector3(10 * child.GetComponent<RectTransform>().sizeDelta.x, 0.0f, 0.0f);
            child.SetActive(true);
        }

        // Advances on every tick, even for ids with no rows, so progress and the saved death line
        // count ticks rather than rows.
        _lineCurrentCount++;

        _deltaCheckTime = 0.0f;
    }

    /// <summary>
    /// Picks a random ground pattern. Pattern 0 is kept only while random_empty allows it;
    /// otherwise it becomes pattern 1 and the allowance refills to 2. With the initial value of 1,
    /// the first 0 is kept and the second becomes 1.
    /// </summary>
    void CreateRandomPanel()
    {
        //パネルの種類をランダムで決める
        int rand = Random.Range(0, ConstantsManager.CREATE_RANDOM_EARTH_OBJECT_DATA.Length);

        //何行かに1回判定
        if(rand == 0)
        {
            if(random_empty > 0) //空ブロッコリーはここまで
            {
                random_empty--;
            }
            else
            {
                random_empty = 2;
                rand = 1;
            }
        }

        List<string[]> addData = new List<string[]>();
        // The row is split before the empty check, so an empty pattern's row is simply discarded.
        addData.Add(ConstantsManager.CREATE_RANDOM_EARTH_OBJECT_DATA[rand].Split(','));

        //empty = ""
        if (String.IsNullOrEmpty(ConstantsManager.CREATE_RANDOM_EARTH_OBJECT_DATA[rand]))
        {
            // An empty pattern spawns no column, so it adds no item or enemy; the tick still counts
            // for the restart offset.
            _deltaCheckTime = 0.0f;
            return;
        }

        //お皿が生成されたときだけ色々足す、お皿の色で判定しようとすると他の色足す時のことを考えると容量食いそうだから使わない
        if (Random.Range(0, 10) == 0)
        {
            string[] items = ConstantsManager.CREATE_ITEM_OBJECT_DATA[0].Split(',');
            items[(int)ConstantsManager.PANEL_DATA_LOAD_INDEX.POS_Y] = UnityEngine.Random.Range(300, 600).ToString();
            addData.Add(items);
        }
        //敵生成
        else if (Random.Range(0, 10) == 0)
        {
            //何行
            if (random_enemy > 0)
            {
                random_enemy--;
                string[] enemies = ConstantsManager.CREATE_ENEMY_OBJECT_DATA[0].Split(',');
                addData.Add(enemies);
            }
            else
            {
                random_enemy = 2;
            }
        }

        GameObject child = Instantiate(_PanelPrefab);
        child.transform.SetParent(_PanelContents.transform, false);
        child.GetComponent<StageColumnControl>().Init(addData);
        // Random columns also start at slot 10.
        child.transform.localPosition = new Vector3(10 * child.GetComponent<RectTransform>().sizeDelta.x, 0.0f, 0.0f);
        child.SetActive(true);

        _deltaCheckTime = 0.0f;
    }

    /// <summary>
    /// Progress is ticks divided by (last line id + 10), capped at 1. For example, last id 90 with
    /// 50 ticks gives 0.5.
    /// </summary>
    public float GetStageCurrentRate()
    {
        //終わったらボタンとか出てくるように割合できうぃ
        float rate = (float)_lineCurrentCount / (_lineMaxCount + 10);

        if(rate > 1.0f)
        {
            rate = 1.0f;
        }

        return rate;
    }

    //死んだ行を覚えさせる
    public void RemenberSetDeathPosition()
    {
        // Saves the tick count, not a position, under a per-stage key. LoadDataCSV reads it back
        // to place the restart label.
        PlayerPrefs.SetFloat("stage_last_death_prefs" + JumpGameSceneManager._selectStage.ToString(), _lineCurrentCount);
    }

    /// <summary>
    /// Moves only active columns left; each column destroys itself past -2000.
    /// </summary>
    public void PanelPositionUpdate(float movex)
    {
        foreach(Transform child in _PanelContents.transform)
        {
            if (child.gameObject.activeSelf)
            {
                child.transform.localPosition -= new Vector3(movex, 0.0f, 0.0f);
            }
        }
    }

    void Update()
    {
        // Time counts only while a timer exists, so paused time is not added.
        if (_repearCreateCheckObject != null)
        {
            _deltaCheckTime += Time.deltaTime;
        }
    }
}
