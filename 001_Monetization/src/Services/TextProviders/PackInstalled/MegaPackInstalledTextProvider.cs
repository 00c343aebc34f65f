/*
 * Supplies the installed-window texts for the mega pack, read once at construction. Unlike most
 * pack-installed providers, its button caption is not the plain OK string. It uses the dedicated
 * mega pack success caption from the common resources.
 */
using Common;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackInstalled
{
  public class MegaPackInstalledTextProvider : IPackInstalledTextProvider
  {
    public MegaPackInstalledTextProvider()
    {
      PackInstalledWindowText = global::Monetization.Resources.Monetization.FVCMegaPackInstalledWindowText;
      PackInstalledWindowTitle = global::Monetization.Resources.Monetization.FVCMegaPackInstalledWindowTitle;
      PackInstalledButtonText = DravotoCommon.MegaPackInstalledSuccessButton;
    }
    
    public string PackInstalledWindowTitle { get; }

    public string PackInstalledWindowText { get; }

    public string PackInstalledButtonText { get; }
  }
}
