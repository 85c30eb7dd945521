namespace MelmeLin.Admin.Interfaces.Entities.Journaling.ClientEventLog
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Настройки фильтрации клиентских событий
    /// </summary>
    [DataContract]
    public class ClientEventLogFilterConfig
    {
        /// <summary>
        /// DataContractSerializer skips this constructor, so a payload without EventMessageIds
        /// leaves the list null.
        /// </summary>
        public ClientEventLogFilterConfig()
        {
            EventMessageIds = new List<int>();
        }

        /// <summary>
        /// Признак активности фильтрации клиентских событий
        /// </summary>
        [DataMember]
        public bool IsActive { get; set; }
        /// <summary>
        /// Список идентификаторов событий
        /// </summary>
        [DataMember]
        public List<int> EventMessageIds { get; set; }
    }
}
