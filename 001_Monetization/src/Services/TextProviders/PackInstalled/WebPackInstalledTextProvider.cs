/*
 * Supplies the installed-window texts for the web pack, captured from resources at construction.
 * Like the mega pack provider, it uses the mega pack success caption for its button rather than
 * the plain OK string.
 */
using Common;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackInstalled
{
  public class WebPackInstalledTextProvider : IPackInstalledTextProvider
  {
    public WebPackInstalledTextProvider()
    {
      PackInstalledWindowText = global::Monetization.Resources.Monetization.FVCWebPackWasInstalledSuccessfully;
      PackInstalledWindowTitle = global::Monetization.Resources.Monetization.FVCWebPackInstalled;
      PackInstalledButtonText = DravotoCommon.MegaPackInstalledSuccessButton;
    }
    
    public string PackInstalledWindowTitle { get; }

    public string PackInstalledWindowText { get; }

    public string PackInstalledButtonText { get; }
  }
}
