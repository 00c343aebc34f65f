/*
 * Fixes the title, text and button caption of the window shown once the gold pack is installed,
 * reading each from resources when the provider is constructed. The button caption is the shared
 * OK string from the common resources.
 */
using Common;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackInstalled
{
  public class GoldPackInstalledTextProvider : IPackInstalledTextProvider
  {
    public GoldPackInstalledTextProvider()
    {
      PackInstalledWindowTitle = global::Monetization.Resources.Monetization.FVCGoldPackInstalled;
      PackInstalledWindowText = global::Monetization.Resources.Monetization.FVCGoldPackWasInstalledSuccessfully;
      PackInstalledButtonText = DravotoCommon.OK;
    }
    
    public string PackInstalledWindowTitle { get; }

    public string PackInstalledWindowText { get; }

    public string PackInstalledButtonText { get; }
  }
}
