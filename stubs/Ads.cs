// Stand-ins for the three ad SDKs that ads_code calls: Unity Ads, the AdMob plug-in and Audience
// Network. No ad network is reached: an ad is ready once asked for, and showing one prints it.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		// Set only by a test's own call: no ad comes in, or the viewer leaves the ad another way.
		internal static bool noFill;
		internal static ShowResult viewerLeaves = ShowResult.Finished;

		public static bool isInitialized { get; private set; }
		public static void Initialize(string gameId, bool testMode = false) => isInitialized = true;
		public static bool IsReady(string placementId = null) => isInitialized && !noFill;

		public static void Show(string placementId = null, ShowOptions options = null)
		{
			Debug.Log("Unity Ads: " + (placementId ?? "video") + " ad shown, " + viewerLeaves);
			options?.resultCallback?.Invoke(viewerLeaves);
		}
	}
}

namespace admob
{
	public delegate void AdmobEventHandler(string eventName, string msg);
	public enum AdmobGender { MALE }
	public enum AdPosition { TOP_CENTER, BOTTOM_CENTER }
	public enum AdSize { Banner }

	public static class AdmobEvent
	{
		public const string onAdClosed = "onAdClosed";
	}

	public class Admob
	{
		internal static Admob instance;
		bool interstitial, rewardedVideo;
		public event AdmobEventHandler bannerEventHandler, interstitialEventHandler, rewardedVideoEventHandler, nativeBannerEventHandler;

		public static Admob Instance() => instance ??= new Admob();
		public void initAdmob(string bannerId, string interstitialId) { }
		public void setTesting(bool testing) { }
		public void setGender(AdmobGender gender) { }

		public void showBannerRelative(AdSize size, AdPosition position, int marginY, string instanceName) =>
			Debug.Log("AdMob: " + size + " " + instanceName + " placed at " + position);
		public void removeBanner(string instanceName) => Debug.Log("AdMob: " + instanceName + " removed");

		public void loadInterstitial() => interstitial = true;
		public bool isInterstitialReady() => interstitial;

		public void showInterstitial()
		{
			if (!interstitial)
				return;
			interstitial = false;
			Debug.Log("AdMob: interstitial shown");
			interstitialEventHandler?.Invoke(AdmobEvent.onAdClosed, "");
		}

		// Nothing in the game loads a rewarded video.
		public bool isRewardedVideoReady() => rewardedVideo;

		public void showRewardedVideo()
		{
			if (rewardedVideo)
				Debug.Log("AdMob: rewarded video shown");
			rewardedVideo = false;
		}
	}
}

namespace AudienceNetwork
{
	public delegate void FBInterstitialAdBridgeCallback();
	public enum AdPosition { }
	public class AdView { }

	public class InterstitialAd
	{
		// Set only by a test's own call: the error that loads fail with.
		internal static string noFill;
		readonly string placementId;
		bool loaded;
		public FBInterstitialAdBridgeCallback InterstitialAdDidLoad, InterstitialAdWillLogImpression, InterstitialAdDidClick,
			interstitialAdDidClose, interstitialAdActivityDestroyed;
		public Action<string> InterstitialAdDidFailWithError;

		public InterstitialAd(string placementId) => this.placementId = placementId;
		public void Register(GameObject gameObject) { }
		public void Dispose() => loaded = false;

		public void LoadAd()
		{
			loaded = noFill == null;
			if (loaded)
				InterstitialAdDidLoad?.Invoke();
			else
				InterstitialAdDidFailWithError?.Invoke(noFill);
		}

		public bool Show()
		{
			if (!loaded)
				return false;
			Debug.Log("Audience Network: interstitial " + placementId + " shown");
			InterstitialAdWillLogImpression?.Invoke();
			interstitialAdDidClose?.Invoke();
			return true;
		}
	}
}
