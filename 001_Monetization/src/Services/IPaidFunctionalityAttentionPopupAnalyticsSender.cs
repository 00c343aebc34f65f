/*
 * Analytics for the paid functionality attention popup: shown, closed, remove-branding clicked and
 * continue clicked.
 */
namespace Monetization.Services
{
    public interface IPaidFunctionalityAttentionPopupAnalyticsSender
    {
        void SendShowPopupEvent();
        void SendClosePopupEvent();
        void SendRemoveBrandingClickEvent();
        void SendContinueClickEvent();
    }
}
