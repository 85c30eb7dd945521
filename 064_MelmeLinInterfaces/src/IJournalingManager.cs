using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.Entities.Journaling.AuthEventLog;
using MelmeLin.Admin.Interfaces.Entities.Journaling.ClientEventLog;
using MelmeLin.Admin.Interfaces.Maintenance;
using MelmeLin.Common;
using MelmeLin.Common.SmartList;
using System;
using System.Collections.Generic;
using MaintenancePlanResult = MelmeLin.Admin.Interfaces.Maintenance.MaintenancePlanResult;

namespace MelmeLin.Interfaces
{
  /// <summary>
  /// Contract for event journals, alerts and maintenance reports.
  /// </summary>
  public interface IJournalingManager
  {
    /// <summary>
    /// Вернет все доступные категории событий
    /// </summary>
    /// <returns>Коллекция объектов EventCategory</returns>
    EventCategory[] GetEventCategories();

    /// <summary>
    /// Добавляет категорию событий в БД
    /// </summary>
    /// <param name="category"></param>
    void AddEventCategory(EventCategory category);

    /// <summary>
    /// Обновление категории событий
    /// </summary>
    /// <param name="id">идентификатор категории</param>
    /// <param name="name">наименование категории</param>
    /// <param name="description">Описание категории</param>
    void UpdateEventCategory(Guid id, string name, string description);

    /// <summary>
    /// Обновление категории событий
    /// </summary>
    /// <param name="code">код категории</param>
    /// <param name="name">наименование категории</param>
    /// <param name="description">Описание категории</param>
    void UpdateEventCategory(String code, string name, string description);

    /// <summary>
    /// Сохраняет события администрирования в журнале событий
    /// </summary>
    /// <param name="logEntry">Запись в журнале событий</param>
    void PublishAdminEvent(AdminEventLog logEntry, AuditContext auditContext = null);
    /// <summary>
    /// Publishes the admin event produced by the action; inner events are allowed only when
    /// allowAsInnerEvent is set.
    /// </summary>
    void DoPublishAdminEvent(DoAction action, AuditContext auditContext,bool allowAsInnerEvent = false);

