/*
 * Checks the trigger stack that sale state machines put in the message of the
 * InvalidOperationException thrown for a refused trigger. Machine builds a machine from its name
 * and wraps its Fire as an Action<string>, and Fire<T> parses the name into that machine's trigger
 * enum. That lets the same test body run against every machine kind. The first test expects
 * triggers to be listed newest first, and expects a refused trigger reported once not to reappear
 * in the next refusal. The second expects a pass back to Initial to leave only the newly refused
 * trigger in the stack.
 */
using System;
using Monetization.Packs.ExitOfferWithFastSpring;
using Monetization.Packs.ExitOfferWithStripe;
using Monetization.Packs.Gold;
using Monetization.Packs.InfinitePackWithStripe;
using Monetization.Packs.Mega;
using Monetization.Packs.Mp3Pack;
using Monetization.Packs.RemoveBranding;
using Monetization.Packs.Subtitles;
using Monetization.Packs.SuperSale;
using Monetization.Packs.SuperSpeedWithFastSpring;
using Monetization.Packs.WebWithFastSpring;
using Monetization.Tests.TestDoubles;
using Xunit;
using InAppExitOffer = Monetization.Packs.ExitOffer;

namespace Monetization.Tests.Packs
{
    public class SaleStateMachinesRefusalTests
    {
        [Theory]
        [InlineData("Gold", "OfferShow")]
        [InlineData("Web", "OfferShow")]
        [InlineData("SuperSpeed", "OfferShow")]
        [InlineData("InfiniteWithStripe", "OfferShow")]
        [InlineData("ExitOffer", "OfferShow")]
        [InlineData("StripeExitOffer", "OfferShow")]
        [InlineData("RemoveBranding", "OfferShow")]
        [InlineData("FvcSuperSale", "OfferAlreadyHaveKeyClicked")]
        public void RefusedTriggerThrowsListingTheTriggersFiredNewestFirstOnce(string machine, string allowed)
        {
            var fire = Machine(machine);
            var nl = Environment.NewLine;
            // This trigger is accepted from the starting state. For FvcSuperSale the row uses
            // OfferAlreadyHaveKeyClicked instead of OfferShow.
            fire(allowed);

            // Both calls fire the same refused trigger. The first message lists it above the
            // allowed trigger, and the second lists only the refused trigger, so the earlier
            // entries are gone after the first refusal.
            var first = Assert.Throws<InvalidOperationException>(() => fire("EnterKeyAccept"));
            var second = Assert.Throws<InvalidOperationException>(() => fire("EnterKeyAccept"));

            Assert.EndsWith("Triggers stack:" + nl + "EnterKeyAccept" + nl + allowed + nl, first.Message);
            Assert.EndsWith("Triggers stack:" + nl + "EnterKeyAccept" + nl, second.Message);
        }

        [Theory]
        [InlineData("Gold")]
        [InlineData("Web")]
        [InlineData("SuperSpeed")]
        [InlineData("ExitOffer")]
        [InlineData("StripeExitOffer")]
        [InlineData("RemoveBranding")]
        [InlineData("FvcSuperSale")]
        [InlineData("FvdSuperSale")]
        [InlineData("Mp3")]
        [InlineData("Subtitles")]
        [InlineData("Mega")]
        [InlineData("InAppExitOffer")]
        public void RefusalAfterAPassBackToInitialListsOnlyTheTriggersOfTheNewPass(string machine)
        {
            var fire = Machine(machine);
            // These two triggers make one pass that the test name says ends back in Initial. The
            // refusal that follows must not list either of them.
            fire("EnterKeyInstalledShow");
            fire("CloseClicked");

            var refused = Assert.Throws<InvalidOperationException>(() => fire("EnterKeyAccept"));

            Assert.EndsWith("Triggers stack:" + Environment.NewLine + "EnterKeyAccept" + Environment.NewLine, refused.Message);
        }

        /// <summary>
        /// Each call builds a fresh machine with its own TestHost, so no state is shared between
        /// rows. Any name not matched by a case, including "StripeExitOffer", falls to the default
        /// branch.
        /// </summary>
        private static Action<string> Machine(string name)
        {
            var executor = new TestHost();
            switch (name)
            {
                case "Gold": return Fire<GoldPackStateMachineTrigger>(new GoldPackStateMachine(executor).Fire);
                case "Web": return Fire<WebPackStateMachineTrigger>(new WebPackStateMachine(executor).Fire);
                case "SuperSpeed": return Fire<SuperSpeedPackStateMachineTrigger>(new SuperSpeedPackStateMachine(executor).Fire);
                case "InfiniteWithStripe": return Fire<InfinitePackStateMachineTriggerWithStripe>(new InfinitePackStateMachineWithStripe(executor).Fire);
                case "ExitOffer": return Fire<ExitOfferStateMachineTrigger>(new ExitOfferSaleStateMachine(executor).Fire);
                case "RemoveBranding": return Fire<RemoveBrandingPackStateMachineTrigger>(new RemoveBrandingPackStateMachine(executor).Fire);
                case "FvcSuperSale": return Fire<FvcSuperSalePackStateMachineTrigger>(new FvcSuperSalePackStateMachine(executor).Fire);
                case "FvdSuperSale": return Fire<FvdSuperSalePackStateMachineTrigger>(new FvdSuperSalePackStateMachine(executor).Fire);
                case "Mp3": return Fire<Mp3PackStateMachineTrigger>(new Mp3PackStateMachine(executor).Fire);
                case "Subtitles": return Fire<SubtitlesPackStateMachineTrigger>(new SubtitlesPackStateMachine(executor).Fire);
                case "Mega": return Fire<MegaPackEverywhereStateMachineTrigger>(new MegaPackEverywhereStateMachine(executor).Fire);
                case "InAppExitOffer": return Fire<InAppExitOffer.ExitOfferStateMachineTrigger>(new InAppExitOffer.ExitOfferSaleStateMachine(executor).Fire);
                default: return Fire<StripeExitOfferStateMachineTrigger>(new StripeExitOfferSaleStateMachine(executor).Fire);
            }
        }

        private static Action<string> Fire<T>(Action<T, object[]> fire)
        {
            // Enum.Parse maps the name to the enum member and throws ArgumentException for a name
            // T does not define. Every trigger is fired with the same argument array holding "K".
            // The machine's Fire is taken as a method group matching Action<T, object[]>.
            return trigger => fire((T) Enum.Parse(typeof(T), trigger), new object[] { "K" });
        }
    }
}
