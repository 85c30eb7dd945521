/*
 * Declares a WCF contract, with no required session, that reads and replaces one StsConfig. Both
 * operations, including the read, are tagged with StsEdit.
 */
using System.ServiceModel;

using MelmeLin.Admin.Interfaces.Entities;

namespace MelmeLin.Interfaces
{
    [ServiceContract]
    public interface ISts
    {
        [OperationContract, EamActionAttribute( AdminAction = Constants.Actions.V2.StsEdit)]
        StsConfig GetStsConfig();

        [OperationContract, EamActionAttribute( AdminAction = Constants.Actions.V2.StsEdit)]
        void SetStsConfig(StsConfig config);
    }
}
