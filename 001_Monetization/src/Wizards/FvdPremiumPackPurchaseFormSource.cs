/*
 * Where a premium pack purchase form was opened from: a popup notification, or unknown.
 */
namespace Monetization.Wizards
{
    public enum FvdPremiumPackPurchaseFormSource
    {
        FromPopupNotification,
        Unknown
    }
}
