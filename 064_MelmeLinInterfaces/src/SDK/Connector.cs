// Written for this build: the EMS connector SDK type that IConnectorManager names and no file holds
// (Aladdin.EMS.SDK.Connector); the caller uses no member of it.
namespace Aladdin.EMS.SDK.Connector
{
    /// <summary>
    /// An EMS connector.
    /// </summary>
    public interface IConnector
    {
    }
}
