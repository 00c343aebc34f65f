/*
 * Drives the pack-sale and already-have-key UI services through their view models and checks the
 * calls they make. The Handler stands in for all three result-handler interfaces and writes to the
 * same list as TestHost, so host calls such as show and close interleave with handler callbacks in
 * one ordered log. Tests cover paying for the selected offer, refused keys, closing, disabling the
 * key field while an action runs and how installed and received keys differ.
 */
using System;
using System.Collections.Generic;
using Common.Tools;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.DesignProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Tests.TestDoubles;
using Xunit;

namespace Monetization.Tests.Services
{
    public class UiServicesTests
    {
        /// <summary>
        /// Same product, different types, so the offer a command acts on shows up as its type in
        /// the log.
        /// </summary>
        private static readonly IOffer Year = new Offer(4m, Products.FvcPackGold, PackType.GoldPack, OfferType.Year, Currency.Usd);
        private static readonly IOffer Unlimited = new Offer(5m, Products.FvcPackGold, PackType.GoldPack, OfferType.Unlimited, Currency.Usd);

        private readonly TestHost _host = new TestHost();
        private readonly AlreadyHaveKeyTexts _texts = new AlreadyHaveKeyTexts();
        /// <summary>
        /// Built in the constructor because it needs _host.Log, which a field initializer cannot
        /// reach.
        /// </summary>
        private readonly Handler _handler;

        public UiServicesTests()
        {
            _handler = new Handler(_host.Log);
        }

        /// <summary>
        /// Each method only logs a tag; HandleReactivateKeyLink and HandleReactivateKey write the
        /// same tag.
        /// </summary>
        private class Handler : IOfferResultHandler, IEnterKeyResultHandler, IAlreadyHaveKeyResultHandler
        {
            private readonly List<string> _calls;

            public Handler(List<string> calls)
            {
                _calls = calls;
            }

            public void HandleClose() => _calls.Add("handle close");
            public void HandleAlreadyHaveKey() => _calls.Add("already have key");
            public void HandlePayWithPayPal(IOffer offer) => _calls.Add("paypal " + offer.Type);
            public void HandlePayWithCard(IOffer offer) => _calls.Add("card " + offer.Type);
            public void HandleKeyChanged(string key) => _calls.Add("key " + key);
            public void HandleEnteredKeyAccept(string key) => _calls.Add("accept " + key);
            public void HandleGetKeyLink() => _calls.Add("get key");
            public void HandleReactivateKeyLink(string key) => _calls.Add("reactivate " + key);
            public void HandleGetFreeKeyLink(string key) => _calls.Add("free key " + key);
            public void HandleCancel() => _calls.Add("cancel");
            public void HandleReactivateKey(string key) => _calls.Add("reactivate " + key);
        }

        /// <summary>
        /// InitializeViewModels must run before ContainerViewModel is used; every test that needs
        /// the container goes through this method.
        /// </summary>
        private PackSaleUiService CreatePackSale()
        {
            var factory = new PackViewModelsFactory(_texts, new GoldPackFormsTextProvider(), new GoldPackFeaturesTextProvider(),
                new DefaultOfferDesignProvider(), DiscountOfferViewModelFactory.GetStub(), new[] { Year, Unlimited });
            var service = new PackSaleUiService(factory, _host, _host);
            service.InitializeViewModels(_handler, _handler);
            return service;
        }

        [Fact]
        public void PackSalePaysForTheSelectedOfferThenCrossesARefusedKey()
        {
            var service = CreatePackSale();
            var container = service.ContainerViewModel;

            service.ShowOffer();
            // Set before the card command so the handler receives the Unlimited offer.
            container.OfferViewModel.SelectedOfferType = OfferType.Unlimited;
            container.OfferViewModel.PayWithCardCommand.Execute(null);
            service.ShowEnterKey();
            container.EnterKeyViewModel.Key = "abc";
            // A refused key leaves key entry shown, hides the offer and shows the cross, adding
            // nothing to the log.
            service.ApplyKeyValidationResult(new KeyValidationResult(false));

            Assert.True(container.EnterKeyViewModel.IsVisible);
            Assert.False(container.OfferViewModel.IsVisible);
            Assert.True(container.EnterKeyViewModel.IsCrossVisible);

            service.ShowSuccessDialog();
            container.CloseCommand.Execute(null);
            // "key abc" comes from setting Key, not from validation; closing logs the host's close
            // before the handler's close.
            Assert.Equal(new[] { "show PackStateViewModel", "card Unlimited", "key abc", "success dialog", "close PackStateViewModel", "handle close" }, _host.Log);
        }

        [Fact]
        public void AlreadyHaveKeyCrossesARefusedKeyAndClosesOnCancel()
        {
            var service = new AlreadyHaveKeyUiService(_host);
            service.InitializeViewModel(_texts, _handler);
            var viewModel = service.AlreadyHaveKeyViewModel;

            service.ShowEnterKey();
            viewModel.Key = "abc";
            service.ApplyKeyValidationResult(new KeyValidationResult(false));
            Assert.True(viewModel.IsCrossVisible);

            // Closing this view reaches the handler as cancel, not as close.
            viewModel.CloseCommand.Execute(null);
            Assert.Equal(new[] { "show AlreadyHaveKeyViewModel", "key abc", "close AlreadyHaveKeyViewModel", "cancel" }, _host.Log);
        }

        [Fact]
        public void KeyFieldIsDisabledWhileTheActionRunsAndEnabledAfterEvenIfItThrows()
        {
            var service = CreatePackSale();
            var enterKey = service.ContainerViewModel.EnterKeyViewModel;
            var disabledWhileRunning = new List<bool>();

            // The field must be disabled inside the action and enabled afterwards; with a throwing
            // action the exception still reaches the caller and the field is enabled again.
            service.ExecuteInDisabledKeyEnterContext(() => disabledWhileRunning.Add(enterKey.IsEnterKeyFieldDisabled));
            Assert.False(enterKey.IsEnterKeyFieldDisabled);
            Assert.Throws<TimeoutException>(() => service.ExecuteInDisabledKeyEnterContext(() =>
            {
                disabledWhileRunning.Add(enterKey.IsEnterKeyFieldDisabled);
                throw new TimeoutException();
            }));

            Assert.Equal(new[] { true, true }, disabledWhileRunning);
            Assert.False(enterKey.IsEnterKeyFieldDisabled);
        }

        [Fact]
        public void AnInstalledKeyIsNotCheckedAgainButAReceivedKeyIs()
        {
            var service = CreatePackSale();

            // The installed key adds nothing to the log, while the received key reaches the
            // key-changed handler as typing would.
            service.ShowEnterKeyInstalled("installed");
            service.ShowReceivedKey("received");

            Assert.Equal(new[] { "show PackStateViewModel", "key received" }, _host.Log);
        }
    }
}
