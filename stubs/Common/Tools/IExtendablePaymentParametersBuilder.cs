// Stand-in for the host program's Common.Tools.IExtendablePaymentParametersBuilder.
namespace Common.Tools
{
    public interface IExtendablePaymentParametersBuilder : IPaymentParametersBuilder
    {
    }
}
