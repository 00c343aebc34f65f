/*
 * Names the packs that an Offer can sell; each Offer carries one of them as its Pack property.
 */
namespace Monetization.Payments
{
    public enum PackType
    {
        Gold,
        GoldPack,
        MegaPack,
        MegaPackEverywhere,
        Mp3Pack,
        PROSpeed,
        PremiumPack,
        RemoveBranding,
        RemoveBrandingPack,
        RemovebrandingPack,
        SubtitlesPack,
        SuperSale,
        SuperSalePack,
        SuperSpeedPack,
        TextPack,
        TheOnlyPack,
        Unlimited,
        WebPack
    }
}
