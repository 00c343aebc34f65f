/*
 * Drives the Monetization.Packs.ExitOffer sale machine through fixed trigger sequences. Each test
 * checks the final CurrentState and a log of labels that the handlers append, in the order the
 * events are raised. xUnit builds a new instance of the class for each test, so every test starts
 * with an empty log and a fresh machine. The handlers that receive an offer log a label ending in
 * a question mark when it is not _offer, so a matching expected list also shows that the offer
 * fired with a button trigger reached the URL-opening event.
 */
using System.Collections.Generic;
using Monetization.Packs.ExitOffer;
using Monetization.Payments;
using Monetization.Tests.TestDoubles;
using Xunit;
using State = Monetization.Packs.ExitOffer.ExitOfferSellingState;
using Trigger = Monetization.Packs.ExitOffer.ExitOfferStateMachineTrigger;

namespace Monetization.Tests.Packs
{
    public class ExitOfferInAppSaleStateMachineTests
    {
        private readonly IOffer _offer = new Offer(5m, Products.MP35, PackType.MegaPack, OfferType.Actual, Currency.Eur);
        private readonly List<string> _events = new List<string>();
        private readonly ExitOfferSaleStateMachine _machine = new ExitOfferSaleStateMachine(new TestHost());

        public ExitOfferInAppSaleStateMachineTests()
        {
            _machine.OfferShow += (s, e) => _events.Add("Offer");
            _machine.UrlPayPalOpening += (s, e) => _events.Add(e.Offer == _offer ? "PayPal" : "PayPal?");
            _machine.UrlFastspringOpening += (s, e) => _events.Add(e.Offer == _offer ? "InApp" : "InApp?");
            _machine.InAppClosed += (s, e) => _events.Add("InAppClosed");
            _machine.WaitingForKeyShow += (s, e) => _events.Add("Waiting");
            _machine.EnterReceivedKeyShow += (s, e) => _events.Add("ReceivedKey");
            _machine.EnterKeyShow += (s, e) => _events.Add("EnterKey");
            _machine.EnterKeyTyping += (s, e) => _events.Add("Typing " + e.Key);
            _machine.EnterKeyTypingClose += (s, e) => _events.Add("TypingClose");
            _machine.EnterKeyAccept += (s, e) => _events.Add("Accept " + e.Key);
            _machine.SuccessDialog += (s, e) => _events.Add("Success");
            // CurrentState is read while the event runs, so the expected "Completed in Completed"
            // shows the event is raised while the machine is still in Completed, before it returns
            // to Initial.
            _machine.Completed += () => _events.Add("Completed in " + _machine.CurrentState);
            _machine.OfferDeclined += () => _events.Add("Declined");
        }

        [Fact]
        public void InAppSaleWaitsForTheKeyAndActivatesItAutomatically()
        {
            _machine.Fire(Trigger.OfferShow);
            _machine.Fire(Trigger.OfferFastSpringButtonClicked, _offer);
            // On the in-app path, UrlOpened is the only trigger between the "InApp" and "Waiting"
            // labels in the expected list, so it is what raises InAppClosed.
            _machine.Fire(Trigger.UrlOpened);
            _machine.Fire(Trigger.KeyAutoActivationShow);
            _machine.Fire(Trigger.KeyRetrievedSuccessfully);
            _machine.Fire(Trigger.EnterKeyTyping, "K1");
            // Typing the received key keeps the machine in EnterReceivedKey, and the key still
            // counts as activated automatically.
            Assert.Equal(State.EnterReceivedKey, _machine.CurrentState);
            Assert.True(_machine.HasKeyBeenActivatedAutomatically());
            _machine.Fire(Trigger.EnterKeyAccept, "K1");
            // SuccessDialogShow alone ends this sale, with no OK click fired, and no "Declined"
            // label follows Completed.
            _machine.Fire(Trigger.SuccessDialogShow);

            Assert.Equal(new[] { "Offer", "InApp", "InAppClosed", "Waiting", "ReceivedKey", "Typing K1", "Accept K1", "Success", "Completed in Completed" }, _events);
            Assert.Equal(State.Initial, _machine.CurrentState);
        }

        /// <summary>
        /// Each row gives the expected screen, whether the key counts as auto-activated, and the
        /// triggers fired after the offer and the FastSpring click. Only a successfully retrieved
        /// key counts as automatic. A missed payment, a failed retrieval, or a close while waiting
        /// followed by a failed retrieval all end in EnterKey, and OfferShow fired from checkout
        /// goes back to Offer.
        /// </summary>
        [Theory]
        [InlineData(State.EnterReceivedKey, true, Trigger.UrlOpened, Trigger.KeyRetrievedSuccessfully)]
        [InlineData(State.EnterKey, false, Trigger.UrlOpened, Trigger.SuccessfulPaymentNotDetected)]
        [InlineData(State.EnterKey, false, Trigger.UrlOpened, Trigger.KeyAutoActivationShow, Trigger.KeyRetrievalFailed)]
        [InlineData(State.EnterKey, false, Trigger.UrlOpened, Trigger.KeyAutoActivationShow, Trigger.CloseClicked, Trigger.KeyRetrievalFailed)]
        [InlineData(State.Offer, false, Trigger.OfferShow)]
        public void InAppCheckoutEndsInTheScreenItsOutcomeCalls(State expected, bool automatic, params Trigger[] outcome)
        {
            _machine.Fire(Trigger.OfferShow);
            _machine.Fire(Trigger.OfferFastSpringButtonClicked, _offer);
            foreach (var trigger in outcome) _machine.Fire(trigger);

            Assert.Equal(expected, _machine.CurrentState);
            Assert.Equal(automatic, _machine.HasKeyBeenActivatedAutomatically());
        }

        [Fact]
        public void ClosingTheReceivedKeyEndsTheSaleWithoutDecliningIt()
        {
            _machine.Fire(Trigger.OfferShow);
            _machine.Fire(Trigger.OfferFastSpringButtonClicked, _offer);
            _machine.Fire(Trigger.UrlOpened);
            // KeyRetrievedSuccessfully comes without KeyAutoActivationShow first, so no "Waiting"
            // label is logged.
            _machine.Fire(Trigger.KeyRetrievedSuccessfully);
            // Closing the received-key screen raises Completed, not OfferDeclined.
            _machine.Fire(Trigger.CloseClicked);

            Assert.Equal(new[] { "Offer", "InApp", "InAppClosed", "ReceivedKey", "Completed in Completed" }, _events);
            Assert.Equal(State.Initial, _machine.CurrentState);
        }

        [Fact]
        public void PayPalLeadsToKeyEntryAndClosingTheTypedKeyDeclinesTheOffer()
        {
            _machine.Fire(Trigger.OfferShow);
            _machine.Fire(Trigger.OfferPayPalButtonClicked, _offer);
            // After the PayPal button, UrlOpened shows manual key entry instead of raising
            // InAppClosed.
            _machine.Fire(Trigger.UrlOpened);
            _machine.Fire(Trigger.EnterKeyTyping, "K1");
            // Closing with a key typed but not accepted logs TypingClose and then Declined, and
            // Completed is never raised.
            _machine.Fire(Trigger.CloseClicked);

            Assert.Equal(new[] { "Offer", "PayPal", "EnterKey", "Typing K1", "TypingClose", "Declined" }, _events);
            Assert.Equal(State.Initial, _machine.CurrentState);
        }
    }
}
