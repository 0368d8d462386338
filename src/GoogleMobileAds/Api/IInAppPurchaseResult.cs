namespace GoogleMobileAds.Api
{
    /// <summary>
    /// An interface that represents the result of an in-app purchase.
    /// </summary>
    public interface IInAppPurchaseResult
    {
        /// <summary>
        /// Gets the product identifier.
        /// </summary>
        /// <returns>The product identifier.</returns>
        string ProductId { get; }

        /// <summary>
        /// Finishes the purchase.
        /// </summary>
        /// <returns>The purchase.</returns>
        void FinishPurchase();
    }
}
