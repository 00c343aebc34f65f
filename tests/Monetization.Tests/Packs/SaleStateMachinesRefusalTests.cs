using System;
using Monetization.Packs.ExitOfferWithFastSpring;
using Monetization.Packs.ExitOfferWithStripe;
using Monetization.Packs.Gold;
using Monetization.Packs.InfinitePackWithStripe;
using Monetization.Packs.SuperSpeedWithFastSpring;
using Monetization.Packs.WebWithFastSpring;
using Monetization.Tests.TestDoubles;
using Xunit;

namespace Monetization.Tests.Packs
{
    public class SaleStateMachinesRefusalTests
    {
        [Theory]
        [InlineData("Gold")]
        [InlineData("Web")]
        [InlineData("SuperSpeed")]
        [InlineData("InfiniteWithStripe")]
        [InlineData("ExitOffer")]
        [InlineData("StripeExitOffer")]
        public void RefusedTriggerThrowsListingTheTriggersFiredNewestFirstOnce(string machine)
        {
            var fire = Machine(machine);
            var nl = Environment.NewLine;
            fire("OfferShow");

            var first = Assert.Throws<InvalidOperationException>(() => fire("EnterKeyAccept"));
            var second = Assert.Throws<InvalidOperationException>(() => fire("EnterKeyAccept"));

            Assert.EndsWith("Triggers stack:" + nl + "EnterKeyAccept" + nl + "OfferShow" + nl, first.Message);
            Assert.EndsWith("Triggers stack:" + nl + "EnterKeyAccept" + nl, second.Message);
        }

        private static Action<string> Machine(string name)
        {
            var executor = new ImmediateExecutor();
            switch (name)
            {
                case "Gold": return Fire<GoldPackStateMachineTrigger>(new GoldPackStateMachine(executor).Fire);
                case "Web": return Fire<WebPackStateMachineTrigger>(new WebPackStateMachine(executor).Fire);
                case "SuperSpeed": return Fire<SuperSpeedPackStateMachineTrigger>(new SuperSpeedPackStateMachine(executor).Fire);
                case "InfiniteWithStripe": return Fire<InfinitePackStateMachineTriggerWithStripe>(new InfinitePackStateMachineWithStripe(executor).Fire);
                case "ExitOffer": return Fire<ExitOfferStateMachineTrigger>(new ExitOfferSaleStateMachine(executor).Fire);
                default: return Fire<StripeExitOfferStateMachineTrigger>(new StripeExitOfferSaleStateMachine(executor).Fire);
            }
        }

        private static Action<string> Fire<T>(Action<T, object[]> fire)
        {
            return trigger => fire((T) Enum.Parse(typeof(T), trigger), new object[] { "K" });
        }
    }
}
