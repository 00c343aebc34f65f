// Stand-in for the host program's Common.Tools.License.IKeyActivationStatisticsSender: reports an activated key.
namespace Common.Tools.License
{
    public interface IKeyActivationStatisticsSender
    {
        void SendKeyActivation(string key);
    }
}
