namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Enum returned by Google Mobile Ads backend to denote publisher determined gender of the
    /// user.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// The values are explicit, so reordering members does not change the number each gender
        /// maps to.
        /// </summary>
        Unknown = 0,

        Male = 1,

        Female = 2
    }
}
