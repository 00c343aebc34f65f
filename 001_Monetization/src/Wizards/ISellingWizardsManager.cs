/*
 * Central access point for the pack selling wizards. It exposes the wizard instances as
 * properties, declares start methods that take a purchase form source where that wizard's factory
 * needs one, and declares completion events for some of the wizards. Properties and start methods
 * do not pair one to one: a single StartSuperSalePackSellingWizard covers both the Fvd and Fvc
 * super sale properties, and MegaPackSellingWizard has no start method of its own. Subtitles, web
 * and mp3 wizards have start methods but no completion event here.
 */
using Monetization.ResultHandlers;
using Monetization.Wizards.ExitOffer;
using Monetization.Wizards.Gold;
using Monetization.Wizards.Mega;
using Monetization.Wizards.Mp3Pack;
using Monetization.Wizards.RemoveBranding;
using Monetization.Wizards.SuperSale;
using Monetization.Wizards.SuperSpeed;
using Monetization.Wizards.Subtitles;
using Monetization.Wizards.Web;
using System;

namespace Monetization.Wizards
{
    /// <summary>
    /// Callers choose a wizard through its start method rather than calling Start on a property
    /// directly, so the source-taking overloads can pass the purchase form source used when the
    /// wizard is created.
    /// </summary>
    public interface ISellingWizardsManager
    {
        // Wizards

        IGoldPackSellingWizard GoldPackSellingWizard { get; }
        IRemoveBrandingPackSellingWizard RemoveBrandingPackSellingWizard { get; }
        ISubtitlesPackSellingWizard SubtitlesPackSellingWizard { get; }
        ISuperSpeedPackSellingWizard SuperSpeedPackSellingWizard { get; }
        IWebPackSellingWizard WebPackSellingWizard { get; }
        IMp3PackSellingWizard Mp3PackSellingWizard { get; }
        IMegaPackSellingWizard MegaPackSellingWizard { get; }
        /// <summary>
        /// Has the same IMegaPackSellingWizard type as MegaPackSellingWizard but is a separate
        /// property, paired by name with StartMegaPackEverywhereSellingWizard and
        /// MegaPackEverywhereSellingWizardCompleted.
        /// </summary>
        IMegaPackSellingWizard MegaPackEverywhereSellingWizard { get; }
        IFvdSuperSalePackSellingWizard FvdSuperSalePackSellingWizard { get; }
        IFvcSuperSalePackSellingWizard FvcSuperSalePackSellingWizard { get; }
        /// <summary>
        /// One-click checkout wizard for the super sale pack, paired by name with
        /// StartSuperSalePackOneClickToCheckoutSellingWizard.
        /// </summary>
        IOneClickToCheckoutSellingWizard SuperSalePackOneClickToCheckoutSellingWizard { get; }
        IPackThroughExitOfferSellingWizard GoldPackThroughExitOfferSellingWizard { get; }
        IAlreadyHaveKeyWizard AlreadyHaveKeyWizard { get; }

        // Start methods

        void StartGoldPackSellingWizard(GoldPackPurchaseFormSource source);
        void StartRemoveBrandingPackSellingWizard(RemoveBrandingPackPurchaseFormSource source);
        void StartSubtitlesPackSellingWizard(SubtitlesPackPurchaseFormSource source);
        void StartSuperSpeedPackSellingWizard();
        void StartWebPackSellingWizard();
        void StartMp3PackSellingWizard();
        void StartMegaPackEverywhereSellingWizard(MegaPackPurchaseFormSource source);
        void StartSuperSalePackSellingWizard();
        void StartSuperSalePackOneClickToCheckoutSellingWizard();
        void StartGoldPackThroughExitOfferSellingWizard();
        void StartAlreadyHaveKeyWizard();

        // Events

        event Action GoldPackSellingWizardCompleted;
        /// <summary>
        /// Unlike the parameterless completion events, this one passes the purchase form source,
        /// which matches IRemoveBrandingPackSellingWizard.Completed.
        /// </summary>
        event Action<RemoveBrandingPackPurchaseFormSource> RemoveBrandingPackSellingWizardCompleted;
        event Action SuperSpeedPackSellingWizardCompleted;
        event Action MegaPackSellingWizardCompleted;
        event Action MegaPackEverywhereSellingWizardCompleted;
        event Action GoldPackThroughExitOfferSellingWizardCompleted;
        /// <summary>
        /// Reports completion together with the popular formats purchase form source (AVI, MP4 or
        /// DVD).
        /// </summary>
        event Action<PopularFormatsPurchaseFormSource> PopularFormatsSellingWizardCompleted;
    }
}
