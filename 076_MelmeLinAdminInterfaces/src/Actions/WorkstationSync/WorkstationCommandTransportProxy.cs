namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync {
	/// <summary>
	/// Представляет Proxy-объект транспортного уровня, 
	/// необходимый для связи между ClientAgent и TokenService (при их удаленном развёртывании)
	/// В зависимости от режима работы, ClientAgent использует либо локальный объект WorkstationCommandTransport,
	/// либо удаленный WorkstationCommandTransportRemoteAccessor.
	/// </summary>
	public class WorkstationCommandTransportProxy : IWorkstationCommandTransportProxy {
		/// <summary>
		/// Объект транспортного уровня
		/// </summary>
		static IWorkstationCommandTransport _instance;

		/// <summary>
		/// The instance getter and setter read and write a static field. Setting the value through
		/// any proxy object changes it for every proxy in the process.
		/// </summary>
		public IWorkstationCommandTransport Instance {
			get { return WorkstationCommandTransportProxy._instance; }
			set { WorkstationCommandTransportProxy._instance = value; }
		}
	}
}
