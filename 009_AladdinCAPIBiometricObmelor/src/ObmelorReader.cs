/*
 * Adapts each BSAPI fingerprint device to the IFPReader interface. ConvertReaders builds one
 * reader per device list item. CaptureFingerPrintImage opens the library and the device and takes
 * the first image format the device reports. It then grabs images in a loop, converting each one,
 * rating its quality and passing it to subscribers, until the quality beats the required value.
 * StopCapture only raises a shared flag, which is read both between grabs and in the low-level
 * BiometricEventHandler callback during a grab.
 */
using System;
using System.Runtime.InteropServices;
using Aladdin.CAPI.Biometric.Obmelor.BSAPI;
using static Aladdin.CAPI.Biometric.Obmelor.BSAPI.DLL;
using Aladdin.CAPI.Biometric;
using log4net;
using PreciseBiometrics.BMFH;
using System.Collections.Generic;
using System.Threading;
 
namespace Aladdin.CAPI.Biometric.Obmelor
{
    class ObmelorReader : IFPReader
    {
        private log4net.ILog _log = LogManager.GetLogger("BioLogging");
        /// <summary>
        /// Device serial substring from the list item; it is the name ABSOpen opens on every
        /// capture.
        /// </summary>
        private string _reader;
        private BioMatch _bio;
        private ImageReceiveEvent _delegateAcquired;
        /// <summary>
        /// Set by StopCapture, cleared at the start of each capture and wherever a cancel request
        /// is consumed.
        /// </summary>
        private bool _ThreadCancelFlag = false;
        private string _deviceName = "";

        #region Convert librarys
        /// <summary>
        /// Builds one reader per item and uses the list index in its display name, so three items
        /// give "BSAPI reader 0" to "BSAPI reader 2"; an empty list gives an empty array.
        /// </summary>
        public static ObmelorReader[] ConvertReaders(BioMatch bio, List<ABS_DEVICE_LIST_ITEM> readers)
        {
            ObmelorReader[] unitReaders = new ObmelorReader[readers.Count];
            for (int i = 0; i < readers.Count; i++)
            {
                unitReaders[i] = new ObmelorReader(bio, readers[i], i);
            }
            return unitReaders;
        }
        #endregion Convert librarys

        #region Construction
        private ObmelorReader(BioMatch bio, ABS_DEVICE_LIST_ITEM rdr, int idxDevice)
        {
            _reader = rdr.DsnSubString;
            _bio = bio;
            _deviceName = string.Format("BSAPI reader {0}", idxDevice);
        }
        #endregion Construction

