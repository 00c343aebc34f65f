// Stand-in for the host program's Common.Tools.ApplicationEnvironment.
namespace Common.Tools
{
    public enum ApplicationEnvironment
    {
        Production,
        Staging
    }
}
