using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.UserInput;
using MelmeLin.Common;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
	/// <summary>
	/// Asks the workstation user for a password through a dialog described by the settings.
	/// </summary>
	[DataContract]
	public class InputPasswordCommand : SyncCommandBase
	{

		/// <summary>
		/// Настройки для создания диалога ввода пароля
		/// </summary>
		[DataMember]
		public InputPasswordDialogSettings DialogSettings { get; set; }

		/// <summary>
		/// Информация о команде
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// No separator is inserted, so this text follows the base output directly.
			return base.ToString() + string.Format("DialogSettings: '{0}'", 
				(DialogSettings == null ) ? "null" : DialogSettings.ToString());
		}
	}


	/// <summary>
	/// Cancelled is meaningful only when the result carries no error.
	/// </summary>
	[DataContract]
	public class InputPasswordCommandResult : SyncCommandResultBase
	{
		/// <summary>
		/// Результат ввода пароля
		/// </summary>
		[DataMember]
		public InputPasswordResult Result { get; set; }

		/// <summary>
		/// Этот флаг матет смысл проверять только после проверки отсутствия ошибки в результате исполнения
		/// </summary>
		[DataMember]
		public bool Cancelled { get; set; }

		/// <summary>
		/// Информация о результатах команды
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// A null Result is printed as "null".
			return base.ToString() + string.Format("Cancelled: '{0}', Fields: '{1}'", Cancelled, (Result == null) ? "null" : Result.ToString()); 
		}
	}
}
