/*
 * Exposes Obmelor fingerprint hardware as a biometric provider. The constructor loads the matching
 * library once and keeps it for the provider's lifetime. Reader enumeration opens a native BSAPI
 * session, reads the USB device list and closes the session, then hands the copied device items
 * and the library to ObmelorReader for conversion. Failures in either step are logged and rethrown
 * as provider-specific exceptions.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Aladdin.CAPI.Biometric.Obmelor.BSAPI;
using static Aladdin.CAPI.Biometric.Obmelor.BSAPI.DLL;
using Aladdin.CAPI.Environment;
using log4net;
using Aladdin.Logging;
using PreciseBiometrics.BMFH;

namespace Aladdin.CAPI.Biometric.Obmelor
{
    /// <summary>
    /// Реализация провайдера биометрии для Obmelor с интерфейсом PreciseBiometrics.
    /// </summary>
    public class ObmelorBioProv : IBiometricProvider
    {
		/// <summary>
		/// Журнал для сохранения отладочной информации.
		/// </summary>
        private log4net.ILog _log;

        /// <summary>
        /// Описатель библиотеки.
        /// </summary>
        private BioMatch _bio;

        /// <summary>
        /// Среда окружения.
        /// </summary>
        private TokenEnvironment _environment;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="environment">Среда окружения.</param>
        [PublicAspect]
        public ObmelorBioProv(TokenEnvironment environment)
        {
            // The logger is obtained before the try block so that the catch below can report a
            // failed library load.
            _log = LogManager.GetLogger("BioLogging");
            
            try
            {
                _environment = environment;
                // загружаем библиотеку
                _bio = new BioMatch();
            }
            catch(Exception ex)
            {
                // Any failure while creating the library handle is logged and wrapped in
                // BiometricProviderCreateException.
                _log.ErrorFormat("Failed to load Obmelor biometric provider: {0}", ex.Message);
                throw new BiometricProviderCreateException(ex);
            }
        }

        /// <summary>
        /// Возвращает перечень доступных считывателей биометрии.
        /// </summary>
        [PublicAspect]
        IFPReader[] IBiometricProvider.EnumAvailableReaders()
        {
            try
            {
                List<ABS_DEVICE_LIST_ITEM> deviceList = new List<ABS_DEVICE_LIST_ITEM>();
                
                int retVal = (int)ABS_STATUS_OK;
                IntPtr pDeviceList = IntPtr.Zero;
                try
                {
                    // A status saying the library is already initialized counts as success; any
                    // other non-OK code goes to CheckBS_RV.
                    retVal = DLL.ABSInitialize();
                    if((int)ABS_STATUS_OK != retVal && (int)ABS_STATUS_ALREADY_INITIALIZED != retVal)
                    {
                        DLL.CheckBS_RV(retVal);
                    }
                    retVal = DLL.ABSEnumerateDevices("usb", ref pDeviceList);
                    DLL.CheckBS_RV(retVal);

                    // The native list starts with a 32-bit device count, and the items follow back
                    // to back from offset 4. With two devices, items are read at offset 4 and at
                    // offset 4 plus one item size, each copied into a managed struct.
                    int deviceCount = Marshal.ReadInt32(pDeviceList);
                    IntPtr pItem = new IntPtr(pDeviceList.ToInt64() + 4);
                    while(0 < deviceCount--)
                    {
                        deviceList.Add((ABS_DEVICE_LIST_ITEM)Marshal.PtrToStructure(pItem, typeof(ABS_DEVICE_LIST_ITEM)));
                        pItem = new IntPtr(pItem.ToInt64() + Marshal.SizeOf(typeof(ABS_DEVICE_LIST_ITEM)));
                    }
                }
                finally
                {
                    // This block runs on both success and failure: the native list is released
                    // only if enumeration returned one, and the session is terminated in every
                    // case.
                    if (IntPtr.Zero != pDeviceList)
                    {
                        DLL.ABSFree(pDeviceList);
                    }
                    DLL.ABSTerminate();
                }
                // Conversion runs after the native buffer is freed because deviceList holds only
                // managed copies of the items.
                return ObmelorReader.ConvertReaders(_bio, deviceList);
            }
            catch (Exception ex)
            {
                // Any exception from the steps above, including native status errors, is logged
                // and rewrapped as BioReaderEnumExcepton.
                _log.ErrorFormat("Failed to enum Obmelor fingerprint readers: {0}", ex.Message);
                throw new BioReaderEnumExcepton(ex);
            }
        }
    }
}
