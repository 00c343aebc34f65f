/*
 * Gives the in-app payment screen its web pack title, re-read from resources on every access.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.InApp
{
  public class WebPackInAppPaymentTextProvider : IInAppPaymentTextProvider
  {
    public string Title
    {
      get { return Resources.Monetization.FVCInstallDravotoVideoConverterWebPack; }
    }
  }
}
