using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.DataObject
{
	/// <summary>
	/// Notification about a client operation: which operation, its return code, the state mask and
	/// a readable summary.
	/// </summary>
	public class OperationNotification : Notification
	{
		public OperationNotification()
		{}
		/// <summary>
        /// Уникальный идентификатор операции, порожденной клиентом, в рамках которой создано уведомление
        /// </summary>
        public int AssignedOperationId { get; set; }
        /// <summary>
        /// Информация об операции
        /// </summary>
		public string OperationInfo { get; set; }
        /// <summary>
        /// Код возврата
        /// </summary>
        public int Result { get; set; }
        /// <summary>
        /// Маска состояния объекта, работающего с данными
        /// </summary>		
		public int StateMask { get; set; }
		/// <summary>
		/// The integer StateMask is cast to Transport.StateMask before localization, so its value
		/// should match that enum's members.
		/// </summary>
		public override string ToString()
		{
			return string.Format(Localization.Messages.I_EAP_COMMON_OPER_INFO, 
				LocalizedEnumConverter.ConvertToString(Type), 
				AssignedOperationId, 
				LocalizedEnumConverter.ConvertToString((Transport.StateMask)StateMask), 
				OperationInfo);
		}
	}
}
