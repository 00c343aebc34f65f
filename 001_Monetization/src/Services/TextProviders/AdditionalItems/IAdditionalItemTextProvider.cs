/*
 * Title and description texts for one additional item.
 */
namespace Monetization.Services.TextProviders.AdditionalItems
{
    public interface IAdditionalItemTextProvider
    {
        string Title { get; }
        string Description { get; }
    }
}
