using System;

namespace MelmeLin.Client.Interfaces
{
    /// <summary>
    /// Результат обновления клиентского ПО
    /// </summary>
    [System.Xml.Serialization.XmlRoot("updateResult", Namespace = "http://schemas.datacontract.org/2004/07/UpdateResult")]
    public class UpdateResult
    {
        #region Version

        /// <summary>
        /// Номер обновления, на которое пытались обновиться.
        /// </summary>
        [System.Xml.Serialization.XmlElement("version")]
        public string Version { get; set; }

        #endregion

        #region EventDate

        /// <summary>
        /// Дата и время события
        /// </summary>
        [System.Xml.Serialization.XmlElement("eventDate")]
        public DateTime EventDate { get; set; }

        #endregion

        #region Exception

        /// <summary>
        /// В случае ошибки обновления - строка с сообщением об ошибке
        /// </summary>
        [System.Xml.Serialization.XmlElement("exception")]
        public string Exception { get; set; }

        #endregion
        
        #region UserName
        
        /// <summary>
        /// Имя пользователя, под чьей учетной записью выполняется обновление
        /// </summary>
        [System.Xml.Serialization.XmlElement("user")]
        public string UserName { get; set; }

        #endregion

        #region OldVersion

        /// <summary>
        /// Версия клиентского ПО до обновления.
        /// </summary>
        [System.Xml.Serialization.XmlElement("oldVersion")]
        public string OldVersion { get; set; }
        #endregion
    }
}
