using System;
using System.Linq;
using System.IO;
using System.Globalization;

using log4net;

using Aladdin.CAPI.SCard.Apdu;
using Aladdin.Logging;

namespace Aladdin.CAPI.SCard.FkcCryptotoken
{
    // страктура описывающая информацию о системе
    internal sealed class CFkcApduInfoApp : IApduInfo, IAppletServiceDescription
    {
        [PublicAspect]
        public CFkcApduInfoApp() { m_log = LogManager.GetLogger("ApduLogging"); }
        [PublicAspect]
        public CFkcApduInfoApp(IReaderSession reader_session, IApduError error_app)
        {
            m_log = LogManager.GetLogger("ApduLogging");
            m_reader_session = reader_session;
            m_error_app = error_app;
        }

        // генерация случайного числа
        [PublicAspect]
        public byte[] Random(ushort random_size)
        {
            return null;
        }

        // FIPS режим флеш-токена
        public bool IsFips()
        {
            return false;
        }

        // получить версию апплета флеш-токена
        public byte[] Version(TInfoType info_type)
        {
            // Every call sends a fresh command to the card; nothing is cached, and info_type has
            // no effect.
            return GetInfo().m_version;
        }

        // получить серийный номер апплета флеш-токена
        public byte[] Id(TInfoType info_type)
        {
            return GetInfo().m_applet_serial;
        }

        // цвет корпуса флеш-токена
        public TApduColor Color()
        {
            return TApduColor.UNKNOWN;
        }

        // размер доступной памяти флеш-токена
        public uint FreeMemory()
        {
            // Fixed value of 65536 bytes; the card is not queried.
            return (uint)64 * 1024;
        }

        // размер всей памяти флеш-токена
        public uint TotalMemory()
        {
            return (uint)64 * 1024;
        }

        // получить структуру с информацией о системе
        [PublicAspect]
        private VersionAndSerial GetInfo()
        {
            // Sends a CLA 0x80 command with INS and P1 from the constants and P2 0, expecting up
            // to 256 response bytes.
            VersionAndSerial version_serial;

            // выделить память для буфера ответа
            byte[] response = null;
            // формируем тело команды
            using (MemoryStream stream = new MemoryStream())
            {
                // CLA - класс
                stream.WriteByte(0x80);
                // INS - код команды
                stream.WriteByte((byte)CFkcApduConstants.TFkcApduBytes.INS_VERSION_AND_APPLET_SERIAL);
                // P1 - параметр команды
                stream.WriteByte((byte)CFkcApduConstants.TFkcApduBytes.P1_VERSION_AND_APPLET_SERIAL);
                // P2
                stream.WriteByte(0x00);
                // посылаем команду и получаем ответ, который содержит:
                // - версию - 3 байта
                // - серийный номер - 8 байта
                response = m_reader_session.SendCommand(stream.ToArray(), 256);
            }

            // проверить наличие ошибок
            m_error_app.ThrowError(m_error_app.ExtractErrorCode(response));

            // Runs only after the status check, so an error response never gets sliced into
            // version and serial.
            version_serial.m_version = response.Take((int)CFkcApduConstants.TFkcApduConstants.APPLET_VERSION_SIZE).ToArray();
            // Example: for an 11-byte body, bytes 0-2 are the version and bytes 3-10 the serial; a
            // shorter body gives shorter arrays rather than an exception.
            version_serial.m_applet_serial = response.Skip((int)CFkcApduConstants.TFkcApduConstants.APPLET_VERSION_SIZE).Take((int)CFkcApduConstants.TFkcApduConstants.APPLET_SERIAL_NUMBER_SIZE).ToArray();
            return version_serial;
        }

        private log4net.ILog m_log;
        private readonly IReaderSession m_reader_session;
        private readonly IApduError m_error_app;

        // структура с версией апплета и его серийным номером
        private struct VersionAndSerial
        {
            public byte[] m_version;
            public byte[] m_applet_serial;
        }

        #region IAppletServiceDescription Members

        public System.Type ServiceType
        {
            get { return typeof(IAppletInfo); }
        }

        public string DisplayName(CultureInfo culture)
        {
            return "Cryptotoken FKC info service";
        }

        #endregion
    }
}
