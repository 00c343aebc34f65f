/*
 * Supplies the premium pack's installed-window texts from resources at construction, with the
 * common OK caption on its button. The strings are captured once, so a later change of UI culture
 * does not reach an existing instance.
 */
using Common;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackInstalled
{
  public class PremiumPackInstalledTextProvider : IPackInstalledTextProvider
  {
    public PremiumPackInstalledTextProvider()
    {
      PackInstalledWindowText = global::Monetization.Resources.Monetization.FVDPremiumPackWasInstalledSuccessfully;
      PackInstalledWindowTitle = global::Monetization.Resources.Monetization.FVDPremiumPackInstalled;
      PackInstalledButtonText = DravotoCommon.OK;
    }
    
    public string PackInstalledWindowTitle { get; }

    public string PackInstalledWindowText { get; }

    public string PackInstalledButtonText { get; }
  }
}
