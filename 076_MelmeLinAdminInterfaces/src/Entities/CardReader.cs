using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using MelmeLin.Admin.Interfaces.Accounts;
using MelmeLin.Admin.Interfaces.Localization;
using MelmeLin.Common;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.SmartList;
using MelmeLin.Common.Exceptions;

namespace MelmeLin.Admin.Interfaces.Entities
{
	/// <remarks>Сущность - ридер смарт-карт.</remarks>
	public class CardReader : IAuditableEntity, IObjectVersion, IWrapping<CardReader>, IEquatable<CardReader>, IParentObjectNameTranslator, ITokenEntity
	{
		/// <summary>
		/// Built on the first read of SortParameters and then shared: every caller gets the same
		/// array instance, so changing an entry changes it for all grids.
		/// </summary>
		private static SortPropertyInfo[] _sortParameters = null;
		private static readonly object _staticLock = new object();

		/// <summary>
		/// Reader grid columns, each with property name, sort expression path, caption and value
		/// type. TokenModelDescription is the default sort, and VisibleIndex 1 to 5 sets the column
		/// order.
		/// </summary>
		public static SortPropertyInfo[] SortParameters
		{
			get
			{
				// The lock makes concurrent first reads build the array only once.
				lock (_staticLock)
				{
					if (_sortParameters == null)
						_sortParameters = new SortPropertyInfo[]
						{
							new SortPropertyInfo("TokenModelDescription", "TokenModelDescription", DisplayNames.TOKEN_MODEL_DESCRIPTION, typeof(string)) { VisibleIndex = 1, DefaultSort = true },
							new SortPropertyInfo("GlobalId", "CardReader.GlobalId", DisplayNames.TOKEN_GLOBAL_ID, typeof(string)) { VisibleIndex = 2 },
							new SortPropertyInfo("UserName", "UserAccountName", DisplayNames.TOKEN_OWNER, typeof(string)) { VisibleIndex = 3 },
							new SortPropertyInfo("State", "CardReader.StateMask", DisplayNames.STATUS, typeof(CardReaderStateMask)) { VisibleIndex = 4 },
							new SortPropertyInfo("ContainerPath", "ContainerPath", DisplayNames.TOKEN_CONTAINER_PATH, typeof(string)) { IsBound = false, VisibleIndex = 5 },
							new SortPropertyInfo("ModelTag", "CardReader.ModelTag", DisplayNames.TOKEN_MODEL_TAG, typeof(string)),
							new SortPropertyInfo("ManufactureDate", "CardReader.ManufactureDate", DisplayNames.TOKEN_MANUFACTURE_DATE, typeof(DateTime?)),
							new SortPropertyInfo("CreatedDate", "CardReader.CreatedDate", DisplayNames.TOKEN_CREATED_DATE, typeof(DateTime?)),
							new SortPropertyInfo("TokenModelName", "TokenModelName", DisplayNames.TOKEN_MODEL_NAME, typeof(string))
						};
				}

				return _sortParameters;
			}
		}

		/// <summary>
		/// Set only on copies made by Wrap, so wrapping such a copy returns it unchanged.
		/// </summary>
		protected bool m_Wrapped = false;

		#region ITokenEntity members

		/// <summary>
		/// Readers have no applets and no BodyId, SkziId or SziId. The getters return an empty
		/// array or empty string, and the setters discard the value. A new empty array is created
		/// on every read.
		/// </summary>
		ICollection<Applet> ITokenEntity.Applets { get { return new Applet[] { }; } set { } }
		string ITokenEntity.BodyId { get { return string.Empty; } set { } }
		string ITokenEntity.SkziId { get { return string.Empty; } set { } }
		string ITokenEntity.SziId { get { return string.Empty; } set { } }

