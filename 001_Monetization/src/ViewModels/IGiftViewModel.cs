/*
 * Raises ContinuePressed for the gift screen; it has no other members.
 */
using System;

namespace Monetization.ViewModels
{
    public interface IGiftViewModel
    {
        event Action ContinuePressed;

    }
}
