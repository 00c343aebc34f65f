namespace Monetization.ViewModels
{
    /// <summary>
    /// Indicating that we should control visibility of DataContext.
    /// </summary>
    public interface IViewModelWithVisibility : Common.ViewModels.IViewModelBase
    {
        /// <summary>
        /// Readable and writable so a container can both show and hide this model.
        /// </summary>
        bool IsVisible { get; set; }
    }
}
