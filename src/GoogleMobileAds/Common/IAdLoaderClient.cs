/*
 * Loads ads from a request and reports failure or a loaded custom native template ad through
 * events.
 */
using System;

namespace GoogleMobileAds.Common
{

    public interface IAdLoaderClient
    {
        event EventHandler<Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<Api.CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        void LoadAd(Api.AdRequest request);
    }
}
