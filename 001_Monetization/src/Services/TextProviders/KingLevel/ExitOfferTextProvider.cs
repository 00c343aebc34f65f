/*
 * Collects the exit offer screen's localized texts once, in the constructor, and exposes them as
 * get-only properties. Before any resource is read, it aligns the calling thread's UI culture with
 * the WPF dispatcher thread's. A provider built off the UI thread therefore gets strings in the
 * same language as the UI. Only the second subheader part takes an argument: the currency sign is
 * formatted into it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Threading;
using Monetization.Payments;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.KingLevel
{
  public class ExitOfferTextProvider : IExitOfferTextProvider
  {
    public ExitOfferTextProvider(Currency currency)
    {
      // Application.Current is null when no WPF Application exists, and the culture is then left
      // as it is. The assignment changes the calling thread's UI culture for good, not only while
      // this constructor runs.
      if (Application.Current != null)
      {
        Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;
      }

      PurchaseHeader = global::Monetization.Resources.Monetization.FVCMegaPackPurchaseHeader;
      OfferHeader = global::Monetization.Resources.Monetization.ExitOfferHeader;
      OfferSubheaderPart1 = global::Monetization.Resources.Monetization.ExitOfferSubheaderPart1;
      // The sign from currency.ToCurrencySign() becomes argument {0}. string.Format throws
      // FormatException if the resource template is malformed or refers to an index above 0.
      OfferSubheaderPart2 = string.Format(
        global::Monetization.Resources.Monetization.ExitOfferSubheaderPart2,
        currency.ToCurrencySign());
      OfferSubheaderPart3 = global::Monetization.Resources.Monetization.ExitOfferSubheaderPart3;
      // Five feature lines, kept in this fixed order.
      OfferFeatures = new List<string>
      {
        global::Monetization.Resources.Monetization.ExitOfferSubheaderFeature1,
        global::Monetization.Resources.Monetization.ExitOfferSubheaderFeature2,
        global::Monetization.Resources.Monetization.ExitOfferSubheaderFeature3,
        global::Monetization.Resources.Monetization.ExitOfferSubheaderFeature4,
        global::Monetization.Resources.Monetization.ExitOfferSubheaderFeature5
      };
      OfferFooterHeader = global::Monetization.Resources.Monetization.ExitOfferFooterHeader;
      PayPalButtonText = global::Monetization.Resources.Monetization.PayPalButtonText;
      PayWithCardButtonText = global::Monetization.Resources.Monetization.BuyButtonText;
    }

    public string PurchaseHeader { get; }

    public string OfferHeader { get; }

    public string OfferSubheaderPart1 { get; }

    public string OfferSubheaderPart2 { get; }

    public string OfferSubheaderPart3 { get; }

    /// <summary>
    /// The same List instance is returned on every read, so a change one caller makes to it is seen
    /// by every later reader.
    /// </summary>
    public List<string> OfferFeatures { get; }

    public string OfferFooterHeader { get; }

    public string PayPalButtonText { get; }

    public string PayWithCardButtonText { get; }
  }
}
