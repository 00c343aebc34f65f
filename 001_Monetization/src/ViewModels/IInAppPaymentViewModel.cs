/*
 * In-app payment page: a title, a target URL and a settable animation visibility flag.
 */
using System;

namespace Monetization.ViewModels
{
    public interface IInAppPaymentViewModel
    {
        string Title { get; }
        Uri TargetUrl { get; }
        bool IsAnimationVisible { get; set; }
    }
}