    /// <summary>
    /// Returns collection of events happened on the AdminEvnet server
    /// </summary>
    /// <returns>Collection of AdminEventLog objects.</returns>
    AdminEventLog[] GetAdminEventLog(AdminEventSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

    /// <summary>
    /// Вернет количество записей у типа события
    /// </summary>
    /// <param name="eventType">тип события</param>
    /// <returns>Количество записей у типа события</returns>
    int GetAdminEventLogTotalCount(EventType eventType);

    /// <summary>
    /// Возвращает журнал событий сервера поставщика локальных учетных записей
    /// </summary>
    /// <returns>Журнал событий</returns>
    ClientEventLog[] GetClientEventLog(ClientEventSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

    /// <summary>
    /// Вернет количество записей у типа события
    /// </summary>
    /// <param name="eventType">тип события</param>
    /// <returns>Количество записей у типа события</returns>
    int GetClientEventLogTotalCount(EventType eventType);

    /// <summary>
    /// Опубликовать в журнале приложения поставщика локальных учетных записей события передаваемые приложением через клиентский программный интерфейс.
    /// </summary>
    /// <param name="clientEventLogs">Коллекция с данными аудита в приложении</param>
    /// <param name="breakException">Исключение выброшенное в процессе работы метода</param>
    /// <param name="breakIndex">Индекс элемента во входной коллекции на котором произошло исключение</param>
    void PublishClientEventLogs(ClientEventLog[] clientEventLogs, out Exception breakException, out int breakIndex);

    /// <summary>
    /// Опубликовать в журнале приложения поставщика локальных учетных записей события передаваемые приложением через клиентский программный интерфейс.
    /// </summary>
    /// <param name="log">Запись в журнале событий</param>
    void PublishClientEventLog(ClientEventLog log);

    /// <summary>
    /// Вернет количество записей у типа события
    /// </summary>
    /// <param name="eventType">тип события</param>
    /// <returns>Количество записей у типа события</returns>
    int GetAuthEventLogTotalCount(EventType eventType);

    /// <summary>
    /// Вернет записи в журнале событий
    /// </summary>
    /// <param name="searchParameter">Параметры поиска</param>
    /// <param name="sortParameter">Параметры сортировки</param>
    /// <param name="start">Начиная с позиции</param>
    /// <param name="size">Число записей</param>
    /// <param name="totalCount">Обнаруженное количество записей</param>
    /// <returns>Записи журнала событий</returns>
    AuthEventLog[] GetAuthEventLog(AuthEventSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

    /// <summary>
    /// Получить оповещения для экрана <c>Alerts</c>.
    /// </summary>
    /// <param name="alertObjectType">Тип объекта оповещения для выборки</param>
    /// <param name="alertType">Тип оповещения для выборки</param>
    /// <returns>Найденные оповещения</returns>
    AlertInfo[] GetNewAlertsInfo(AlertObjectType alertObjectType, AlertType alertType);

    /// <summary>
    /// Вернет все доступные оповещения системы
    /// </summary>
    /// <param name="searchParameter">выборка оповещений по заданному типу</param>
    /// <param name="sortParameter">Параметры сортировки</param>
    /// <param name="start">Начиная с позиции</param>
    /// <param name="size">Число записей</param>
    /// <param name="totalCount">Обнаруженное количество записей</param>
    /// <returns>Оповещения системы</returns>
    Alert[] GetAlerts(AlertSearchParameter searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

    /// <summary>
    /// Вернет количество новых или не новых (в случае false) оповещений, в случае true 
    /// вернёт количество как новых так и всех оповещений
    /// </summary>
    /// <param name="newOnly">признак, указывающий на выборку только новых или не новых (в случае false) оповещений</param>
    /// <returns>Обнаруженное количество записей</returns>
    int GetAlertTotalCount(bool? newOnly);

    /// <summary>
    /// Маркирует (либо демаркирует) заданные оповещения как новые(old)
    /// </summary>
    /// <param name="alerts">Массив оповещений</param>
    /// <param name="isNew">признак нового оповещения</param>
    void MarkAlerts(Alert[] alerts, bool isNew);

    /// <summary>
    /// Инвентирует оповещение  - пытается найти в списке оповещений оповещения с таким же композитным ключом
    /// если находит то удаляет если нет, то добавляет и в таком случае второе
    /// поле даты оповещения заполняется текущей датой
    /// </summary>
    /// <param name="alert"></param>
    void InvertAlert(Alert alert);

    /// <summary>
    ///  Добавляет Alert в журнал
    /// </summary>
    /// <param name="alert">оповещение</param>
    void PublishAlert(Alert alert);

    /// <summary>
    /// Добавляет Alert в журнал с контекстом
    /// </summary>
    /// <param name="alert">оповещение</param>
    /// <param name="auditContext">контекст общий для всего запроса, может быть заполнен сетевой информацией, ипользуемой не всегда (по этому, может быть null)</param>
    void PublishAlertWithContext(Alert alert, AuditContext auditContext = null);

    /// <summary>
    /// Получает список записей о результатах задачи обслуживания 
    /// </summary>
    /// <param name="searchParam">Входные параметры поиска</param>
    /// <param name="sortParameter">Параметры сортировки</param>
    /// <param name="start">Позиция от начала, для выборки из журнала</param>
    /// <param name="size">Максимальное количество записей для возврата</param>
    /// <param name="totalCount">Найденное количество записей</param>
    /// <returns>Список записей о результатах обслуживания</returns>
    MaintenancePlanResult[] GetMaintenancePlanResults(MaintenancePlanResultSearchParam searchParam, SortParameter sortParameter, int start, int size, out int totalCount);

    /// <summary>
    /// сохранить в базу данных сведения о результатах работы оперции обслуживания 
    /// </summary>
    /// <param name="plan">Спланированная операция обслуживания</param>
    /// <param name="eventCategoryCode">Категория события</param>
    /// <param name="processGuid">GUID процесса обслуживания</param>
    /// <param name="state">Результирующее состояние</param>
    /// <param name="report">Документ состоящий из элементов отчетов каждой из них</param>
    void SaveMaintenancePlanReport(MaintenancePlan plan, string eventCategoryCode, Guid processGuid, MaintenancePlanStateMask state, MaintenancePlanReport report);
    /// <summary>
    /// Reads and replaces the filter configuration applied to client events.
    /// </summary>
    Admin.Interfaces.Entities.Journaling.ClientEventLog.ClientEventLogFilterConfig GetClientEventLogFilterConfig();
    void UpdateClientEventLogFilterConfig(Admin.Interfaces.Entities.Journaling.ClientEventLog.ClientEventLogFilterConfig config);

    /// <summary>
    /// Reloads cached entities, such as event categories, after the stored data changes.
    /// </summary>
    void RefreshCachedEntities();

    /// <summary>
    /// Returns the ids of messages of the given enum type whose text, in the given culture, matches
    /// the search string.
    /// </summary>
    System.Collections.Generic.List<int> SearchEventMessages(Type messageTypeEnum, string searchString, string culture);
  }
}
