/*
 * A single action that navigates to the referral page, with no arguments and no result.
 */
namespace Monetization.Services
{
    public interface IReferralSystemService
    {
        void NavigateToReferralPage();
    }
}
