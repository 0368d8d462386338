namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Gender. Used to specify the gender of the user for better ad targeting.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Represents an unknown gender.
        /// </summary>
        Unknown,

        /// <summary>
        /// Represents the male gender.
        /// </summary>
        Male,

        /// <summary>
        /// Represents the female gender.
        /// </summary>
        Female
    }
}