		/// <summary>
		/// Only Registered and Assigned have a counterpart in both enums. Any other value of
		/// StateMask, compared exactly, reads as TokenStateMask.Unknown.
		/// </summary>
		TokenStateMask ITokenEntity.State
		{
			get 
			{
				if (State == CardReaderStateMask.Registered)
					return TokenStateMask.Registered;
				else if (State == CardReaderStateMask.Assigned)
					return TokenStateMask.Assigned;
				else
					return TokenStateMask.Unknown;

			}
			// Any token state other than Registered or Assigned is stored as
			// CardReaderStateMask.Unknown, so it does not survive a round trip.
			set
			{
				if (value == TokenStateMask.Registered)
					State = CardReaderStateMask.Registered;
				else if (value == TokenStateMask.Assigned)
					State = CardReaderStateMask.Assigned;
				else
					State = CardReaderStateMask.Unknown;
			}
		}
		
		#endregion

		public CardReader()
		{
		}

		/// <summary>
		/// Создает объект считывателя
		/// </summary>
		/// <param name="physicalToken">токен с считывателем</param>
		/// <param name="tokenModels">список типов</param>
		public CardReader(IPhysicalToken physicalToken, IEnumerable<TokenModel> tokenModels)
		{
			// The id is trimmed and upper-cased so that the same reader reported with different
			// spacing or case gets one GlobalId. A null TokenId throws here.
			GlobalId = physicalToken.TokenId.Trim().ToUpper();
			ManufactureDate = physicalToken.ManufactureDate;
			// A reader built from a physical token always starts in the Unknown state.
			State = CardReaderStateMask.Unknown;
			ModelTag = physicalToken.ModelTag;
			// Model ids are matched ignoring case. If several models share an id, the first one
			// wins.
			TokenModel tokenModel = tokenModels.FirstOrDefault(m => m.GlobalId.Equals(physicalToken.ModelId, StringComparison.InvariantCultureIgnoreCase));

			// A reader whose model is not in the given list is rejected with
			// E_EAP_TM_UNKNOWN_CARD_READER_TYPE_ID, so it is never created without a model.
			if (tokenModel == null)
				throw new TokenMgrException(TokenMgrException.E_EAP_TM_UNKNOWN_CARD_READER_TYPE_ID);
			// Both the key and the navigation property are set, keeping them in step.
			TokenModelId = tokenModel.Id;
			TokenModel = tokenModel;
		}

		/// <summary>Наименование типа</summary>
		[DataMember]
		public string TokenModelName { get; set; }

		/// <summary>Описание типа</summary>
		[DataMember]
		public string TokenModelDescription { get; set; }

		/// <summary>Пользователь</summary>
		[DataMember]
		public string UserName { get; set; }

		/// <summary>
		/// Starts as an empty string, so ParentObjectName reads empty rather than null until it is
		/// assigned.
		/// </summary>
		private string _parentObjectName = string.Empty;
		/// <summary>Имя родительского объекта</summary>
		[DataMember]
		public string ParentObjectName { get { return _parentObjectName; } set { _parentObjectName = value; } }

		#region Полученные свойства
		/// <summary>Реестровый идентификатор</summary>
		public int Id { get; set; }

		/// <summary>Глобальный идентификатор</summary>
		public string GlobalId { get; set; }

		/// <summary>Идентификатор типа</summary>
		public int TokenModelId { get; set; }

		/// <summary>Системный идентификатор аккаунта</summary>
		public int AccountSystemId { get; set; }

		/// <summary>Идентификатор родительского контейнера</summary>
		public string ParentObjectId { get; set; }

		/// <summary>Дата выпуска</summary>
		public DateTime? ManufactureDate { get; set; }

		/// <summary>Дата создания</summary>
		public DateTime? CreatedDate { get; set; }

		/// <summary>Дата модификации</summary>
		public DateTime? ModifiedDate { get; set; }

		/// <summary>Дата удаления</summary>
		public DateTime? DeletedDate { get; set; }

		/// <summary>Версия объекта.</summary>
		public int ObjectVersion { get; set; }

		/// <summary>Маска состояния</summary>
		public int StateMask { get; set; }
  
