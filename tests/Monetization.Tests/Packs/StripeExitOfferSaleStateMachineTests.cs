/*
 * Follows a StripeExitOfferSaleStateMachine through two sales and checks how it raises events. In
 * the card sale a failed pre-check leaves the cart open, and the successful payment carries the
 * license key on to key entry. The success dialog's OK is expected to produce Completed and then
 * OfferDeclined. In the PayPal test the customer switches to PayPal from inside the cart, which
 * closes the cart; closing key entry then declines the offer. The last test swaps in an executor
 * that queues actions, to show that key entry is shown only through IExecutor.Execute. The state
 * enum alias comes from a different namespace than the trigger enum.
 */
using System;
using System.Collections.Generic;
using Common.Tools;
using Monetization.Packs.ExitOfferWithStripe;
using Monetization.Payments;
using Monetization.Tests.TestDoubles;
using Xunit;
using S = Monetization.Packs.StripeExitOfferWithStripe.StripeExitOfferSellingState;
using T = Monetization.Packs.ExitOfferWithStripe.StripeExitOfferStateMachineTrigger;

namespace Monetization.Tests.Packs
{
    public class StripeExitOfferSaleStateMachineTests
    {
        private readonly List<string> _events = new List<string>();
        private readonly IOffer _offer = new Offer(4.95m, Products.FvcPackGoldExit, PackType.GoldPack, OfferType.Exit, Currency.Usd);
        /// <summary>
        /// Set in the constructor because it wraps _offer, and a field initializer cannot read
        /// another instance field.
        /// </summary>
        private readonly IPaymentInfo _payment;
        private readonly StripeExitOfferSaleStateMachine _machine = new StripeExitOfferSaleStateMachine(new TestHost());

        public StripeExitOfferSaleStateMachineTests()
        {
            _payment = new PaymentInfo(Guid.NewGuid(), _offer);
            _machine.OfferShow += (s, e) => _events.Add("OfferShow");
            _machine.StripeShoppingCartOpening += (s, e) => _events.Add("Stripe " + (e.Offer == _offer));
            _machine.StripeShoppingCartPayButtonClicked += (s, e) => _events.Add("Pay " + (e.PaymentInfo == _payment));
            // Logs the license key from the success event, so "Paid True KEY" confirms that the
            // key passed with the trigger arrived unchanged.
            _machine.StripeShoppingCartPaymentProcessSuccessful += (s, e) => _events.Add("Paid " + (e.PaymentInfo == _payment) + " " + e.LicenseKey);
            _machine.PayPalTabOpened += (s, e) => _events.Add("PayPalTab " + (e.PaymentInfo == _payment));
            _machine.UrlPayPalOpening += (s, e) => _events.Add("PayPal " + (e.Offer == _offer));
            _machine.CloseStripeShoppingCart += (s, e) => _events.Add("CloseCart");
            _machine.EnterKeyShow += (s, e) => _events.Add("EnterKeyShow");
            _machine.EnterKeyTyping += (s, e) => _events.Add("Typing " + e.Key);
            _machine.EnterKeyAccept += (s, e) => _events.Add("Accept " + e.Key);
            _machine.SuccessDialog += (s, e) => _events.Add("SuccessDialog");
            _machine.Completed += () => _events.Add("Completed " + _machine.CurrentState);
            _machine.OfferDeclined += () => _events.Add("Declined");
        }

        [Fact]
        public void CardSaleCarriesTheKeyThroughKeyEntryToCompletionAndBackToInitial()
        {
            _machine.Fire(T.OfferShow);
            _machine.Fire(T.OfferStripeButtonClicked, _offer);
            _machine.Fire(T.PayClicked, _payment);
            // A failed card pre-check raises no event and keeps the cart open, so a second
            // PayClicked is accepted.
            _machine.Fire(T.CardPreCheckFail);
            Assert.Equal(S.StripeShoppingCart, _machine.CurrentState);
            _machine.Fire(T.PayClicked, _payment);
            _machine.Fire(T.PaymentProcessSuccessful, _payment, "KEY");
            _machine.Fire(T.CloseClicked);
            _machine.Fire(T.EnterKeyTyping, "KEY");
            _machine.Fire(T.EnterKeyAccept, "KEY");
            _machine.Fire(T.SuccessDialogShow);
            _machine.Fire(T.SuccessDialogOkClicked);

            // Completed is logged while still in the Completed state, and Declined follows it once
            // the OK trigger has been fired.
            Assert.Equal(new[] { "OfferShow", "Stripe True", "Pay True", "Pay True", "Paid True KEY", "EnterKeyShow", "Typing KEY", "Accept KEY", "SuccessDialog", "Completed Completed", "Declined" }, _events);
            Assert.Equal(S.Initial, _machine.CurrentState);
        }

        [Fact]
        public void PayPalChosenInTheCartClosesTheCartAndClosingKeyEntryDeclines()
        {
            _machine.Fire(T.OfferShow);
            _machine.Fire(T.OfferStripeButtonClicked, _offer);
            _machine.Fire(T.PayPalTabOpened, _payment);
            // The second PayPalTabOpened is expected to raise no event, because only one
            // "PayPalTab True" appears in the sequence.
            _machine.Fire(T.PayPalTabOpened, _payment);
            _machine.Fire(T.OfferPayPalButtonClicked, _offer);
            // The PayPal button is accepted from inside the cart and moves to OpenPayPalUrl. The
            // cart-close event follows the PayPal event in the sequence and comes before key entry
            // is shown.
            Assert.Equal(S.OpenPayPalUrl, _machine.CurrentState);
            _machine.Fire(T.UrlOpened);
            // Closing key entry on this route raises OfferDeclined without Completed, and the
            // machine still returns to Initial.
            _machine.Fire(T.CloseClicked);

            Assert.Equal(new[] { "OfferShow", "Stripe True", "PayPalTab True", "PayPal True", "CloseCart", "EnterKeyShow", "Declined" }, _events);
            Assert.Equal(S.Initial, _machine.CurrentState);
        }

        [Fact]
        public void KeyEntryIsShownThroughTheExecutor()
        {
            // With this executor the key entry event is not raised during Fire; it appears only
            // when the test runs the queued actions.
            var executor = new HeldExecutor();
            var machine = new StripeExitOfferSaleStateMachine(executor);
            machine.EnterKeyShow += (s, e) => _events.Add("EnterKeyShow");

            machine.Fire(T.OfferShow);
            machine.Fire(T.OfferAlreadyHaveKeyClicked);
            Assert.Empty(_events);
            // Runs the queued actions in the order the machine handed them over.
            executor.Held.ForEach(action => action());

            Assert.Equal(new[] { "EnterKeyShow" }, _events);
        }

        /// <summary>
        /// Queues every action given to Execute instead of running it, so the test decides when the
        /// machine's deferred work happens.
        /// </summary>
        private class HeldExecutor : IExecutor
        {
            public readonly List<Action> Held = new List<Action>();

            public void Execute(Action action) => Held.Add(action);
        }
    }
}
