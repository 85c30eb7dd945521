using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.EntityFramework;
using MelmeLin.Common;
using SYRERIX.Common.Host.Interfaces;

namespace MelmeLin.Interfaces
{
  /// <summary>
  /// Provides an interface for communicate with database through EntityFramework.
  /// </summary>
  public interface IEntityManager
  {
    /// <summary>
    /// Gets Database Context to processing database.
    /// </summary>
    /// <value>Database context</value>
    ContextDbType ContextDbType { get; }

    /// <summary>
    /// Gets the database context.
    /// </summary>
    /// <typeparam name="T">Database context type</typeparam>
    /// <returns>Database context</returns>
    T GetDbContext<T>();

    /// <summary>
    /// Разбирает результат выполнения sql выражения на предмет исключения выброшенного СУБД
    /// </summary>
    /// <param name="message">Сообщение jms компонента</param>
    /// <param name="unboundComponent">Ссылка на jms компонент взаимодействия с БД</param>
    /// <param name="ex">Исключениt</param>
    /// <returns><c>True</c> если исключение успешно разобрано, нужно прервать обработку иначе <c>False</c></returns>
    bool TryParseDbExceptionMessage(IComponentWithEvents unboundComponent, System.Exception ex, out string message);
    
    /// <summary>
    /// Получает обернутую нативную DbConnection. Используется, если нужно создать native команду.
    /// </summary>
    /// <returns>The connection.</returns>
    System.Data.Common.DbConnection GetNativeConnection();

    /// <summary>
    /// Выполняет комманду непосредственно в базе данных.
    /// </summary>
    /// <param name="query">SQL-комманда котрую нужно выполнить.</param>
    /// <param name="args"> Параметры которые используются внутри комманды.</param>
    void ExecuteSqlCommand(string query, params object[] args);

    /// <summary>
    /// Exposes NativeImplementation method TransactionScope
    /// </summary>
    /// <returns></returns>
    System.Transactions.TransactionScope GetTransactionScope();

    /// <summary>
    /// Exposes NativeImplementation method TransactionScope
    /// </summary>
    /// <param name="option"></param>
    /// <returns></returns>
    System.Transactions.TransactionScope GetTransactionScope(System.Transactions.TransactionScopeOption option);

    /// <summary>
    /// Gets the property value by its type.
    /// </summary>
    /// <param name="status">The property type.</param>
    /// <returns>The property value.</returns>
    long GetGlobalStatus(GlobalStatus status);

    /// <summary>
    /// Gets the property value by its unique Id.
    /// </summary>
    /// <param name="status">The property Id.</param>
    /// <returns>The property value.</returns>
    long GetGlobalStatus(long status);

    /// <summary>
    /// Sets the property value by its type.
    /// </summary>
    /// <param name="status">The property type.</param>
    /// <param name="value">The new property value.</param>
    void SetGlobalStatus(GlobalStatus status, long value);

    /// <summary>
    /// Increments the property value by its type.
    /// </summary>
    /// <returns>The incremented property value.</returns>
    /// <param name="status">The property type.</param>
    long IncrementGlobalStatus(GlobalStatus status);

    /// <summary>
    /// Increments the property value by its unique Id.
    /// </summary>
    /// <returns>The incremented property value.</returns>
    /// <param name="status">The property Id.</param>
    long IncrementGlobalStatus(long status);

    /// <summary>
    /// Регистрирует коллекцию в словаре.
    /// </summary>
    /// <typeparam name="TKey">Тип ключа.</typeparam>
    /// <typeparam name="TValue">Тип значения.</typeparam>
    /// <param name="dictionary">Уникальный признак коллекции.</param>
    void RegisterDictionary<TKey, TValue>(System.Collections.Generic.Dictionary<TKey, TValue> dictionary);

    /// <summary>
    /// Получает элемент словаря по ключу.
    /// </summary>
    /// <typeparam name="TKey">Тип ключа.</typeparam>
    /// <typeparam name="TValue">Тип значения.</typeparam>
    /// <param name="key">Ключ.</param>
    /// <returns>Значение.</returns>
    TValue GetDictionaryValue<TKey, TValue>(TKey key);

    /// <summary>
    /// Проверяет наличие записи с заданным ключем.
    /// </summary>
    /// <typeparam name="TKey">Тип ключа.</typeparam>
    /// <typeparam name="TValue">Тип значения.</typeparam>
    /// <param name="key">Ключ.</param>
    /// <returns>Если запись с заданным ключем присутствует, то True.</returns>
    bool ContainsKey<TKey, TValue>(TKey key);

    /// <summary>
    /// Пытается выполнить поиск записи по заданному ключу.
    /// </summary>
    /// <typeparam name="TKey">Тип ключа.</typeparam>
    /// <typeparam name="TValue">Тип значения.</typeparam>
    /// <param name="key">Ключ.</param>
    /// <param name="value">Значение.</param>
    /// <returns>Если значение присутствует, то True.</returns>
    bool TryGetValue<TKey, TValue>(TKey key, out TValue value);

    /// <summary>
    /// Returns all values of the dictionary registered for this key and value type pair.
    /// </summary>
    System.Collections.Generic.ICollection<TValue> GetValues<TKey, TValue>();

    /// <summary>
    /// Stores an SQL script under a component name and key for later lookup.
    /// </summary>
    void RegisterScript(string componentName, string key, string sql);

    /// <summary>
    /// The context is passed so that the script can be chosen for the database the context works
    /// with.
    /// </summary>
    string GetScript(Admin.Interfaces.Entities.IDbContextBase context, string componentName, string key);
  }
}