		/// <summary>Маска состояния</summary>
		[IgnoreDataMember]
		public CardReaderStateMask State { get { return (CardReaderStateMask)StateMask; } set { StateMask = (int)value; } }

		/// <summary>Учетная система</summary>
		public virtual AccountSystem AccountSystem { get; set; }

		/// <summary>Модель устройства</summary>
		public virtual TokenModel TokenModel { get; set; }

		public virtual UserEntity User { get; set; }

		/// <summary>Идентификатор пользователя</summary>
		public int? UserId { get; set; }

		/// <summary>Тег модификации</summary>
		public string ModelTag { get; set; }
		#endregion

		/// <summary>Возвращает BaseObject-оболочку</summary>
		/// <returns>BaseObject</returns>
		public CardReader Wrap()
		{
			// Scalar copy only: AccountSystem, TokenModel and User are not copied and stay null on
			// the result.
			if (m_Wrapped) return this;

			return new CardReader
			{
				m_Wrapped = true,
				Id = this.Id,
				GlobalId = this.GlobalId,
				ObjectVersion = this.ObjectVersion,
				UserId = this.UserId,
				StateMask = this.StateMask,
				TokenModelId = this.TokenModelId,
				UserName = this.UserName,
				ManufactureDate = this.ManufactureDate,
				ModelTag = this.ModelTag,
				TokenModelName = this.TokenModelName,
				TokenModelDescription = this.TokenModelDescription,
				AccountSystemId = this.AccountSystemId,
				ParentObjectId = this.ParentObjectId,
				ParentObjectName = this.ParentObjectName,
				CreatedDate = this.CreatedDate,
				ModifiedDate = this.ModifiedDate,
				DeletedDate = this.DeletedDate
			};
		}

		/// <summary>Determines whether the specified reader is equal to this instance.</summary>
		/// <param name="other">The other.</param>
		/// <returns>True if the identifiers are equal.</returns>
		/// <seealso cref="System.IEquatable{T}.Equals(T)"/>
		public bool Equals(CardReader other)
		{
			// Identity is the registry Id alone. Two readers with the same Id are equal whatever
			// their other fields hold, and readers whose Id was never set (0) are all equal.
			if ((object)other == null)
				return false;

			return other.Id == this.Id;
		}

		/// <summary>Determines whether the specified <see cref="object"/> is equal to this instance.</summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <seealso cref="Object.Equals"/>
		public override bool Equals(object obj)
		{
			if ((object)obj == null)
				return false;

			CardReader other = obj as CardReader;

			if ((object)other == null)
				return false;

			return other.Id == this.Id;
		}

		/// <summary>Returns a hash code for this instance.</summary>
		/// <returns>
		/// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
		/// </returns>
		/// <seealso cref="Object.GetHashCode"/>
		public override int GetHashCode()
		{
			// The hash follows Id to stay consistent with Equals. Changing Id while the reader is
			// in a hash set or used as a dictionary key makes it unreachable there.
			return Id.GetHashCode();
		}

		/// <summary>
		/// Определяет является ли данный тип типом считывателя
		/// </summary>
		/// <param name="tokenModel">тип токена</param>
		/// <returns>Является ли данный тип типом считывателя</returns>
		public static bool IsCardReader(TokenModel tokenModel)
		{
			// Checks the numeric CaseTypeId of the model; a null model gives false.
			return tokenModel != null && tokenModel.CaseTypeId == (int)CaseType.Reader;
		}

		/// <summary>
		/// Определяет является ли данный токен считывателем
		/// </summary>
		/// <param name="physicalToken">токен</param>
		/// <returns>Является ли данный токен считывателем</returns>
		public static bool IsCardReader(IPhysicalTokenWithTokenModel physicalToken)
		{
			// Here the model's CaseType is text, compared with the name of CaseType.Reader
			// ignoring case. A null token or model gives false.
			return physicalToken != null && physicalToken.TokenModel != null && CaseType.Reader.ToString().Equals(physicalToken.TokenModel.CaseType, StringComparison.InvariantCultureIgnoreCase);
		}

	}
}
