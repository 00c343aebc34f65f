/*
 * Gives the in-app payment screen its super speed pack title, re-read from resources on every
 * access.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.InApp
{
	public class SuperSpeedPackInAppPaymentTextProvider : IInAppPaymentTextProvider
	{
		public string Title
		{
			get { return Resources.Monetization.FVCInstallDravotoVideoConverterSuperSpeedPack; }
		}
	}
}
