/*
 * Wraps a TokenObject as a flat row for lists and data contracts. Setting TokenObject caches a
 * typed reference to its certificate, file or user-defined subclass. The read-only columns are
 * computed from the certificate reference, with fallbacks for other types. SortParameters
 * describes the columns and is built lazily under a lock; FixedSearchParameters keeps only the
 * string columns. The Id and date properties pass through to the token object, so while none is
 * set they read -1 or null and ignore writes.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Localization;
using MelmeLin.Common;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Admin.Interfaces.Entities.EMS
{
	public class TokenObjectWrapper : IWrapping<TokenObjectWrapper>
	{
		/// <summary>
		/// Guards the lazy build of _sortParameters, so that concurrent first reads create the
		/// array only once.
		/// </summary>
		private static readonly object _staticLock = new object();

		/// <summary>
		/// Built once and then shared. Every caller gets the same array and the same
		/// SortPropertyInfo instances, so changing an element affects all later readers.
		/// </summary>
		private static SortPropertyInfo[] _sortParameters;

		protected bool m_Wrapped = false;

		/// <summary>
		/// With no token object, ObjectType reads UserDefinedObject, StateMask reads Unknown and Id
		/// reads -1.
		/// </summary>
		public TokenObjectWrapper()
		{
			TokenObject = null;
		}


		/// <summary>
		/// Each entry gives a property name, a column name, a localized caption and a value type.
		/// DefaultSort makes ObjectType the initial sort, and VisibleIndex orders the visible
		/// columns 1 to 7. ContainerPath is marked unbound and not sortable.
		/// </summary>
		public static SortPropertyInfo[] SortParameters
		{
			get
			{
				lock (_staticLock)
				{
					if (_sortParameters == null)
					{
						_sortParameters = new[]
						{
							new SortPropertyInfo(
								"ObjectType", "ObjectType",
								DisplayNames.TOKEN_OBJECT_OBJECT_TYPE,
								typeof (UITokenObjectType))
							{DefaultSort = true},
							new SortPropertyInfo(
								"ObjectStore", "ObjectStore",
								DisplayNames.TOKEN_OBJECT_OBJECT_STORE,
								typeof (CertificateObjectStore)),
							new SortPropertyInfo(
								"Owner", "Owner",
								DisplayNames.TOKEN_OBJECT_OWNER,
								typeof (string)) {VisibleIndex = 1},
							new SortPropertyInfo(
								"OwnerType", "OwnerType",
								DisplayNames.TOKEN_OBJECT_OWNER_TYPE,
								typeof (TokenObjectOwnerType))
							{IncludeStringSearch = true},
							new SortPropertyInfo(
								"Issuer", "Issuer",
								DisplayNames.TOKEN_OBJECT_PUBLISHER,
								typeof (string)) {VisibleIndex = 2, IncludeStringSearch = true},
							new SortPropertyInfo(
								"ContainerPath", "ContainerPath", 
								DisplayNames.TOKEN_CONTAINER_PATH, 
								typeof(string))
							{IsBound = false, AllowSort = false},
							new SortPropertyInfo(
								"StateMask", "StateMask",
								DisplayNames.TOKEN_OBJECT_STATE,
								typeof(TokenObjectState))
							{VisibleIndex = 3},
							new SortPropertyInfo(
								"ExternalId","ExternalId",
								DisplayNames.TOKEN_OBJECT_EXTERNAL_ID,
								typeof(string))
							{ VisibleIndex = 4},
							new SortPropertyInfo(
								"ProfileId","ProfileId",
								DisplayNames.TOKEN_OBJECT_PROFILE_NAME,
								typeof(int))
							{ VisibleIndex=5},
							new SortPropertyInfo(
								"IssuedOn","IssuedOn",
								DisplayNames.TOKEN_OBJECT_ISSUED_ON,
								typeof(Nullable<DateTime>))
							{ VisibleIndex = 6},
							new SortPropertyInfo(
								"ExpiredOn","ExpiredOn",
								DisplayNames.TOKEN_OBJECT_EXPIRED_ON,
								typeof(Nullable<DateTime>))
							{ VisibleIndex = 7},
							new SortPropertyInfo(
								"HasBackupSecureKey","HasBackupSecureKey",
								DisplayNames.TOKEN_OBJECT_HAS_BACKUP_SECURE_KEY,
								typeof(bool)),
							new SortPropertyInfo(
								"SerialNumber","SerialNumber",
								DisplayNames.TOKEN_OBJECT_SERIAL_NUMBER,
								typeof(string)),
							new SortPropertyInfo(
								"HasPrivateKey","HasPrivateKey",
								DisplayNames.TOKEN_OBJECT_HAS_PRIVATE_KEY,
								typeof(bool)),
							new SortPropertyInfo(
								"CryptographyType","CryptographyType",
								DisplayNames.TOKEN_OBJECT_CRYPTOGRAPHY_TYPE,
								typeof(TokenObjectCryptographyTypes)),
							new SortPropertyInfo(
								"ProviderName","ProviderName",
								DisplayNames.TOKEN_OBJECT_CRYPTO_PROVIDER_NAME,
								typeof(string))					
						};
					}
				}
				return _sortParameters;
			}
		}
		
		/// <summary>
		/// This static initializer calls SortParameters, which locks on _staticLock. Static fields
		/// initialize in textual order, so _staticLock must stay declared above this field, or lock
		/// would receive null and throw. The result holds six string columns: Owner, Issuer,
		/// ContainerPath, ExternalId, SerialNumber and ProviderName.
		/// </summary>
		public static readonly SortPropertyInfo[] FixedSearchParameters =
			SortParameters.Where(info => info.PropertyType == typeof (string)).ToArray();


		public TokenObjectWrapper(TokenObject tokenObject)
		{
			TokenObject = tokenObject;
		}

		/// <summary>
		/// Returns null when no token object is set. Otherwise it builds a new wrapper around the
		/// token object's own Wrap result and copies the descriptive fields across. Id and the
		/// dates arrive through the wrapped token object itself.
		/// </summary>
		public TokenObjectWrapper Wrap()
		{
			if(m_Wrapped)
				return this;
			if (_tokenObject != null)
			{
				var wrapper = new TokenObjectWrapper(_tokenObject.Wrap())
				{
					CryptographyType = CryptographyType,
					AccountSystemId = AccountSystemId,
					ParentObjectId = ParentObjectId,
					ExternalId = ExternalId,
					Owner = Owner,
					Issuer = Issuer,
					ProfileId = ProfileId, 
					TokenId = TokenId,
					TokenString = TokenString,
					WorkstationId = WorkstationId,
					WorkstationString = WorkstationString,
					OwnerUserId = OwnerUserId
				};
				return wrapper;
			}
			return null;
		}

		#region Свойства, доступные для WCF

		/// <summary>
		/// These three are set only by the TokenObject setter, and at most one of them is non-null
		/// at a time.
		/// </summary>
		public CertificateObject CertificateObject { get; private set; }

		public FileObject FileObject { get; private set; }

		public UserDefinedObject UserDefinedObject { get; private set; }

		[DataMember]
		public int AccountSystemId { get; set; }

		[DataMember]
		public string ParentObjectId { get; set; }

		private TokenObject _tokenObject;

		public TokenObject TokenObject
		{
			get { return _tokenObject; }
			// All three typed references are cleared first, so replacing a certificate with a file
			// leaves no stale certificate behind. Reading ObjectType throws for a subclass other
			// than the three known ones, so such an assignment fails after _tokenObject has
			// already been stored.
			set
			{
				_tokenObject = value;

				CertificateObject = null;
				FileObject = null;
				UserDefinedObject = null;

				if (_tokenObject != null)
				{
					if (_tokenObject.ObjectType == TokenObjectType.Certificate)
						if (_tokenObject is CertificateObject)
							CertificateObject = (CertificateObject) _tokenObject;
					if (_tokenObject.ObjectType == TokenObjectType.File)
						if (_tokenObject is FileObject)
							FileObject = (FileObject) _tokenObject;
					if (_tokenObject.ObjectType == TokenObjectType.UserDefinedObject)
						if (_tokenObject is UserDefinedObject)
							UserDefinedObject = (UserDefinedObject) _tokenObject;
				}
			}
		}

		/// <summary>
		/// Only certificates are told apart. File objects, like user-defined objects and the empty
		/// wrapper, report UserDefinedObject.
		/// </summary>
		[IgnoreDataMember]
		public UITokenObjectType ObjectType
		{
			get
			{
				if (_tokenObject == null)
					return UITokenObjectType.UserDefinedObject;
				if (CertificateObject != null)
					return  UITokenObjectType.Certificate;
				return UITokenObjectType.UserDefinedObject;
			}
		}

		/// <summary>
		/// Non-certificates and certificates with no Store value both report Token.
		/// </summary>
		[IgnoreDataMember]
		public CertificateObjectStore ObjectStore
		{
			get 
			{
				if (CertificateObject != null)
					if (CertificateObject.Store.HasValue)
						return (CertificateObjectStore)CertificateObject.Store.Value;
				return CertificateObjectStore.Token;
			}
		}

		[DataMember]
		public string ExternalId { get; set; }

		[DataMember]
		public string Owner { get; set; }

		/// <summary>
		/// The User and Token stores map to User, and the Machine and File stores map to
		/// Workstation. Any other store value, and every non-certificate, falls back to User.
		/// </summary>
		[IgnoreDataMember]
		public TokenObjectOwnerType OwnerType
		{
			get
			{
				if (CertificateObject != null)
					switch(ObjectStore)
					{
						case CertificateObjectStore.User:
						case CertificateObjectStore.Token:
							return TokenObjectOwnerType.User;
						case CertificateObjectStore.Machine:
						case CertificateObjectStore.File:
							return TokenObjectOwnerType.Workstation;
					}
				return TokenObjectOwnerType.User;
			}
		}

		[DataMember]
		public string Issuer { get; set; }

		/// <summary>
		/// Non-certificates give an empty string, unlike SerialNumber and ProviderName, which give
		/// the localized no-data text.
		/// </summary>
		[IgnoreDataMember]
		public string Subject
		{
			get
			{
				if (CertificateObject == null)
					return string.Empty;
				return CertificateObject.Subject;
			}
		}

		[DataMember]
		public int TokenId { get; set; }

		[DataMember]
		public string TokenString{ get; set; }

		[DataMember]
		public int? WorkstationId { get; set; }

		[DataMember]
		public string WorkstationString { get; set; }

		[DataMember]
		public int? OwnerUserId { get; set; }

		/// <summary>
		/// Bears the same name as the "StateMask" sort column but is typed as TokenObjectState,
		/// matching that column's declared type.
		/// </summary>
		[IgnoreDataMember]
		public TokenObjectState StateMask
		{
			get
			{
				if (TokenObject == null)
					return TokenObjectState.Unknown;
				return (TokenObjectState)TokenObject.StateMask;
			}
		}

		/// <summary>
		/// A plain value held by the wrapper, separate from TokenObject.ProfileId.
		/// </summary>
		public int ProfileId { get; set; }

		[IgnoreDataMember]
		public string ProfileName
		{
			get
			{
				if (TokenObject == null)
					return Resource.TokenObjectWrapper_NoData;
				return TokenObject.ProfileName;
			}
		}

		[IgnoreDataMember]
		public DateTime? IssuedOn
		{
			get
			{
				if (CertificateObject != null)
					return CertificateObject.IssuedOn;
				return null;
			}
		}

		[IgnoreDataMember]
		public DateTime? ExpiredOn
		{
			get
			{
				if (CertificateObject != null)
					return CertificateObject.ExpiredOn;
				return null;
			}
		}

		/// <summary>
		/// True only for a certificate whose KeysBackupSecureId is not null.
		/// </summary>
		[IgnoreDataMember]
		public bool HasBackupSecureKey
		{
			get
			{
				if (CertificateObject != null)
					return CertificateObject.KeysBackupSecureId != null;
				return false;
			}
		}

		[IgnoreDataMember]
		public string SerialNumber
		{
			get
			{
				if (CertificateObject != null)
					return CertificateObject.SerialNumber;
				return Resource.TokenObjectWrapper_NoData;
			}
		}

		[IgnoreDataMember]
		public bool HasPrivateKey
		{
			get
			{
				if (CertificateObject != null)
					return CertificateObject.HasPrivateKey;
				return false;
			}
		}

		[IgnoreDataMember]
		public string ProviderName
		{
			get
			{
				if (CertificateObject != null)
					return CertificateObject.ProviderName;
				return Resource.TokenObjectWrapper_NoData;
			}
		}

		[DataMember]
		public TokenObjectCryptographyTypes CryptographyType { get; set; }

		#endregion

		#region WCF-Copied Parameters

		/// <summary>
		/// A write is silently dropped while no token object is set, so assign TokenObject before
		/// setting Id or the dates.
		/// </summary>
		[DataMember]
		public int Id
		{
			get { return _tokenObject != null ? _tokenObject.Id : -1; }
			set { if (_tokenObject != null) _tokenObject.Id = value ; }
		}
		[DataMember]
		public DateTime? CreatedDate
		{
			get { return _tokenObject != null ? _tokenObject.CreatedDate : (DateTime?)null; }
			set { if (_tokenObject != null) _tokenObject.CreatedDate = value; }
		}
		[DataMember]
		public DateTime? ModifiedDate
		{
			get { return _tokenObject != null ? _tokenObject.ModifiedDate : (DateTime?)null; }
			set { if (_tokenObject != null) _tokenObject.ModifiedDate = value; }
		}
		[DataMember]
		public DateTime? DeletedDate
		{
			get { return _tokenObject != null ? _tokenObject.DeletedDate : (DateTime?)null; }
			set { if (_tokenObject != null) _tokenObject.DeletedDate = value; }
		}

		#endregion
	}
}
