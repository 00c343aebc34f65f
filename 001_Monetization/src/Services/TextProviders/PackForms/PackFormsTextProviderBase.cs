/*
 * Holds the strings a pack purchase form needs and exposes them through two interfaces. Only
 * derived classes can write them, through protected setters, and derived constructors assign their
 * texts after the base initialization has finished.
 */
namespace Monetization.Services.TextProviders.PackForms
{
    public abstract class PackFormsTextProviderBase :  IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        /// <summary>
        /// These six properties have no initializer, so each stays null until a derived constructor
        /// sets it.
        /// </summary>
        public string PayPalButtonText { get; protected set; }
        public string PayWithCardButtonText { get; protected set; }

        public string PurchaseHeader { get; protected set; }

        public string PurchaseBodyTopText { get; protected set; }

        public string PurchaseBodyDescriptionText { get; protected set; }

        public string PurchaseBodyAdditionalDescriptionText { get; protected set; }

        /// <summary>
        /// These five start from resource defaults. Property initializers run before the derived
        /// constructor body, so any assignment made there replaces the default.
        /// </summary>
        public string AdditionalDescriptionTextForSubscriptionOffer { get; protected set; }
                                = Resources.Monetization.AdditionalDescriptionTextForSubscriptionOffer;
        public string AdditionalDescriptionTextForUnlimitedOffer { get; protected set; }
                                = Resources.Monetization.AdditionalDescriptionTextForUnlimitedOffer;

        public string DescriptionTextForMonthSubscriptionOffer { get; protected set; }
                                = Resources.Monetization.DescriptionTextForMonthSubscriptionOffer;
        public string DescriptionTextForWeekSubscriptionOffer { get; protected set; }
                                = Resources.Monetization.DescriptionTextForWeekSubscriptionOffer;
        public string DescriptionTextForUnlimitedOffer { get; protected set; }
                                = Resources.Monetization.DescriptionTextForUnlimitedOffer;
    }
}