        #region Implement IFPReader

        
        IFingerImage IFPReader.CaptureFingerPrintImage(int timeout, int requiredQuality)
        {
            // Clears a stop request raised before this call so it cannot abort the new capture.
            _ThreadCancelFlag = false;
            
            Int32               ret = 0;
            UInt32              deviceHandle = 0; 
            IntPtr              ourDeviceList = IntPtr.Zero;
            IntPtr              imageHeader = IntPtr.Zero;
            IntPtr              imageData = IntPtr.Zero;
            
            
            #region Capture Fingerprint image

            try
            {
                _log.InfoFormat("Start match template capture. Thread {0}", Thread.CurrentThread.ManagedThreadId);
                // A status that the library is already initialized is accepted; any other non-zero
                // status goes to CheckBS_RV.
                ret = DLL.ABSInitialize(); if (0 != ret && DLL.ABS_STATUS_ALREADY_INITIALIZED != ret) DLL.CheckBS_RV(ret);
                ret = DLL.ABSOpen(_reader, ref deviceHandle); DLL.CheckBS_RV(ret);

                // Find image format
                List<ABS_IMAGE_FORMAT> supportedFormats = new List<ABS_IMAGE_FORMAT>();
                
                uint count = 0;
                
                // The library fills count and the array pointer; the array is freed in the finally
                // block.
                ret = DLL.ABSListImageFormats(deviceHandle, ref count, ref ourDeviceList, 0); DLL.CheckBS_RV(ret);
                
                IntPtr current = ourDeviceList;
               
                // Walks the unmanaged array by moving the pointer one structure size per element.
                for (; 0 < count; count--)
                {
                    supportedFormats.Add((ABS_IMAGE_FORMAT)Marshal.PtrToStructure(current, typeof(ABS_IMAGE_FORMAT)));
                    current = new IntPtr(current.ToInt64() + Marshal.SizeOf(typeof(ABS_IMAGE_FORMAT)));
                }
                
                // If the device lists no formats, this indexer throws, and the catch block below
                // wraps the error like any other capture failure.
                ABS_IMAGE_FORMAT    imageFormat = supportedFormats[0];
            
                // Configure operation
                ABS_OPERATION       operation = new ABS_OPERATION();

                operation.Timeout = timeout;
                operation.OperationID = 1; 
                // Together with Callback, this flag sends the library's messages during a grab to
                // BiometricEventHandler, which lets a stop request cancel a grab in progress.
                operation.Flags = DLL.ABS_OperationFlags.ABS_OPERATION_FLAG_LL_CALLBACK;
                // Stores the device handle in Context so the callback can get it back for
                // ABSCancelOperation.
                operation.Context = new IntPtr(deviceHandle);
                operation.Callback = BiometricEventHandler;    
                
                int quality;
                BM_Image fingerImage;
                do
                {
                    #region Free previously captured image if any
                    // Frees the buffers from the previous pass before ABSGrabImage writes new
                    // pointers into these variables.
                    if (IntPtr.Zero != imageHeader) { DLL.ABSFree(imageHeader); imageHeader = IntPtr.Zero; }
                    if (IntPtr.Zero != imageData) { DLL.ABSFree(imageData); imageData = IntPtr.Zero; }
                    #endregion Free previously captured image if any

                    // Check user cancel flag 
                    if (_ThreadCancelFlag)
                    {
                        _ThreadCancelFlag = false;
                        throw new BioExcepton(null);
                    }

                    ret = DLL.ABSGrabImage(deviceHandle, ref operation, DLL.ABSPurpose.ABS_PURPOSE_VERIFY, ref imageFormat, ref imageHeader, ref imageData, IntPtr.Zero, 0);
                    DLL.CheckBS_RV(ret);
                    _log.DebugFormat("Image captured");

                    ABS_IMAGE_HEADER    header = (ABS_IMAGE_HEADER)Marshal.PtrToStructure(imageHeader, typeof(ABS_IMAGE_HEADER));

                    // The buffer holds one byte per pixel, so a 256x360 image copies 92160 bytes.
                    byte[] image = new byte[header.Height * header.Width];
                    // The pixel data starts right after the header structure in the same block.
                    IntPtr tmp = new IntPtr(imageHeader.ToInt64() + Marshal.SizeOf(typeof(ABS_IMAGE_HEADER)));
                    Marshal.Copy(tmp, image, 0, image.Length);

                    fingerImage = ObmelorFingerImage.ConvertToBMImage(_bio, header, image);
                    _log.DebugFormat("Image converted");

                    // Calculate quality
                    BM_ImageCondition condition;    // usefull for biometrics - the condition of image - wet, dry,..., usefull for Biometrics
                    BM_ImagePresent present;
                    BM_StatusOption flags = BM_StatusOption.QualityFingerIdentify;

                    _bio.FingerStatus(fingerImage, out quality, out condition, out present, flags);
                    _log.DebugFormat("Image status received");

                    #region Invoke user notification delegate
                    // Reads the delegate under the same lock as the event accessors, then calls it
                    // outside the lock, so a handler may subscribe or unsubscribe without
                    // deadlock.
                    ImageReceiveEvent eventCallback = null;
                    lock (this)
                    {
                        eventCallback = _delegateAcquired;
                    }

                    if (null != eventCallback)
                    {
                        // Each pass gives subscribers a fresh wrapper around the current image,
                        // whether or not it meets the required quality.
                        eventCallback(new ObmelorFingerImage(_bio, fingerImage), EnumsConverter.Convert(present), EnumsConverter.Convert(condition), quality);
                        _log.DebugFormat("Callback delegate invoked");
                    }
                    
                    _log.DebugFormat("User callback done");
                    #endregion Invoke user notification delegate
                   }
                while (quality <= requiredQuality);
                       
                return new ObmelorFingerImage(_bio, fingerImage);
            }
            catch (Exception ex)
            {
                _log.Error("Failed to capture match fingerprint template");
                // Every failure, including a stop request, reaches the caller as
                // BioImageCaptureException.
                throw new BioImageCaptureException(ex);
            }
            finally
            {
                // Runs on success and on failure. It frees the format list and the last image
                // buffers, closes the device only if ABSOpen set a handle, and then terminates the
                // library.
                if (IntPtr.Zero != ourDeviceList) DLL.ABSFree(ourDeviceList);
                if (IntPtr.Zero != imageHeader) DLL.ABSFree(imageHeader);
                if (IntPtr.Zero != imageData) DLL.ABSFree(imageData);
                if (0 != deviceHandle) ret = DLL.ABSClose(deviceHandle);
                
                ret = DLL.ABSTerminate();
            }
            #endregion Capture Fingerprint template            
        }

        /// <summary>
        /// Only sets the flag. It takes effect in BiometricEventHandler while a grab runs, or at
        /// the next pass of the capture loop.
        /// </summary>
        void IFPReader.StopCapture()
        {
            _log.InfoFormat("Stop reader fingerprint capturing. Thread {0}", Thread.CurrentThread.ManagedThreadId);
            _ThreadCancelFlag = true;
        }

        /// <summary>
        /// Add and remove lock on this instance, matching the locked read in the capture loop.
        /// </summary>
        event ImageReceiveEvent IFPReader.FPImageAcquire
        {
            add
            {
                lock (this)
                {
                    _delegateAcquired += value;
                }
            }
            remove
            {
                lock (this)
                {
                    _delegateAcquired -= value;
                }
            }
        }

        #endregion Implement IFPReader

        public override string ToString()
        {
            return _deviceName;
        }

        #region Support
        /// <summary>
        /// Called by the library during a grab. It consumes a pending stop request, recovers the
        /// device handle from Context and cancels the operation, after which ABSGrabImage returns
        /// and its status goes to CheckBS_RV.
        /// </summary>
        void BiometricEventHandler(ref ABS_OPERATION pAbsOperation, DLL.ABSMsg dwMsgID, IntPtr pMsgData)
        {
            if (_ThreadCancelFlag)
            {
                _ThreadCancelFlag = false;
                uint    handle = (uint)((IntPtr)pAbsOperation.Context).ToInt32();
                DLL.ABSCancelOperation(handle, 0);
            }
        }
        #endregion Support
    }
}
