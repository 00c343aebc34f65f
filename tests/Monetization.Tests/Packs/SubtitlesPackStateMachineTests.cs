/*
 * Exercises the subtitles pack state machine by firing triggers and checking both its current
 * state and the order of the events it raises. Each handler wired in the constructor appends a
 * short tag to one shared list, so a test compares a whole ordered event log rather than single
 * flags. Payment tags also record, by reference equality, whether the offer passed to Fire reached
 * the event arguments.
 */
using System.Collections.Generic;
using Monetization.Packs.Subtitles;
using Monetization.Payments;
using Monetization.Tests.TestDoubles;
using Xunit;
using S = Monetization.Packs.Subtitles.SubtitlesPackSellingState;
using T = Monetization.Packs.Subtitles.SubtitlesPackStateMachineTrigger;

namespace Monetization.Tests.Packs
{
    public class SubtitlesPackStateMachineTests
    {
        /// <summary>
        /// Filled in the order the machine raises events; xUnit builds a new instance of the class
        /// for each test, so every test starts with an empty log and a fresh machine.
        /// </summary>
        private readonly List<string> _events = new List<string>();
        private readonly IOffer _offer = new Offer(4.95m, Products.SubtitlesPackShortPeriod, PackType.SubtitlesPack, OfferType.OneYear, Currency.Gbp);
        private readonly SubtitlesPackStateMachine _machine = new SubtitlesPackStateMachine(new TestHost());

        public SubtitlesPackStateMachineTests()
        {
            _machine.OfferShow += (s, e) => _events.Add("OfferShow");
            _machine.DiscountOfferShow += (s, e) => _events.Add("DiscountOfferShow");
            // "True" in the tag means e.Offer is the same instance as _offer, the one fired with
            // the button trigger.
            _machine.PayPalShoppingCartOpening += (s, e) => _events.Add("PayPal " + (e.Offer == _offer));
            _machine.UrlFastspringOpening += (s, e) => _events.Add("FastSpring " + (e.Offer == _offer));
            _machine.EnterKeyShow += (s, e) => _events.Add("EnterKeyShow");
            _machine.EnterKeyTyping += (s, e) => _events.Add("Typing " + e.Key);
            _machine.EnterKeyAccept += (s, e) => _events.Add("Accept " + e.Key);
            _machine.SuccessDialog += (s, e) => _events.Add("SuccessDialog");
            _machine.EnterKeyInstalled += (s, e) => _events.Add("Installed " + e.Key);
            // Completed carries no arguments, so its tag is fixed.
            _machine.Completed += () => _events.Add("Completed");
        }

        [Fact]
        public void PayPalSaleGoesThroughKeyEntryToCompletionAndBackToInitial()
        {
            _machine.Fire(T.OfferShow);
            _machine.Fire(T.OfferPayPalButtonClicked, _offer);
            // Checked mid-flow because UrlOpened moves the machine on from this state.
            Assert.Equal(S.OpenPayPalUrl, _machine.CurrentState);
            _machine.Fire(T.UrlOpened);
            _machine.Fire(T.EnterKeyTyping, "S1");
            _machine.Fire(T.EnterKeyAccept, "S1");
            _machine.Fire(T.SuccessDialogShow);

            // No tag stands for UrlOpened itself: the expected log goes straight from the PayPal
            // tag to EnterKeyShow.
            Assert.Equal(new[] { "OfferShow", "PayPal True", "EnterKeyShow", "Typing S1", "Accept S1", "SuccessDialog", "Completed" }, _events);
            Assert.Equal(S.Initial, _machine.CurrentState);
        }

        /// <summary>
        /// Key entry opened from the first offer goes to the discount offer when closed after
        /// typing, and back to the offer on get-key; opened from the discount offer, get-key
        /// returns there, while closing without typing ends the sale in Initial.
        /// </summary>
        [Theory]
        [InlineData(false, true, T.CloseClicked, S.DiscountOffer)]
        [InlineData(false, true, T.EnterKeyGetKey, S.Offer)]
        [InlineData(true, true, T.EnterKeyGetKey, S.DiscountOffer)]
        [InlineData(true, false, T.CloseClicked, S.Initial)]
        public void KeyEntryReturnsToTheOfferItCameFromOrEndsAfterTheDiscount(bool fromDiscount, bool typed, T trigger, S expected)
        {
            _machine.Fire(T.OfferShow);
            // Closing the first offer is how a case reaches the discount offer before asking for
            // key entry.
            if (fromDiscount)
                _machine.Fire(T.CloseClicked);
            _machine.Fire(T.OfferAlreadyHaveKeyClicked);
            if (typed)
                _machine.Fire(T.EnterKeyTyping, "S");

            _machine.Fire(trigger);

            Assert.Equal(expected, _machine.CurrentState);
            // Completed is expected exactly when the run ends in Initial and in no other case.
            Assert.Equal(expected == S.Initial, _events.Contains("Completed"));
        }

        [Fact]
        public void InstalledKeyIsShownAndClosingReturnsToInitialWithoutCompleting()
        {
            // Entered straight from Initial with a key argument, with no offer shown first.
            _machine.Fire(T.EnterKeyInstalledShow, "OLD");
            Assert.Equal(S.EnterKeyInstalled, _machine.CurrentState);
            _machine.Fire(T.CloseClicked);

            // Closing the installed-key view raises no Completed, unlike the sale paths.
            Assert.Equal(new[] { "Installed OLD" }, _events);
            Assert.Equal(S.Initial, _machine.CurrentState);
        }
    }
}
