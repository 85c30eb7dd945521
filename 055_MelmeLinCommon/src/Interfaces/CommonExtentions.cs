using System;
using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Common.Interfaces
{
  /// <summary>
  /// Делегат для обработчика события при изменении в таблице БД (получение DDS).
  /// </summary>
  /// <param name="tableName">Имя таблицы, в которой внесены изменения.</param>
  /// <param name="data">Сериализованный список Id'шников записей, которые были изменены </param>
  public delegate void DataChangedEventHandler(string tableName, byte[] data);

  /// <summary>
  /// Предоставляет доступ к коду, вызываемомому на стороне сервиса, через IPC
  /// Интерфейс должен реализовывать сервис
  /// </summary>
  public interface ICryptoTransport
  {
    /// <summary>
    /// Вызвать метод интерфеса, выполняемый на стороне сервиса
    /// </summary>
    /// <param name="methodId">Номер метода</param>
    /// <param name="dataIn">Параметры вызова</param>
    /// <param name="dataOut">Результат вызова</param>
    /// <returns>Код выполнения метода</returns>
    int Invoke(int methodId, byte[] dataIn, out byte[] dataOut);
  }

  /// <summary>
  /// Предоставляет доступ к сервису оповещения о произошедших изменениях
  /// в таблице(ах) БД.
  /// Интерфейс должен быть реализован сервисом IDDS.
  /// </summary>
  public interface IDataDistributionService
  {
    /// <summary>
    /// Получает список всех подписчиков для заданной таблицы зарегистрированных
    /// </summary>
    /// <param name="tableName">Имя таблицы БД</param>
    /// <returns>Сериализованный список</returns>
    byte[] GetData(string tableName);

    /// <summary>
    /// Добавляет произошедшие изменения in table.
    ///   Вызов метода автоматически оповещает всех подписчиков.
    /// </summary>
    /// <param name="tableName">Имя таблицы, данные в которую были добавлены/изменены</param>
    /// <param name="data">Список Id'шников добавленных записей</param>
    void SetData(string tableName, byte[] data);

    /// <summary>
    /// Подписать себя на получения уведомления об изменении в таблице.
    /// </summary>
    /// <param name="tableName">Имя таблицы</param>
    /// <param name="handler">DataChangedEventHandler</param>
    /// Event получения изменений таблицы
    void Subscribe(string tableName, DataChangedEventHandler handler);
  }

  /// <summary>
  /// Returns the IDataDistributionService through which table changes are published and subscribed
  /// to.
  /// </summary>
  public interface IDDSProxyFactory
  {
    IDataDistributionService GetDDSProxyFactory();
  }

  /// <summary>
  /// Бинарный тип сообщения, отсылаемого по шине.
  /// </summary>
  [TypeConverter(typeof(LocalizedEnumConverter))]
  public enum EventMessageType
	{
    /// <summary>
    /// Тип сообщения, соответствующего типу(таблице) ClientLogInfo
    /// </summary>
    AdminEventLog = 1,

    /// <summary>
    /// Тип сообщения, соответствующего типу таблице AlertInfo
    /// </summary>
    Alert = 2,

    /// <summary>
    /// Тип сообщения, соответствующего типу(таблице) ClientEventLogInfo
    /// </summary>
    ClientEventLog = 3,

    /// <summary>
    /// Тип сообщения, соответствующего типу(таблице) AuthEventLogInfo
    /// </summary>
    AuthEventLog = 4
  } 

  /// <summary>
  /// Maps a bus message kind to the .NET type used for messages of that kind.
  /// </summary>
  public interface INotificationEventMessageTypeFactory
  {
    Type GetNotificationEventMessageType(EventMessageType type);
  }

  /// <summary>
  /// The class constraint means Wrap always yields a reference type.
  /// </summary>
  public interface IWrapping<T> where T : class
  {
    T Wrap();
  }
}
