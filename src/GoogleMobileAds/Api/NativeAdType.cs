namespace GoogleMobileAds.Api {

    /// <summary>
    /// The set of native ad types that this version of the SDK allows apps to request.
    /// </summary>
    public enum NativeAdType {
        /// <summary>
        /// A custom native ad format.
        /// </summary>
        CustomTemplate,
    };
}
