/*
 * Stands in for the many host services that the wizards and view models ask for, so a test can
 * pass one object into all those constructor slots. Calls are recorded as short strings in Log,
 * shown view models in Shown and analytics events in Events, and tests read these back afterwards.
 * Key checking, reactivation, in-app compatibility and the discount offer's applicability follow
 * public flags that a test sets before starting a wizard. TestPack plays the pack whose activation
 * the wizards drive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Analytics;
using Analytics.Events.FVC;
using Common.DravotoDialogs;
using Common.Features;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Common.Tools.Web;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;

namespace Monetization.Tests.TestDoubles
{
    /// <summary>
    /// Plays the host for the wizards, machines, UI services and payment systems: runs actions at
    /// once, writes every call it gets into Log, refuses every key unless a test sets AcceptKeys (or
    /// ReactivateKeys for reactivation), and shows the discount offer unless a test clears ShowDiscount.
    /// </summary>
    internal class TestHost : IExecutor, INavigator, INotifyDialogShower, IAnalytics, ILicenseChecker,
        IKeyActivationStatisticsSender, IReactivateKeyService, ICompatibilityChecker, IBusinessFeature,
        IExtendablePaymentParametersBuilder, IOfferAnalyticsSender, IDiscountOfferAnalyticsSender, IReferralSystemService,
        IWebPaymentAnalyticsSender, IAlreadyHaveKeyTextProvidersFactory, IExitOfferEventsFactory, IUrlOpener
    {
        /// <summary>
        /// Holds additional payment parameters by name. Setting a name twice overwrites it, and
        /// Parameter returns null for a name never set or since removed, which is what tests check
        /// after a wizard ends.
        /// </summary>
        private readonly Dictionary<string, string> _parameters = new Dictionary<string, string>();

        public readonly List<string> Log = new List<string>();
        public readonly List<object> Shown = new List<object>();
        public readonly List<IEvent> Events = new List<IEvent>();
        /// <summary>
        /// Every key check builds its result from this flag, so with the default false every key is
        /// refused.
        /// </summary>
        public bool AcceptKeys;
        public bool ReactivateKeys;
        public bool InAppCompatible;
        /// <summary>
        /// IsApplicable returns this flag, and it is true by default so the discount offer applies
        /// unless a test clears it.
        /// </summary>
        public bool ShowDiscount = true;

        /// <summary>
        /// Picks the payment records out of Log in call order. For example, a system named paddle
        /// paying the MegaPackExit product yields "pay paddle MegaPackExit".
        /// </summary>
        public IEnumerable<string> Payments => Log.Where(l => l.StartsWith("pay "));

        /// <summary>
        /// Each call gives a new recorder under the given name. This lets a test hand distinct
        /// paypal, card and in-app systems to a wizard and tell from Log which one paid.
        /// </summary>
        public IPaymentSystem PaymentSystem(string name) => new RecordingPaymentSystem(this, name);

        /// <summary>
        /// Runs the action on the caller's thread at once, so whatever a wizard schedules has
        /// finished when the triggering call returns and tests can assert straight after.
        /// </summary>
        public void Execute(Action action) => action();
        /// <summary>
        /// Shown keeps the view model itself so tests can find a container by type, while Log gets
        /// only the type name.
        /// </summary>
        public void Show(object viewModel) { Shown.Add(viewModel); Log.Add("show " + viewModel.GetType().Name); }
        public void Close(object viewModel) => Log.Add("close " + viewModel.GetType().Name);
        /// <summary>
        /// This parameterless Show is logged as "success dialog" to tell it apart from view model
        /// shows.
        /// </summary>
        public void Show() => Log.Add("success dialog");
        public void HandleEvent(IEvent analyticsEvent) => Events.Add(analyticsEvent);
        /// <summary>
        /// The tryRequestKey flag is ignored. The key is logged as "check KEY", and then the result
        /// is built from AcceptKeys.
        /// </summary>
        public KeyValidationResult CheckKey(string key, bool tryRequestKey) { Log.Add("check " + key); return new KeyValidationResult(AcceptKeys); }
        public void SendKeyActivation(string key) => Log.Add("activation sent " + key);
        public bool TryReactivateKey(string key) { Log.Add("reactivate " + key); return ReactivateKeys; }
        public void HandleKeyValidationResult(KeyValidationResult keyValidationResult) { }
        public bool IsCompatible() => InAppCompatible;
        public bool IsApplicable() => ShowDiscount;
        public void SetAdditionalParameter(string name, string value) => _parameters[name] = value;
        public bool IsExistsAdditionalParameter(string name) => _parameters.ContainsKey(name);
        public void RemoveAdditionalParameter(string name) => _parameters.Remove(name);
        public string Parameter(string name) => _parameters.TryGetValue(name, out var value) ? value : null;
        public void SendShowOfferEvent(string packName, string source = null) { }
        public void SendPaySelectedEvent(IOffer offer, string paymentSystem, string source = null) { }
        public void SendShowDiscountOfferEvent(string packName, string source = null) { }
        public void SendPaySelectedDiscountEvent(IOffer offer, string paymentSystem, string source = null) { }
        public void NavigateToReferralPage() => Log.Add("referral page");
        public void Send(Guid paymentSessionId) => Log.Add("session " + paymentSessionId);
        public void OpenUrl(Uri url) => Log.Add("open " + url);
        /// <summary>
        /// Both factory methods label their events "Exit Offer". The click event also carries the
        /// payment system name and session id, which tests read back through
        /// ClickPaymentButtonEvent.PaymentSystem.
        /// </summary>
        public IEvent CreateShowOfferEvent() => new ShowPackOfferEvent("Exit Offer");
        public IEvent CreatePaymentButtonClickEvent(string paymentSystem, Guid paymentSessionId) =>
            new ClickPaymentButtonEvent("Exit Offer", paymentSystem, null, paymentSessionId);
        public IAlreadyHaveKeyTextProvider Create(AlreadyHaveKeyTextProviderType type) => new AlreadyHaveKeyTexts();

        /// <summary>
        /// A payment system that only writes "pay &lt;name&gt; &lt;product&gt;" to the host's Log;
        /// it opens nothing and reports no result.
        /// </summary>
        private class RecordingPaymentSystem : IPaymentSystem
        {
            private readonly TestHost _host;
            private readonly string _name;

            public RecordingPaymentSystem(TestHost host, string name)
            {
                _host = host;
                _name = name;
            }

            public void Pay(IPaymentInfo paymentInfo) => _host.Log.Add("pay " + _name + " " + paymentInfo.Offer.Product);
        }
    }

    /// <summary>
    /// The already-have-key texts: each text is its own name.
    /// </summary>
    internal class AlreadyHaveKeyTexts : KeyValidationTexts, IAlreadyHaveKeyTextProvider
    {
        public string PackName { get; set; }
        public string Title => nameof(Title);
    }

    /// <summary>
    /// A pack of the host's: installed or not, remembering the key it was activated with.
    /// </summary>
    internal class TestPack : IPack, ILicense
    {
        /// <summary>
        /// Set by Activate so tests can assert which key the wizard activated; it stays null when
        /// nothing was activated.
        /// </summary>
        public string ActivatedKey;

        public bool IsInstalled { get; set; }
        /// <summary>
        /// The fixed key that tests expect to see prefilled in key entry for an installed pack.
        /// </summary>
        public string Key => "INSTALLED-KEY";
        public bool CanBeUsedOnThisPc => true;
        public event Action<IPack> Activated;

        public void Activate(string key)
        {
            ActivatedKey = key;
            Activated?.Invoke(this);
        }

        /// <summary>
        /// The pack serves as its own license, and every license check passes.
        /// </summary>
        public ILicense GetLicense() => this;
        public bool IsKeyValid() => true;
        public bool IsKeyExpired() => false;
        public bool IsKeyBlacklisted() => false;
        public bool IsKeyActivatedOnAnotherPC() => false;
    }
}
