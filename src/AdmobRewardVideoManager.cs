/*
 * Wraps the shared RewardBasedVideoAd instance for one ad unit. Init subscribes to its reward and
 * close events and starts the first load. Each close forwards the event and then loads the next
 * video, so CanShowVideo turns true again once that load finishes. Init must run before the other
 * methods, because _rewardBasedVideo stays null until then.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// リワード動画広告. 閉じたら次の動画を読み込む.
/// </summary>
public class AdmobRewardVideoManager : SingletonMonoBehaviour<AdmobRewardVideoManager>
{
    public const string REWARD_VIDEO_ID = "YOUR_ADMOB_REWARD_VIDEO_AD_UNIT_ID";

    public event EventHandler<EventArgs> VideoOnAdClosed;
    public event EventHandler<Reward> VideoOnAdRewarded;

    private RewardBasedVideoAd _rewardBasedVideo;

    public void Init()
    {
        DontDestroyOnLoad(gameObject);

        _rewardBasedVideo = RewardBasedVideoAd.Instance;
        _rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        _rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        RequestRewardBasedVideo();
    }

    private void RequestRewardBasedVideo()
    {
        _rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), REWARD_VIDEO_ID);
    }

    public bool CanShowVideo(string unit_id)
    {
        // Any other unit id gives false, even while a video is loaded.
        return unit_id == REWARD_VIDEO_ID && _rewardBasedVideo.IsLoaded();
    }

    public void ShowVideo()
    {
        _rewardBasedVideo.Show();
    }

    private void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        if (VideoOnAdRewarded != null)
        {
            VideoOnAdRewarded(sender, args);
        }
    }

    private void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        if (VideoOnAdClosed != null)
        {
            VideoOnAdClosed(sender, args);
        }
        // The next load starts only after close subscribers have run.
        RequestRewardBasedVideo();
    }
}
