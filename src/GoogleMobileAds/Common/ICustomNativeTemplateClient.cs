using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    // Interface specifying the methods that the native custom template ad client should implement.
    public interface ICustomNativeTemplateClient
    {
        /// <returns>The template id.</returns>
        string GetTemplateId();

        /// <returns>The image asset.</returns>
        /// <param name="key">Key.</param>
        byte[] GetImageByteArray(string key);

        /// <returns>The available asset names.</returns>
        List<string> GetAvailableAssetNames();

        /// <returns>The text asset.</returns>
        /// <param name="key">Key.</param>
        string GetText(string key);

        /// <param name="assetName">Asset name.</param>
        void PerformClick(string assetName);

        /// <summary>
        /// Reports an impression for this ad; asset values come from GetText and GetImageByteArray,
        /// using names returned by GetAvailableAssetNames.
        /// </summary>
        void RecordImpression();
    }
}
