namespace GoogleMobileAds.Api
{
    ///<summary>
    /// A hook to allow developers to process in-app purchases.
    ///</summary>
    public interface IDefaultInAppPurchaseProcessor
    {
        /// <summary>
        /// Process the in-app purchase upon completion.
        /// </summary>
        /// <param name="result">Purchase info.</param>
        void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);

        /// <summary>
        /// Determines whether this instance is valid purchase the specified sku.
        /// </summary>
        /// <returns><c>true</c> if this instance is valid purchase the specified sku; otherwise, <c>false</c>.</returns>
        /// <param name="sku">Sku.</param>
        bool IsValidPurchase(string sku);

        /// <summary>
        /// Android public key.
        /// </summary>
        /// <returns>The public key.</returns>
        string AndroidPublicKey { get; }
    }
}
