/*
 * Reads the king pack purchase form texts from resources once, in the constructor, and keeps them
 * in get-only properties. Unlike the exit offer provider, it takes no arguments and leaves the
 * thread's UI culture alone. Its strings therefore follow whatever culture the constructing thread
 * already has. The purchase header comes from a premium pack resource rather than a king pack one.
 */
using System.Collections.Generic;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.KingLevel
{
  public class KingLevelFormsTextProvider : IKingLevelFormTextProvider
  {
    public KingLevelFormsTextProvider()
    {
      PurchaseHeader = global::Monetization.Resources.Monetization.FVDInstallDravotoVideoDownloaderPremiumPack;
      KingPackHeader = global::Monetization.Resources.Monetization.KingPackHeader;
      KingPackSubheaderPart1 = global::Monetization.Resources.Monetization.FvdKingPackSubheaderPart1;
      KingPackSubheaderPart2 = global::Monetization.Resources.Monetization.FvdKingPackSubheaderPart2;
      KingPackSubheaderPart3 = global::Monetization.Resources.Monetization.FvdKingPackSubheaderPart3;
      // Four feature lines in fixed order. The list is mutable, and the same instance is handed to
      // every caller.
      KingPackFeatures = new List<string>
      {
        global::Monetization.Resources.Monetization.FvdKingPackFeature1,
        global::Monetization.Resources.Monetization.FvdKingPackFeature2,
        global::Monetization.Resources.Monetization.FvdKingPackFeature3,
        global::Monetization.Resources.Monetization.FvdKingPackFeature4
      };
      // These two button captions are the same resources the exit offer provider uses.
      PayPalButtonText = global::Monetization.Resources.Monetization.PayPalButtonText;
      PayWithCardButtonText = global::Monetization.Resources.Monetization.BuyButtonText;
    }

    public string PurchaseHeader { get; }

    public string KingPackHeader { get; }

    public string KingPackSubheaderPart1 { get; }

    public string KingPackSubheaderPart2 { get; }

    public string KingPackSubheaderPart3 { get; }

    public List<string> KingPackFeatures { get; }

    public string PayPalButtonText { get; }

    public string PayWithCardButtonText { get; }
  }
}
