/*
 * Interfaces that separate ad features from the code that implements them. IMobileAdsClient starts
 * the SDK with an app id and sets the app's volume, mute and iOS pause-on-background behaviour.
 * ICustomNativeTemplateClient reads a native ad's template id, images, asset names and text, and
 * reports clicks and impressions. IAdLoaderClient loads a request and reports the outcome through
 * its success and failure events.
 */
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    public interface IMobileAdsClient
    {
        void Initialize(string appId);

        void SetApplicationVolume(float volume);

        void SetApplicationMuted(bool muted);

        void SetiOSAppPauseOnBackground(bool pause);
    }

    public interface ICustomNativeTemplateClient
    {
        String GetTemplateId();

        byte[] GetImageByteArray(String key);

        List<string> GetAvailableAssetNames();

        String GetText(String key);

        void PerformClick(String assetName);

        void RecordImpression();
    }

    public interface IAdLoaderClient
    {
        event EventHandler<GoogleMobileAds.Api.CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        event EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;

        void LoadAd(GoogleMobileAds.Api.AdRequest request);
    }
}
