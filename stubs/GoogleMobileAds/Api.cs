// Stand-in for the Google Mobile Ads SDK (ad service, not rebuilt): loads succeed unless a test
// says none can, a shown ad is printed as "[ad] kind unit-id at x,y", and a shown interstitial or
// video is watched to the end on a later frame. Not the SDK's code.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api {

	public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

	public class AdSize {
		public static readonly AdSize Banner = new AdSize("banner");
		public static readonly AdSize MediumRectangle = new AdSize("rectangle");
		internal readonly string kind;
		AdSize(string kind) { this.kind = kind; }
	}

	public class AdRequest {
		public class Builder {
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class Reward : EventArgs {
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class AdFailedToLoadEventArgs : EventArgs {
		public string Message { get; set; }
	}

	public class CustomNativeEventArgs : EventArgs {}

	/// <summary>What every ad kind shares: its unit, whether it is loaded, and the printed lines.</summary>
	public abstract class Ad {
		public string unitId;
		public bool loaded, shown;
		protected Ad(string unitId) { this.unitId = unitId; }
		protected abstract string Where { get; }
		protected abstract string Kind { get; }
		public bool IsLoaded() { return loaded; }
		public void Show() {
			if (!loaded) return;
			shown = true;
			Engine.Print("[ad] " + Kind + " " + unitId + " at " + Where);
			Watched();
		}
		public void Hide() {
			shown = false;
			Engine.Print("[ad] hide " + Kind + " " + unitId);
		}
		public void Destroy() { loaded = shown = false; }
		protected virtual void Watched() {}
	}

	public class BannerView : Ad {
		readonly AdSize _size;
		AdPosition? _position;
		int _x, _y;
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) : base(adUnitId) { _size = adSize; _position = position; }
		public BannerView(string adUnitId, AdSize adSize, int x, int y) : base(adUnitId) { _size = adSize; SetPosition(x, y); }
		public void LoadAd(AdRequest request) { loaded = true; }
		public void SetPosition(int x, int y) { _position = null; _x = x; _y = y; }
		protected override string Kind { get { return _size.kind; } }
		protected override string Where { get { return _position.HasValue ? _position.ToString() : _x + "," + _y; } }
	}

	public class InterstitialAd : Ad {
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdLeavingApplication;
		/// <summary>Set by tests only: no interstitial can be loaded.</summary>
		public static bool Unavailable;
		public InterstitialAd(string adUnitId) : base(adUnitId) {}
		public void LoadAd(AdRequest request) {
			if (Unavailable) OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "no fill" });
			else loaded = true;
		}
		protected override string Kind { get { return "interstitial"; } }
		protected override string Where { get { return "0,0"; } }
		protected override void Watched() {
			loaded = false;
			Engine.Schedule(Engine.FrameTime, 0f, () => { shown = false; OnAdClosed?.Invoke(this, EventArgs.Empty); });
		}
	}

	public class RewardBasedVideoAd : Ad {
		/// <summary>Set by tests only: no video can be loaded.</summary>
		public static bool Unavailable;
		static RewardBasedVideoAd _instance;
		readonly int _world = Engine.World;
		/// <summary>One per app run: a new engine world gets a new one.</summary>
		public static RewardBasedVideoAd Instance {
			get { return _instance != null && _instance._world == Engine.World ? _instance : (_instance = new RewardBasedVideoAd()); }
		}
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		RewardBasedVideoAd() : base(null) {}
		public void LoadAd(AdRequest request, string adUnitId) {
			if (Unavailable) return;
			unitId = adUnitId;
			loaded = true;
		}
		protected override string Kind { get { return "video"; } }
		protected override string Where { get { return "0,0"; } }
		protected override void Watched() {
			loaded = false;
			Engine.Schedule(Engine.FrameTime, 0f, () => {
				shown = false;
				OnAdRewarded?.Invoke(this, new Reward { Type = "coin", Amount = 1 });
				OnAdClosed?.Invoke(this, EventArgs.Empty);
			});
		}
	}
}
