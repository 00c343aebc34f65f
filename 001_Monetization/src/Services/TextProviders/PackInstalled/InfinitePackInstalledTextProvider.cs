/*
 * Supplies the installed-window texts for the infinite pack, read once at construction. The text
 * is assigned before the title, which is harmless since each is an independent lookup. The button
 * uses the common OK caption.
 */
using Common;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackInstalled
{
  public class InfinitePackInstalledTextProvider : IPackInstalledTextProvider
  {
    public InfinitePackInstalledTextProvider()
    {
      PackInstalledWindowText = global::Monetization.Resources.Monetization.FACInfinitePackInstalledWindowText;
      PackInstalledWindowTitle = global::Monetization.Resources.Monetization.FACInfinitePackInstalledWindowTitle;
      PackInstalledButtonText = DravotoCommon.OK;
    }

    public string PackInstalledWindowTitle { get; }

    public string PackInstalledWindowText { get; }

    public string PackInstalledButtonText { get; }
  }
}
