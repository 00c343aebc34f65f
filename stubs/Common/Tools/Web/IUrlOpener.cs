// Stand-in for the host program's Common.Tools.Web.IUrlOpener: opens a link in the browser.
using System;

namespace Common.Tools.Web
{
    public interface IUrlOpener
    {
        void OpenUrl(Uri url);
    }
}
