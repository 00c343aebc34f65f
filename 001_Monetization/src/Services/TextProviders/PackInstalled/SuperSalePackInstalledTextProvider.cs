/*
 * Supplies the texts shown once the super sale pack is activated. Its title and text come from
 * activation-message resources rather than "installed" ones and are read once at construction. The
 * button uses the common OK caption.
 */
using Common;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackInstalled
{
  public class SuperSalePackInstalledTextProvider : IPackInstalledTextProvider
  {
    public SuperSalePackInstalledTextProvider()
    {
      PackInstalledWindowText = global::Monetization.Resources.Monetization.MsgSuperSalePackActivatedText;
      PackInstalledWindowTitle = global::Monetization.Resources.Monetization.MsgSuperSalePackActivatedTitle;
      PackInstalledButtonText = DravotoCommon.OK;
    }

    public string PackInstalledWindowTitle { get; }

    public string PackInstalledWindowText { get; }

    public string PackInstalledButtonText { get; }
  }
}
