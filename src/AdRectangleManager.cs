/*
 * Keeps five medium-rectangle AdMob banners, one per ad unit ID field, loaded and hidden so that
 * any one can be revealed on demand at the top or bottom of the screen. Init sets the IDs, keeps
 * the object across scene loads and builds all five banners. Reset then records the chosen ID in
 * _currentID and calls Show, which centres and places the matching banner and can turn on backdrop
 * panels. Hide recycles that banner by destroying it and loading a fresh hidden one, turns every
 * panel off, clears _currentID and fires the one-shot close callback. Sizes move between native
 * units and screen pixels through the platform scale factor.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class AdRectangleManager : SingletonMonoBehaviour<AdRectangleManager>
{
    /// <summary>
    /// Signature of the action Hide runs after a rectangle has been hidden and its panels turned
    /// off.
    /// </summary>
    public delegate void closeButtonCallback();

    /// <summary>
    /// One preloaded banner per ad unit ID field below; each stays hidden until _currentID holds
    /// its ID, and Hide swaps it for a new instance.
    /// </summary>
    private BannerView _bannerViewStagestart;
    private BannerView _bannerViewStagestartCunning;
    private BannerView _bannerViewTitleTransition;
    private BannerView _bannerViewGameFailed;
    private BannerView _bannerViewContinue;

    /// <summary>
    /// Backdrop shown with the rectangle when panel_on is true; Hide turns it off on every call.
    /// </summary>
    [SerializeField]
    private GameObject _rectangleBackgroundPanelObject;
    /// <summary>
    /// Turned on with the backdrop for a top placement only; the down panel below is its
    /// counterpart for bottom placements.
    /// </summary>
    [SerializeField]
    private GameObject _rectangleBackgroundAdjustPanelUpObject;
    [SerializeField]
    private GameObject _rectangleBackgroundAdjustPanelDownObject;

    /// <summary>
    /// Run by Hide once the banner and panels are hidden; when it is null nothing extra runs.
    /// </summary>
    public closeButtonCallback _closeCallback;

    // 本番環境
    public string stagestartId = "YOUR_ADMOB_STAGE_START_AD_UNIT_ID";
    /// <summary>
    /// These values are compared with _currentID to choose a banner, and every check in Show and
    /// Hide is a separate if, so two fields holding the same ID would make both banners act
    /// together.
    /// </summary>
    public string stagestartCunningId = "YOUR_ADMOB_STAGE_START_CUNNING_AD_UNIT_ID";
    public string titletransitionId = "YOUR_ADMOB_TITLE_TRANSITION_AD_UNIT_ID";
    public string gamefailedId = "YOUR_ADMOB_GAME_FAILED_AD_UNIT_ID";
    public string continueId = "YOUR_ADMOB_CONTINUE_AD_UNIT_ID";

    /// <summary>
    /// Ad unit ID of the banner that Show and Hide act on; Hide clears it, and Reset sets it again.
    /// </summary>
    private string _currentID = string.Empty;

    /// <summary>
    /// Overwrites the ID fields, so values set in the Inspector are replaced. It must run before
    /// Show, which uses the banners without a null check.
    /// </summary>
    public void Init()
    {
        //広告ID１（最初の画面開始後）
        stagestartId = "YOUR_ADMOB_STAGE_START_AD_UNIT_ID";

        //広告１のCunning
        stagestartCunningId = "YOUR_ADMOB_STAGE_START_CUNNING_AD_UNIT_ID";

        //画面遷移中（取得メダルをはじめて見る演出作成時）
        titletransitionId = "YOUR_ADMOB_TITLE_TRANSITION_AD_UNIT_ID";

        //ゲーム失敗時
        gamefailedId = "YOUR_ADMOB_GAME_FAILED_AD_UNIT_ID";

        //続ける時（ゲーム成功後）
        continueId = "YOUR_ADMOB_CONTINUE_AD_UNIT_ID";

        // Keeps this manager, and with it the banners it holds, alive when a new scene loads.
        DontDestroyOnLoad(gameObject);

        RequestBannerInit();
    }

    /// <summary>
    /// Creates each banner at native position (0, 0), starts its load and hides it at once, so the
    /// ad is fetched in the background and Show only has to move and reveal it.
    /// </summary>
    private void RequestBannerInit()
    {
        _bannerViewStagestart = new BannerView(
            stagestartId,
            AdSize.MediumRectangle,
            0,
            0
        );
        var request = new AdRequest.Builder().Build();
        _bannerViewStagestart.LoadAd(request);
        _bannerViewStagestart.Hide();

        _bannerViewStagestartCunning = new BannerView(
            stagestartCunningId,
            AdSize.MediumRectangle,
            0,
            0
        );
        var request1 = new AdRequest.Builder().Build();
        _bannerViewStagestartCunning.LoadAd(request1);
        _bannerViewStagestartCunning.Hide();

        _bannerViewTitleTransition = new BannerView(
            titletransitionId,
            AdSize.MediumRectangle,
            0,
            0
        );
        var request2 = new AdRequest.Builder().Build();
        _bannerViewTitleTransition.LoadAd(request2);
        _bannerViewTitleTransition.Hide();

        _bannerViewGameFailed = new BannerView(
            gamefailedId,
            AdSize.MediumRectangle,
            0,
            0
        );
        var request3 = new AdRequest.Builder().Build();
        _bannerViewGameFailed.LoadAd(request3);
        _bannerViewGameFailed.Hide();

        _bannerViewContinue = new BannerView(
            continueId,
            AdSize.MediumRectangle,
            0,
            0
        );
        var request4 = new AdRequest.Builder().Build();
        _bannerViewContinue.LoadAd(request4);
        _bannerViewContinue.Hide();
    }

    private void RequestBanner()
    {

    }

    /// <summary>
    /// Stores the ID first because Show picks the banner by comparing fields with _currentID. With
    /// the default Center position Show places nothing, since its switch handles only Top and
    /// Bottom.
    /// </summary>
    public void Reset(string ad_unit_id, AdPosition ad_position = AdPosition.Center, int x_add_pos = 0, int y_add_pos = 0, bool panel_on = false)
    {
        _currentID = ad_unit_id;

        Show(ad_position, x_add_pos, y_add_pos, panel_on);
    }

    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
    }

    private void CreateNewRequest()
    {
    }

    /// <summary>
    /// Hides and destroys the current banner, then creates, loads and hides a new one with the same
    /// ID, so the next Show for that ID reveals a freshly requested ad rather than the one just
    /// seen. The null checks skip banners that Init has not built.
    /// </summary>
    public void Hide()
    {
        if (_currentID == stagestartId)
        {
            if (_bannerViewStagestart != null)
            {
                _bannerViewStagestart.Hide();
                _bannerViewStagestart.Destroy();
                _bannerViewStagestart = null;
                // The replacement is built exactly as in RequestBannerInit, at (0, 0) and hidden,
                // leaving Show to set its position later.
                _bannerViewStagestart = new BannerView(
                    stagestartId,
                    AdSize.MediumRectangle,
                    0,
                    0
                );
                var request = new AdRequest.Builder().Build();
                _bannerViewStagestart.LoadAd(request);
                _bannerViewStagestart.Hide();
            }
        }
        if (_currentID == stagestartCunningId)
        {
            if (_bannerViewStagestartCunning != null)
            {
                _bannerViewStagestartCunning.Hide();
                _bannerViewStagestartCunning.Destroy();
                _bannerViewStagestartCunning = null;
                _bannerViewStagestartCunning = new BannerView(
                    stagestartCunningId,
                    AdSize.MediumRectangle,
                    0,
                    0
                );
                var request = new AdRequest.Builder().Build();
                _bannerViewStagestartCunning.LoadAd(request);
                _bannerViewStagestartCunning.Hide();
            }
        }
        if (_currentID == titletransitionId)
        {
            if (_bannerViewTitleTransition != null)
            {
                _bannerViewTitleTransition.Hide();
                _bannerViewTitleTransition.Destroy();
                _bannerViewTitleTransition = null;
                _bannerViewTitleTransition = new BannerView(
                    titletransitionId,
                    AdSize.MediumRectangle,
                    0,
                    0
                );
                var request = new AdRequest.Builder().Build();
                _bannerViewTitleTransition.LoadAd(request);
                _bannerViewTitleTransition.Hide();
            }
        }
        if (_currentID == gamefailedId)
        {
            if (_bannerViewGameFailed != null)
            {
                _bannerViewGameFailed.Hide();
                _bannerViewGameFailed.Destroy();
                _bannerViewGameFailed = null;
                _bannerViewGameFailed = new BannerView(
                    gamefailedId,
                    AdSize.MediumRectangle,
                    0,
                    0
                );
                var request = new AdRequest.Builder().Build();
                _bannerViewGameFailed.LoadAd(request);
                _bannerViewGameFailed.Hide();
            }
        }
        if (_currentID == continueId)
        {
            if (_bannerViewContinue != null)
            {
                _bannerViewContinue.Hide();
                _bannerViewContinue.Destroy();
                _bannerViewContinue = null;
                _bannerViewContinue = new BannerView(
                    continueId,
                    AdSize.MediumRectangle,
                    0,
                    0
                );
                var request = new AdRequest.Builder().Build();
                _bannerViewContinue.LoadAd(request);
                _bannerViewContinue.Hide();
            }
        }

        // Panels are turned off whatever the ID, even when no banner matched.
        _rectangleBackgroundPanelObject.SetActive(false);
        _rectangleBackgroundAdjustPanelUpObject.SetActive(false);
        _rectangleBackgroundAdjustPanelDownObject.SetActive(false);
        // Ends the current rectangle; Reset must set the ID again before the next Show can reveal
        // a banner.
        _currentID = string.Empty;

        // The callback is cleared before its call, so it never fires twice for one show, and one
        // that it sets for the next ad is kept.
        if (_closeCallback != null)
        {
            closeButtonCallback callback = _closeCallback;
            _closeCallback = null;
            callback();
        }
    }

    public void Show()
    {
    }

    /// <summary>
    /// Works in screen pixels: it centres a 300-unit-wide rectangle, computes the top edge from the
    /// position, then converts both back to native units for SetPosition. Only the banner whose ID
    /// equals _currentID moves and shows; positions other than Top and Bottom change nothing.
    /// </summary>
    public void Show(AdPosition ad_position, int x_add_pos = 0, int y_add_pos = 0, bool panel_on = false)
    {
        int x_pos = 0;
        int y_pos = 0;
        bool isFirun = false;
        switch (ad_position)
        {
            case AdPosition.Top:
                // With width 1080 px and scale 3, 300 units are 900 px, so x_pos is (1080 - 900) /
                // 2 = 90 px, which is sent to SetPosition as 30 units.
                x_pos = ((int)NativeInfoHelper.GetScreenWidth() - NativeSizeToUnitySize(300)) / 2;
                if (isFirun)
                {
                    y_pos = NativeSizeToUnitySize(55 + y_add_pos);
                }
                else
                {
                    // y_add_pos is added in native units before scaling: with scale 3 and
                    // y_add_pos 10 the top edge is (20 + 10) * 3 = 90 px below the screen top.
                    y_pos = NativeSizeToUnitySize(20 + y_add_pos);
                }
                if (_currentID == stagestartId)
                {
                    _bannerViewStagestart.SetPosition(
                        UnitySizeToNativeSize(x_pos),
                        UnitySizeToNativeSize(y_pos)
                    );
                    _bannerViewStagestart.Show();
                }
                if (_currentID == stagestartCunningId)
                {
                    _bannerViewStagestartCunning.SetPosition(
                        UnitySizeToNativeSize(x_pos),
                        UnitySizeToNativeSize(y_pos)
                    );
                    _bannerViewStagestartCunning.Show();
                }
                if (_currentID == titletransitionId)
                {
                    _bannerViewTitleTransition.SetPosition(
                        UnitySizeToNativeSize(x_pos),
                        UnitySizeToNativeSize(y_pos)
                    );
                    _bannerViewTitleTransition.Show();
                }
                if (_currentID == gamefailedId)
                {
                    _bannerViewGameFailed.SetPosition(
                        UnitySizeToNativeSize(x_pos),
                        UnitySizeToNativeSize(y_pos)
                    );
                    _bannerViewGameFailed.Show();
                }
                if (_currentID == continueId)
                {
                    _bannerViewContinue.SetPosition(
                        UnitySizeToNativeSize(x_pos),
                        UnitySizeToNativeSize(y_pos)
                    );
                    _bannerViewContinue.Show();
                }
                // A top placement turns on the backdrop and the upper adjust panel; the bottom
                // case uses the lower one instead.
                if (panel_on == true)
                {
                    _rectangleBackgroundPanelObject.SetActive(true);
                    _rectangleBackgroundAdjustPanelUpObject.SetActive(true);
                }


                break;
            case AdPosition.Bottom:
                x_pos = ((int)NativeInfoHelper.GetScreenWidth() - NativeSizeToUnitySize(300)) / 2;

                if (isFirun)
                {
                    y_pos = (int)NativeInfoHelper.GetScreenHeight() - NativeSizeToUnitySize(250) - NativeSizeToUnitySize(145 + y_add_pos);
                }
                else
                {
                    // 250 is the rectangle's height, so its bottom edge sits 20 + y_add_pos units
                    // above the screen bottom. With height 1920 px, scale 3 and y_add_pos 0: 1920
                    // - 750 - 60 = 1110 px, sent as 370 units.
                    y_pos = (int)NativeInfoHelper.GetScreenHeight() - NativeSizeToUnitySize(250) - NativeSizeToUnitySize(20 + y_add_pos);
                }
                if (_currentID == stagestartId)
                {
                    _bannerViewStagestart.SetPosition(
                        UnitySizeToNativeSize(x_pos),
                        UnitySizeToNativeSize(y_pos)
                    );
                    _bannerViewStagestart.Show();
                }
                if (_currentID == stagestartCunningId)
                {
                    _bannerViewStagestartCunning.SetPosition(
                        UnitySizeToNativeSize(x_pos),
                        UnitySizeToNativeSize(y_pos)
                    );
                    _bannerViewStagestartCunning.Show();
                }
                if (_currentID == titletransitionId)
                {
                    _bannerViewTitleTransition.SetPosition(
                        UnitySizeToNativeSize(x_pos),
                        UnitySizeToNativeSize(y_pos)
                    );
                    _bannerViewTitleTransition.Show();
                }
                if (_currentID == gamefailedId)
                {
                    _bannerViewGameFailed.SetPosition(
                        UnitySizeToNativeSize(x_pos),
                        UnitySizeToNativeSize(y_pos)
                    );
                    _bannerViewGameFailed.Show();
                }
                if (_currentID == continueId)
                {
                    _bannerViewContinue.SetPosition(
                        UnitySizeToNativeSize(x_pos),
                        UnitySizeToNativeSize(y_pos)
                    );
                    _bannerViewContinue.Show();
                }
                if (panel_on == true)
                {
                    _rectangleBackgroundPanelObject.SetActive(true);
                    _rectangleBackgroundAdjustPanelDownObject.SetActive(true);
                }


                break;
        }
    }

    /// <summary>
    /// Turns native units into screen pixels; Show uses it for the rectangle's size and its
    /// margins.
    /// </summary>
    private int NativeSizeToUnitySize(int size)
    {
        // The whole scale factor is used, so a factor such as 2.625 is not cut to 2; the result is
        // truncated to whole pixels.
        return (int)(size * NativeInfoHelper.GetScaleFactor());
    }

    /// <summary>
    /// Reverses NativeSizeToUnitySize, though two truncations can lose a unit: at scale 2.625, 300
    /// units become 787 px and come back as 299.
    /// </summary>
    private int UnitySizeToNativeSize(int size)
    {
        // The result is truncated to whole native units. With scale 2, 91 px becomes 45.
        return (int)(size / NativeInfoHelper.GetScaleFactor());
    }

    private void OnDestroy()
    {
    }
}
