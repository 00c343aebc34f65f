/*
 * Supplies fixed strings for the key-validation and exit-offer text interfaces. Each property
 * returns its own name through nameof, so a test checks which text a view model picked by
 * comparing against the property name rather than any real wording.
 */
using System.Collections.Generic;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.KingLevel;

namespace Monetization.Tests.TestDoubles
{
    /// <summary>
    /// The host's key texts: each text is its own name.
    /// </summary>
    internal class KeyValidationTexts : IKeyValidationTextProvider
    {
        /// <summary>
        /// A test that expects this text compares against the string "KeyInstructionsText". Because
        /// nameof is used, that string follows the property if it is renamed.
        /// </summary>
        public string KeyInstructionsText => nameof(KeyInstructionsText);
        public string ThankYouText => nameof(ThankYouText);
        public string IllegalKeyText => nameof(IllegalKeyText);
        public string HasAlreadyBeenActivatedText => nameof(HasAlreadyBeenActivatedText);
        public string HasAlreadyInstalledOnCurrentPcText => nameof(HasAlreadyInstalledOnCurrentPcText);
        public string UnsuccessfulCaseHandlingInstructionsText => nameof(UnsuccessfulCaseHandlingInstructionsText);
        public string EnterKeyOrEmailText => nameof(EnterKeyOrEmailText);
        public string KeyHasExpiredText => nameof(KeyHasExpiredText);
    }

    /// <summary>
    /// The exit offer's texts, which need no WPF: each text is its own name.
    /// </summary>
    internal class ExitOfferTexts : IExitOfferTextProvider
    {
        public string PurchaseHeader => nameof(PurchaseHeader);
        public string OfferHeader => nameof(OfferHeader);
        public string OfferSubheaderPart1 => nameof(OfferSubheaderPart1);
        public string OfferSubheaderPart2 => nameof(OfferSubheaderPart2);
        public string OfferSubheaderPart3 => nameof(OfferSubheaderPart3);
        /// <summary>
        /// Returns a new empty list on every read, so callers see no features and a change to one
        /// returned list does not carry over to the next read.
        /// </summary>
        public List<string> OfferFeatures => new List<string>();
        public string OfferFooterHeader => nameof(OfferFooterHeader);
        public string PayPalButtonText => nameof(PayPalButtonText);
        public string PayWithCardButtonText => nameof(PayWithCardButtonText);
    }
}
