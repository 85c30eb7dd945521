using System;

namespace MelmeLin.Admin.Interfaces.Entities
{
	/// <summary>
	/// Говорит, что это поле сущности в расширении не должно быть уведомленым об изменений
	/// </summary>
	[Serializable, AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
	public class IgnoreNotificationAttribute : Attribute
	{

	}

	/// <summary>
	/// Говорит, что это поле сущности в расширении должно быть уведомленым по Email адресам
	/// </summary>
	[Serializable, AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
	public class UserNotificationAttribute : Attribute
	{

	}
}
