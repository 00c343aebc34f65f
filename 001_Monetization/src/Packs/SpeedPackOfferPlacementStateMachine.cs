namespace Monetization.Packs
{
    /// <summary>
    /// Where the speed pack offer was last asked for; each handler moves it to the placement its
    /// name says.
    /// </summary>
    public class SpeedPackOfferPlacementStateMachine : ISpeedPackOfferPlacementStateMachine
    {
        public enum Placement
        {
            None,
            ConversionWindow,
            TrayOffer,
            HelpMenu
        }

        public Placement CurrentPlacement { get; private set; }

        public void HandleButtonOnConversionWindowClicked()
        {
            CurrentPlacement = Placement.ConversionWindow;
        }

        public void HandleButtonOnTrayOfferClicked()
        {
            CurrentPlacement = Placement.TrayOffer;
        }

        public void HandleHelpMenuButtonClicked()
        {
            CurrentPlacement = Placement.HelpMenu;
        }
    }
}
