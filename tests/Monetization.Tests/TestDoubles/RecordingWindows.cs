using System.Collections.Generic;
using Common.DravotoDialogs;
using Common.Services;

namespace Monetization.Tests.TestDoubles
{
    /// <summary>
    /// The host's navigator and notice dialog: records what is shown and closed, by type name.
    /// </summary>
    internal class RecordingWindows : INavigator, INotifyDialogShower
    {
        public List<string> Calls { get; } = new List<string>();

        public void Show(object viewModel) => Calls.Add("show " + viewModel.GetType().Name);
        public void Close(object viewModel) => Calls.Add("close " + viewModel.GetType().Name);
        public void Show() => Calls.Add("dialog");
    }
}
