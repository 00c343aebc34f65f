/*
 * Builds installed-window texts for any pack by name. In both the title and the text templates,
 * every %PackName% token is replaced with packName, using ordinal, case-sensitive matching. For
 * packName "Gold", a template "%PackName% installed" becomes "Gold installed". A template without
 * the token comes back unchanged, and a null packName removes the token.
 */
using Common;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackInstalled
{
  public class PackInstalledTextProvider : IPackInstalledTextProvider
  {
    public PackInstalledTextProvider(string packName)
    {
      PackInstalledWindowTitle = Resources.Monetization.PackInstalledWindowTitle.Replace("%PackName%", packName);
      PackInstalledWindowText = Resources.Monetization.PackInstalledWindowText.Replace("%PackName%", packName);
      PackInstalledButtonText = DravotoCommon.OK;
    }

    public string PackInstalledWindowTitle { get; }

    public string PackInstalledWindowText { get; }

    public string PackInstalledButtonText { get; }
  }
}
