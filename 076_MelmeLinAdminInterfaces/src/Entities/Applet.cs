/*
 * Describes an applet installed on a token, along with AppletInfo, a small data contract carrying
 * an applet name, a token name and an applet id. An Applet is built either from an ITokenApplet
 * read from a token or from an AppletType, using the token's global id as its serial number. Wrap
 * yields a detached copy that never carries the admin PIN itself. On that copy, AdminPIN is null
 * and HasAdminPIN only tells whether AdminPinSecureId has a value.
 */
using System;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.Tokens;

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Represents token applet. Token applet is code that resides on token and implements token functionality.
    /// </summary>
    public class Applet : IAuditableEntity, IObjectVersion, IWrapping<Applet>
    {
        /// <summary>
        /// True only on copies made by Wrap, so calling Wrap again returns the same instance.
        /// </summary>
        protected bool m_Wrapped;

        public int Id { get; set; }

        #region IAppletBase Members
        public string GlobalId { get; set; }

        public string Name { get; set; }

        public string Label { get; set; }

        public string SerialNumber { get; set; }

        public string Version { get; set; }

        public int MemoryTotal { get; set; }

        public int MemoryFree { get; set; }

        public int? InitProfileId { get; set; }

        #endregion

        public int AppletTypeId { get; set; }

        public DateTime? CreatedDate { get; set; }

        public DateTime? ModifiedDate { get; set; }

        public DateTime? DeletedDate { get; set; }

        public int ObjectVersion { get; set; }

        public int TokenId { get; set; }

        public string Usage { get; set; }

        public int? AdminPinSecureId { get; set; }

        public bool Initialized { get; set; }

        public bool NeedCredentialsChange { get; set; }

        public DateTime? NeedCredentialsChangeSetDate { get; set; }

        public virtual AppletType AppletType { get; set; }

        public virtual ProfileId ProfileId { get; set; }

        public virtual SecureData SecureData { get; set; }

        public virtual Token Token { get; set; }

        #region IWrapping<Applet> Members
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1007:UseGenericsWhereAppropriate")]
        public Applet Wrap()
        {
            // The copy leaves out CreatedDate, ModifiedDate, DeletedDate, ObjectVersion,
            // AdminPinSecureId and every navigation object.
            if (m_Wrapped) return this;
            return new Applet
                       {
                           m_Wrapped = true,
                           AppletTypeId = AppletTypeId,
                           GlobalId = GlobalId,
                           Id = Id,
                           SerialNumber = SerialNumber,
                           InitProfileId = InitProfileId,
                           Label = Label,
                           MemoryFree = MemoryFree,
                           MemoryTotal = MemoryTotal,
                           Name = Name,
                           Version = Version,
                           TokenId = TokenId,
                           Usage = Usage,
                           AdminPIN = null,
                           Initialized = Initialized,
                           NeedCredentialsChange = NeedCredentialsChange,
                           NeedCredentialsChangeSetDate = NeedCredentialsChangeSetDate,
                           HasAdminPIN = AdminPinSecureId.HasValue
                       };
        }
        #endregion

        #region IObjectWrapping Members
        [System.Runtime.Serialization.DataMember]
        public string AdminPIN { get; set; }

        [System.Runtime.Serialization.DataMember]
        public bool HasAdminPIN { get; set; }
        #endregion

        #region Constructors
        public Applet()
        {
            HasAdminPIN = false;
        }

        /// <summary>
        /// Name and SerialNumber are trimmed without a null check, so both must be present on
        /// tokenApplet. A null or empty Label becomes an empty string. The memory sizes are cast to
        /// int, so they must fit in that range.
        /// </summary>
        public Applet(int appletTypeId, ITokenApplet tokenApplet)
            : this()
        {
            AppletTypeId = appletTypeId;
            GlobalId = tokenApplet.AppletId;
            Label = !String.IsNullOrEmpty(tokenApplet.Label) ? tokenApplet.Label.Trim() : string.Empty;
            MemoryFree = (int)tokenApplet.MemoryFree;
            MemoryTotal = (int)tokenApplet.MemoryTotal;
            Name = tokenApplet.Name.Trim();
            SerialNumber = tokenApplet.SerialNumber.Trim();
            Version = tokenApplet.Version;
            Initialized = tokenApplet.IsInitialized;
        }

        /// <summary>
        /// Label and Name both come from the applet type's name. SerialNumber is the token's global
        /// id, stored untrimmed. appletType must be non-null, with non-null GlobalId and Name.
        /// </summary>
        public Applet(string tokenGlobalId, AppletType appletType)
            : this()
        {
            AppletTypeId = appletType.Id;
            GlobalId = appletType.GlobalId.Trim();
            Label = appletType.Name.Trim();
            Name = appletType.Name.Trim();
            SerialNumber = tokenGlobalId;
        }
        #endregion
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
    [System.Runtime.Serialization.DataContract]
    public class AppletInfo
    {
        [System.Runtime.Serialization.DataMember]
        public string AppletName;

        [System.Runtime.Serialization.DataMember]
        public string TokenName;

        [System.Runtime.Serialization.DataMember]
        public int AppletId;
    } 
}
