/*
 * Declares the contracts through which smart-card applets are described, found and used. An
 * IAppletProvider turns a reader session into IApplet objects, and IAppletSelector chooses among
 * them. Each applet carries an IAppletDescription and hands out services by Type through
 * GetAppletService. The services it offers are listed as IAppletServiceDescription entries, each
 * giving that Type as its ServiceType. The auth, bio, file, format, info and authenticator-list
 * interfaces all extend IAppletService, so each also exposes its description and Select.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace Aladdin.CAPI
{
    /// <summary>
    /// Attributes of one applet file: its kind, its size, and the auth type needed to read it and
    /// to write it. IAppletFS.info returns one, and IAppletFS.create takes one.
    /// </summary>
    public interface IAppFileInfo
    {
        TFileType GetFileType();
        int GetFileSize();
        TAuthType ReadAccess();
        TAuthType WriteAccess();
    }

    public interface IApplet
    {
        IAppletDescription Description { get; }
        /// <summary>
        /// The argument is a service type, such as a ServiceType listed in
        /// Description.AvailableServices. The result is typed as the base IAppletService, so
        /// callers cast it to the interface they asked for.
        /// </summary>
        IAppletService GetAppletService(Type serviceType);
    }

    public interface IAppletDescription
    {
        Guid Id { get; }
        string DisplayName(CultureInfo culture);
        Type ResponseGenerator { get; }
        FormatParams GetFormatParams();
        IEnumerable<EnviromentIssue> checkEnviroment();
        IProvider[] AvailableProviders { get; }
        string[] SupportedProviders { get; }
        IAppletServiceDescription[] AvailableServices { get; }
        uint MinOperationAllowebleMemorySpace { get; }
    }

    public interface IAppletService
    {
        IAppletServiceDescription Description { get; }
        void Select();
    }

    public interface IAppletServiceDescription
    {
        Type ServiceType { get; }
        string DisplayName(CultureInfo culture);
    }

    /// <summary>
    /// SelectAuthObject chooses auth objects per TAuthType, and ClearAuthObjects drops them.
    /// Authenticate takes no arguments, so what it checks comes from state the implementation
    /// holds, not from the call.
    /// </summary>
    public interface IAppletAuth : IAppletService
    {
        IAuthProtocol[] GetAuthenticators();
        void SelectAuthObject(TAuthType authType, Authentication authObj);
        void ClearAuthObjects();
        void ChangeAuthData(TAuthType authType, string newAuthData);
        void Authenticate();
        void AuthReset();
        void UnblockUserByPin(string adminPin);
        void UnblockUserByChallResp(string adminPin);
        void SetPin(string pin, TAuthType pinType);
    }

    public interface IAppletAuth1 : IAppletAuth
    {
        void SetTokenAuthInterface(EnumTokenInterfaces enName);
    }

    /// <summary>
    /// getPublicBioData yields the IFingerData that IFingerImage.CreateMatchTemplate needs.
    /// matchFinger turns a match template into an IBioTicket, and enrollFingers takes templates
    /// made by CreateEnrollTemplate.
    /// </summary>
    public interface IAppletBio : IAppletService
    {
        enumAuthType getLoginType();
        IFinger[] getEnrolledFingers();
        int getMaxFingers();
        enumFarLevel getFarLevel();
        int getFingerQuality();
        IFingerData getPublicBioData(IFinger finger);
        IBioTicket matchFinger(IFingerMatchTemplate fTemplate);
        void enrollFingers(IFingerEnrollTemplate[] fTemplates);
    }

    /// <summary>
    /// Files are addressed by ushort identifiers: list returns them, select takes a path of them,
    /// and create names a new one. info, read, write and remove take no path, so the file they act
    /// on is not named in the call.
    /// </summary>
    public interface IAppletFS : IAppletService
    {
        ushort[] list(TFileType type);
        void select(ushort[] path);
        IAppFileInfo info();
        void create(ushort name, IAppFileInfo info);
        void read(byte[] buffer, uint offset);
        void write(byte[] buffer, uint offset);
        void @remove();
    }

    public interface IAppletFormat : IAppletService
    {
        void Execute(FormatParams formatParams, ProgressCallback formatStatus);
        /// <summary>
        /// Unlike Execute, this returns a Thread, which the caller can Join; both methods report
        /// through the same ProgressCallback.
        /// </summary>
        Thread ExecuteAsync(FormatParams formatParams, ProgressCallback formatStatus);
        bool IsFormatted();
    }

    /// <summary>
    /// Getters with a nullable return type (bool? or uint?) may yield null instead of a value.
    /// label is read as a string but written as bytes through its overload.
    /// </summary>
    public interface IAppletInfo : IAppletService
    {
        bool IsChallRespInit { get; }
        string label();
        void label(byte[] label);
        bool? isEnforcedPinChange();
        void enforcePinChange(bool enablePinChange);
        bool isFips();
        byte[] version(TInfoType type);
        string hardwareVersion();
        string softwareVersion();
        byte[] id(TInfoType type);
        string hardwareId();
        string softwareId();
        uint color();
        uint memoryFree();
        uint memoryTotal();
        uint? UserPINTrysMax();
        uint? UserPINTrysCurrent();
        uint? UserBioTrysMax();
        uint? UserBioTrysCurrent();
        uint? AdminPINTrysMax();
        uint? AdminPINTrysCurrent();
        bool? UserIsLocked();
        bool? UserBioIsLocked();
        bool? AdminIsLocked();
    }

    /// <summary>
    /// Gives one IAppletPinInfo per credential, bundling its try counters and lock flag instead of
    /// the separate getters of IAppletInfo.
    /// </summary>
    public interface IAppletInfo2 : IAppletInfo
    {
        IAppletPinInfo AdminPinInfo();
        IAppletPinInfo UserPinInfo();
        IAppletPinInfo UserBioInfo();
    }

    public interface IAppletInfo3 : IAppletInfo
    {
        void ReadAppletInfo();
    }

    public interface IAppletPinInfo
    {
        uint? TrysCurrent();
        uint? TrysMax();
        bool? IsLocked();
    }

    public interface IAppletProvider
    {
        LockRequierdEnum LockRequired { get; }
        IAppletDescription[] SupportedApplets { get; }
        IApplet[] GetSCardApplets(IReaderSession readerSession);
    }

    /// <summary>
    /// Get methods take a reader session, while Select methods take an IApplet array already
    /// obtained. The pairs match by parameters: provider name for the priority applet, and a Guid
    /// like IAppletDescription.Id for the provider lists.
    /// </summary>
    public interface IAppletSelector : IAppletProvider
    {
        IApplet GetPriorityApplet(IReaderSession readerSession, string strProviderName);
        IProvider[] GetAvailableProvidersWithPriorityByApplet(IReaderSession readerSession, Guid appletId);
        IApplet GetSecureLogonPriorityApplet(IReaderSession reader_session);
        IApplet SelectPriorityApplet(IApplet[] applets, string strProviderName);
        IProvider[] SelectProvidersWithPriorityByApplet(IApplet[] applets, Guid appletId);
    }

    public interface ISlAuthenticatorsService : IAppletService
    {
        Aladdin.SecureLogon.ISlAuthenticator[] ReadAllAuthenticators();
        Aladdin.SecureLogon.ISlAuthenticator CreateAuthenticator();
        void SaveAuthenticator(Aladdin.SecureLogon.ISlAuthenticator auth);
        void DeleteAuthenticator(Aladdin.SecureLogon.ISlAuthenticator auth);
        void SetDefaultAuthenticator(Aladdin.SecureLogon.ISlAuthenticator auth);
    }
}
