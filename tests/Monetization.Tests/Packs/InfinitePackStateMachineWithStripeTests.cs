/*
 * Follows an InfinitePackStateMachineWithStripe through a card sale. The sale goes from the
 * barrier and the offer into the Stripe cart, retries after a failed payment, and carries the
 * payment info to the success event. It then passes through key entry and the success dialog, and
 * the test checks that a later trigger from Initial is refused. Events are logged as strings
 * holding reference checks against _offer and _payment, so one sequence assertion covers both the
 * order and the data.
 */
using System;
using System.Collections.Generic;
using Monetization.Packs.InfinitePackWithStripe;
using Monetization.Payments;
using Monetization.Tests.TestDoubles;
using Xunit;
using S = Monetization.Packs.InfinitePackWithStripe.InfinitePackSellingStateWithStripe;
using T = Monetization.Packs.InfinitePackWithStripe.InfinitePackStateMachineTriggerWithStripe;

namespace Monetization.Tests.Packs
{
    public class InfinitePackStateMachineWithStripeTests
    {
        private readonly List<string> _events = new List<string>();
        private readonly IOffer _offer = new Offer(29.95m, Products.FacInfinitePack, PackType.Unlimited, OfferType.Unlimited, Currency.Usd);
        /// <summary>
        /// Set in the constructor because it wraps _offer, and a C# field initializer cannot read
        /// another instance field.
        /// </summary>
        private readonly IPaymentInfo _payment;
        private readonly InfinitePackStateMachineWithStripe _machine = new InfinitePackStateMachineWithStripe(new TestHost());

        public InfinitePackStateMachineWithStripeTests()
        {
            _payment = new PaymentInfo(Guid.NewGuid(), _offer);
            _machine.BarrierShow += (s, e) => _events.Add("BarrierShow");
            _machine.OfferShow += (s, e) => _events.Add("OfferShow");
            _machine.StripeShoppingCartOpening += (s, e) => _events.Add("Stripe " + (e.Offer == _offer));
            // The pay and paid events carry the PaymentInfo given with the trigger; "True" means
            // it is the same object as _payment.
            _machine.StripeShoppingCartPayButtonClicked += (s, e) => _events.Add("Pay " + (e.PaymentInfo == _payment));
            _machine.StripeShoppingCartPaymentProcessSuccessful += (s, e) => _events.Add("Paid " + (e.PaymentInfo == _payment));
            _machine.EnterKeyShow += (s, e) => _events.Add("EnterKeyShow");
            _machine.EnterKeyTyping += (s, e) => _events.Add("Typing " + e.Key);
            _machine.EnterKeyAccept += (s, e) => _events.Add("Accept " + e.Key);
            _machine.SuccessDialog += (s, e) => _events.Add("SuccessDialog");
            _machine.Completed += () => _events.Add("Completed " + _machine.CurrentState);
        }

        [Fact]
        public void CardSaleGoesFromBarrierThroughKeyEntryAndTheSuccessDialogBackToInitial()
        {
            _machine.Fire(T.BarrierShow);
            _machine.Fire(T.OfferShow);
            _machine.Fire(T.OfferStripeButtonClicked, _offer);
            _machine.Fire(T.PayClicked, _payment);
            // A failed payment raises no event and leaves the cart open, which is why the second
            // PayClicked is accepted and logs a second "Pay True".
            _machine.Fire(T.PaymentProcessFail);
            Assert.Equal(S.StripeShoppingCart, _machine.CurrentState);
            _machine.Fire(T.PayClicked, _payment);
            // The successful payment trigger takes the payment and the license key; closing the
            // cart afterwards leads to key entry.
            _machine.Fire(T.PaymentProcessSuccessful, _payment, "KEY");
            _machine.Fire(T.CloseClicked);
            _machine.Fire(T.EnterKeyTyping, "KEY");
            _machine.Fire(T.EnterKeyAccept, "KEY");
            _machine.Fire(T.SuccessDialogShow);

            Assert.Equal(new[] { "BarrierShow", "OfferShow", "Stripe True", "Pay True", "Pay True", "Paid True", "EnterKeyShow", "Typing KEY", "Accept KEY", "SuccessDialog", "Completed Completed" }, _events);
            Assert.Equal(S.Initial, _machine.CurrentState);
            // After the pass has returned to Initial, EnterKeyAccept is refused. The message's
            // trigger stack lists only that trigger, so none of the triggers from the finished
            // pass remain in it.
            var refused = Assert.Throws<InvalidOperationException>(() => _machine.Fire(T.EnterKeyAccept, "KEY"));
            Assert.EndsWith("Triggers stack:" + Environment.NewLine + "EnterKeyAccept" + Environment.NewLine, refused.Message);
        }
    }
}
