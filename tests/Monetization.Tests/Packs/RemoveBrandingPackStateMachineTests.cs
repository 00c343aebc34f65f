/*
 * Records the events of a RemoveBrandingPackStateMachine as strings and checks them with the final
 * state. One test follows a FastSpring sale from the offer through key entry and the success
 * dialog back to Initial. The other shows that closing key entry brings up the discount offer.
 * There, a handler that closes the discount offer from inside its own show event is expected to
 * complete the sale.
 */
using System.Collections.Generic;
using Monetization.Packs.RemoveBranding;
using Monetization.Payments;
using Monetization.Tests.TestDoubles;
using Xunit;
using T = Monetization.Packs.RemoveBranding.RemoveBrandingPackStateMachineTrigger;

namespace Monetization.Tests.Packs
{
    public class RemoveBrandingPackStateMachineTests
    {
        private readonly List<string> _events = new List<string>();
        /// <summary>
        /// The payment events are compared against this instance by reference and logged as "True"
        /// when they match.
        /// </summary>
        private readonly IOffer _offer = new Offer(19m, Products.BasicRemoveBrandingPack2M, PackType.RemoveBranding, OfferType.Unlimited, Currency.Eur);
        private readonly RemoveBrandingPackStateMachine _machine = new RemoveBrandingPackStateMachine(new TestHost());

        public RemoveBrandingPackStateMachineTests()
        {
            _machine.OfferShow += (s, e) => _events.Add("OfferShow");
            _machine.DiscountOfferShow += (s, e) => _events.Add("DiscountOfferShow");
            _machine.PayPalShoppingCartOpening += (s, e) => _events.Add("PayPal " + (e.Offer == _offer));
            _machine.UrlFastspringOpening += (s, e) => _events.Add("FastSpring " + (e.Offer == _offer));
            _machine.EnterKeyShow += (s, e) => _events.Add("EnterKeyShow");
            _machine.EnterKeyTyping += (s, e) => _events.Add("Typing " + e.Key);
            _machine.EnterKeyAccept += (s, e) => _events.Add("Accept " + e.Key);
            _machine.SuccessDialog += (s, e) => _events.Add("SuccessDialog");
            // Logs without the state, so the sequence checks only that Completed was raised; the
            // final state is asserted separately.
            _machine.Completed += () => _events.Add("Completed");
        }

        [Fact]
        public void CardSaleGoesThroughKeyEntryToCompletionAndBackToInitial()
        {
            _machine.Fire(T.OfferShow);
            _machine.Fire(T.OfferFastSpringButtonClicked, _offer);
            Assert.Equal(RemoveBrandingPackSellingState.OpenFastSpringUrl, _machine.CurrentState);
            _machine.Fire(T.UrlOpened);
            _machine.Fire(T.EnterKeyTyping, "KEY");
            _machine.Fire(T.EnterKeyAccept, "KEY");
            _machine.Fire(T.SuccessDialogShow);

            Assert.Equal(new[] { "OfferShow", "FastSpring True", "EnterKeyShow", "Typing KEY", "Accept KEY", "SuccessDialog", "Completed" }, _events);
            Assert.Equal(RemoveBrandingPackSellingState.Initial, _machine.CurrentState);
        }

        /// <summary>
        /// Handlers run in the order they were added, so the constructor's logging handler records
        /// "DiscountOfferShow" before this one fires CloseClicked. That CloseClicked runs inside
        /// the outer Fire, so the machine has to accept a trigger while it is still raising an
        /// event.
        /// </summary>
        [Fact]
        public void DiscountOfferClosedFromItsOwnShowEventCompletesTheSale()
        {
            // The wizard does this when the discount offer does not apply.
            _machine.DiscountOfferShow += (s, e) => _machine.Fire(T.CloseClicked);

            _machine.Fire(T.OfferShow);
            _machine.Fire(T.OfferAlreadyHaveKeyClicked);
            _machine.Fire(T.EnterKeyTyping, "X");
            // This close leaves key entry for the discount offer, whose show handler closes it
            // again. The sale therefore ends with DiscountOfferShow followed by Completed, and no
            // further events.
            _machine.Fire(T.CloseClicked);

            Assert.Equal(new[] { "OfferShow", "EnterKeyShow", "Typing X", "DiscountOfferShow", "Completed" }, _events);
            Assert.Equal(RemoveBrandingPackSellingState.Initial, _machine.CurrentState);
        }
    }
}
