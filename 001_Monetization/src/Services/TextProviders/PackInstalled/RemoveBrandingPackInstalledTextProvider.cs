/*
 * Supplies the title and text of the window confirming that the remove-branding pack is installed.
 * Both are looked up once at construction, and the button gets the common OK caption. Nothing here
 * takes arguments or formats the strings.
 */
using Common;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackInstalled
{
  public class RemoveBrandingPackInstalledTextProvider : IPackInstalledTextProvider
  {
    public RemoveBrandingPackInstalledTextProvider()
    {
      PackInstalledWindowTitle = global::Monetization.Resources.Monetization.FVCRemoveBrandingPackInstalled;
      PackInstalledWindowText = global::Monetization.Resources.Monetization.FVCRemoveBrandingPackWasInstalledSuccessfully;
      PackInstalledButtonText = DravotoCommon.OK;
    }
    
    public string PackInstalledWindowTitle { get; }

    public string PackInstalledWindowText { get; }

    public string PackInstalledButtonText { get; }
  }
}
