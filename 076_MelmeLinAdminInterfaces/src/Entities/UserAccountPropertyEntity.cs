/*
 * Persisted value of one extra account property for a user in an account system, linked to the
 * user, the account system and the property metadata. ToLinqImpl turns it into the
 * UserAccountProperty data object. The related user and metadata are converted through their own
 * ToLinq calls.
 */
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities.Linq;

namespace MelmeLin.Admin.Interfaces.Entities
{
	/// <summary>
	/// Сущность свойств пользователя в системе учета
	/// </summary>
	public class UserAccountPropertyEntity : ILinqInheritor<UserAccountProperty>
	{
		/// <summary>
		/// Идентификатор  системы учета
		/// </summary>
		public int AccountSystemId { get; set; }
		/// <summary>
		/// Идентификатор пользователя
		/// </summary>
		public int UserId { get; set; }
		/// <summary>
		/// Идентификатор свойства
		/// </summary>
		public int MetadataId { get; set; }
		/// <summary>
		/// Значение свойства
		/// </summary>
		public string Value { get; set; }
		/// <summary>
		/// Система учета пользователя
		/// </summary>
		public virtual AccountSystem AccountSystem { get; set; }
		/// <summary>
		/// Пользователь
		/// </summary>
		public virtual UserEntity User { get; set; }
		/// <summary>
		/// Метаинформация свойства учетной записи
		/// </summary>
		public virtual UserAccountPropertyMetadataEntity UserAccountPropertyMetadata { get; set; }

		/// <summary>
		/// Copies the key ids and Value, and converts the User and UserAccountPropertyMetadata
		/// navigations through ToLinq. AccountSystem is not carried into the result.
		/// </summary>
		public UserAccountProperty ToLinqImpl()
		{
			return new UserAccountProperty
			       	{
			       		UserId = UserId,
			       		User = User.ToLinq(),
			       		AccountSystemId = AccountSystemId,
			       		MetadataId = MetadataId, 
						UserAccountPropertyMetadata = UserAccountPropertyMetadata.ToLinq(),
			       		Value = Value
			       	};
		}
	}
}
