/*
 * Puts Unity Ads, an admob wrapper and Facebook Audience Network behind a PlayerPrefs
 * "AddsRemoved" check, so nothing runs once that value is 1. Start publishes the static instance
 * and, unless ads are removed, initializes Unity Ads and AdMob, shows a bottom banner and starts a
 * Facebook interstitial load. The public show methods then try the networks in a fixed order,
 * falling back to the next ready one or requesting a load. A finished Unity rewarded video revives
 * the player through HandleShowResult. The ad field is assigned only in initAdmob, so methods that
 * use it rely on Start having called it.
 */
using UnityEngine;
using AudienceNetwork;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class ads_code : MonoBehaviour
{
    #region // ===== Developer Panel ===== //

    /// <summary>
    /// Assigned in Start, so other scripts can call the ad methods without holding a reference.
    /// </summary>
    public static ads_code instance;
    
	/// <summary>
	/// Replaced by every LoadInterstitial call; shown by ShowUnityFacebookAdmob only while isLoaded
	/// is true.
	/// </summary>
	public InterstitialAd interstitialAd;
	/// <summary>
	/// The Facebook load and failure callbacks write to this label, so it has to be assigned for
	/// them to complete.
	/// </summary>
	public Text statusLabel;
	
	// A flag indicating that the ad has loaded and is ready to be displayed.
	public bool isLoaded;	
	
	// A flag indicating that the ad is closed and dismissed.
	private bool didClose;
    AdView adView;
    AdPosition currentAdViewPosition;
    ScreenOrientation currentScreenOrientation;


    /// <summary>
    /// Stays null when ads were removed at Start, because initAdmob is then never called.
    /// </summary>
    admob.Admob ad;
    #endregion

    static FBInterstitialAdBridgeCallback bd;

    static FBInterstitialAdBridgeCallback be;

    void Start()
    {
        instance = this;
        // GetInt returns 0 for a missing key, so ads run by default until 1 is stored.
        if (PlayerPrefs.GetInt("AddsRemoved") != 1)
        {

            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", true);

            initAdmob();

            show_abmob_banner_bottom();
            LoadInterstitial();
        }
        
    }
    // Update is called once per frame
    void Update()
    {

    }

    #region  // ===== Admob  ====  //

    void initAdmob() {

        this.ad = admob.Admob.Instance();

        this.ad.bannerEventHandler += this.onBannerEvent;
        this.ad.interstitialEventHandler += this.onInterstitialEvent;
        this.ad.rewardedVideoEventHandler += this.onRewardedVideoEvent;
        this.ad.nativeBannerEventHandler += this.onNativeBannerEvent;
        this.ad.initAdmob("YOUR_ADMOB_BANNER_UNIT_ID", "YOUR_ADMOB_INTERSTITIAL_UNIT_ID");

        this.ad.setTesting(false);
        this.ad.setGender(admob.AdmobGender.MALE);
        string[] keywords = { "game", "crash", "male game" };
        Debug.Log("admob inited -------------");
    }


    /// <summary>
    /// When no AdMob interstitial is ready, this only requests a load, so nothing shows on that
    /// call and a later call can show it.
    /// </summary>
    public void show_abmob_init() {

        if (PlayerPrefs.GetInt("AddsRemoved") != 1)
        {
            if (ad.isInterstitialReady())
                ad.showInterstitial();
            else
                ad.loadInterstitial();
        }
    }
    /// <summary>
    /// Top and bottom banners share the "defaultBanner" name, which is also the key
    /// hide_abmob_banner removes.
    /// </summary>
    public void show_abmob_banner_bottom() {
        if (PlayerPrefs.GetInt("AddsRemoved") != 1)
            admob.Admob.Instance().showBannerRelative(admob.AdSize.Banner, admob.AdPosition.BOTTOM_CENTER, 0, "defaultBanner");
    }
    public void show_abmob_banner_top () {
        if (PlayerPrefs.GetInt("AddsRemoved") != 1)
            admob.Admob.Instance().showBannerRelative(admob.AdSize.Banner, admob.AdPosition.TOP_CENTER, 0, "defaultBanner");
    }
    public void hide_abmob_banner() {
        if (PlayerPrefs.GetInt("AddsRemoved") != 1)
            admob.Admob.Instance().removeBanner("defaultBanner");
    }


    /// <summary>
    /// If the default placement is not ready, nothing is shown and no load is requested.
    /// </summary>
    public void show_unity_ads() {
        if (PlayerPrefs.GetInt("AddsRemoved") != 1)
        {
            if (Advertisement.IsReady())
            {
                Advertisement.Show();
            }
        }
    }

    private void onBannerEvent(string eventName, string msg)
    {
        Debug.Log("handler onAdmobBannerEvent---" + eventName + "   " + msg);
    }

    void onRewardedVideoEvent(string eventName,string msg)
    {
        Debug.Log("handler onRewardedVideoEvent---"+eventName+"  rewarded: "+msg);
    }

    private void onNativeBannerEvent(string eventName, string msg)
    {
        Debug.Log("handler onAdmobNativeBannerEvent---" + eventName + "   " + msg);
    }

    /// <summary>
    /// Reloading on close keeps an AdMob interstitial queued for the next show call.
    /// </summary>
    void onInterstitialEvent(string eventName, string msg)
    {
        if (eventName == admob.AdmobEvent.onAdClosed)
        {
            admob.Admob.Instance().loadInterstitial();
        }

    }
    /// <summary>
    /// Skipped or failed results also reach HandleShowResult but grant nothing.
    /// </summary>
    public void show_unity_rewarded() {


        if (PlayerPrefs.GetInt("AddsRemoved") != 1)
        {
            if (Advertisement.IsReady("rewardedVideo"))
            {
                ShowOptions options = new ShowOptions

                {
                    resultCallback = HandleShowResult
                };
                Advertisement.Show("rewardedVideo", options);
            }
        }


    }
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");

                if (result == ShowResult.Finished)
                {

                    // Finished revives the player: 100 hit points, mouse look back on, weapon slot
                    // 1 granted with 15 bullets, weapons restarted, input flags set to select it,
                    // failed panel hidden and time scale back to 1. Each FindObjectOfType lookup
                    // needs that component in the scene.
                    FindObjectOfType<FPSPlayer>().hitPoints = 100;
                    Camera.main.transform.root.gameObject.GetComponent<SmoothMouseLook>().enabled = true;
                    FindObjectOfType<PlayerWeapons>().weaponOrder[1].GetComponent<WeaponBehavior>().haveWeapon = true;
                    FindObjectOfType<PlayerWeapons>().weaponOrder[1].GetComponent<WeaponBehavior>().bulletsLeft = 15;
                    FindObjectOfType<PlayerWeapons>().Start();
                    FindObjectOfType<InputControl>().selectNextPress = true;
                    FindObjectOfType<InputControl>().selectWeap1Press = true;
                    FindObjectOfType<GameController>().failedPanel.SetActive(false);
                    FindObjectOfType<Activebutton>().isshow = true;
                    FindObjectOfType<Activebutton>().once = false;
                    Time.timeScale = 1f;

                }
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }

    }


    #endregion


    #region // =====  Facebook ===== //
    /// <summary>
    /// Builds a fresh Facebook interstitial on each call, registers it on this GameObject, wires
    /// its callbacks and starts loading; isLoaded turns true only when the load callback fires.
    /// </summary>
    public void LoadInterstitial()
    {
        interstitialAd = new InterstitialAd("YOUR_FB_INTERSTITIAL_PLACEMENT_ID");
        interstitialAd.Register(this.gameObject);
        // Set delegates to get notified on changes or when the user interacts with the ad.
        interstitialAd.InterstitialAdDidLoad = () =>
        {
            Debug.Log("Interstitial ad loaded.");
            isLoaded = true;
            didClose = false;
            statusLabel.text = "Ad loaded. Click show to present!";
        };

        interstitialAd.InterstitialAdDidFailWithError = (string error) =>
        {
            Debug.Log("Interstitial ad failed to load with error: " + error);
            statusLabel.text = "Interstitial ad failed to load. Check console for details.";
        };

        interstitialAd.InterstitialAdWillLogImpression = () =>
        {
            Debug.Log("Interstitial ad logged impression.");
        };

        interstitialAd.InterstitialAdDidClick = () =>
        {
            Debug.Log("Interstitial ad clicked.");
        };

        // The closed ad is disposed here; the next LoadInterstitial call supplies a new one.
        interstitialAd.interstitialAdDidClose = () =>
        {
            Debug.Log("Interstitial ad did close.");
            didClose = true;
            if (interstitialAd != null)
            {
                interstitialAd.Dispose();
            }
        };

        interstitialAd.interstitialAdActivityDestroyed = () =>
        {
            // didClose is still false when the activity goes away without a close event, which is
            // the only case logged here.
            if (!didClose)    
                {
    
                Debug.Log("Interstitial activity destroyed without being closed first.");
                Debug.Log("Game should resume.");
            }
        };
        // Initiate load of an interstitial ad.
        interstitialAd.LoadAd();
    }
    #endregion


    #region // =====  Common Usage ===== //


    /// <summary>
    /// Order is the Unity default placement, then a loaded Facebook interstitial, then a ready
    /// AdMob interstitial, else an AdMob load request. LoadInterstitial then runs in every branch,
    /// replacing the Facebook interstitial even when it was not shown.
    /// </summary>
    public void ShowUnityFacebookAdmob()
    {
        if (PlayerPrefs.GetInt("AddsRemoved") != 1)
        {
            if (Advertisement.IsReady())
            {
                Advertisement.Show();
            }

            else if (isLoaded)
            {

                interstitialAd.Show();
                // Cleared so the same Facebook ad is not shown twice; only the next load callback
                // sets it again.
                isLoaded = false;


            }
            else if (ad.isInterstitialReady())
                ad.showInterstitial();
            else
                ad.loadInterstitial();

            LoadInterstitial();
        }
    }

    /// <summary>
    /// Tries AdMob before Unity and requests an AdMob load only when neither is ready.
    /// </summary>
    public void AdMob_Unity()
    {
        if (PlayerPrefs.GetInt("AddsRemoved") != 1)
        {
            if (ad.isInterstitialReady())
                ad.showInterstitial();
            else if (Advertisement.IsReady())
            {
                Advertisement.Show();
            }
            else
                ad.loadInterstitial();
        }
    }

    /// <summary>
    /// An AdMob rewarded video takes priority, but its events only reach onRewardedVideoEvent,
    /// which logs them, so the revive in HandleShowResult happens only through the Unity branch.
    /// </summary>
    public void Rewarded_AdMob_Unity()
    {
        if (PlayerPrefs.GetInt("AddsRemoved") != 1)
        {
            if (ad.isRewardedVideoReady())
                ad.showRewardedVideo();
            else if (Advertisement.IsReady("rewardedVideo"))
            {
                ShowOptions options = new ShowOptions
                {
                    resultCallback = HandleShowResult
                };


                Advertisement.Show("rewardedVideo", options);
            }
            else
                print("add not avails");
        }
    }


    /// <summary>
    /// Unlike the other show methods, this one requests no load when neither network is ready.
    /// </summary>
    public void ShowUnityAdmob()
    {
        if (PlayerPrefs.GetInt("AddsRemoved") != 1)
        {
            if (Advertisement.IsReady())
            {
                Advertisement.Show();
            }
            else if (ad.isInterstitialReady())
                ad.showInterstitial();
            
        }
    }

    #endregion

}
