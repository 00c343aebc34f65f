/*
 * Records the events of an Mp3PackStateMachine as strings for comparison against an expected
 * sequence and state. One test covers a PayPal sale from the offer through repeated typing,
 * acceptance and the success dialog back to Initial. Another closes the first offer and pays from
 * the discount offer, whose key entry ends the sale when closed. A third follows the free-key link
 * through the referral page and back to typing. Each case begins with a fresh machine because
 * xUnit creates a new instance per case.
 */
using System.Collections.Generic;
using Monetization.Packs.Mp3Pack;
using Monetization.Payments;
using Monetization.Tests.TestDoubles;
using Xunit;
using T = Monetization.Packs.Mp3Pack.Mp3PackStateMachineTrigger;

namespace Monetization.Tests.Packs
{
    public class Mp3PackStateMachineTests
    {
        private readonly List<string> _events = new List<string>();
        /// <summary>
        /// The sequence assertions compare each event's offer against this single instance by
        /// reference.
        /// </summary>
        private readonly IOffer _offer = new Offer(9.95m, Products.Mp3Pack1Year, PackType.Mp3Pack, OfferType.OneYear, Currency.Usd);
        private readonly Mp3PackStateMachine _machine = new Mp3PackStateMachine(new TestHost());

        public Mp3PackStateMachineTests()
        {
            _machine.OfferShow += (s, e) => _events.Add("OfferShow");
            _machine.DiscountOfferShow += (s, e) => _events.Add("DiscountOfferShow");
            _machine.PayPalShoppingCartOpening += (s, e) => _events.Add("PayPal " + (e.Offer == _offer));
            _machine.UrlFastspringOpening += (s, e) => _events.Add("FastSpring " + (e.Offer == _offer));
            _machine.EnterKeyShow += (s, e) => _events.Add("EnterKeyShow");
            _machine.EnterKeyTyping += (s, e) => _events.Add("Typing " + e.Key);
            _machine.EnterKeyAccept += (s, e) => _events.Add("Accept " + e.Key);
            // The referral event carries a key, and the test expects it to be the text last typed.
            _machine.ReferalUrlOpening += (s, e) => _events.Add("Referal " + e.Key);
            _machine.SuccessDialog += (s, e) => _events.Add("SuccessDialog");
            // CurrentState is read inside the handler, so "Completed Completed" shows the event
            // fires before the reset to Initial.
            _machine.Completed += () => _events.Add("Completed " + _machine.CurrentState);
        }

        [Fact]
        public void PayPalSaleGoesThroughKeyEntryToCompletionAndBackToInitial()
        {
            _machine.Fire(T.OfferShow);
            _machine.Fire(T.OfferPayPalButtonClicked, _offer);
            Assert.Equal(Mp3PackSellingState.OpenPayPalUrl, _machine.CurrentState);
            _machine.Fire(T.UrlOpened);
            _machine.Fire(T.EnterKeyTyping, "AB");
            // Each typing trigger carries the whole text so far, "AB" and then "ABC", and each is
            // logged; only the last text is accepted.
            _machine.Fire(T.EnterKeyTyping, "ABC");
            _machine.Fire(T.EnterKeyAccept, "ABC");
            _machine.Fire(T.SuccessDialogShow);

            Assert.Equal(new[] { "OfferShow", "PayPal True", "EnterKeyShow", "Typing AB", "Typing ABC", "Accept ABC", "SuccessDialog", "Completed Completed" }, _events);
            Assert.Equal(Mp3PackSellingState.Initial, _machine.CurrentState);
        }

        [Theory]
        [InlineData(T.OfferPayPalButtonClicked, Mp3PackSellingState.OpenPayPalUrlFromDiscount, "PayPal True")]
        [InlineData(T.OfferFastSpringButtonClicked, Mp3PackSellingState.OpenFastSpringUrlFromDiscount, "FastSpring True")]
        public void ClosedOfferLeadsToDiscountOfferWhoseKeyEntryClosesTheSale(T button, Mp3PackSellingState opened, string paymentEvent)
        {
            _machine.Fire(T.OfferShow);
            // Closing the first offer shows the discount offer, and its buttons lead to the
            // FromDiscount checkout states named in the rows.
            _machine.Fire(T.CloseClicked);
            _machine.Fire(button, _offer);
            Assert.Equal(opened, _machine.CurrentState);
            _machine.Fire(T.UrlOpened);
            // From the discount route, UrlOpened goes to EnterKeyFromDiscount. Closing that dialog
            // completes the sale, where closing the first key entry might lead elsewhere.
            Assert.Equal(Mp3PackSellingState.EnterKeyFromDiscount, _machine.CurrentState);
            _machine.Fire(T.CloseClicked);

            Assert.Equal(new[] { "OfferShow", "DiscountOfferShow", paymentEvent, "EnterKeyShow", "Completed Completed" }, _events);
            Assert.Equal(Mp3PackSellingState.Initial, _machine.CurrentState);
        }

        [Fact]
        public void FreeKeyOpensTheReferralPageWithTheTypedKeyAndReturnsToTyping()
        {
            _machine.Fire(T.OfferShow);
            _machine.Fire(T.OfferAlreadyHaveKeyClicked);
            _machine.Fire(T.EnterKeyTyping, "K");
            // The free-key trigger carries the typed key "K" into OpenReferalUrl and raises
            // ReferalUrlOpening with it. OpenedReferalUrl then returns to EnterKeyTyping without
            // raising an event.
            _machine.Fire(T.EnterKeyGetFreeKey, "K");
            Assert.Equal(Mp3PackSellingState.OpenReferalUrl, _machine.CurrentState);
            _machine.Fire(T.OpenedReferalUrl);

            Assert.Equal(new[] { "OfferShow", "EnterKeyShow", "Typing K", "Referal K" }, _events);
            Assert.Equal(Mp3PackSellingState.EnterKeyTyping, _machine.CurrentState);
        }
    }
}
