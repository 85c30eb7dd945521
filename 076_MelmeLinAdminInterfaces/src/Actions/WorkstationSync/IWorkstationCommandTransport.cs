using System;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync
{
    /// <summary>
    /// Служит для регистрации типа транспорта, с помошью которого серверное приложение
    /// осуществляет связь с рабочей станицей - вызывает ее методы.
    /// Для соблюдения "порядка", компонент транспорта для ИКСМ должен поддерживать данный интерфейс,
    /// этот интерфейс определяется не в ИКСМ, а вызывающей программе (в случае ИКСМ программой-учетчиком),
    /// при этом ИКСМ оперирует ТОЛКО этим интерфейсом.
    /// </summary>
    public interface IWorkstationCommandTransport
    {
        /// <summary>
        /// Выполнение команд на клиентах. Фактически - отправка команд на клиента и получения ответа
        /// </summary>
        /// <param name="command">Команда, которую нужно выполнить на рабочей станции</param>
        /// <param name="timeout">Время ожидания ответа</param>
        /// <returns>Результат выполнения операции</returns>
        WorkstationCommandResult ExecuteWorkstationCommand(WorkstationCommand command, TimeSpan timeout);
    }
}
