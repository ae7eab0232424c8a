namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Enum denoting all of the available positions for banner serving.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// The values are explicit, so reordering members does not change the number each position
        /// maps to.
        /// </summary>
        Top = 0,

        Bottom = 1,

        TopLeft = 2,

        TopRight = 3,

        BottomLeft = 4,

        BottomRight = 5,

        Center = 6
    }
}
