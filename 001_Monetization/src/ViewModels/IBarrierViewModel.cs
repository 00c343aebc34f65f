/*
 * Raises events when the barrier's offer is accepted or when close is pressed.
 */
using System;

namespace Monetization.ViewModels
{
    public interface IBarrierViewModel
    {
        event Action AcceptOfferPressed;
        event Action ClosePressed;
    }
}
