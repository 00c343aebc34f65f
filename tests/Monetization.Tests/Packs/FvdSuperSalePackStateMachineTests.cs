/*
 * Drives an FvdSuperSalePackStateMachine with triggers and records each event it raises as a short
 * string in _events, so each test can compare the exact sequence and the final CurrentState. xUnit
 * builds a new instance of this class for each test case, so every case starts with a fresh
 * machine, offer and empty list. The constructor subscribes all handlers before any trigger is
 * fired. Tests cover the two checkout buttons, the free-key link from key entry, and closing at
 * three different points.
 */
using System.Collections.Generic;
using Monetization.Packs.SuperSale;
using Monetization.Payments;
using Monetization.Tests.TestDoubles;
using Xunit;
using Trigger = Monetization.Packs.SuperSale.FvdSuperSalePackStateMachineTrigger;

namespace Monetization.Tests.Packs
{
    public class FvdSuperSalePackStateMachineTests
    {
        private readonly IOffer _offer = new Offer(9m, Products.SuperSaleOfferUnlimited, PackType.SuperSale, OfferType.Actual, Currency.Eur);
        private readonly List<string> _events = new List<string>();
        private readonly FvdSuperSalePackStateMachine _machine = new FvdSuperSalePackStateMachine(new TestHost());

        public FvdSuperSalePackStateMachineTests()
        {
            _machine.OfferShow += (s, e) => _events.Add("Offer");
            // The checkout handlers append "?" when the event's offer is not the same reference as
            // _offer, so a lost or replaced offer shows up as a mismatched string in the sequence
            // check rather than needing its own assertion.
            _machine.UrlPayPalOpening += (s, e) => _events.Add(e.Offer == _offer ? "PayPal" : "PayPal?");
            _machine.UrlFastspringOpening += (s, e) => _events.Add(e.Offer == _offer ? "Card" : "Card?");
            _machine.EnterKeyShow += (s, e) => _events.Add("EnterKey");
            _machine.EnterKeyTyping += (s, e) => _events.Add("Typing " + e.Key);
            _machine.EnterKeyAccept += (s, e) => _events.Add("Accept " + e.Key);
            _machine.SuccessDialog += (s, e) => _events.Add("Success");
            // CurrentState is read while Completed is being raised, so "Completed in Completed"
            // shows the machine raises the event from the Completed state; the tests then expect
            // CurrentState to be Initial, meaning the reset happens after the handlers run.
            _machine.Completed += () => _events.Add("Completed in " + _machine.CurrentState);
        }

        [Theory]
        [InlineData(Trigger.OfferPayPalButtonClicked, "PayPal")]
        [InlineData(Trigger.OfferFastSpringButtonClicked, "Card")]
        public void SaleGoesFromOfferThroughPaymentAndKeyEntryToCompletion(Trigger button, string checkout)
        {
            _machine.Fire(Trigger.OfferShow);
            // The offer goes in as the trigger's argument, and the checkout event later carries it
            // back; UrlOpened adds no event of its own.
            _machine.Fire(button, _offer);
            _machine.Fire(Trigger.UrlOpened);
            Assert.Equal(FvdSuperSalePackSellingState.EnterKey, _machine.CurrentState);
            _machine.Fire(Trigger.EnterKeyTyping, "K1");
            _machine.Fire(Trigger.EnterKeyAccept, "K1");
            _machine.Fire(Trigger.SuccessDialogShow);

            // The button's row decides only the second entry, "PayPal" or "Card"; everything else
            // matches for both payment routes.
            Assert.Equal(new[] { "Offer", checkout, "EnterKey", "Typing K1", "Accept K1", "Success", "Completed in Completed" }, _events);
            Assert.Equal(FvdSuperSalePackSellingState.Initial, _machine.CurrentState);
        }

        [Fact]
        public void FreeKeyLinkReturnsToTypingWithoutAnEvent()
        {
            _machine.Fire(Trigger.OfferShow);
            _machine.Fire(Trigger.OfferAlreadyHaveKeyClicked);
            // The free-key trigger raises no event and lands in EnterKeyTyping. The following
            // typing trigger with "K12" is therefore the only Typing entry logged.
            _machine.Fire(Trigger.EnterKeyGetFreeKey, "K1");

            Assert.Equal(FvdSuperSalePackSellingState.EnterKeyTyping, _machine.CurrentState);
            _machine.Fire(Trigger.EnterKeyTyping, "K12");
            Assert.Equal(new[] { "Offer", "EnterKey", "Typing K12" }, _events);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        public void ClosingOfferOrKeyEntryEndsTheSaleWithoutDiscount(int step)
        {
            _machine.Fire(Trigger.OfferShow);
            // step 0 closes the offer itself, 1 closes the key entry dialog before typing, and 2
            // closes it after a key has been typed.
            if (step > 0) _machine.Fire(Trigger.OfferAlreadyHaveKeyClicked);
            if (step > 1) _machine.Fire(Trigger.EnterKeyTyping, "K1");
            _machine.Fire(Trigger.CloseClicked);

            // Only the last event is compared because the events before it differ from step to
            // step.
            Assert.Equal("Completed in Completed", _events[_events.Count - 1]);
            Assert.Equal(FvdSuperSalePackSellingState.Initial, _machine.CurrentState);
        }
    }
}
