namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync
{
    /// <summary>
    /// Интерфейс объекта, который будет использоваться для регистрации транспортного компонента
    /// </summary>
    public interface IWorkstationCommandTransportProxy
    {
        /// <summary>
        /// Экземпляр транспорта, осуществляющего связь между рабочей станцией и серверным приложением
        /// </summary>
        IWorkstationCommandTransport Instance
        {
            // The transport is kept as a settable property so that the calling program can
            // register its own transport; code that sends workstation commands reads it from here.
            get;
            set;
        }
    }
}
