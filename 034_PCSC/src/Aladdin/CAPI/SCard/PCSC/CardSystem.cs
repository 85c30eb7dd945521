/*
 * Lists PC/SC readers and wraps each name in a Reader bound to this system and to the requested
 * scope. Every query opens a fresh context and releases it in finally. The name helpers hold the
 * one rule for turning names into byte buffers for the A functions and back: UTF-8 under
 * pcsc-lite, the default encoding otherwise. Reader and Card use the same helpers, so names
 * round-trip the same way. Log output goes to log4net loggers named by the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Aladdin.CAPI.SCard.PCSC
{
    ///<summary>
    /// Система смарт-карт PC/SC (winscard.dll; под Mono - pcsc-lite через dllmap)
    ///</summary>
    public class CardSystem : Aladdin.CAPI.CardSystem
    {
        // единственный экземпляр
        public static readonly CardSystem Instance = new CardSystem();

        // pcsc-lite: DWORD - unsigned long, свои раскладки структур, имена в UTF-8
        internal static readonly bool PcscLite =
            System.Environment.OSVersion.Platform == PlatformID.Unix ||
            System.Environment.OSVersion.Platform == PlatformID.MacOSX;

        // SCARD_E_NO_READERS_AVAILABLE
        internal const int NoReaders = unchecked((int)0x8010002E);

        /// <summary>
        /// The constructor is protected, so the shared Instance is the usual entry point.
        /// </summary>
        protected CardSystem() {}

        #region Перечисление считывателей

        // перечисление считывателей
        protected override IReader[] EnumerateReaders(Scope scope)
        {
            List<IReader> readers = new List<IReader>();

            // для всех считывателей PC/SC
            foreach (string name in ListReaders(scope)) readers.Add(new Reader(this, scope, name));

            return readers.ToArray();
        }

        // считыватель по имени (его наличие PC/SC проверяет при обращении к нему)
        public IReader GetReader(string name)
        {
            // No PC/SC call is made here, so an unknown name fails only when the reader is used.
            return new Reader(this, Scope.Any, name);
        }

        private unsafe string[] ListReaders(Scope scope)
        {
            CardContext context = new CardContext();

            // установить контекст
            PcscNative.InitializeContext(&context, scope);
            try
            {
                UIntPtr hContext = (UIntPtr)PcscNative.GetHandle(&context); UIntPtr length = UIntPtr.Zero;

                // определить размер списка
                int ret = PcscNative.SCardListReaders(hContext, null, null, &length);

                // считывателей нет
                if (ret == NoReaders) return new string[0];
                // Any other error code is thrown as SCardListReadersException.
                if (ret != 0) throw new SCardListReadersException(ret);

                // length counts bytes, including the separating NULs and the final NUL.
                byte[] buffer = new byte[(int)(uint)length];

                // получить список
                fixed (byte* ptr = buffer) ret = PcscNative.SCardListReaders(hContext, null, ptr, &length);

                // Checked again because readers can disappear between the two calls.
                if (ret == NoReaders) return new string[0];
                if (ret != 0) throw new SCardListReadersException(ret);

                // Only the bytes reported by the call are decoded.
                return SplitNames(buffer, (int)(uint)length);
            }
            finally { PcscNative.ReleaseContext(&context); }
        }

        #endregion

        #region Имена

        // кодировка имен A-функций
        private static Encoding NameEncoding
        {
            // On .NET Framework, Encoding.Default is the system ANSI code page.
            get { return PcscLite ? Encoding.UTF8 : Encoding.Default; }
        }

        // имя с завершающим нулем
        internal static byte[] EncodeName(string name)
        {
            // The appended NUL terminates the name for the native call.
            return NameEncoding.GetBytes(name + "\0");
        }

        // список имен, разделенных нулями
        internal static string[] SplitNames(byte[] buffer, int length)
        {
            // Empty entries are dropped, so "A\0B\0\0" yields A and B, and an all-NUL buffer
            // yields an empty array.
            return NameEncoding.GetString(buffer, 0, length).Split(
                new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
        }

        #endregion

        // запись в протокол log4net
        public void WriteLog(string source, LogLevel level, string format, params object[] args)
        {
            // A logger is looked up by source name on each call.
            log4net.ILog log = log4net.LogManager.GetLogger(source);
            switch (level)
            {
            case LogLevel.Info : log.InfoFormat (format, args); break;
            case LogLevel.Debug: log.DebugFormat(format, args); break;
            case LogLevel.Warn : log.WarnFormat (format, args); break;
            case LogLevel.Error: log.ErrorFormat(format, args); break;
            // Any level not listed above, Fatal included, is written as fatal.
            default:             log.FatalFormat(format, args); break;
            }
        }
    }
}
