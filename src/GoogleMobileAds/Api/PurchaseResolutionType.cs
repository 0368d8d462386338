namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Purchase resolution type.
    /// </summary>
     public enum PurchaseResolutionType
     {
        /// <summary>
        /// Represents a failed processing of an in-app purchase.
        /// </summary>
         Failure,
        /// <summary>
        /// Represents a successful processing of an in-app purchase.
        /// </summary>
         Success,
        /// <summary>
        /// Represents a cancelled processing of an in-app purchase.
        /// </summary>
         Cancelled,
        /// <summary>
        /// Represents a failed processing in-app of an in-app purchase
        /// due to invalid product.
        /// </summary>
         InvalidProduct
     }
}
