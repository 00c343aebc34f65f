/*
 * Records the events of a MegaPackEverywhereStateMachine as strings and checks them together with
 * the final state. Its PayPal and FastSpring events use a handler taking the event data and a
 * fromDiscount flag instead of sender and args. A PayPal checkout goes straight to key entry. A
 * FastSpring checkout passes through InAppClosing, where key retrieval reports decide between the
 * received-key dialog and plain key entry. HasKeyBeenActivatedAutomatically is checked against
 * that choice. Other tests cover a checkout that never opened and closing key typing after the
 * discount route.
 */
using System.Collections.Generic;
using Monetization.Packs.Mega;
using Monetization.Payments;
using Monetization.Tests.TestDoubles;
using Xunit;
using S = Monetization.Packs.Mega.MegaPackEverywhereSellingState;
using T = Monetization.Packs.Mega.MegaPackEverywhereStateMachineTrigger;

namespace Monetization.Tests.Packs
{
    public class MegaPackEverywhereStateMachineTests
    {
        private readonly List<string> _events = new List<string>();
        private readonly IOffer _offer = new Offer(39.95m, Products.MegaPackEverywhere, PackType.MegaPack, OfferType.Unlimited, Currency.Usd);
        private readonly MegaPackEverywhereStateMachine _machine = new MegaPackEverywhereStateMachine(new TestHost());

        public MegaPackEverywhereStateMachineTests()
        {
            _machine.OfferShow += (s, e) => _events.Add("OfferShow");
            _machine.DiscountOfferShow += (s, e) => _events.Add("DiscountOfferShow");
            // Logs the offer identity and the fromDiscount flag: "FastSpring True False" comes
            // from the first offer and "FastSpring True True" from the discount offer.
            _machine.UrlPayPalOpening += (e, fromDiscount) => _events.Add("PayPal " + (e.Offer == _offer) + " " + fromDiscount);
            _machine.UrlFastspringOpening += (e, fromDiscount) => _events.Add("FastSpring " + (e.Offer == _offer) + " " + fromDiscount);
            _machine.InAppClosed += (s, e) => _events.Add("InAppClosed");
            _machine.WaitingForKeyShow += (s, e) => _events.Add("WaitingForKeyShow");
            _machine.EnterReceivedKeyShow += (s, e) => _events.Add("EnterReceivedKeyShow");
            _machine.EnterKeyShow += (s, e) => _events.Add("EnterKeyShow");
            _machine.EnterKeyTyping += (s, e) => _events.Add("Typing " + e.Key);
            _machine.EnterKeyTypingClose += (s, e) => _events.Add("TypingClose");
            _machine.EnterKeyAccept += (s, e) => _events.Add("Accept " + e.Key);
            _machine.SuccessDialog += (s, e) => _events.Add("SuccessDialog");
            // Unlike the other pack tests, this Completed handler does not record CurrentState.
            _machine.Completed += () => _events.Add("Completed");
        }

        [Fact]
        public void PayPalSaleGoesThroughKeyEntryToCompletionAndBackToInitial()
        {
            _machine.Fire(T.OfferShow);
            _machine.Fire(T.OfferPayPalButtonClicked, _offer);
            // After the PayPal button the machine waits in OpenPayPalUrl; its UrlOpened goes
            // directly to key entry.
            Assert.Equal(S.OpenPayPalUrl, _machine.CurrentState);
            _machine.Fire(T.UrlOpened);
            _machine.Fire(T.EnterKeyTyping, "M");
            _machine.Fire(T.EnterKeyAccept, "M");
            _machine.Fire(T.SuccessDialogShow);

            Assert.Equal(new[] { "OfferShow", "PayPal True False", "EnterKeyShow", "Typing M", "Accept M", "SuccessDialog", "Completed" }, _events);
            Assert.Equal(S.Initial, _machine.CurrentState);
        }

