/*
 * Records the events raised by a GoldPackStateMachine as strings so each test can compare the full
 * sequence and the final state. One test follows a FastSpring sale from the offer through key
 * entry and the success dialog. The other goes from the offer to key entry and then, by closing,
 * to a discount offer, and checks both discount payment buttons. The test expects the discount
 * offer's own key entry to lead back to the discount offer, and a second close to end the sale.
 * Every case starts from a fresh machine because xUnit creates a new instance per case.
 */
using System.Collections.Generic;
using Monetization.Packs.Gold;
using Monetization.Payments;
using Monetization.Tests.TestDoubles;
using Xunit;
using S = Monetization.Packs.Gold.GoldPackSellingState;
using T = Monetization.Packs.Gold.GoldPackStateMachineTrigger;

namespace Monetization.Tests.Packs
{
    public class GoldPackStateMachineTests
    {
        private readonly List<string> _events = new List<string>();
        private readonly IOffer _offer = new Offer(19.95m, Products.FvcPackGold, PackType.GoldPack, OfferType.OneYear, Currency.Usd);
        private readonly GoldPackStateMachine _machine = new GoldPackStateMachine(new TestHost());

        public GoldPackStateMachineTests()
        {
            _machine.OfferShow += (s, e) => _events.Add("OfferShow");
            _machine.DiscountOfferShow += (s, e) => _events.Add("DiscountOfferShow");
            // Each payment event records whether e.Offer is the same reference as _offer, so
            // "True" proves that the offer passed with the button trigger reached the event.
            _machine.PayPalShoppingCartOpening += (s, e) => _events.Add("PayPal " + (e.Offer == _offer));
            _machine.UrlFastspringOpening += (s, e) => _events.Add("FastSpring " + (e.Offer == _offer));
            _machine.EnterKeyShow += (s, e) => _events.Add("EnterKeyShow");
            _machine.EnterKeyTyping += (s, e) => _events.Add("Typing " + e.Key);
            _machine.EnterKeyAccept += (s, e) => _events.Add("Accept " + e.Key);
            _machine.SuccessDialog += (s, e) => _events.Add("SuccessDialog");
            _machine.Completed += () => _events.Add("Completed " + _machine.CurrentState);
        }

        [Fact]
        public void FastSpringSaleGoesThroughKeyEntryToCompletionAndBackToInitial()
        {
            _machine.Fire(T.OfferShow);
            _machine.Fire(T.OfferFastSpringButtonClicked, _offer);
            // The machine waits in OpenFastSpringUrl until UrlOpened is fired, and only then moves
            // on to key entry.
            Assert.Equal(S.OpenFastSpringUrl, _machine.CurrentState);
            _machine.Fire(T.UrlOpened);
            _machine.Fire(T.EnterKeyTyping, "AB");
            _machine.Fire(T.EnterKeyAccept, "AB");
            _machine.Fire(T.SuccessDialogShow);

            Assert.Equal(new[] { "OfferShow", "FastSpring True", "EnterKeyShow", "Typing AB", "Accept AB", "SuccessDialog", "Completed Completed" }, _events);
            Assert.Equal(S.Initial, _machine.CurrentState);
        }

        [Theory]
        [InlineData(T.OfferPayPalButtonClicked, S.OpenPayPalUrlFromDiscount, "PayPal True")]
        [InlineData(T.OfferFastSpringButtonClicked, S.OpenFastSpringUrlFromDiscount, "FastSpring True")]
        public void ClosedKeyEntryLeadsToDiscountOfferWhoseBranchClosesTheSale(T button, S opened, string paymentEvent)
        {
            _machine.Fire(T.OfferShow);
            _machine.Fire(T.OfferAlreadyHaveKeyClicked);
            // Closing the key entry that was opened by "already have key" shows the discount offer
            // rather than ending the sale.
            _machine.Fire(T.CloseClicked);
            _machine.Fire(button, _offer);
            Assert.Equal(opened, _machine.CurrentState);
            _machine.Fire(T.UrlOpened);
            // EnterKeyGetKey in the key entry reached from the discount goes back to DiscountOffer
            // and raises DiscountOfferShow a second time. The CloseClicked that follows then
            // completes the sale instead of offering anything else.
            _machine.Fire(T.EnterKeyGetKey);
            Assert.Equal(S.DiscountOffer, _machine.CurrentState);
            _machine.Fire(T.CloseClicked);

            // Trace: offer, key entry, discount, payment, key entry again, discount again, then
            // Completed raised while still in the Completed state.
            Assert.Equal(new[] { "OfferShow", "EnterKeyShow", "DiscountOfferShow", paymentEvent, "EnterKeyShow", "DiscountOfferShow", "Completed Completed" }, _events);
            Assert.Equal(S.Initial, _machine.CurrentState);
        }
    }
}
