namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Native ad type enum.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// This is the only member, so it is also the default value (0) of any NativeAdType field.
        /// </summary>
        CustomTemplate
    }
}
