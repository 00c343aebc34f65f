// Stand-in for the host program's Common.Features.IBusinessFeature: a condition the host decides, e.g. whether a discount offer is shown.
namespace Common.Features
{
    public interface IBusinessFeature
    {
        bool IsApplicable();
    }
}
