/*
 * Checks the Monetization.Packs.ExitOfferWithFastSpring machine, whose state and trigger types
 * share their names with the ExitOffer ones, hence the short aliases S and T. The tests fire
 * triggers and compare a label log and CurrentState. A FastSpring sale that reaches the success
 * dialog must complete, and any close before a key is accepted must decline the offer without
 * completing.
 */
using System.Collections.Generic;
using Monetization.Packs.ExitOfferWithFastSpring;
using Monetization.Payments;
using Monetization.Tests.TestDoubles;
using Xunit;
using S = Monetization.Packs.ExitOfferWithFastSpring.ExitOfferSellingState;
using T = Monetization.Packs.ExitOfferWithFastSpring.ExitOfferStateMachineTrigger;

namespace Monetization.Tests.Packs
{
    public class ExitOfferSaleStateMachineTests
    {
        private readonly List<string> _events = new List<string>();
        private readonly IOffer _offer = new Offer(4.95m, Products.FvcPackGoldExit, PackType.GoldPack, OfferType.Exit, Currency.Usd);
        private readonly ExitOfferSaleStateMachine _machine = new ExitOfferSaleStateMachine(new TestHost());

        public ExitOfferSaleStateMachineTests()
        {
            _machine.OfferShow += (s, e) => _events.Add("OfferShow");
            // A bool concatenates as "True" or "False", so "FastSpring True" means the event args
            // carried _offer itself.
            _machine.UrlFastspringOpening += (s, e) => _events.Add("FastSpring " + (e.Offer == _offer));
            _machine.EnterKeyShow += (s, e) => _events.Add("EnterKeyShow");
            _machine.EnterKeyTyping += (s, e) => _events.Add("Typing " + e.Key);
            _machine.EnterKeyAccept += (s, e) => _events.Add("Accept " + e.Key);
            _machine.SuccessDialog += (s, e) => _events.Add("SuccessDialog");
            _machine.Completed += () => _events.Add("Completed " + _machine.CurrentState);
            _machine.OfferDeclined += () => _events.Add("Declined");
        }

        [Fact]
        public void FastSpringSaleCompletesThenReturnsToInitialRaisingOfferDeclined()
        {
            _machine.Fire(T.OfferShow);
            _machine.Fire(T.OfferFastSpringButtonClicked, _offer);
            // The click alone moves the machine to OpenFastSpringUrl, and UrlOpened then raises
            // EnterKeyShow.
            Assert.Equal(S.OpenFastSpringUrl, _machine.CurrentState);
            _machine.Fire(T.UrlOpened);
            _machine.Fire(T.EnterKeyTyping, "AB");
            _machine.Fire(T.EnterKeyAccept, "AB");
            _machine.Fire(T.SuccessDialogShow);
            // In this machine the OK click after the success dialog raises Completed and then
            // OfferDeclined, so even a finished sale ends with "Declined" in the log.
            _machine.Fire(T.SuccessDialogOkClicked);

            Assert.Equal(new[] { "OfferShow", "FastSpring True", "EnterKeyShow", "Typing AB", "Accept AB", "SuccessDialog", "Completed Completed", "Declined" }, _events);
            Assert.Equal(S.Initial, _machine.CurrentState);
        }

        /// <summary>
        /// The rows close on the offer screen itself, after the already-have-a-key button, and
        /// after typing on the PayPal key entry.
        /// </summary>
        [Theory]
        [InlineData(new T[0])]
        [InlineData(new[] { T.OfferAlreadyHaveKeyClicked })]
        [InlineData(new[] { T.OfferPayPalButtonClicked, T.UrlOpened, T.EnterKeyTyping })]
        public void CloseBeforeAKeyIsAcceptedDeclinesTheOfferWithoutCompleting(T[] steps)
        {
            _machine.Fire(T.OfferShow);
            foreach (var step in steps)
                _machine.Fire(step, step == T.OfferPayPalButtonClicked ? (object) _offer : "K");
            _machine.Fire(T.CloseClicked);

            Assert.Equal(S.Initial, _machine.CurrentState);
            Assert.Equal("Declined", _events[_events.Count - 1]);
            Assert.DoesNotContain("Completed Completed", _events);
        }
    }
}
