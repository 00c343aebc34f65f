// Stand-in for the host program's Common.Tools.IPaymentParametersBuilder: extra parameters the host adds to payments.
namespace Common.Tools
{
    public interface IPaymentParametersBuilder
    {
        void SetAdditionalParameter(string name, string value);
        bool IsExistsAdditionalParameter(string name);
        void RemoveAdditionalParameter(string name);
    }
}
