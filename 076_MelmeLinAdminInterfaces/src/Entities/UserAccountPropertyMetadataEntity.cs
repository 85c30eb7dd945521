/*
 * Describes one additional account field of an account system: its field name, visible name,
 * description, and whether it is the account's primary key. It also holds the collection of
 * property values that use this field. ToLinqImpl flattens it into the UserAccountPropertyMetadata
 * data object.
 */
using System.Collections.Generic;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities.Linq;

namespace MelmeLin.Admin.Interfaces.Entities
{
	/// <summary>
	/// Сущность доп. атрибутов учетной записи в системе учета (аккаунте)
	/// </summary>
	public class UserAccountPropertyMetadataEntity : ILinqInheritor<UserAccountPropertyMetadata>
	{
		/// <summary>
		/// The collection starts as an empty HashSet, so a new instance can take values straight
		/// away.
		/// </summary>
		public UserAccountPropertyMetadataEntity()
		{
			UserAccountProperties = new HashSet<UserAccountPropertyEntity>();
		}

		/// <summary>
		/// Идентификатор
		/// </summary>
		public int Id { get; set; }
		/// <summary>
		/// Идентификатор системы учета (аккаунта)
		/// </summary>
		public int AccountSystemId { get; set; }
		/// <summary>
		/// Поле системы учета (аккаунта)
		/// </summary>
		public string FieldName { get; set; }
		/// <summary>
		/// Наименование
		/// </summary>
		public string VisualName { get; set; }
		/// <summary>
		/// Описание
		/// </summary>
		public string Description { get; set; }
		/// <summary>
		/// Поле является первичным ключом учетной записи в системе учета (аккаунте)
		/// </summary>
		public bool PrimaryKey { get; set; }

		public virtual AccountSystem AccountSystem { get; set; }
		public virtual ICollection<UserAccountPropertyEntity> UserAccountProperties { get; set; }


		/// <summary>
		/// Copies only the scalar fields. AccountSystem and UserAccountProperties are left out of
		/// the result.
		/// </summary>
		public UserAccountPropertyMetadata ToLinqImpl()
		{
			return new UserAccountPropertyMetadata()
			       	{
			       		Id = Id,
			       		AccountSystemId = AccountSystemId,
			       		Description = Description,
			       		FieldName = FieldName,
			       		PrimaryKey = PrimaryKey,
			       		VisualName = VisualName
			       	};
		}
	}
}
