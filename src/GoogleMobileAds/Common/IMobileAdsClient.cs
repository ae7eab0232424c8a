namespace GoogleMobileAds.Common
{
    // Interface specifying the methods that the Mobile Ads client should implement.
    public interface IMobileAdsClient
    {
        /// <param name="appId">App identifier.</param>
        void Initialize(string appId);

        /// <param name="volume">Volume.</param>
        void SetApplicationVolume(float volume);

        /// <param name="muted">If set to <c>true</c> muted.</param>
        void SetApplicationMuted(bool muted);

        /// <param name="pause">If set to <c>true</c> pause.</param>
        void SetiOSAppPauseOnBackground(bool pause);
    }
}
