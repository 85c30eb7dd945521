using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync
{
	/// <summary>
	/// Команда на Workstation
	/// </summary>
	[DataContract]
	public abstract class WorkstationCommand : TokenCommand
	{
		/// <summary>
		/// Имя класса. Используется при отладке
		/// </summary>
		[IgnoreDataMember]
		public virtual string Name
		{
			// Reports the runtime type, so each subclass shows its own name without an override.
			get { return GetType().Name; }
		}
	}

	/// <summary>
	/// Результат выполнения команды на Workstation
	/// </summary>
	[DataContract]
	public abstract class WorkstationCommandResult : TokenCommandResult
	{
		/// <summary>
		/// Имя класса. Используется при отладке
		/// </summary>
		[IgnoreDataMember]
		public virtual string Name
		{
			// Reports the runtime type name of the concrete result.
			get { return GetType().Name; }
		}
	}

	/// <summary>
	/// Результат выполнения команды якобы с ошибкой.
	/// Используется для передачи сообщения об ошибке, которое не требует изменения состояние токена на сервере
	/// (например ошибка типа TokenConnectionAbsentException (= отсутствует токен)
	/// </summary>
	[DataContract]
	public class ErrorWorkstationCommandResult : WorkstationCommandResult
	{
		/// <summary>
		/// Команда выполнение которой потерпело неудачу
		/// </summary>
		[DataMember]
		public WorkstationCommandResult Command { get; set; }

		/// <summary>
		/// Дополнительная информация об ошибке
		/// </summary>
		[DataMember]
		public string ErrorInfo { get; set; }

		/// <summary>
		/// Имя класса. Используется при отладке
		/// </summary>
		[IgnoreDataMember]
		public override string Name
		{
			// Takes the name of the wrapped result. A null Command throws here, and also in
			// ToString.
			get { return Command.Name; }
		}

		/// <summary>
		/// Информация о результата выполнения команды
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Prints the wrapper's error text first, then the base description.
			return string.Format("Error result of '{0}'. ErrorInfo: '{1}', ", Name, ErrorInfo ?? "null") + 
				base.ToString();
		}
	}
}
