// Stand-in for the host program's Common.DravotoCommon: its shared button captions.
namespace Common
{
    public static class DravotoCommon
    {
        public const string OK = "OK";
        public const string MegaPackInstalledSuccessButton = "Start using it";
    }
}
