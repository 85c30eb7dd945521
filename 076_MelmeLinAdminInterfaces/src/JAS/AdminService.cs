using System;
using System.ServiceModel;
using SYRERIX.Common.Net35Extensions;
using MelmeLin.Common.WCF;
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.JAS
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TokenType", Namespace="http://schemas.datacontract.org/2004/07/Aladdin.JAS.Common.Model")]
    public enum TokenType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Otp = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Messaging = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        U2f = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TokenDisableReason", Namespace="http://schemas.datacontract.org/2004/07/Aladdin.JAS.Common.Model")]
    [System.ComponentModel.TypeConverterAttribute(typeof(MelmeLin.Common.Localization.LocalizedEnumConverter))]
    public enum TokenDisableReason {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Manual = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BruteforceAttempt = 1,
    }
    
    [System.ComponentModel.TypeConverterAttribute(typeof(MelmeLin.Common.Localization.LocalizedEnumConverter))]    
    public enum UserLockMode
    {
        None = 0,
        LockToken = 1
    }

    [System.ComponentModel.TypeConverterAttribute(typeof(MelmeLin.Common.Localization.LocalizedEnumConverter))]    
    public enum UserUnLockMode
    {
        None = 0,
        UnLockToken = 1
    }

    [System.ComponentModel.TypeConverterAttribute(typeof(MelmeLin.Common.Localization.LocalizedEnumConverter))]    
    public enum ProfileDetachMode
    {
        None = 0,
        LockToken = 1,
        DeleteToken = 2
    }

    [System.ComponentModel.TypeConverterAttribute(typeof(MelmeLin.Common.Localization.LocalizedEnumConverter))]    
    public enum ProfileUpdateMode
    {
        None = 0,
        ReEnroll = 1
    }

    [System.ComponentModel.TypeConverterAttribute(typeof(MelmeLin.Common.Localization.LocalizedEnumConverter))]    
    public enum OTPPINMode
    {
        None = 0,
        Fixed = 1,
        Random = 2
    }
    
    [System.ComponentModel.TypeConverterAttribute(typeof(MelmeLin.Common.Localization.LocalizedEnumConverter))]    
    public enum QrCodeMode
    {
        Basic = 0,
        Secured = 1
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(ConfigurationName = "JAS.IAdministrationService")]
    public interface IAdministrationService
    {
        // System administration
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        void Ping();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        string GetDatabaseId();

        // OTP Protocol Administration
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        OtpToken CreateOtpToken(OtpToken token);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        OtpToken UpdateOtpToken(OtpToken token);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        OtpToken EnableOtpToken(OtpToken token);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        OtpToken DisableOtpToken(OtpToken token, TokenDisableReason disableReason);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        OtpToken UpdateOtpPin(OtpToken token, string newOtpPin);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        bool DeleteOtpToken(OtpToken token);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        OtpToken GetOtpToken(string externalId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        OtpToken[] GetOtpTokens(OtpTokenSearchParam searchParam, SortParameter sortParam, int start, int size, out int totalCount);

        [OperationContract]

        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        bool SyncOtpTokenCounters(OtpToken token, string otpPassword1, string otpPassword2);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        OtpCounterPreferences GetBaseOtpCounterPreferences();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        OtpAlgorithmInfo[] GetSupportedOtpAlgorithms();

        // Messaging Protocol Administration
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        MessagingToken CreateMessagingToken(MessagingToken token);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        MessagingToken UpdateMessagingToken(MessagingToken token);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        MessagingToken EnableMessagingToken(MessagingToken token, bool enable);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        MessagingToken UpdateMessagingTokenPin(MessagingToken token, string newPin);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        bool DeleteMessagingToken(MessagingToken token);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        MessagingToken GetMessagingToken(string externalId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        MessagingToken[] GetMessagingTokens(MessagingTokenSearchParam searchParam, SortParameter sortParam, int start, int size, out int totalCount);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        MessagingTokenSettings GetMessagingTokenSettings();
        
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        void SendCustomMessage(string[] phones, string systemId, int expirationTime);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        U2fToken UpdateU2fToken(U2fToken token);
        
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        U2fToken EnableU2fToken(U2fToken token, bool enable);
        
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        bool DeleteU2fToken(U2fToken token);
        
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        U2fToken GetU2fToken(string externalId);
        
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        U2fToken[] GetU2fTokens(U2fTokenSearchParam searchParam, SortParameter sortParam, int start, int size, out int totalCount);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail), Name = "ServiceExceptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
        U2fSettings GetU2FTokenSettings();
    }
}
