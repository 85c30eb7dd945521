/*
 * Declares the admin action codes of the second rights model as string constants under
 * Constants.Actions.V2, so callers can name an action without typing its text. Nothing here reads
 * or checks the codes. Because these are const fields, each value is compiled into the code that
 * refers to it, so a changed value reaches other assemblies only when they are rebuilt.
 */
using System;

namespace MelmeLin.Interfaces
{
    /// <summary>
    /// Admin action codes of the second rights model, named in <see cref="EamActionAttribute.AdminAction"/>.
    /// Several codes are joined with "|". The code text is the constant's name.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Actions holds only the V2 set, and the nesting Constants.Actions.V2 is part of every
        /// reference, so moving or renaming these classes changes every call site.
        /// </summary>
        public static class Actions
        {
            /// <summary>
            /// The constants are in ordinal, case-sensitive order, which is why
            /// PKITokenCredentialPrintingUpdate comes before PasswordChange ('K' sorts before 'a')
            /// and SecurLogonEventsEdit comes before SecureDataDelete ('L' before 'e'); a new code
            /// goes where that order puts it.
            /// </summary>
            public static class V2
            {
                /// <summary>
                /// Card reader codes cover linking, registering, their reverse operations and
                /// viewing; no value here contains "|", the character used to join several codes.
                /// </summary>
                public const String CardReaderLink = "CardReaderLink";
                public const String CardReaderRegister = "CardReaderRegister";
                public const String CardReaderUnlink = "CardReaderUnlink";
                public const String CardReaderUnregister = "CardReaderUnregister";
                public const String CardReaderView = "CardReaderView";
                public const String MessagingTokensView = "MessagingTokensView";
                public const String OtpTokensView = "OtpTokensView";
                /// <summary>
                /// The three PKI token credential codes keep printing updates, requests and
                /// reissues as separate codes.
                /// </summary>
                public const String PKITokenCredentialPrintingUpdate = "PKITokenCredentialPrintingUpdate";
                public const String PKITokenCredentialRequest = "PKITokenCredentialRequest";
                public const String PKITokenCredentialsReissue = "PKITokenCredentialsReissue";
                public const String PasswordChange = "PasswordChange";
                /// <summary>
                /// Print template codes follow the create, delete, edit and view pattern.
                /// </summary>
                public const String PrintTemplateCreate = "PrintTemplateCreate";
                public const String PrintTemplateDelete = "PrintTemplateDelete";
                public const String PrintTemplateEdit = "PrintTemplateEdit";
                public const String PrintTemplateView = "PrintTemplateView";
                /// <summary>
                /// Profile codes run through ProfileView, and the ProfileMetadata codes form their
                /// own create, delete, export, import and update set within them.
                /// </summary>
                public const String ProfileAttach = "ProfileAttach";
                public const String ProfileCreate = "ProfileCreate";
                public const String ProfileDelete = "ProfileDelete";
                public const String ProfileDetach = "ProfileDetach";
                public const String ProfileExport = "ProfileExport";
                public const String ProfileImport = "ProfileImport";
                public const String ProfileLinkAttributesEdit = "ProfileLinkAttributesEdit";
                public const String ProfileLinkList = "ProfileLinkList";
                public const String ProfileMetadataCreate = "ProfileMetadataCreate";
                public const String ProfileMetadataDelete = "ProfileMetadataDelete";
                public const String ProfileMetadataExport = "ProfileMetadataExport";
                public const String ProfileMetadataImport = "ProfileMetadataImport";
                public const String ProfileMetadataUpdate = "ProfileMetadataUpdate";
                /// <summary>
                /// ProfileUpdate is a prefix of ProfileUpdateDescription, so any comparison of
                /// these codes by prefix rather than by whole value would mix the two up.
                /// </summary>
                public const String ProfileUpdate = "ProfileUpdate";
                public const String ProfileUpdateDescription = "ProfileUpdateDescription";
                public const String ProfileView = "ProfileView";
                public const String SecurLogonEventsEdit = "SecurLogonEventsEdit";
                /// <summary>
                /// Delete, read and write on secure data are three separate codes.
                /// </summary>
                public const String SecureDataDelete = "SecureDataDelete";
                public const String SecureDataRead = "SecureDataRead";
                public const String SecureDataWrite = "SecureDataWrite";
                public const String StsEdit = "StsEdit";
                /// <summary>
                /// Token codes run through TokenView; TokenRevoke is also a prefix of
                /// TokenRevokeWithRestore, so the two differ only as whole strings.
                /// </summary>
                public const String TokenDocumentCreate = "TokenDocumentCreate";
                public const String TokenEnroll = "TokenEnroll";
                public const String TokenLink = "TokenLink";
                public const String TokenLock = "TokenLock";
                /// <summary>
                /// The TokenModel codes cover card emission configuration, the enrol licence check,
                /// enabling, property overrides, registering, unregistering and viewing of token
                /// models.
                /// </summary>
                public const String TokenModelCardEmissionConfigure = "TokenModelCardEmissionConfigure";
                public const String TokenModelCheckEnroleLicense = "TokenModelCheckEnroleLicense";
                public const String TokenModelEnable = "TokenModelEnable";
                public const String TokenModelPropertyOverride = "TokenModelPropertyOverride";
                public const String TokenModelRegister = "TokenModelRegister";
                public const String TokenModelUnregister = "TokenModelUnregister";
                public const String TokenModelView = "TokenModelView";
                public const String TokenRegister = "TokenRegister";
                public const String TokenReturn = "TokenReturn";
                public const String TokenRevoke = "TokenRevoke";
                public const String TokenRevokeWithRestore = "TokenRevokeWithRestore";
                public const String TokenTypeConfigure = "TokenTypeConfigure";
                public const String TokenUnlink = "TokenUnlink";
                public const String TokenUnregister = "TokenUnregister";
                public const String TokenUpdate = "TokenUpdate";
                public const String TokenVerifyPin = "TokenVerifyPin";
                public const String TokenView = "TokenView";
                public const String WorkstationSecureSettings = "WorkstationSecureSettings";
            }
        }
    }
}
