/*
 * Holds the mail server settings for the email notification transport: constructor defaults, a
 * member-by-member Clone, and value equality that also backs == and !=. Equals, GetHashCode and
 * Clone each list the same nine properties, so a property added to the class must go into all
 * three, or clones will stop comparing equal and hashes will stop matching equality.
 */
namespace MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Общие параметры почтового сервера
    /// </summary>
    [DataContract]
    public class EmailNotificationTransportConfig
    {
        /// <summary>
        /// Defaults are port 25, no SSL, windows-1251 encoding, transport disabled and queue kept;
        /// Host, UserName, Password and From stay null.
        /// </summary>
        public EmailNotificationTransportConfig()
        {
            Port = 25;
            EnableSsl = false;
            Encoding = "windows-1251";
            Enabled = false;
            DeleteQueue = false;
        }
        /// <summary>
        /// Признак активности дополнительного транспорта оповещений
        /// </summary>
        [DataMember]
        public bool Enabled { get; set; }
        /// <summary>
        /// Хост или IP-адрес почтового сервера
        /// </summary>
        [DataMember]
        public string Host { get; set; }
        /// <summary>
        /// Порт (25 по умолчанию)
        /// </summary>
        [DataMember]
        public int Port {get;set;}
        /// <summary>
        /// Имя пользователя
        /// </summary>
        [DataMember]
        public string UserName { get;set;}
        /// <summary>
        /// Пароль
        /// </summary>
        [DataMember]
        public string Password { get;set;}
        /// <summary>
        /// Использовать SSL
        /// </summary>
        [DataMember]
        public bool EnableSsl { get;set;}
        /// <summary>
        /// Отправитель
        /// </summary>
        [DataMember]
        public string From { get;set;}
        /// <summary>
        /// Кодировка
        /// </summary>
        [DataMember]
        public string Encoding { get; set; }

        /// <summary>
        /// Очищать не отправленные оповещения
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool DeleteQueue { get; set; }

        /// <summary>
        /// All nine properties are strings, ints or bools, so the copy shares no mutable state with
        /// the original.
        /// </summary>
        public EmailNotificationTransportConfig Clone()
        {
            return new EmailNotificationTransportConfig
            {
                EnableSsl = EnableSsl,
                Enabled = Enabled,
                DeleteQueue = DeleteQueue,
                Encoding = Encoding,
                From = From,
                Host = Host,
                Password = Password,
                Port = Port,
                UserName = UserName
            };
        }

        protected bool Equals(EmailNotificationTransportConfig other)
        {
            // Strings are compared with the two-argument string.Equals, which is ordinal and
            // case-sensitive, so hosts differing only in letter case make the configs unequal.
            return Enabled.Equals(other.Enabled) && DeleteQueue == other.DeleteQueue && string.Equals(Host, other.Host) && Port == other.Port && string.Equals(UserName, other.UserName) && string.Equals(Password, other.Password) && EnableSsl.Equals(other.EnableSsl) && string.Equals(From, other.From) && string.Equals(Encoding, other.Encoding);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((EmailNotificationTransportConfig)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = Enabled.GetHashCode();
                hashCode = (hashCode * 397) ^ DeleteQueue.GetHashCode();
                hashCode = (hashCode * 397) ^ (Host != null ? Host.GetHashCode() : 0);
                // Port is already an int, so it is folded in directly without calling GetHashCode.
                hashCode = (hashCode * 397) ^ Port;
                hashCode = (hashCode * 397) ^ (UserName != null ? UserName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Password != null ? Password.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ EnableSsl.GetHashCode();
                hashCode = (hashCode * 397) ^ (From != null ? From.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Encoding != null ? Encoding.GetHashCode() : 0);
                return hashCode;
            }
        }

        public static bool operator ==(EmailNotificationTransportConfig left, EmailNotificationTransportConfig right)
        {
            // With two arguments, Equals resolves to the static object.Equals. It treats two nulls
            // as equal and one null as unequal, then calls the override; using == here would call
            // this operator again.
            return Equals(left, right);
        }

        public static bool operator !=(EmailNotificationTransportConfig left, EmailNotificationTransportConfig right)
        {
            return !Equals(left, right);
        }
    }
}
