using Monetization.Packs;
using Xunit;
using P = Monetization.Packs.SpeedPackOfferPlacementStateMachine.Placement;

namespace Monetization.Tests.Packs
{
    public class SpeedPackOfferPlacementStateMachineTests
    {
        [Fact]
        public void EachHandlerMovesTheOfferToItsPlacement()
        {
            var machine = new SpeedPackOfferPlacementStateMachine();
            Assert.Equal(P.None, machine.CurrentPlacement);

            machine.HandleButtonOnTrayOfferClicked();
            Assert.Equal(P.TrayOffer, machine.CurrentPlacement);
            machine.HandleHelpMenuButtonClicked();
            Assert.Equal(P.HelpMenu, machine.CurrentPlacement);
            machine.HandleButtonOnConversionWindowClicked();
            Assert.Equal(P.ConversionWindow, machine.CurrentPlacement);
        }
    }
}
