/*
 * Shows and hides one standard AdMob banner at the bottom of the screen, created and loaded once
 * by Init on an object kept across scenes.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdmobBannerManager : MonoBehaviour
{
	private BannerView _bannerView;
    public void Init()
    {
        // MonoBehaviourのGameObjectを非破棄にする.
        // これをしないと、Activityを遷移したときに広告のインスタンスも一緒に破棄されてしまう.
        DontDestroyOnLoad(gameObject);

        RequestBanner();
    }

    private void RequestBanner()
    {
        // 広告表示を行うViewを生成する.
        _bannerView = new BannerView("YOUR_ADMOB_BANNER_AD_UNIT_ID", AdSize.Banner, AdPosition.Bottom);
        // 広告をロードする.
        var request = new AdRequest.Builder().Build();
        _bannerView.LoadAd(request);
    }

    /// <summary>
    /// Show and Hide need Init to have run, as _bannerView is created only there.
    /// </summary>
    public void Show()
    {
        _bannerView.Show();
    }

    public void Hide()
    {
        _bannerView.Hide();
    }
}
