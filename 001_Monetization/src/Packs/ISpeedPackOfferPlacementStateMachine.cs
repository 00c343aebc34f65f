/*
 * Defines the contract for a component that reports where the speed-pack offer is placed and
 * accepts three button-click notifications.
 */
namespace Monetization.Packs
{
    public interface ISpeedPackOfferPlacementStateMachine
    {
        /// <summary>
        /// Placement is a type reached through the name SpeedPackOfferPlacementStateMachine.
        /// </summary>
        SpeedPackOfferPlacementStateMachine.Placement CurrentPlacement { get; }
        void HandleButtonOnConversionWindowClicked();
        void HandleButtonOnTrayOfferClicked();
        void HandleHelpMenuButtonClicked();
    }
}
