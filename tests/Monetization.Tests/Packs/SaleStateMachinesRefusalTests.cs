using System;
using Monetization.Packs.ExitOfferWithFastSpring;
using Monetization.Packs.ExitOfferWithStripe;
using Monetization.Packs.Gold;
using Monetization.Packs.InfinitePackWithStripe;
using Monetization.Packs.RemoveBranding;
using Monetization.Packs.SuperSale;
using Monetization.Packs.SuperSpeedWithFastSpring;
using Monetization.Packs.WebWithFastSpring;
using Monetization.Tests.TestDoubles;
using Xunit;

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
            fire(allowed);

            var first = Assert.Throws<InvalidOperationException>(() => fire("EnterKeyAccept"));
            var second = Assert.Throws<InvalidOperationException>(() => fire("EnterKeyAccept"));

            Assert.EndsWith("Triggers stack:" + nl + "EnterKeyAccept" + nl + allowed + nl, first.Message);
            Assert.EndsWith("Triggers stack:" + nl + "EnterKeyAccept" + nl, second.Message);
        }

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
                default: return Fire<StripeExitOfferStateMachineTrigger>(new StripeExitOfferSaleStateMachine(executor).Fire);
            }
        }

        private static Action<string> Fire<T>(Action<T, object[]> fire)
        {
            return trigger => fire((T) Enum.Parse(typeof(T), trigger), new object[] { "K" });
        }
    }
}
