using System;

using GoogleMobileAds.Api;

using UnityEngine;

namespace GoogleMobileAds.Common
{
    // Interface specifying the methods that an ad loader client should implement.
    public interface IAdLoaderClient
    {
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        /// <summary>
        /// Results arrive only through the two events, not as a return value, so handlers should be
        /// attached before the call.
        /// </summary>
        void LoadAd(AdRequest request);
    }
}
