/*
 * Relays the game's ad calls to the banner, rectangle, interstitial and reward managers it
 * references, after initializing each of them in Start. ShowRectangle can also turn on a collision
 * panel and one random character from a list. For rewarded video it listens to the reward
 * manager's close and reward events while a video plays: VideoReward records whether a positive
 * reward arrived, and VideoClose removes both handlers and calls the common reward callback only
 * in that case.
 */
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class AdmobControlManager : MonoBehaviour
{
    //ad_ localize でクローンにされたアクティブオブジェクトも参照できるように
    //参照にする
    [SerializeField]
    private GameObject _admobBannerManager;
    [SerializeField]
    private GameObject _admobRectangleManager;

    [SerializeField]
    private GameObject _rectangleCollisionPanel;
    [SerializeField]
    private List<GameObject> _charaList;

    [SerializeField]
    private GameObject _admobInterstitialManager;
    [SerializeField]
    private GameObject _admobRewardManager;

    /// <summary>
    /// Carries the reward result from VideoReward to VideoClose; reset once handled.
    /// </summary>
    bool rewarded = false;

    /// <summary>
    /// Each manager's Init runs once here; the other methods assume it has run, since the banner
    /// and rectangle managers create their ads only in Init.
    /// </summary>
    public void Start()
    {
        //各スクリプトの初期化はここ
        _admobBannerManager.GetComponent<AdmobBannerManager>().Init();
        _admobInterstitialManager.GetComponent<AdInterstitialManager>().Init();
        _admobRectangleManager.GetComponent<AdRectangleManager>().Init();
        _admobRewardManager.GetComponent<AdmobRewardVideoManager>().Init();
    }

    #region Interstitial広告
    /// <summary>
    /// ボタンを押下したらInterstitial広告を表示する.
    /// </summary>
    public void OnClick()
    {
        // Uses the ID held by the interstitial singleton rather than one passed in.
        ShowInterStitial(SingletonMonoBehaviour<AdInterstitialManager>.Instance.countshowId);
    }
    #endregion

    #region Banner広告

    public void ShowBanner()
    {
        _admobBannerManager.GetComponent<AdmobBannerManager>().Show();
    }

    #endregion

    #region Interstitial広告

    public void ShowInterStitial(string show_id)
    {
        _admobInterstitialManager.GetComponent<AdInterstitialManager>().Reset(show_id);

    }
    #endregion

    #region Rectangle広告

    public void ShowRectangle()
    {
        _rectangleCollisionPanel.SetActive(true);
        // Range(int, int) excludes its upper bound, so the index runs from 0 to Count - 1 and
        // exactly one character is turned on, the rest off; with an empty list none is.
        int randomCharaIndex = UnityEngine.Random.Range(0, _charaList.Count);
        int number = 0;
        foreach (GameObject chara in _charaList)
        {
            if (randomCharaIndex == number)
            {
                chara.SetActive(true);
            }
            else
            {
                chara.SetActive(false);
            }
            ++number;
        }
        _admobRectangleManager.GetComponent<AdRectangleManager>().Show();
    }

    /// <summary>
    /// Forwards to AdRectangleManager.Reset, which records show_id and places that banner.
    /// </summary>
    public void ShowRectangle(string show_id, AdPosition ad_position, int x_slide = 0, int y_slide = 0, bool panel_on = false)
    {
        _admobRectangleManager.GetComponent<AdRectangleManager>().Reset(show_id, ad_position, x_slide, y_slide, panel_on);
    }

    /// <summary>
    /// The collision panel is turned off before Hide, which also runs the rectangle manager's close
    /// callback.
    /// </summary>
    public void HiddenRectangle()
    {
        _rectangleCollisionPanel.SetActive(false);

        _admobRectangleManager.GetComponent<AdRectangleManager>().Hide();
    }
    public void HiddenBanner()
    {
        _admobBannerManager.GetComponent<AdmobBannerManager>().Hide();
    }

    #endregion



    public void ShowVideo(string _unitID)
    {
        if (AdmobRewardVideoManager.Instance != null && AdmobRewardVideoManager.Instance.CanShowVideo(_unitID))
        {
            AdmobRewardVideoManager.Instance.ShowVideo();
            // Handlers are attached only when a video is shown; VideoClose detaches both.
            AdmobRewardVideoManager.Instance.VideoOnAdClosed += VideoClose;
            AdmobRewardVideoManager.Instance.VideoOnAdRewarded += VideoReward;
        }
    }
    public bool CanShowVideo(string _unitID)
    {
        if (AdmobRewardVideoManager.Instance != null)
        {
            Debug.Log("Admob manager CanShowVideo 2 " + _unitID);
            return AdmobRewardVideoManager.Instance.CanShowVideo(_unitID);
        }
        else
        {
            return false;
        }
    }
    //動画リワード関数
    private void VideoClose(object sender, EventArgs args)
    {
        // Unsubscribe from the Ad closed event.
        AdmobRewardVideoManager.Instance.VideoOnAdClosed -= VideoClose;
        AdmobRewardVideoManager.Instance.VideoOnAdRewarded -= VideoReward;
        // The common reward callback runs only when VideoReward saw an amount above zero.
        if (rewarded)
        {
            rewarded = false;
            SingletonMonoBehaviour<CommonObjectManager>.Instance.RewardMovieCallBack();
        }
    }

    private void VideoReward(object sender, Reward args)
    {
        // The flag is cleared first and set only for an amount above zero, so a zero reward makes
        // VideoClose skip the callback.
        rewarded = false;
        AdmobRewardVideoManager.Instance.VideoOnAdRewarded -= VideoReward;
        string type = args.Type;
        double amount = args.Amount;
        if (amount > 0.0)
        {
            rewarded = true;
            Debug.Log("User rewarded with: " + amount.ToString() + " " + type);
        }
    }

}
