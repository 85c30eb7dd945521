/*
 * Declares how a token is identified and read. An ITokenModelProvider lists supported models and
 * identifies one from a reader session. Identity collectors return INamedData, which verifiers
 * take with a model in IsCorrectModel. Unique collectors read an ITokenUniqueData for a model, and
 * a model's FeatureReader returns its ITokenFeature values.
 */
using System;
using System.Collections.Generic;
using Aladdin.CAPI.PKCS11;

namespace Aladdin.CAPI
{
    public interface IObjectManagementFunctions
    {
        void CreateObject(IPkcs11Object pkcs11Object);
        void CopyObject(IPkcs11Object sourceObject, IPkcs11Object newObject);
        void DestroyObject(IPkcs11Object pkcs11Object);
        /// <summary>
        /// Returns nothing, so any values read reach the caller only through the passed object or
        /// other state. The params array may be empty.
        /// </summary>
        void GetAttributeValue(IPkcs11Object pkcs11Object, params AttributesEnum[] arrAttributeTypes);
        void SetAttributeValue(IPkcs11Object pkcs11Object, params AttributesEnum[] arrAttributeTypes);
        IPkcs11Object[] FindObjects(IPkcs11Object templateObject, params AttributesEnum[] arrAttributeTypes);
    }

    public interface ISessionManagementFunctions
    {
        /// <summary>
        /// CloseSession takes no handle, so the session it closes is not named in the call.
        /// </summary>
        uint OpenSession(IReaderSession readerSession);
        void CloseSession();
    }

    public interface ITokenFeature
    {
        FeatureTypeEnum Id { get; }
        string DisplayName { get; }
        Type FeatureType { get; }
        /// <summary>
        /// Value is typed object; FeatureType gives its type, which the caller uses to cast it.
        /// </summary>
        object Value { get; }
    }

    public interface ITokenFeatureReader
    {
        ITokenFeature[] Read(IReaderSession readerSession);
    }

    public interface ITokenIdentityCollector
    {
        INamedData[] ReadIdentityData(IReaderSession readerSession);
        LockRequierdEnum LockRequired { get; }
    }

    public interface ITokenModel
    {
        Guid Id();
        string Name();
        string FriendlyName();
        string CaseType();
        string Color();
        TokenType DeviceType();
        /// <summary>
        /// Returns an IEnumerator, not an IEnumerable, so callers step through it with MoveNext and
        /// Current instead of foreach.
        /// </summary>
        IEnumerator<byte[]> ATR();
        IEnumerator<byte[]> ATRMask();
        string Memory();
        byte[] SpecialData();
        IAppletDescription[] InstalledApplets();
        ITokenFeatureReader FeatureReader { get; }
        ITokenUniqueData ReadUniqueData(IReaderSession readerSession);
    }

    public interface ITokenModelProvider
    {
        ITokenModel[] SupportedTokenModels();
        ITokenModel IdentyfyModel(IReaderSession readerSession);
    }

    public interface ITokenModelVerifier
    {
        string Priority();
        bool IsCorrectModel(INamedData[] identityData, ITokenModel model, IReaderSession reader_session);
        LockRequierdEnum LockRequired { get; }
    }

    public interface ITokenUniqueCollector
    {
        ITokenUniqueData Read(IReaderSession readerSession, ITokenModel model);
        LockRequierdEnum LockRequired { get; }
    }

    public interface ITokenUniqueData
    {
        string TokenID();
        DateTime ProductionDate();
        string TokenModelTag();
    }
}
