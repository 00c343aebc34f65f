/*
 * Tests the infinite pack wizard whose card path opens a Stripe shopping cart from a cart factory
 * instead of paying through a host payment system. The nested Carts factory keeps the last cart it
 * built. Cart exposes Pay, Paid and Close, which raise the events the wizard listens to, so a test
 * plays the checkout step by step. The tests check the barrier popup shown before the offer, the
 * offer and price handed to the cart, PayPal payment followed by key activation, and an installed
 * pack whose key is shown without being checked.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Analytics.Events.ShoppingCartEvents;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.Tests.TestDoubles;
using Monetization.ViewModels;
using Monetization.Wizards.InfinitePackWithStripe;
using Xunit;

namespace Monetization.Tests.Wizards
{
    public class InfinitePackSellingWizardWithStripeTests
    {
        private readonly TestHost _host = new TestHost();
        private readonly TestPack _pack = new TestPack();
        /// <summary>
        /// Passed to the factory and kept here so the test can reach the cart the wizard asked for.
        /// </summary>
        private readonly Carts _carts = new Carts();
        private int _completed;

        private IPackStateViewModel Container => _host.Shown.OfType<IPackStateViewModel>().First();

        private IInfinitePackSellingWizardWithStripe Create()
        {
            var prices = new TestPrices();
            var wizard = new InfinitePackSellingWizardFactoryWithStripe(_pack, _host, prices, new KeyValidationTexts(), _host,
                _host, _host, _host, _host.PaymentSystem("paypal"), _carts, _host, _host, prices).CreateInstance();
            wizard.Completed += () => _completed++;
            return wizard;
        }

        [Fact]
        public void FactorySellsThroughTheBarrierAndTheHostsStripeCartToKeyEntry()
        {
            Create().Start();
            // Start first shows the audio duration popup, and accepting it opens the offer; Single
            // fails if that popup was shown zero times or more than once.
            _host.Shown.OfType<AudioDurationConstraintPopupViewModel>().Single().AcceptCommand.Execute(null);
            Assert.True(Container.OfferViewModel.IsVisible);

            // The selected offer type decides the product and price the cart receives, asserted
            // below as FmpUnlimited at 9.
            Container.OfferViewModel.SelectedOfferType = OfferType.Unlimited;
            Container.OfferViewModel.PayWithCardCommand.Execute(null);
            // The cart is driven in order: pay click, successful payment with a key, then close.
            // Key entry is expected to be visible only after the close.
            var cart = _carts.Last;
            Assert.Contains(cart, _host.Shown);
            cart.Pay();
            cart.Paid("CART-KEY");
            cart.Close();
            Assert.True(Container.EnterKeyViewModel.IsVisible);
            Container.EnterKeyViewModel.Key = "ABC";
            Assert.True(Container.EnterKeyViewModel.IsCrossVisible);
            Container.CloseCommand.Execute(null);

            Assert.Equal(Products.FmpUnlimited, cart.Payment.Offer.Product);
            Assert.Equal(9m, cart.Payment.Offer.TotalPrice);
            Assert.Contains(_host.Events, e => e is PayButtonClick);
            // Filters the log to close and check entries and requires exactly this order: barrier
            // popup, cart, key check, container.
            Assert.Equal(new[] { "close AudioDurationConstraintPopupViewModel", "close Cart", "check ABC", "close PackStateViewModel" },
                _host.Log.Where(l => l.StartsWith("close") || l.StartsWith("check")));
            // The Stripe cart path leaves the host's payment list empty, unlike the PayPal and
            // card payment systems.
            Assert.Empty(_host.Payments);
            Assert.Equal(1, _completed);
        }

        [Fact]
        public void PayPalPaymentThenAnAcceptedKeyActivatesThePackAndCompletes()
        {
            _host.AcceptKeys = true;
            // Skips the barrier popup, so the offer is on screen at once.
            Create().StartWithoutBarrier();

            Container.OfferViewModel.PayPalCommand.Execute(null);
            Container.EnterKeyViewModel.Key = "KEY";
            Container.EnterKeyViewModel.EnterKeyCommand.Execute(null);

            // With no offer type selected, the PayPal command pays for Fmp1Year.
            Assert.Equal(new[] { "pay paypal Fmp1Year" }, _host.Payments);
            Assert.Equal("KEY", _pack.ActivatedKey);
            Assert.Contains("success dialog", _host.Log);
            Assert.Equal(1, _completed);
        }

        [Fact]
        public void InstalledPackShowsItsKeyUnchecked()
        {
            _pack.IsInstalled = true;
            // An installed pack opens straight into key entry, filled with the installed key.
            Create().ShowEnterKeyInstalled();

            Assert.True(Container.EnterKeyViewModel.IsVisible);
            Assert.Equal("INSTALLED-KEY", Container.EnterKeyViewModel.Key);
            Assert.DoesNotContain("check INSTALLED-KEY", _host.Log);
        }

        /// <summary>
        /// Builds a Cart for each payment and keeps only the latest in Last, so each test expects a
        /// single checkout.
        /// </summary>
        private class Carts : IStripeShoppingCartViewModelFactory
        {
            public Cart Last;

            public IShoppingCartViewModel CreateViewModel(IPaymentInfo paymentInfo) => Last = new Cart(paymentInfo);
        }

        /// <summary>
        /// The host's Stripe cart for one payment; the test plays its buttons and the payment outcome.
        /// </summary>
        private class Cart : IShoppingCartViewModel
        {
            /// <summary>
            /// Payment info the wizard handed over; the assertions read its offer product and total
            /// price from here.
            /// </summary>
            public readonly IPaymentInfo Payment;

            public Cart(IPaymentInfo payment)
            {
                Payment = payment;
            }

            /// <summary>
            /// The commands are null because tests raise the cart's events directly instead of
            /// pressing buttons.
            /// </summary>
            public ICommand CloseCommand => null;
            public ICommand ClosePopupCommand => null;
            public ICommand PayWithStripeCommand => null;
            public ICommand PayWithPayPalCommand => null;
            public ICommand InputFieldGotFocusCommand => null;
            public ICommand TermsOfUseClickCommand => null;
            /// <summary>
            /// The setter discards its value, and nothing reads it back.
            /// </summary>
            public bool PayPalPaymentOptionButtonChecked { set { } }

            public event EventHandler<PayButtonClickedEventArgs> OnPayButtonClicked;
            public event EventHandler<PayWithPayPalButtonClickedEventArgs> OnPayWithPayPalButtonClicked;
            public event Action ClosePressed;
            public event Action CardPreCheckFail;
            public event EventHandler<SuccessfulPaymentEventArgs> PaymentProcessSuccessful;
            public event EventHandler<PayPalOpenedEventArgs> PayPalTabOpened;
            public event Action PayPalTabClosed;
            public event Action PaymentProcessFail;

            /// <summary>
            /// Each raise uses ?. and so does nothing when the wizard has not subscribed to that
            /// event.
            /// </summary>
            public void Pay() => OnPayButtonClicked?.Invoke(this, new PayButtonClickedEventArgs(Payment));
            public void Paid(string key) => PaymentProcessSuccessful?.Invoke(this, new SuccessfulPaymentEventArgs(Payment, key));
            public void Close() => ClosePressed?.Invoke();
        }
    }
}
