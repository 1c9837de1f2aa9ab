namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Types to specify the user gender to ad network.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Default value for unknown gender type.
        /// </summary>
        Unknown,

        /// <summary>
        /// Male gender.
        /// </summary>
        Male,

        /// <summary>
        /// Female gender.
        /// </summary>
        Female
    }
}
