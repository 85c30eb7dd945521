/*
 * Enumerates syslog settings: message format standard, network protocol and how messages are
 * framed on the stream.
 */
using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications
{
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum RfcVersion
    {
        Rfc3164 = 0,
        Rfc5424 = 1
    }

    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum Protocol
    {
        Tcp = 1,
        Udp = 2
    }

    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum MessageTransfer
    {
        /// <summary>
        /// Octet counting prefixes each message with its length; non-transparent framing separates
        /// messages with a trailer character.
        /// </summary>
        OctetCounting = 0,
        NonTransparentFraming = 1
    }
}
