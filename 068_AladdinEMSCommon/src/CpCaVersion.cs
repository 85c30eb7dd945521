// Written for this build: the version type that GetCpCaVersionResult carries and no file holds.
namespace Aladdin.EMS.Common
{
    /// <summary>
    /// Version of a CP CA, as the two configs here describe them (CpCaConfig, CpCa20Config).
    /// </summary>
    public enum CpCaVersion
    {
        CpCa,
        CpCa20
    }
}
