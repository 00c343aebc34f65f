/*
 * Supplies the super speed pack's installed-window title and text, both read from resources once
 * at construction, together with the common OK caption for the button. The strings are fixed for
 * the instance's lifetime.
 */
using Common;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackInstalled
{
  public class SuperSpeedPackInstalledTextProvider : IPackInstalledTextProvider
  {
    public SuperSpeedPackInstalledTextProvider()
    {
      PackInstalledWindowText = global::Monetization.Resources.Monetization.FVCSuperSpeedPackWasInstalledSuccessfully;
      PackInstalledWindowTitle = global::Monetization.Resources.Monetization.FVCSuperSpeedPackInstalled;
      PackInstalledButtonText = DravotoCommon.OK;
    }

    public string PackInstalledWindowTitle { get; }

    public string PackInstalledWindowText { get; }

    public string PackInstalledButtonText { get; }
  }
}
