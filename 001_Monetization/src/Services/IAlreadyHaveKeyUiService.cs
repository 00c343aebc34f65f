/*
 * Drives the already-have-key dialog. InitializeViewModel supplies the texts and the result
 * handler the dialog reports to. The other methods show or close the dialog and push a key
 * validation result into it.
 */
using Common.Tools;
using Monetization.ResultHandlers;
using Monetization.Services.TextProviders;

namespace Monetization.Services
{
    public interface IAlreadyHaveKeyUiService
    {
        void InitializeViewModel(IAlreadyHaveKeyTextProvider textProvider, IAlreadyHaveKeyResultHandler resultHandler);
        void ShowEnterKey();
        void CloseEnterKey();
        void ApplyKeyValidationResult(KeyValidationResult keyValidationResult);
    }
}
