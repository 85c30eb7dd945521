/*
 * Declares a WCF contract that returns one connector by string id, or an array of connector info.
 * Only the listing carries an EamActionAttribute, and no session is required.
 */
using MelmeLin.Admin.Interfaces.DataObject;

using MelmeLin.Admin.Interfaces;
using Aladdin.EMS.SDK.Connector;
using System.ServiceModel;

namespace MelmeLin.Interfaces.EMS
{
    [ServiceContract]
    public interface IConnectorManager
    {
        [OperationContract]
        IConnector GetConnector(string connectorId);
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenModelCardEmissionConfigure,
            SkipUserCheck = true)]
        [OperationContract]
        ConnectorInfo[] GetConnectorsInfo();
    }
}
