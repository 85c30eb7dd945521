/*
 * Defines the abstract base for token objects: persistent identity, profile, flag and audit
 * fields, plus an integer state mask. Subclasses supply Wrap and DisplayName. CopyParameters
 * copies the shared fields, so a Wrap implementation can fill a fresh instance from an existing
 * one. The non-persistent members are derived from stored values: State reads StateMask as a
 * TokenObjectState, ObjectType tests the runtime subclass, and the CanBe* properties decide which
 * operations the current state allows.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using MelmeLin.Admin.Interfaces.Localization;
using MelmeLin.Common;
using MelmeLin.Common.Interfaces;

namespace MelmeLin.Admin.Interfaces.Entities.EMS
{
	#region Token Objects
	/// <summary>
	/// These attributes let data contract serialization rebuild a TokenObject-typed member as any
	/// of the three listed subclasses.
	/// </summary>
	[KnownType(typeof(CertificateObject))]
	[KnownType(typeof(FileObject))]
	[KnownType(typeof(UserDefinedObject))]
	public abstract class TokenObject : IAuditableEntity, IObjectVersion, IWrapping<TokenObject>
	{
		/// <summary>
		/// A subclass's Wrap sets this on the copy it returns, so calling Wrap again on that copy
		/// returns it unchanged instead of copying once more.
		/// </summary>
		protected bool m_Wrapped = false;

		public abstract TokenObject Wrap();

		public int Id { get; set; }

		public int TokenId { get; set; }

		public string ExternalId { get; set; }

		public int ProfileId { get; set; }

		public string ConnectorId { get; set; }

		public int StateMask { get; set; }

		public bool IgnoreOnCreating { get; set; }

		public bool IgnoreOnImporting { get;set; }

		public bool IgnoreOnError { get; set; }

		public bool IgnoreOnRenew { get; set; }

		public string TagValue {get; set; }

		public int ObjectVersion { get; set; }

		public DateTime? CreatedDate { get; set; }

		public DateTime? ModifiedDate { get; set; }

		public DateTime? DeletedDate { get; set; }

		public virtual TokenEntity Token { get; set; }

		public virtual ProfileEntity Profile { get; set; }

		/// <summary>
		/// Copies the shared scalar fields, including the non-persistent ProfileName and
		/// ExternalTokenId. ObjectVersion, Tag and the Token and Profile references are not copied.
		/// Overrides should call this base method and then add their own fields; a null source
		/// throws NullReferenceException.
		/// </summary>
		public virtual void CopyParameters(TokenObject source)
		{
			Id = source.Id;
			ConnectorId = source.ConnectorId;
			ExternalId = source.ExternalId;
			IgnoreOnCreating = source.IgnoreOnCreating;
			IgnoreOnError = source.IgnoreOnError;
			IgnoreOnImporting = source.IgnoreOnImporting;
			IgnoreOnRenew = source.IgnoreOnRenew;
			ProfileId = source.ProfileId;
			ProfileName = source.ProfileName;
			StateMask = source.StateMask;
			TagValue = source.TagValue;
			TokenId = source.TokenId;
			ExternalTokenId = source.ExternalTokenId;
			CreatedDate = source.CreatedDate;
			ModifiedDate = source.ModifiedDate;
			DeletedDate = source.DeletedDate;
		}


		#region Non-persistent properties

		public string ProfileName { get; set; }

		public string ExternalTokenId { get; set; }

		public object Tag { get; set; }

		/// <summary>
		/// Excluded from data contracts, so only StateMask travels. The cast accepts any integer,
		/// whether or not it names a defined state.
		/// </summary>
		[IgnoreDataMember]
		public TokenObjectState State
		{
			get { return (TokenObjectState)StateMask; }
			set { StateMask = (int)value; }
		}

		public abstract string DisplayName { get; set; }

		/// <summary>
		/// The result comes from the runtime type, not from a stored field. An instance of any
		/// subclass other than the three listed throws here.
		/// </summary>
		public TokenObjectType ObjectType
		{
			get
			{
				if (this is CertificateObject)
					return TokenObjectType.Certificate;
				if (this is FileObject)
					return TokenObjectType.File;
				if (this is UserDefinedObject)
					return TokenObjectType.UserDefinedObject;
				throw new Exception("Unknown token object type");
			}
		}

		/// <summary>
		/// Returns true only for the listed states. Initial, PreCreated, Revoking and Revoked, for
		/// example, give false.
		/// </summary>
		public bool CanBeRevoked
		{
			get
			{
				if (State == TokenObjectState.Normal ||
					State == TokenObjectState.Blocked ||
					State == TokenObjectState.Blocking ||
					State == TokenObjectState.Unblocking ||
					State == TokenObjectState.NeedRevoke ||
					State == TokenObjectState.NeedRenewal ||
					State == TokenObjectState.Created ||
					State == TokenObjectState.Renewed ||
					State == TokenObjectState.PreRenewed ||
					State == TokenObjectState.Creating ||
					State == TokenObjectState.Renewing ||
					State == TokenObjectState.Reserved ||
					State == TokenObjectState.ReservedBlocked ||
					State == TokenObjectState.ReservedRevoked )
					return true;
				return false;
			}
		}

		/// <summary>
		/// Uses the revoke list without Blocked, Creating, Renewing and ReservedRevoked. An already
		/// Blocked object gives false, while ReservedBlocked still gives true.
		/// </summary>
		public bool CanBeBlocked
		{
			get
			{
				if (State == TokenObjectState.Normal ||
					State == TokenObjectState.Blocking ||
					State == TokenObjectState.Unblocking ||
					State == TokenObjectState.NeedRevoke ||
					State == TokenObjectState.NeedRenewal ||
					State == TokenObjectState.Created ||
					State == TokenObjectState.Renewed ||
					State == TokenObjectState.PreRenewed ||
					State == TokenObjectState.Reserved ||
					State == TokenObjectState.ReservedBlocked)
					return true;
				return false;
			}
		}

		/// <summary>
		/// Returns true for Blocked, for the two in-progress block states, and for Reserved and
		/// ReservedBlocked.
		/// </summary>
		public bool CanBeUnblocked
		{
			get
			{
				if (State == TokenObjectState.Blocked ||
					State == TokenObjectState.Blocking ||
					State == TokenObjectState.Unblocking ||
					State == TokenObjectState.Reserved ||
					State == TokenObjectState.ReservedBlocked)
					return true;
				return false;
			}
		}

		/// <summary>
		/// PreCreated, Creating and Renewing count only while IgnoreOnCreating is false; PreRenewed
		/// counts unconditionally. For example, a Creating object with IgnoreOnCreating set gives
		/// false.
		/// </summary>
		public bool CanBeSynchronized
		{
			get
			{
				if (State == TokenObjectState.Revoked ||
					State == TokenObjectState.Initial ||
					State == TokenObjectState.Created ||
					State == TokenObjectState.NeedRenewal ||
					State == TokenObjectState.Renewed ||
					State == TokenObjectState.NeedRevoke ||
					(State == TokenObjectState.PreCreated && !IgnoreOnCreating) ||
					(State == TokenObjectState.PreRenewed) ||
					(State == TokenObjectState.Creating && !IgnoreOnCreating) ||
					(State == TokenObjectState.Renewing && !IgnoreOnCreating) ||
					(State == TokenObjectState.Revoking) ||
					(State == TokenObjectState.Blocking) ||
					(State == TokenObjectState.Unblocking))
					return true;
				return false;
			}
		}




		#endregion




	}
	#endregion
}
