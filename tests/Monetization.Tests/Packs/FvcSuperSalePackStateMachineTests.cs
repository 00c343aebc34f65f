/*
 * Checks the Monetization.Packs.SuperSale machine, which starts straight from the FastSpring
 * button with no offer screen. The tests fire triggers and compare a label log and CurrentState.
 * The machine keeps the clicked offer between triggers: the get-key test shows that it reopens
 * checkout for that offer even though the later triggers pass only key text. Closing key entry
 * counts as completion here, and no OfferDeclined handler is attached.
 */
using System.Collections.Generic;
using Monetization.Packs.SuperSale;
using Monetization.Payments;
using Monetization.Tests.TestDoubles;
using Xunit;
using Trigger = Monetization.Packs.SuperSale.FvcSuperSalePackStateMachineTrigger;

namespace Monetization.Tests.Packs
{
    public class FvcSuperSalePackStateMachineTests
    {
        private readonly IOffer _offer = new Offer(9m, Products.SuperSaleOfferUnlimited, PackType.SuperSale, OfferType.Actual, Currency.Eur);
        private readonly List<string> _events = new List<string>();
        private readonly FvcSuperSalePackStateMachine _machine = new FvcSuperSalePackStateMachine(new TestHost());

        public FvcSuperSalePackStateMachineTests()
        {
            _machine.UrlFastspringOpening += (s, e) => _events.Add(e.Offer == _offer ? "Checkout" : "Checkout?");
            _machine.EnterKeyShow += (s, e) => _events.Add("EnterKey");
            _machine.EnterKeyTyping += (s, e) => _events.Add("Typing " + e.Key);
            _machine.EnterKeyAccept += (s, e) => _events.Add("Accept " + e.Key);
            _machine.SuccessDialog += (s, e) => _events.Add("Success");
            _machine.Completed += () => _events.Add("Completed in " + _machine.CurrentState);
        }

        [Fact]
        public void SaleGoesFromCheckoutThroughKeyEntryToCompletion()
        {
            _machine.Fire(Trigger.OfferFastSpringButtonClicked, _offer);
            Assert.Equal(FvcSuperSalePackSellingState.OpenFastSpringUrl, _machine.CurrentState);
            _machine.Fire(Trigger.UrlOpened);
            _machine.Fire(Trigger.EnterKeyTyping, "K1");
            // Each typing trigger is logged separately, while key entry is shown only once.
            _machine.Fire(Trigger.EnterKeyTyping, "K12");
            _machine.Fire(Trigger.EnterKeyAccept, "K12");
            // SuccessDialogShow alone completes the sale and returns the machine to Initial.
            _machine.Fire(Trigger.SuccessDialogShow);

            Assert.Equal(new[] { "Checkout", "EnterKey", "Typing K1", "Typing K12", "Accept K12", "Success", "Completed in Completed" }, _events);
            Assert.Equal(FvcSuperSalePackSellingState.Initial, _machine.CurrentState);
        }

        [Fact]
        public void GetKeyLinkOnKeyEntryOpensCheckoutAgainForTheSameOffer()
        {
            _machine.Fire(Trigger.OfferFastSpringButtonClicked, _offer);
            _machine.Fire(Trigger.UrlOpened);
            _machine.Fire(Trigger.EnterKeyTyping, "K1");
            // Only "K1" is passed, yet the last label is "Checkout" and not "Checkout?", so the
            // machine reuses the offer from the first click.
            _machine.Fire(Trigger.EnterKeyGetKey, "K1");

            Assert.Equal(new[] { "Checkout", "EnterKey", "Typing K1", "Checkout" }, _events);
            Assert.Equal(FvcSuperSalePackSellingState.OpenFastSpringUrl, _machine.CurrentState);
        }

        /// <summary>
        /// Whether or not text was typed, CloseClicked on key entry makes Completed the last event
        /// and leaves the machine in Initial.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ClosingKeyEntryEndsTheSale(bool typed)
        {
            _machine.Fire(Trigger.OfferFastSpringButtonClicked, _offer);
            _machine.Fire(Trigger.UrlOpened);
            if (typed) _machine.Fire(Trigger.EnterKeyTyping, "K1");
            _machine.Fire(Trigger.CloseClicked);

            Assert.Equal("Completed in Completed", _events[_events.Count - 1]);
            Assert.Equal(FvcSuperSalePackSellingState.Initial, _machine.CurrentState);
        }
    }
}
