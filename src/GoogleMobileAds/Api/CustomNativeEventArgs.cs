using System;

namespace GoogleMobileAds.Api
{
  // Custom native event that is fired when a custom native ad is
  // loaded.
  public class CustomNativeEventArgs : EventArgs
  {
    /// <summary>
    /// The custom native template ad that was loaded.
    /// </summary>
    public CustomNativeTemplateAd nativeAd { get; set; }
  }
}
