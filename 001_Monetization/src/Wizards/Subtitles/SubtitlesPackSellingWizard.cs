/*
 * Runs the subtitles pack sale flow. The public Handle* methods take user actions from the view
 * models and turn each one into a trigger fired on the state machine. The state machine raises
 * events that the constructor wired to private handlers, and those handlers show windows through
 * the UI service, start payments, activate keys and send analytics. Start picks the entry trigger.
 * The payment handlers read State back to tell whether the click came from the discount offer or
 * the regular offer.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Common.Features;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.Subtitles;
using Monetization.Payments;
using Monetization.Resources;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackForms;

namespace Monetization.Wizards.Subtitles
{
  public class SubtitlesPackSellingWizard : ISubtitlesPackSellingWizard, IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IPackSellingWizardSpy
  {
    /// <summary>
    /// Created once for each wizard. The same id goes into the show-wizard and discount-form
    /// analytics events, so events from one sale session can be linked.
    /// </summary>
    private readonly Guid _wizardSessionId = Guid.NewGuid();
    private readonly IPack _subtitlesPack;
    private readonly ILicenseChecker _licenseChecker;
    private readonly ISubtitlesPackStateMachine _stateMachine;
    private readonly IPackSaleUiService _packSaleUiService;
    private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
    private readonly IAnalytics _analytics;
    private readonly IPaymentSystem _payPalPaymentSystem;
    private readonly IReactivateKeyService _reactivateKeyService;
    private readonly IBusinessFeature _giraffeDisplayCondition;
    private readonly SubtitlesPackPurchaseFormSource _purchaseFormSource;
    private readonly IOfferAnalyticsSender _offerAnalyticsSender;
    private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
    private readonly ICompatibilityChecker _inAppCompatibilityChecker;
    private readonly IPaymentSystem _fastSpringPaymentSystem;
    private readonly IPaymentSystem _inAppFastspringPaymentSystem;

    /// <summary>
    /// A plain cast, so reading this throws InvalidCastException if the injected UI service does
    /// not also implement IPackSaleUiServiceSpy.
    /// </summary>
    public IPackSaleUiServiceSpy PackSaleUiService
    {
      get { return (IPackSaleUiServiceSpy)_packSaleUiService; }
    }

    public SubtitlesPackSellingWizard(IPack subtitlesPack,
                                      ILicenseChecker licenseChecker,
                                      ISubtitlesPackStateMachine stateMachine,
                                      IPackSaleUiService packSaleUiService,
                                      IKeyActivationStatisticsSender keyActivationStatisticsSender,
                                      IAnalytics analytics,
                                      IPaymentSystem payPalPaymentSystem,
                                      IReactivateKeyService reactivateKeyService,
                                      IBusinessFeature giraffeDisplayCondition,
                                      SubtitlesPackPurchaseFormSource purchaseFormSource,
                                      IOfferAnalyticsSender offerAnalyticsSender,
                                      IDiscountOfferAnalyticsSender discountOfferAnalyticsSender,
                                      ICompatibilityChecker inAppCompatibilityChecker,
                                      IPaymentSystem fastSpringPaymentSystem,
                                      IPaymentSystem inAppFastspringPaymentSystem)
    {
      _subtitlesPack = subtitlesPack;
      _licenseChecker = licenseChecker;
      _stateMachine = stateMachine;
      _packSaleUiService = packSaleUiService;
      _keyActivationStatisticsSender = keyActivationStatisticsSender;
      _analytics = analytics;
      _payPalPaymentSystem = payPalPaymentSystem;
      _reactivateKeyService = reactivateKeyService;
      _giraffeDisplayCondition = giraffeDisplayCondition;
      _purchaseFormSource = purchaseFormSource;
      _offerAnalyticsSender = offerAnalyticsSender;
      _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
      _fastSpringPaymentSystem = fastSpringPaymentSystem;
      _inAppCompatibilityChecker = inAppCompatibilityChecker;
      _inAppFastspringPaymentSystem = inAppFastspringPaymentSystem;

      // The wizard passes itself twice so the view models can call back into the Handle* methods
      // below.
      _packSaleUiService.InitializeViewModels(this, this);
      // These subscriptions must exist before Start is called, or the first trigger's event would
      // reach no handler. They are never removed here, so the state machine holds a reference to
      // this wizard for as long as it lives.
      _stateMachine.OfferShow += ShowOffer;
      _stateMachine.DiscountOfferShow += ShowDiscountOffer;
      _stateMachine.EnterKeyShow += KeyEnter;
      _stateMachine.PayPalShoppingCartOpening += PayPalShoppingCartOpening;
      _stateMachine.EnterKeyTyping += KeyEnterTyping;
      _stateMachine.EnterKeyAccept += KeyEnterAccept;
      _stateMachine.SuccessDialog += ShowSuccessDialog;
      _stateMachine.EnterKeyInstalled += EnterKeyInstalled;
      // The lambda reads Completed when the event is raised, not now, so outside subscribers added
      // after construction are still notified.
      _stateMachine.Completed += () => Completed?.Invoke();
      _stateMachine.UrlFastspringOpening += UrlFastspringOpening;
    }

    public SubtitlesPackSellingState State
    {
      get { return _stateMachine.CurrentState; }
    }

    public event Action Completed;

    /// <summary>
    /// An installed pack jumps straight to the installed-key view, with its current license key as
    /// the trigger parameter. Any other pack starts at the offer.
    /// </summary>
    public void Start()
    {
      if (_subtitlesPack.IsInstalled)
      {
        _stateMachine.Fire(SubtitlesPackStateMachineTrigger.EnterKeyInstalledShow, _subtitlesPack.GetLicense().Key);
        return;
      }
      _stateMachine.Fire(SubtitlesPackStateMachineTrigger.OfferShow);
    }

    private void ShowOffer(object sender, EventArgs e)
    {
      SendShowOfferEvent(PackType.SubtitlesPack.ToString());
      _packSaleUiService.ShowOffer();
    }

    /// <summary>
    /// When the condition does not apply, no discount form is shown. The step is skipped by firing
    /// CloseClicked, as if the user had closed it.
    /// </summary>
    private void ShowDiscountOffer(object sender, EventArgs e)
    {
      if (_giraffeDisplayCondition.IsApplicable())
      {
        SendShowDiscountOfferEvent(PackType.SubtitlesPack.ToString());
        _packSaleUiService.ShowDiscountOffer();
      }
      else
      {
        HandleClose();
      }
    }

    private void KeyEnter(object sender, EventArgs e)
    {
      _analytics.HandleEvent(new ShowInsertKeyWindowEvent());
      _packSaleUiService.ShowEnterKey();
    }

    /// <summary>
    /// Each click builds PaymentInfo with a new Guid, so two clicks give two separate payments.
    /// Analytics must run before UrlOpened is fired, because SendAnalyticsOnPaypalButtonClicked
    /// reads State to tell discount from regular, and firing the trigger first could change State.
    /// </summary>
    private void PayPalShoppingCartOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
    {
      var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
      _payPalPaymentSystem.Pay(paymentInfo);
      // analytics
      SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs);
      _stateMachine.Fire(SubtitlesPackStateMachineTrigger.UrlOpened);
    }

    private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
    {
      KeyValidationResult keyValidationResult = null;
      // The check runs inside the UI service's disabled key-entry context. The result comes out
      // through the captured local.
      _packSaleUiService.ExecuteInDisabledKeyEnterContext(() => keyValidationResult = _licenseChecker.CheckKey(e.Key, true));
      // The reactivate service sees the validation result before the UI applies it.
      _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);
      _packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
    }

    /// <summary>
    /// The key is activated and reported before the success trigger fires. The statistics sender
    /// may be null, and activation still goes ahead without it. The enter-key window is closed
    /// last.
    /// </summary>
    private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
    {
      _subtitlesPack.Activate(e.Key);
      _keyActivationStatisticsSender?.SendKeyActivation(e.Key);
      _stateMachine.Fire(SubtitlesPackStateMachineTrigger.SuccessDialogShow);
      _packSaleUiService.CloseEnterKey();
    }

    private void ShowSuccessDialog(object sender, EventArgs e)
    {
      _packSaleUiService.ShowSuccessDialog();
    }

    private void EnterKeyInstalled(object sender, KeyChangedEventArgs e)
    {
      _packSaleUiService.ShowEnterKeyInstalled(e.Key);
    }

    public void HandleClose()
    {
      _stateMachine.Fire(SubtitlesPackStateMachineTrigger.CloseClicked);
    }

    public void HandleAlreadyHaveKey()
    {
      _stateMachine.Fire(SubtitlesPackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
    }

    /// <summary>
    /// The chosen offer travels as the trigger parameter. PayPal and card go through separate
    /// triggers, and each leads to its own handler further down.
    /// </summary>
    public void HandlePayWithPayPal(IOffer offer)
    {
      _stateMachine.Fire(SubtitlesPackStateMachineTrigger.OfferPayPalButtonClicked, offer);
    }

    public void HandlePayWithCard(IOffer offer)
    {
      _stateMachine.Fire(SubtitlesPackStateMachineTrigger.OfferFastSpringButtonClicked, offer);
    }

    public void HandleKeyChanged(string key)
    {
      _stateMachine.Fire(SubtitlesPackStateMachineTrigger.EnterKeyTyping, key);
    }

    public void HandleEnteredKeyAccept(string key)
    {
      _stateMachine.Fire(SubtitlesPackStateMachineTrigger.EnterKeyAccept, key);
    }

    public void HandleGetKeyLink()
    {
      _stateMachine.Fire(SubtitlesPackStateMachineTrigger.EnterKeyGetKey);
    }

    /// <summary>
    /// Reactivation does not go through the state machine, so no trigger fires and no success
    /// dialog is shown. If TryReactivateKey returns false, nothing happens.
    /// </summary>
    public void HandleReactivateKeyLink(string key)
    {
      if (_reactivateKeyService.TryReactivateKey(key))
      {
        _subtitlesPack.Activate(key);
        _keyActivationStatisticsSender?.SendKeyActivation(key);
        _packSaleUiService.CloseEnterKey();
      }
    }

    /// <summary>
    /// This wizard has no free-key path, and calling this always throws.
    /// </summary>
    public void HandleGetFreeKeyLink(string key)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// ShowPackOfferEvent always carries the fixed name "Subtitles Pack", while packName goes only
    /// to the offer analytics sender. The purchase source picks the show-wizard event type. For
    /// example, FromAds gives SubtitlesPackShowWizardFromAdsEvent with this session's id, and any
    /// unlisted value falls back to SubtitlesPackShowWizardEvent.
    /// </summary>
    private void SendShowOfferEvent(string packName)
    {
      _analytics.HandleEvent(new ShowPackOfferEvent("Subtitles Pack"));
      _offerAnalyticsSender.SendShowOfferEvent(packName);
      IEvent wizardShowed;
      switch (_purchaseFormSource)
      {
        case SubtitlesPackPurchaseFormSource.FromMenu:
          wizardShowed = new SubtitlesPackShowWizardFromMenuEvent(_wizardSessionId);
          break;
        case SubtitlesPackPurchaseFormSource.FromAds:
          wizardShowed = new SubtitlesPackShowWizardFromAdsEvent(_wizardSessionId);
          break;
        case SubtitlesPackPurchaseFormSource.FromEditor:
          wizardShowed = new SubtitlesPackShowWizardFromEditorEvent(_wizardSessionId);
          break;
        case SubtitlesPackPurchaseFormSource.FromConversion:
          wizardShowed = new SubtitlesPackShowWizardFromConversionEvent(_wizardSessionId);
          break;
        case SubtitlesPackPurchaseFormSource.FromMainWindow:
          wizardShowed = new SubtitlesPackShowWizardFromMainWindowEvent(_wizardSessionId);
          break;
        default:
          wizardShowed = new SubtitlesPackShowWizardEvent(_wizardSessionId);
          break;
      }
      _analytics.HandleEvent(wizardShowed);
    }

    /// <summary>
    /// The discount path sends the "Giraffe Subtitles Pack" events together with the session id,
    /// and the packName goes to the discount analytics sender.
    /// </summary>
    private void SendShowDiscountOfferEvent(string packName)
    {
      _analytics.HandleEvent(new ShowPackOfferEvent("Giraffe Subtitles Pack"));
      _analytics.HandleEvent(new GiraffeSubtitlesPackShowFormEvent(_wizardSessionId));
      _discountOfferAnalyticsSender.SendShowDiscountOfferEvent(packName);
    }

    /// <summary>
    /// When State is OpenPayPalUrlFromDiscount, only the discount events are sent. Otherwise
    /// OneYear and Unlimited offers each get their own click event, and other offer types get none,
    /// though every regular offer still reaches SendPaySelectedEvent.
    /// </summary>
    private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
    {
      if (State == SubtitlesPackSellingState.OpenPayPalUrlFromDiscount)
      {
        _analytics.HandleEvent(new GiraffeSubtitlesPackPayPalClickEvent());
        _discountOfferAnalyticsSender.SendPaySelectedDiscountEvent(offerAcceptedEventArgs.Offer, "paypal");
      }
      else
      {
        if (offerAcceptedEventArgs.Offer.Type == OfferType.OneYear)
        {
          _analytics.HandleEvent(new SubtitlesPackPayPalOneYearClickEvent());
        }
        else if (offerAcceptedEventArgs.Offer.Type == OfferType.Unlimited)
        {
          _analytics.HandleEvent(new SubtitlesPackPayPalUnlimitedClickEvent());
        }
        _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal");
      }

      // The shared click event is sent in both cases, tagged "PP" with the offer type name. For
      // example, a regular Unlimited offer gives ("Subtitles Pack", "PP", "Unlimited").
      _analytics.HandleEvent(State == SubtitlesPackSellingState.OpenPayPalUrlFromDiscount
        ? new ClickPaymentButtonEvent("Giraffe Subtitles Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString())
        : new ClickPaymentButtonEvent("Subtitles Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString()));
    }

    /// <summary>
    /// Analytics come first here too, since they read State before UrlOpened can change it.
    /// </summary>
    private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
    {
      // analytics
      SendAnalyticsOnPayWithCardButtonClicked(offerAcceptedEventArgs);
      // FastSpring code
      var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
      // The compatibility check picks the in-app FastSpring system. If it fails, the regular
      // FastSpring system is used with the same PaymentInfo.
      if (_inAppCompatibilityChecker.IsCompatible())
      {
        _inAppFastspringPaymentSystem.Pay(paymentInfo);
      }
      else
      {
        _fastSpringPaymentSystem.Pay(paymentInfo);
      }
      _stateMachine.Fire(SubtitlesPackStateMachineTrigger.UrlOpened);
    }

    /// <summary>
    /// Unlike the PayPal path, there are no per-type or pay-selected events here. Only the click
    /// event is sent, tagged "FS", with the discount or regular name chosen by State.
    /// </summary>
    private void SendAnalyticsOnPayWithCardButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
    {
      _analytics.HandleEvent(State == SubtitlesPackSellingState.OpenFastSpringUrlFromDiscount
        ? new ClickPaymentButtonEvent("Giraffe Subtitles Pack", "FS", offerAcceptedEventArgs.Offer.Type.ToString())
        : new ClickPaymentButtonEvent("Subtitles Pack", "FS", offerAcceptedEventArgs.Offer.Type.ToString()));
    }
  }
}
