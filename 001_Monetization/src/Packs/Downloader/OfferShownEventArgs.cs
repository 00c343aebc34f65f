/*
 * Event data for a shown offer, adding no members to EventArgs.
 */
using System;

namespace Monetization.Packs.Downloader
{
    public class OfferShownEventArgs : EventArgs
    {
    }
}
