/*
 * Supplies the subtitles pack's installed-window title and text, captured once from resources in
 * the constructor, along with the common OK caption for the button. Later culture changes do not
 * affect an existing instance.
 */
using Common;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackInstalled
{
  public class SubtitlesPackInstalledTextProvider : IPackInstalledTextProvider
  {
    public SubtitlesPackInstalledTextProvider()
    {
      PackInstalledWindowText = global::Monetization.Resources.Monetization.FVCSubtitlesPackWasInstalledSuccessfully;
      PackInstalledWindowTitle = global::Monetization.Resources.Monetization.FVCSubtitlesPackInstalled;
      PackInstalledButtonText = DravotoCommon.OK;
    }

    public string PackInstalledWindowTitle { get; }

    public string PackInstalledWindowText { get; }

    public string PackInstalledButtonText { get; }
  }
}
