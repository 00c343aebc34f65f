/*
 * Offers several plans of one pack: the user picks a plan type, and the payment buttons act on the
 * first offer of that type. The feature texts are read once at construction.
 */
using System.Collections.Generic;
using System.Linq;
using Monetization.Payments;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;

namespace Monetization.ViewModels
{
    /// <summary>
    /// The first offer is selected at the start; payments go with the first offer of the selected
    /// type.
    /// </summary>
    public class OfferViewModel : OfferViewModelBase, IOfferViewModel
    {
        private OfferType _selectedOfferType;

        public OfferViewModel(IEnumerable<IOffer> offers, IPackFormsTextProvider formsTextProvider,
            IPackFeaturesTextProvider featuresTextProvider)
            : base(formsTextProvider.PayPalButtonText, formsTextProvider.PayWithCardButtonText)
        {
            // ToList reads the sequence once; First throws on an empty list, so at least one offer
            // is required.
            Offers = offers.ToList();
            _selectedOfferType = Offers.First().Type;
            PackFeatures = featuresTextProvider.PackFeatures;
        }

        public IEnumerable<IOffer> Offers { get; }

        public OfferType SelectedOfferType
        {
            get { return _selectedOfferType; }
            set { Set(ref _selectedOfferType, value); }
        }

        public bool IsPackFeaturesVisible => PackFeatures.Count > 0;

        public List<string> PackFeatures { get; }

        /// <summary>
        /// Null when no offer has the selected type, and that null is what the payment events then
        /// carry.
        /// </summary>
        protected override IOffer SelectedOffer => Offers.FirstOrDefault(offer => offer.Type == SelectedOfferType);
    }
}
