// Stand-in for the host program's Common.Tools.IEnvironmentProvider: tells which environment the program runs in.
namespace Common.Tools
{
    public interface IEnvironmentProvider
    {
        ApplicationEnvironment GetEnvironment();
    }
}
