/*
 * Maps each place a mega pack purchase form can be opened from to the fixed lower-case string sent
 * to analytics. The strings do not always echo the enum names, for example FromAds gives
 * "main_window" and FromMenu gives "help_menu", so reports depend on this table rather than on
 * ToString.
 */
using System;

namespace Monetization.Wizards {
    public static class PurchaseFormSourceExtensions {
        /// <summary>
        /// Any value without a case here, such as an enum member with no matching case or an
        /// integer cast to the enum, reaches default and throws, so each new source needs its own
        /// case.
        /// </summary>
        public static string ToAnalyticsString(this MegaPackPurchaseFormSource purchaseFormSource) {
            switch (purchaseFormSource) {
                case MegaPackPurchaseFormSource.FromMenu:
                    return "help_menu";
                case MegaPackPurchaseFormSource.FromAds:
                    return "main_window";
                case MegaPackPurchaseFormSource.FromMainWindowButton:
                    return "new_megapack_button";
                case MegaPackPurchaseFormSource.FromWizard:
                    return "wizard";
                case MegaPackPurchaseFormSource.FromCustomWatermark:
                    return "custom_watermark";
                case MegaPackPurchaseFormSource.FromBanner:
                    return "banner";
                case MegaPackPurchaseFormSource.FromFormatProperties:
                    return "format_properties_window";
                case MegaPackPurchaseFormSource.FromNotificationPopup:
                    return "notification_popup";
                case MegaPackPurchaseFormSource.FromTrayOffer:
                    return "tray_offer";
                case MegaPackPurchaseFormSource.FromExit:
                    return "exit";
                case MegaPackPurchaseFormSource.FromConversion:
                    return "conversion";
                case MegaPackPurchaseFormSource.FromConversionRemoveLogo:
                    return "conversion_remove_logo";
                case MegaPackPurchaseFormSource.FromPasteUrl:
                    return "paste_url";
                case MegaPackPurchaseFormSource.FromMp3Offerwall:
                    return "mp3_offerwall";
                case MegaPackPurchaseFormSource.FromEditor:
                    return "editor";
                case MegaPackPurchaseFormSource.FromAddSubtitles:
                    return "add_subtitles";
                case MegaPackPurchaseFormSource.FromEditorButton:
                    return "editor_button";
                default:
                    // The exception carries the parameter name and the unmatched value, which
                    // makes a missing case easy to find.
                    throw new ArgumentOutOfRangeException("purchaseFormSource", purchaseFormSource, null);
            }
        }
    }
}