        /// <summary>
        /// Each row gives the expected final state, the events expected after InAppClosed, and the
        /// reports fired in order. In the fourth row, a close during the waiting dialog makes a
        /// later successful retrieval end in EnterKey, with no event for the retrieval itself. A
        /// reported missing payment goes straight to key entry.
        /// </summary>
        [Theory]
        [InlineData(S.EnterReceivedKey, "EnterReceivedKeyShow", new[] { T.KeyRetrievedSuccessfully })]
        [InlineData(S.EnterReceivedKey, "WaitingForKeyShow EnterReceivedKeyShow", new[] { T.KeyAutoActivationShow, T.KeyRetrievedSuccessfully })]
        [InlineData(S.EnterKey, "WaitingForKeyShow EnterKeyShow", new[] { T.KeyAutoActivationShow, T.KeyRetrievalFailed })]
        [InlineData(S.EnterKey, "WaitingForKeyShow EnterKeyShow", new[] { T.KeyAutoActivationShow, T.CloseClicked, T.KeyRetrievedSuccessfully })]
        [InlineData(S.EnterKey, "EnterKeyShow", new[] { T.SuccessfulPaymentNotDetected })]
        public void ClosedInAppCheckoutShowsTheFetchedKeyOrFallsBackToKeyEntry(S expected, string shown, T[] reports)
        {
            _machine.Fire(T.OfferShow);
            _machine.Fire(T.OfferFastSpringButtonClicked, _offer);
            _machine.Fire(T.UrlOpened);
            // For the FastSpring checkout, UrlOpened moves into InAppClosing and raises
            // InAppClosed, which is part of the common prefix checked below.
            Assert.Equal(S.InAppClosing, _machine.CurrentState);
            foreach (var report in reports)
                _machine.Fire(report);

            Assert.Equal("OfferShow FastSpring True False InAppClosed " + shown, string.Join(" ", _events));
            Assert.Equal(expected, _machine.CurrentState);
            // In these rows the automatic-activation flag is true exactly when the received-key
            // dialog was reached.
            Assert.Equal(expected == S.EnterReceivedKey, _machine.HasKeyBeenActivatedAutomatically());
        }

        [Fact]
        public void ReceivedKeyIsCheckedInPlaceThenAcceptedToCompletion()
        {
            _machine.Fire(T.OfferShow);
            _machine.Fire(T.OfferFastSpringButtonClicked, _offer);
            _machine.Fire(T.UrlOpened);
            _machine.Fire(T.KeyRetrievedSuccessfully);
            _machine.Fire(T.EnterKeyTyping, "R");
            // Typing in the received-key dialog raises a normal Typing event and still leaves the
            // automatic-activation flag set.
            Assert.True(_machine.HasKeyBeenActivatedAutomatically());
            _machine.Fire(T.EnterKeyAccept, "R");
            _machine.Fire(T.SuccessDialogShow);

            Assert.Equal("OfferShow FastSpring True False InAppClosed EnterReceivedKeyShow Typing R Accept R SuccessDialog Completed", string.Join(" ", _events));
            Assert.Equal(S.Initial, _machine.CurrentState);
        }

        [Theory]
        [InlineData(false, S.Offer, "OfferShow FastSpring True False OfferShow")]
        [InlineData(true, S.DiscountOffer, "OfferShow DiscountOfferShow FastSpring True True DiscountOfferShow")]
        public void InAppCheckoutThatDidNotOpenReturnsToItsOffer(bool fromDiscount, S expected, string events)
        {
            _machine.Fire(T.OfferShow);
            // Closing the first offer shows the discount offer, so the FastSpring button below
            // then starts from the discount.
            if (fromDiscount)
                _machine.Fire(T.CloseClicked);
            _machine.Fire(T.OfferFastSpringButtonClicked, _offer);
            // OfferShow fired before UrlOpened returns to whichever offer the checkout started
            // from and raises that offer's show event again. It gives OfferShow in the false row
            // and DiscountOfferShow in the true row.
            _machine.Fire(T.OfferShow);

            Assert.Equal(events, string.Join(" ", _events));
            Assert.Equal(expected, _machine.CurrentState);
        }

        [Fact]
        public void DiscountInAppPaymentNotDetectedEndsWhenKeyTypingIsClosed()
        {
            _machine.Fire(T.OfferShow);
            _machine.Fire(T.CloseClicked);
            _machine.Fire(T.OfferFastSpringButtonClicked, _offer);
            _machine.Fire(T.UrlOpened);
            // From the discount route, UrlOpened goes to InAppClosingFromDiscount rather than
            // InAppClosing.
            Assert.Equal(S.InAppClosingFromDiscount, _machine.CurrentState);
            _machine.Fire(T.SuccessfulPaymentNotDetected);
            _machine.Fire(T.EnterKeyTyping, "D");
            // Closing key typing here raises TypingClose and then Completed, with no further offer
            // shown.
            _machine.Fire(T.CloseClicked);

            Assert.Equal("OfferShow DiscountOfferShow FastSpring True True InAppClosed EnterKeyShow Typing D TypingClose Completed", string.Join(" ", _events));
            Assert.Equal(S.Initial, _machine.CurrentState);
        }
    }
}
