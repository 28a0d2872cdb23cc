/*
 * Runs one play session of the scrolling jump game. Start spawns the saved character under the
 * sprite root, then takes one of three paths: endless mode starts random generation, stage 0 shows
 * help first, and any other stage loads its CSV into StageControl and starts it. While not paused,
 * Update scrolls the columns, updates the progress slider and keeps a run message above the
 * character. Stage objects report death and clear back here; each pauses play, plays a motion and
 * opens result panels after a delay. The static fields carry the mode and stage choice across
 * scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using UniRx;
using uTools;

/// <summary>
/// Stage objects reach this manager through the singleton Instance.
/// </summary>
public class JumpGameSceneManager : SingletonMonoBehaviour<JumpGameSceneManager>
{
    //ゲームオーバーカウント
    public static int _gameOverCount = 0;
    /// <summary>
    /// StageControl reads this to choose random or CSV column generation and to skip the restart
    /// label.
    /// </summary>
    public static bool _endlessMode = false;      //エンドレスモード

    /// <summary>
    /// Builds the CSV resource name "stage" plus this number and the saved death key. A value of 0
    /// opens the help panel instead of loading.
    /// </summary>
    public static int _selectStage = 0;

    [SerializeField] private GameObject _scrollObject;
    [SerializeField] private GameObject _infiniteObject;

    [SerializeField] private GameObject _StageRateSlider;

    //UIの事
    private GameObject _clearPanel = null;                      //ステージクリアパネルプレファブ参照用
    private GameObject _failedPanel = null;                     //ゲームオーバーパネルプレファブ参照用
    private GameObject _continueConfirmPanel = null;            //続けるか失敗かの確認プレファブの参照用
    private GameObject _rankingPanel = null;                    //エンドレスモードのランキングパネル
    [SerializeField] private GameObject _continueDesideTapPanel = null;              //続けるか確認→OKしたらメッセージタッチで

    //その他
    [SerializeField] private GameObject _spriteObjects = null;  //スプライト移動するスプライトたち
    [SerializeField] private GameObject _sliderChara = null;    //キャラクター画像を反映させてます
    [SerializeField] private GameObject _uiObject = null;       //UI読み込むようのオブジェクト

    [SerializeField] private GameObject _helpPanel = null;

    [SerializeField] private GameObject _characterMessageObject = null;
    [SerializeField] private GameObject _characterMessageObjectText = null;

    private float _time = 0.0f;
    /// <summary>
    /// Unpaused seconds since the last run message. UpdateCharacterMessagePosition resets it once
    /// it passes the repeat interval.
    /// </summary>
    private float _messageTime = 0.0f;

    /// <summary>
    /// Unpaused play time, added in Update in every mode. It is passed to the ranking panel.
    /// </summary>
    private float _endlessModeTime = 0.0f;
    /// <summary>
    /// Assigned from _endlessModeTime at the start of every OpenEndlessRankingPanel call.
    /// </summary>
    private float _endlessModeTimeLast = 0.0f;

    /// <summary>
    /// While true, Update skips all scrolling, timers and slider updates.
    /// </summary>
    private bool _pauseGame = false;

    private GameObject _useCharacter = null;

    /// <summary>
    /// Only ContinueConfirmOpen sets this, to true. This class never clears it.
    /// </summary>
    bool _isContinuePanelShow = false;
    /// <summary>
    /// Holds the pending continue-panel timer through AddTo. Destroying this object disposes the
    /// timer, so the panel never opens.
    /// </summary>
    public GameObject _ContinueFakeWaitObject;

    /// <summary>
    /// Drops a pending continue offer before its half-second timer fires and hides the rectangle
    /// ad. It does nothing when no offer is pending.
    /// </summary>
    public void CancelFakeContinueCheck()
    {
        if (_ContinueFakeWaitObject != null)
        {
            Destroy(_ContinueFakeWaitObject);
            _ContinueFakeWaitObject = null;
            CommonObjectManager.Instance.HiddenRectangle();
        }
    }

    public GameObject GetUseCharacter()
    {
        return _useCharacter;
    }

    /// <summary>
    /// Pausing also stops StageControl's spawner, but unpausing does not restart it. Callers that
    /// resume must call StageControl.Init or StartCheckCreatePanel themselves.
    /// </summary>
    public void SetPause(bool flag)
    {
        _pauseGame = flag;
        if(flag)
        StageControl.Instance.StopCheckCreatePanel();
    }
    public bool GetPause()
    {
        return _pauseGame;
    }

    public bool IsContinuePanelShow()
    {
        return _isContinuePanelShow;
    }

    /// <summary>
    /// Hides the rectangle ad whenever this manager is destroyed.
    /// </summary>
    void OnDestroy()
    {
        CommonObjectManager.Instance.HiddenRectangle();
    }

    // Use this for initialization
    void Start()
    {
        // The character must exist before StageControl.Init runs, because StartCheckCreatePanel
        // reads its scroll speed.
        SetSelectCharacter();

        if (_endlessMode)
        {
            _StageRateSlider.SetActive(false);
            _scrollObject.SetActive(false);
            StageControl.Instance.Init();
        }
        else
        {
            // For stage 0, loading and starting wait until HideHelpPanel.
            if(_selectStage == 0)
            {
                OpenHelpPanel();
            }
            else
            {
                StageControl.Instance.LoadDataCSV("stage" + _selectStage.ToString());
                StageControl.Instance.Init();
            }
        }
    }

    void OpenHelpPanel()
    {
        if (_helpPanel != null)
        {
            _helpPanel.SetActive(true);
        }
        SetPause(true);
        if (_useCharacter != null)
        {
            _useCharacter.SetActive(false);
        }
    }

    /// <summary>
    /// Resumes play. Only when the character exists does it load the selected stage's CSV and start
    /// generation, which is where stage 0 actually begins.
    /// </summary>
    public void HideHelpPanel()
    {
        if (_helpPanel != null)
        {
            _helpPanel.SetActive(false);
        }
        SetPause(false);
        if (_useCharacter != null)
        {
            _useCharacter.SetActive(true);
            StageControl.Instance.LoadDataCSV("stage" + _selectStage.ToString());
            StageControl.Instance.Init();
        }
    }

    void SetSelectCharacter()
    {
        // The prefab name ends with the saved character id, default 0; for example id 2 loads
        // Chara2. Other methods expect the prefab to carry a SpriteRenderer, PlayerCharaControl
        // and Rigidbody2D.
        GameObject chara = (GameObject)Instantiate(Resources.Load(string.Format("Prefab/Character/Chara{0}", PlayerPrefs.GetInt("now_select_chara_id_prefs", 0).ToString())));
        chara.transform.SetParent(_spriteObjects.transform, false);
        chara.transform.SetAsLastSibling();
        // The progress slider's icon reuses the character sprite's texture.
        _sliderChara.GetComponent<RawImage>().texture = chara.GetComponent<SpriteRenderer>().sprite.texture;
        _useCharacter = chara;
    }

    /// <summary>
    /// Shows a random message for one second every RUN_MESSAGE_REPEAT_SHOW_TIME seconds. Every
    /// frame it moves the bubble to follow the character.
    /// </summary>
    void UpdateCharacterMessagePosition()
    {
        if (_messageTime > ConstantsManager.RUN_MESSAGE_REPEAT_SHOW_TIME)
        {
            _messageTime = 0.0f;
            _characterMessageObject.SetActive(true);
            int sel = UnityEngine.Random.Range(0, ConstantsManager.RUN_MESSAGE.Length);
            _characterMessageObjectText.GetComponent<Text>().text = ConstantsManager.RUN_MESSAGE[sel];
            Invoke("CloseCharactermessage", 1f);
        }

        // Copies the world position first, then shifts the bubble 200 units up in its parent's
        // local space.
        _characterMessageObject.transform.position = _useCharacter.transform.position;
        _characterMessageObject.transform.localPosition += new Vector3(0f, 200.0f,0f);
    }

    void CloseCharactermessage()
    {
        _characterMessageObject.SetActive(false);
    }

    /// <summary>
    /// Replaces any existing clear panel with a fresh one under the UI root. StageClear invokes it
    /// after four seconds.
    /// </summary>
    public void OpenClearPanel()
    {
        if(_clearPanel != null)
        {
            Destroy(_clearPanel);
            _clearPanel = null;
        }

        _clearPanel = (GameObject)Instantiate(Resources.Load("Prefab/Clearpanel"));
        _clearPanel.transform.SetParent(_uiObject.transform, false);

        _clearPanel.GetComponent<ClearPanelManager>().Init();
    }

    public void StageClear()
    {
        SetPause(true);

        // The slider is forced to full, whatever the current rate is.
        _StageRateSlider.GetComponent<Slider>().value = 1.0f;

        _useCharacter.GetComponent<PlayerCharaControl>().GoalReactionMotion();
        Invoke("OpenClearPanel", 4.0f);
    }

    /// <summary>
    /// The first call builds the panel with the elapsed time. Later calls rebuild it only when
    /// _endlessModeTime exceeds _endlessModeTimeLast; otherwise they re-show the existing panel.
    /// </summary>
    public void OpenEndlessRankingPanel()
    {
        _endlessModeTimeLast = _endlessModeTime;
        if (_rankingPanel == null)
        {
            _rankingPanel = (GameObject)Instantiate(Resources.Load("Prefab/EndlessRankingPanel"));
            _rankingPanel.transform.SetParent(_uiObject.transform, false);
            _rankingPanel.GetComponent<EndlessRankingManager>().Init(_endlessModeTime);
        }
        else
        {
            if(_endlessModeTime > _endlessModeTimeLast)
            {
                if (_rankingPanel != null)
                {
                    Destroy(_rankingPanel);
                    _rankingPanel = null;
                }

                _rankingPanel = (GameObject)Instantiate(Resources.Load("Prefab/EndlessRankingPanel"));
                _rankingPanel.transform.SetParent(_uiObject.transform, false);
                _rankingPanel.GetComponent<EndlessRankingManager>().Init(_endlessModeTime);
            }
            else
            {
                _rankingPanel.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Swaps the result panel for a fresh continue panel and hides the character. In endless mode
    /// the ranking panel is destroyed, so CloseContinuePanel rebuilds it; in stage mode the failed
    /// panel is only hidden, to be re-shown later.
    /// </summary>
    public void OpenContinuePanel()
    {
        if (_endlessMode)
        {
            if(_rankingPanel != null)
            {
                DestroyObject(_rankingPanel);
                _rankingPanel = null;
            }
        }
        else
        {
            if (_failedPanel != null)
            {
                _failedPanel.SetActive(false);
            }
        }

        CommonObjectManager.Instance.HiddenRectangle();

        if (_continueConfirmPanel != null)
        {
            Destroy(_continueConfirmPanel);
            _continueConfirmPanel = null;
        }

        _continueConfirmPanel = (GameObject)Instantiate(Resources.Load("Prefab/ContinuePanel"));
        _continueConfirmPanel.transform.SetParent(_uiObject.transform, false);

        _continueConfirmPanel.GetComponent<ContinuePanelManager>().Init(false);

        _useCharacter.SetActive(false);
    }

    public void CloseContinuePanel()
    {
        CommonObjectManager.Instance.HiddenRectangle();

        if (_endlessMode)
        {
            OpenEndlessRankingPanel();
        }
        else
        {
            OpenFailedPanel();
        }
    }

    //失敗のやつ
    public void OpenFailedPanel()
    {

        // The first failure creates the panel and hides the character. Later calls re-show the
        // kept panel and show the rectangle ad at the top.
        if (_failedPanel == null)
        {
            _failedPanel = (GameObject)Instantiate(Resources.Load("Prefab/FailedPanel"));
            _failedPanel.transform.SetParent(_uiObject.transform, false);

            _failedPanel.GetComponent<FailedPanelManager>().Init();

            _useCharacter.SetActive(false);
        }
        else
        {
            _failedPanel.SetActive(true);
            CommonObjectManager.Instance.ShowRectangle(AdRectangleManager.Instance.gamefailedId, GoogleMobileAds.Api.AdPosition.Top, 0,0);
        }
    }

    /// <summary>
    /// Runs two seconds after a death. It always opens the mode's result panel at once, and
    /// sometimes also schedules the continue panel to open half a second later on top of it.
    /// </summary>
    public void ContinueConfirmOpen()
    {
        CommonObjectManager.Instance.HiddenRectangle();

        //ContinueConfirmOpen3回に1回続ける意向を確かめるよ
        ContinuePanelManager._rewardRestartCount++;
        // The counter is static on ContinuePanelManager. Calls 1 and 2 skip the offer and call 3
        // offers it; a rate of 0.7 or more offers at once. Either way the counter resets to 0.
        if(ContinuePanelManager._rewardRestartCount >= 3 || (StageControl.Instance.GetStageCurrentRate() >= 0.7f))
        {
            _isContinuePanelShow = true;
            ContinuePanelManager._rewardRestartCount = 0;

            // Destroying an earlier pending timer keeps only one delayed open alive.
            if (_ContinueFakeWaitObject != null)
            {
                Destroy(_ContinueFakeWaitObject);
                _ContinueFakeWaitObject = null;
            }
            
            _ContinueFakeWaitObject = new GameObject("continueFakeObject");

            // AddTo ties the timer to the placeholder, so CancelFakeContinueCheck can stop the
            // open.
            Observable
            .Timer(TimeSpan.FromSeconds(0.5))
            .Subscribe(_ =>
            {
                OpenContinuePanel();
                return;
            }).AddTo(_ContinueFakeWaitObject);
        }

        if (_endlessMode)
        {
            // Endless mode hides the character here. In stage mode OpenFailedPanel hides it only
            // when the panel is first created.
            _useCharacter.SetActive(false);
            OpenEndlessRankingPanel();
        }
        else
        { 
            OpenFailedPanel();
        }
    }

    public void OnContinueOKRewardMovieShow()
    {

    }

    //続けないって押してリスタート
    public void OnContinueCancel()
    {
    }

    public void ContinueMovieRewardCallBack()
    {

    }

    public void OpenContinueCheckTapPanel()
    {
        _continueDesideTapPanel.SetActive(true);
    }

    /// <summary>
    /// Revives the character: unpauses, re-enables physics, drops it at local (0, 700, -50), resets
    /// its control and restarts column spawning, which SetPause(true) had stopped.
    /// </summary>
    public void OnContinueTap()
    {
        SetPause(false);

        _useCharacter.SetActive(true);
        _useCharacter.GetComponent<Rigidbody2D>().isKinematic = false;
        _useCharacter.GetComponent<Rigidbody2D>().simulated = true;
        _useCharacter.transform.localPosition = new Vector3(0.0f, 700.0f, -50);
        // Velocity is zeroed before the 8.5 upward impulse so leftover fall speed does not cut the
        // hop short.
        _useCharacter.GetComponent<Rigidbody2D>().velocity = new Vector2(0.0f, 0.0f);
        _useCharacter.GetComponent<Rigidbody2D>().AddForce(Vector2.up * 8.5f, ForceMode2D.Impulse);
        _useCharacter.GetComponent<PlayerCharaControl>().Init();

        _continueDesideTapPanel.SetActive(false);

        StageControl.Instance.StartCheckCreatePanel();
    }

    //死んだとき用
    public void DeathPlayerCharacter()
    {
        // Only a living character starts the death sequence; any later hit is ignored.
        if (_useCharacter.GetComponent<PlayerCharaControl>().IsAlive())
        {
            SetPause(true);

            _useCharacter.GetComponent<PlayerCharaControl>().DeathReactionMotion();
            //少し待ってから
            Invoke("ContinueConfirmOpen", 2f);
        }
    }

    void StageClearCallback()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // All per-frame game work is skipped while paused.
        if (!_pauseGame)
        {
            _endlessModeTime += Time.deltaTime;

            // Scroll per frame is deltaTime × 437.5 × scroll speed. At 60 fps and speed 1 that is
            // about 7.3 units.
            float movex = Time.deltaTime * 437.5f * _useCharacter.GetComponent<PlayerCharaControl>().GetScrollSpeed();

            StageControl.Instance.PanelPositionUpdate(movex);

            _StageRateSlider.GetComponent<Slider>().value = StageControl.Instance.GetStageCurrentRate();

            _messageTime += Time.deltaTime;

            UpdateCharacterMessagePosition();
        }
    }
}
