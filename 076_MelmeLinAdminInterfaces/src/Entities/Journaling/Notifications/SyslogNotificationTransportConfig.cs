/*
 * Holds the syslog server settings for the notification transport: constructor defaults, a
 * member-by-member Clone, and value equality that also backs == and !=. Its properties carry
 * DataMember, but unlike the email transport config the class has no DataContract attribute.
 * Equals, GetHashCode and Clone each cover the same nine properties, so a property added to the
 * class must go into all three, or clones will stop comparing equal and hashes will stop matching
 * equality.
 */
namespace MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications
{
    using System.Runtime.Serialization;
    /// <summary>
    /// Общие параметры подключения к syslog-серверу
    /// </summary>
    public class SyslogNotificationTransportConfig
    {
        /// <summary>
        /// The APP-NAME value the constructor assigns when no other name is set.
        /// </summary>
        private const string DefaultAppName = "JMS";

        /// <summary>
        /// Defaults are port 514, RFC 5424 format, TCP, octet-counting framing and queue kept;
        /// Server stays null, and Enabled and UseEncryption stay false.
        /// </summary>
        public SyslogNotificationTransportConfig()
        {
            Port = 514;
            RfcVersion = RfcVersion.Rfc5424;
            Protocol = Protocol.Tcp;
            AppName = DefaultAppName;
            MessageTransfer = MessageTransfer.OctetCounting;
            DeleteQueue = false;
        }
        /// <summary>
        /// Адрес сервера
        /// </summary>
        [DataMember]
        public string Server { get; set; }
        /// <summary>
        /// Порт
        /// </summary>
        [DataMember]
        public int Port { get; set; }
        /// <summary>
        /// Режим передачи сообщений
        /// </summary>
        [DataMember]
        public RfcVersion RfcVersion { get; set; }
        /// <summary>
        /// Шифровать
        /// </summary>
        [DataMember]
        public bool UseEncryption { get; set; }
        /// <summary>
        /// Протокол
        /// </summary>
        [DataMember]
        public Protocol Protocol { get; set; }
        /// <summary>
        /// Системное имя или идентификатор, используемый для заполнения поля APP-NAME 
        /// элемента структурированных данных в формате RFC5424
        /// </summary>
        [DataMember]
        public string AppName {get;set;}
        /// <summary>
        /// Признак активности дополнительного транспорта оповещений
        /// </summary>
        [DataMember]
        public bool Enabled { get; set; }

        /// <summary>
        /// Формат кадрирования сообщений
        /// </summary>
        [DataMember]
        public MessageTransfer MessageTransfer { get; set; }

        /// <summary>
        /// Очищать не отправленные оповещения
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool DeleteQueue { get; set; }

        protected bool Equals(SyslogNotificationTransportConfig other)
        {
            // All nine properties must match: enums with ==, strings with the ordinal,
            // case-sensitive string.Equals, and bools through Equals.
            return string.Equals(Server, other.Server) && Port == other.Port && RfcVersion == other.RfcVersion && UseEncryption.Equals(other.UseEncryption) && Protocol == other.Protocol && string.Equals(AppName, other.AppName) && Enabled.Equals(other.Enabled) && DeleteQueue == other.DeleteQueue && MessageTransfer == other.MessageTransfer;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((SyslogNotificationTransportConfig)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // A null Server adds 0; for example, with Server null and Port 514, the value is 0
                // * 397 ^ 514 = 514 before RfcVersion is folded in.
                var hashCode = (Server != null ? Server.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ Port;
                // Enums are cast to int and folded in directly.
                hashCode = (hashCode * 397) ^ (int)RfcVersion;
                hashCode = (hashCode * 397) ^ UseEncryption.GetHashCode();
                hashCode = (hashCode * 397) ^ (int)Protocol;
                hashCode = (hashCode * 397) ^ (AppName != null ? AppName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ Enabled.GetHashCode();
                hashCode = (hashCode * 397) ^ DeleteQueue.GetHashCode();
                hashCode = (hashCode * 397) ^ (int)MessageTransfer;
                return hashCode;
            }
        }

        public static bool operator ==(SyslogNotificationTransportConfig left, SyslogNotificationTransportConfig right)
        {
            // With two arguments, Equals resolves to the static object.Equals. It handles nulls on
            // either side and then calls the override; using == here would call this operator
            // again.
            return Equals(left, right);
        }

        public static bool operator !=(SyslogNotificationTransportConfig left, SyslogNotificationTransportConfig right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// All properties are strings, ints, bools or enums, so the copy shares no mutable state
        /// with the original.
        /// </summary>
        public SyslogNotificationTransportConfig Clone()
        {
            return new SyslogNotificationTransportConfig
            {
                Protocol = Protocol,
                RfcVersion = RfcVersion,
                AppName = AppName,
                Enabled = Enabled,
                DeleteQueue = DeleteQueue,
                Port = Port,
                Server = Server,
                UseEncryption = UseEncryption,
                MessageTransfer = MessageTransfer
            };
        }
    }
}
