/*
 * Loads and shows Google Mobile Ads interstitial and rewarded video ads, and turns a rewarded view
 * into doubled dog tags for the current run. Start initializes the SDK, registers handlers once on
 * the shared rewarded-video instance, and requests one ad of each kind. Closing either ad requests
 * the next one. The reward handler only raises _getPopFlg. Update consumes that flag on the
 * following frame and calls GetPopUp, which changes GameManager and RetryManager data and opens
 * the popup, so that game-side work runs inside Update instead of inside the ad event.
 */
using UnityEngine;
using GoogleMobileAds.Api;
public class AdManager : MonoBehaviour {

    //広告の読み込み用
    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardBasedVideo;

    public GameMain.GameManager GM;
    public GameMain.RetryManager _retryManager;
    public GameObject _getDogtagPop;
    /// <summary>
    /// Raised by HandleRewardBasedVideoRewarded and cleared by Update right after GetPopUp, so each
    /// reward event yields one popup.
    /// </summary>
    private bool _getPopFlg;
    /// <summary>
    /// Static, so it is shared by every AdManager; this class only ever sets it to true, in
    /// GetPopUp.
    /// </summary>
    public  static bool _onMoveFlg = false;
    public void Start()
    {
        string appId = "YOUR_ADMOB_APP_ID";

        // Initialize the Google Mobile Ads SDK.
        MobileAds.SetiOSAppPauseOnBackground(true);
        MobileAds.Initialize(appId);

        this.rewardBasedVideo = RewardBasedVideoAd.Instance;
        // RewardBasedVideoAd is a singleton, so handlers should only be registered once.
        this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;

        // Both requests follow Initialize so that the first ShowInterstitial or
        // ShowRewardBasedVideo call can find a loaded ad.
        this.RequestInterstitial();
        this.RequestRewardBasedVideo();
    }

    private AdRequest CreateAdRequest()
    {
        // A new request is built for every load, and each one lists the simulator as a test
        // device.
        return new AdRequest.Builder()
            .AddTestDevice(AdRequest.TestDeviceSimulator)
             .Build();
    }

    private void Update()
    { 
            if (_getPopFlg)
            {
                GetPopUp();
                _getPopFlg = false;
            }
    }

    /// <summary>
    /// Builds a fresh interstitial each time: any previous one is destroyed, the five handlers are
    /// registered on the new instance, and loading starts at once.
    /// </summary>
    private void RequestInterstitial()
    {
        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

        // Clean up interstitial ad before creating a new one.
        if (this.interstitial != null)
        {
            this.interstitial.Destroy();
        }

        // Create an interstitial.
        this.interstitial = new InterstitialAd(adUnitId);

        // Register for ad events.
        this.interstitial.OnAdLoaded += this.HandleInterstitialLoaded;
        this.interstitial.OnAdFailedToLoad += this.HandleInterstitialFailedToLoad;
        this.interstitial.OnAdOpening += this.HandleInterstitialOpened;
        this.interstitial.OnAdClosed += this.HandleInterstitialClosed;
        this.interstitial.OnAdLeavingApplication += this.HandleInterstitialLeftApplication;

        // Load an interstitial ad.
        this.interstitial.LoadAd(this.CreateAdRequest());
    }

    private void RequestRewardBasedVideo()
    {

        string adUnitId = "YOUR_REWARDED_AD_UNIT_ID";

        // A rewarded video that is already loaded is kept, so calling this while one is ready does
        // nothing.
        if (!this.rewardBasedVideo.IsLoaded())
        {
            this.rewardBasedVideo.LoadAd(this.CreateAdRequest(), adUnitId);
        }

    }

    public void ShowInterstitial()
    {
        // When no ad is loaded the call only logs and returns; no new load is started here.
        if (this.interstitial.IsLoaded())
        {
            this.interstitial.Show();
        }
        else
        {
            MonoBehaviour.print("Interstitial is not ready yet");
        }
    }

     public void ShowRewardBasedVideo()
    {
        if (this.rewardBasedVideo.IsLoaded())
        {
            this.rewardBasedVideo.Show();
        }
        else
        {
            MonoBehaviour.print("Reward based video ad is not ready yet");
        }
    }

    public void HandleInterstitialLoaded(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLoaded event received");
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
            "HandleInterstitialFailedToLoad event received with message: " + args.Message);
    }

    public void HandleInterstitialOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialOpened event received");
    }

    //再ロード
    public void HandleInterstitialClosed(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialClosed event received");
        this.interstitial.Destroy();
        // After an interstitial closes, a new one is created and loaded so the next
        // ShowInterstitial has one to show.
        this.RequestInterstitial();
    }


    public void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLeftApplication event received");
    }

    public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
            "HandleRewardBasedVideoFailedToLoad event received with message: "
                             + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
        // Reloading on close keeps a rewarded video ready for the next ShowRewardBasedVideo.
        this.RequestRewardBasedVideo();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        MonoBehaviour.print(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);
       
        // Reward type and amount are only logged. The flag makes Update call GetPopUp, which
        // doubles GM._stacDogTag and adds it to the saved Dogtag: with 7 collected and 20 saved,
        // the run total becomes 14 and the saved total 34.
        _getPopFlg = true;

    }

    public void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
    }

    //獲得ポップ表示
    public void GetPopUp()
    {
        //獲得ドッグタグ二倍
        GM._stacDogTag = GM._stacDogTag * 2;

        //獲得ドッグタグユーザーデータに反映
        //既確保ドッグタグ + 今回確保ドッグタグ
        _retryManager.userData.SetDogTag(_retryManager.userData.Dogtag + GM._stacDogTag);

        //確保したドッグタグを初期化
        _retryManager.userData.InitStatus();

        //WINポップアクティブ
        _getDogtagPop.SetActive(true);

       _onMoveFlg = true;

    }

    /// <summary>
    /// Only hides the popup; _onMoveFlg and the saved dog tags stay as GetPopUp left them.
    /// </summary>
    public void closePop()
    {
        _getDogtagPop.SetActive(false);
    }
}
