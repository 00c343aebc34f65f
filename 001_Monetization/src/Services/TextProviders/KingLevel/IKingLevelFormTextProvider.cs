/*
 * King level form texts: purchase header, payment button labels, pack header, a three-part
 * subheader and a feature list. This is the exit offer layout without its footer header.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.KingLevel
{
    public interface IKingLevelFormTextProvider
    {
        string PurchaseHeader { get; }
        string PayPalButtonText { get; }
        string PayWithCardButtonText { get; }
        string KingPackHeader { get; }
        string KingPackSubheaderPart1 { get; }
        string KingPackSubheaderPart2 { get; }
        string KingPackSubheaderPart3 { get; }
        List<string> KingPackFeatures { get; }
    }
}
