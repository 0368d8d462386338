using System;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// The country/language specific platform that ad banners are placed on.
    /// </summary>
    interface IBannerClient
    {
        /// <summary>
        /// OnAdLoaded fires on success. Failures come through OnAdFailedToLoad with their own event
        /// args.
        /// </summary>
        event EventHandler<EventArgs> OnAdLoaded;

        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// OnAdOpening and OnAdClosed come in pairs around content opened from a banner tap.
        /// </summary>
        event EventHandler<EventArgs> OnAdOpening;

        event EventHandler<EventArgs> OnAdClosed;

        /// <summary>
        /// Raised when a tap takes the user out of the app.
        /// </summary>
        event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>
        /// Creates an instance of the banner class.
        /// </summary>
        /// <param name="adUnitId">The ad unit id of the ad unit.</param>
        /// <param name="adSize">Size of the ad.</param>
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        /// <summary>
        /// Requests the ad to be loaded for the banner.
        /// </summary>
        /// <param name="request">Represents the ad request</param>
        void LoadAd(AdRequest request);

        /// <summary>
        /// Shows the ad.
        /// </summary>
        void ShowBannerView();

        /// <summary>
        /// Hides the ad view.
        /// </summary>
        void HideBannerView();

        /// <summary>
        /// Destroys the ad view.
        /// </summary>
        void DestroyBannerView();
    }
}
