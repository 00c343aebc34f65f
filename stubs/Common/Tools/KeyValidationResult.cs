// Stand-in for the host program's Common.Tools.KeyValidationResult: what a licence check says of a key.
namespace Common.Tools
{
    public class KeyValidationResult
    {
        public KeyValidationResult(bool canAcceptKey)
        {
            CanAcceptKey = canAcceptKey;
        }

        public bool CanAcceptKey { get; }
    }
}
