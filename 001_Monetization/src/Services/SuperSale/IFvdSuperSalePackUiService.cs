/*
 * UI driver for the Fvd super sale, with the Fvc variant's members minus the shopping cart.
 * InitializeViewModels takes the handlers, and the other members show or close screens and apply
 * key validation results.
 */
using Common.Tools;
using Monetization.ResultHandlers;
using Monetization.ViewModels;

namespace Monetization.Services.SuperSale
{
    public interface IFvdSuperSalePackUiService
    {
        void InitializeViewModels(IOfferResultHandler handler, IEnterKeyResultHandler enterKeyHandler);

        void ShowOffer();

        void ShowEnterKey();

        void ShowEnterKeyInstalled(string key);

        void ApplyKeyValidationResult(KeyValidationResult keyValidationResult);

        void ShowSuccessDialog();

        void CloseEnterKey();

        void ExecuteInDisabledKeyEnterContext(System.Action action);
    }
}
