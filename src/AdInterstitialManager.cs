/*
 * Keeps two AdMob interstitials, one per ad unit id, and shows the one chosen by the id passed to
 * Reset. Init builds and loads both. Reset stores the id and shows that ad through ShowWaitTime.
 * Close and leave-application events call RequestInterstitial, which rebuilds only the ad whose id
 * matches _currentShowID.
 */
using GoogleMobileAds.Api;
using UnityEngine;

public class AdInterstitialManager : SingletonMonoBehaviour<AdInterstitialManager>
{
    private InterstitialAd _InterstitialMovieError;
    private InterstitialAd _InterstitialCountShow;

    public string movieErrorId = "YOUR_MOVIE_ERROR_AD_UNIT_ID";
    public string countshowId = "YOUR_COUNT_SHOW_AD_UNIT_ID";

    /// <summary>
    /// Selects the ad to show or rebuild, compared by value with the two ids; an id matching
    /// neither makes Show and RequestInterstitial do nothing.
    /// </summary>
    string _currentShowID = string.Empty;

    public void Init()
    {
        // Overwrites any ids set in the Inspector before the ads are built, so these literals are
        // the ones used.
        movieErrorId = "YOUR_MOVIE_ERROR_AD_UNIT_ID";
        countshowId = "YOUR_COUNT_SHOW_AD_UNIT_ID";

        DontDestroyOnLoad(this.gameObject);

        InitRequestInterstitial();
    }

    void OnApplicationPause(bool pauseStatus)
    {
    }

    private void InitRequestInterstitial()
    {
        _InterstitialMovieError = new InterstitialAd(movieErrorId);
        AdRequest requestMovieError = new AdRequest.Builder().Build();
        _InterstitialMovieError.OnAdClosed += HandleOnAdClosed;
        _InterstitialMovieError.OnAdFailedToLoad += HandleFailedToLoad;
        _InterstitialMovieError.OnAdLeavingApplication += HandleLeftApplication;
        _InterstitialMovieError.LoadAd(requestMovieError);

        _InterstitialCountShow = new InterstitialAd(countshowId);
        AdRequest requestCountShow = new AdRequest.Builder().Build();
        _InterstitialCountShow.OnAdClosed += HandleOnAdClosed;
        _InterstitialCountShow.OnAdFailedToLoad += HandleFailedToLoad;
        _InterstitialCountShow.OnAdLeavingApplication += HandleLeftApplication;
        _InterstitialCountShow.LoadAd(requestCountShow);

        // Clears the selection, so no ad is shown or rebuilt until Reset supplies an id.
        _currentShowID = string.Empty;
    }

    /// <summary>
    /// Destroys the selected ad, then creates a new instance, attaches the same three handlers and
    /// starts its load.
    /// </summary>
    private void RequestInterstitial()
    {
        if(_currentShowID == movieErrorId && _InterstitialMovieError != null)
        {
            _InterstitialMovieError.Destroy();
            _InterstitialMovieError = null;

            _InterstitialMovieError = new InterstitialAd(movieErrorId);
            AdRequest requestMovieError = new AdRequest.Builder().Build();
            _InterstitialMovieError.OnAdClosed += HandleOnAdClosed;
            _InterstitialMovieError.OnAdFailedToLoad += HandleFailedToLoad;
            _InterstitialMovieError.OnAdLeavingApplication += HandleLeftApplication;
            _InterstitialMovieError.LoadAd(requestMovieError);
        }
        if(_currentShowID == countshowId && _InterstitialCountShow != null)
        {
            _InterstitialCountShow.Destroy();
            _InterstitialCountShow = null;

            _InterstitialCountShow = new InterstitialAd(countshowId);
            AdRequest requestCountShow = new AdRequest.Builder().Build();
            _InterstitialCountShow.OnAdClosed += HandleOnAdClosed;
            _InterstitialCountShow.OnAdFailedToLoad += HandleFailedToLoad;
            _InterstitialCountShow.OnAdLeavingApplication += HandleLeftApplication;
            _InterstitialCountShow.LoadAd(requestCountShow);
        }
    }

    /// <summary>
    /// Routes by _currentShowID rather than by sender, so the ad rebuilt is whichever was last
    /// selected.
    /// </summary>
    public void HandleOnAdClosed(object sender, System.EventArgs args)
    {
        RequestInterstitial();
    }

    private void HandleLeftApplication(object sender, System.EventArgs args)
    {
        RequestInterstitial();
    }

    /// <summary>
    /// Nothing happens on a failed load here. ShowWaitTime loads that ad again when it is asked to
    /// show it, and a close or leave event recreates a shown one.
    /// </summary>
    private void HandleFailedToLoad(object sender, System.EventArgs args)
    {
    }

    /// <summary>
    /// For example, Reset(countshowId) selects the count-show ad and shows it at once.
    /// </summary>
    public void Reset(string show_id)
    {
        _currentShowID = show_id;

        Show();
    }

    public void Show()
    {
         ShowWaitTime();
    }

    /// <summary>
    /// Init must run first, because this calls methods on the ad fields.
    /// </summary>
    public void ShowWaitTime()
    {

        if(_currentShowID == movieErrorId)
        {
            // If the ad is not loaded, RequestInterstitial swaps in a new instance whose load has
            // just begun, and Show below is then called on that new instance.
            if(!_InterstitialMovieError.IsLoaded())
            {
                RequestInterstitial();
            }
            _InterstitialMovieError.Show();
        }

        if(_currentShowID == countshowId)
        {
            if(!_InterstitialCountShow.IsLoaded())
            {
                RequestInterstitial();
            }
            _InterstitialCountShow.Show();
        }
    }

    void Update()
    {
        
    }
}
