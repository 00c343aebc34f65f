/*
 * Exercises the web pack state machine with the same tag-logging harness as the other pack tests,
 * comparing each run's ordered event log and final state. One test follows a PayPal sale with two
 * typing steps; a theory closes the first offer, pays from the discount offer with either button
 * and then closes key entry. The Completed handler records the state at the moment of raising,
 * which the logs expect to be Completed.
 */
using System.Collections.Generic;
using Monetization.Packs.WebWithFastSpring;
using Monetization.Payments;
using Monetization.Tests.TestDoubles;
using Xunit;
using S = Monetization.Packs.WebWithFastSpring.WebPackSellingState;
using T = Monetization.Packs.WebWithFastSpring.WebPackStateMachineTrigger;

namespace Monetization.Tests.Packs
{
    public class WebPackStateMachineTests
    {
        private readonly List<string> _events = new List<string>();
        private readonly IOffer _offer = new Offer(14.95m, Products.WebPack1Year, PackType.WebPack, OfferType.OneYear, Currency.Usd);
        private readonly WebPackStateMachine _machine = new WebPackStateMachine(new TestHost());

        public WebPackStateMachineTests()
        {
            _machine.OfferShow += (s, e) => _events.Add("OfferShow");
            _machine.DiscountOfferShow += (s, e) => _events.Add("DiscountOfferShow");
            _machine.PayPalShoppingCartOpening += (s, e) => _events.Add("PayPal " + (e.Offer == _offer));
            _machine.UrlFastspringOpening += (s, e) => _events.Add("FastSpring " + (e.Offer == _offer));
            _machine.EnterKeyShow += (s, e) => _events.Add("EnterKeyShow");
            _machine.EnterKeyTyping += (s, e) => _events.Add("Typing " + e.Key);
            _machine.EnterKeyAccept += (s, e) => _events.Add("Accept " + e.Key);
            _machine.SuccessDialog += (s, e) => _events.Add("SuccessDialog");
            // The state is read inside the handler, so the tag shows the state the machine holds
            // while raising Completed.
            _machine.Completed += () => _events.Add("Completed " + _machine.CurrentState);
        }

        [Fact]
        public void PayPalSaleGoesThroughKeyEntryToCompletionAndBackToInitial()
        {
            _machine.Fire(T.OfferShow);
            _machine.Fire(T.OfferPayPalButtonClicked, _offer);
            Assert.Equal(S.OpenPayPalUrl, _machine.CurrentState);
            _machine.Fire(T.UrlOpened);
            _machine.Fire(T.EnterKeyTyping, "A");
            // Each typing trigger raises its own event carrying the key exactly as fired, so two
            // triggers give two tags.
            _machine.Fire(T.EnterKeyTyping, "AB");
            _machine.Fire(T.EnterKeyAccept, "AB");
            _machine.Fire(T.SuccessDialogShow);

            Assert.Equal(new[] { "OfferShow", "PayPal True", "EnterKeyShow", "Typing A", "Typing AB", "Accept AB", "SuccessDialog", "Completed Completed" }, _events);
            Assert.Equal(S.Initial, _machine.CurrentState);
        }

        [Theory]
        [InlineData(T.OfferPayPalButtonClicked, S.OpenPayPalUrlFromDiscount, "PayPal True")]
        [InlineData(T.OfferFastSpringButtonClicked, S.OpenFastSpringUrlFromDiscount, "FastSpring True")]
        public void ClosedOfferLeadsToDiscountOfferWhoseKeyEntryClosesTheSale(T button, S opened, string paymentEvent)
        {
            _machine.Fire(T.OfferShow);
            // Closing the first offer itself, with no key entry, leads to the discount offer.
            _machine.Fire(T.CloseClicked);
            _machine.Fire(button, _offer);
            Assert.Equal(opened, _machine.CurrentState);
            _machine.Fire(T.UrlOpened);
            _machine.Fire(T.EnterKeyTyping, "K");
            // Typing after a discount payment puts the machine in a typing state kept apart from
            // the first offer's path.
            Assert.Equal(S.EnterKeyTypingFromDiscount, _machine.CurrentState);
            // Closing while typing here completes the sale with no Accept or SuccessDialog tags in
            // the log.
            _machine.Fire(T.CloseClicked);

            Assert.Equal(new[] { "OfferShow", "DiscountOfferShow", paymentEvent, "EnterKeyShow", "Typing K", "Completed Completed" }, _events);
            Assert.Equal(S.Initial, _machine.CurrentState);
        }
    }
}
