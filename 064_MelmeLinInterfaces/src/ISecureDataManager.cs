/*
 * Declares a session-bound WCF contract that keeps opaque byte arrays under int ids. Creation
 * returns an int, and later calls read, replace, delete or re-encrypt an entry by id. Two queries
 * page through and count the entries for one master key id. Every operation sets SkipUserCheck and
 * uses a read, write or delete secure-data action.
 */
using MelmeLin.Admin.Interfaces.Entities;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;

namespace MelmeLin.Interfaces
{
    [ServiceContract(SessionMode = SessionMode.Required)]
    public interface ISecureDataManager
    {
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.SecureDataWrite, SkipUserCheck = true)]
        int CreateSecureData(byte[] data);

        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.SecureDataRead, SkipUserCheck = true)]
        byte[] GetSecureData(int id);

        /// <summary>
        /// skipId and maxCount bound one batch of entries for the master key, and
        /// GetSecureDataCountByMasterKey can be used to size the batches for that key.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.SecureDataRead, SkipUserCheck = true)]
        SecureData[] GetSecureDataByMasterKey(int masterKeyId, int skipId, int maxCount);

        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.SecureDataRead, SkipUserCheck = true)]
        int GetSecureDataCountByMasterKey(int masterKeyId);

        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.SecureDataWrite, SkipUserCheck = true)]
        void UpdateSecureData(int id, byte[] data);

        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.SecureDataDelete, SkipUserCheck = true)]
        void DeleteSecureData(int id);

        /// <summary>
        /// Re-encryption is tagged as a write and takes the id of the target master key.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.SecureDataWrite, SkipUserCheck = true)]
        void RecryptSecureData(int id, int newMasterKeyId);
    }
}
