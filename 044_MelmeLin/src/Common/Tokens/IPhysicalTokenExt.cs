/*
 * Extends the physical token with an array of reported token features.
 */
namespace MelmeLin.Common.Tokens
{
    public interface IPhysicalTokenExt : IPhysicalToken
    {
        MelmeLin.CAPI.Adapter.ITokenFeature[] TokenFeatures { get; }
    }
}
