/*
 * Wraps extended native functions of a PKCS#11 module for token formatting, extended token info,
 * user PIN unblocking and label setting. Each public method gets a native entry point as a
 * delegate through LoadFunction and calls it. Any result other than Error.OK becomes a
 * PKCS11Exception. Managed buffers given to native code are pinned with GCHandle for the whole
 * call and freed in finally blocks.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

using Aladdin.CAPI;
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.SCard.RuToken.Localization;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.Logging;
using log4net;

namespace Aladdin.CAPI.SCard.RuToken
{
    ///////////////////////////////////////////////////////////////////////////
    // Прародительский абстрактный класс
    ///////////////////////////////////////////////////////////////////////////
    public abstract class CBaseRtPkcs11Module : CAPI.PKCS11.Module
    {
        /// <summary>
        /// Named log4net logger used by this class; InitTokenEx and GetTokenInfoEx write the
        /// exception message to it before rethrowing.
        /// </summary>
        protected readonly log4net.ILog m_logger;

        [DebugAspect]
        public CBaseRtPkcs11Module(String module_name)
            : base(module_name)
        {
            m_logger = LogManager.GetLogger("ServicesLogging");
        }
        
        /// <summary>
        /// Formats the token in the given slot with a single native call. Optional strings (current
        /// SO PIN, new SO PIN, user PIN, label) are encoded and pinned only when present; an absent
        /// one leaves its pointer and length fields at their defaults. The integer settings are
        /// validated and copied every time. Any exception, from validation or from a non-OK native
        /// code, is logged and rethrown after the pinned handles are released.
        /// </summary>
        [DebugAspect]
        public virtual void InitTokenEx(
            UInt32      slot_id,
            FormatParams format_params)
        {
			byte[] currentSoPINBytes = new byte[0];
			byte[] soPINBytes = new byte[0];
			byte[] userPINBytes = new byte[0];
			byte[] tokenLabel = new byte[0];
			// Default GCHandles report IsAllocated as false, so the finally block frees only the
			// handles that were actually allocated.
			GCHandle currentSoPINBytesHandle = new GCHandle();
			GCHandle soPINBytesHandle = new GCHandle();
			GCHandle userPINBytesHandle = new GCHandle();
			GCHandle tokenLabelHandle = new GCHandle();
            UInt32 error = Error.OK;
			CK_RUTOKEN_INIT_PARAM init_param = new CK_RUTOKEN_INIT_PARAM();

			try
			{
                if (format_params == null)
                    throw new Exception(Message.E_NULL_FORMAT_PARAMS);

                // Stores the marshaled size of the structure in its own size field before the
                // native call.
                init_param.ulSizeofThisStructure = (UInt32)Marshal.SizeOf(init_param);

                format_params["useRepairMode"].writeValue(ref init_param.UseRepairMode);

				if (format_params["currentSOPIN"].hasValue())
				{
					ValidateStringParam(format_params["currentSOPIN"]);

					currentSoPINBytes = Encoding.UTF8.GetBytes(format_params["currentSOPIN"].Value);
					// The current SO PIN is pinned but not stored in init_param; its address is
					// passed as a separate argument of the native call.
					currentSoPINBytesHandle = GCHandle.Alloc(currentSoPINBytes, GCHandleType.Pinned);
				}

                if (format_params["soPIN"].hasValue())
				{
					ValidateStringParam(format_params["soPIN"]);

					soPINBytes = Encoding.UTF8.GetBytes(format_params["soPIN"].Value);
					soPINBytesHandle = GCHandle.Alloc(soPINBytes, GCHandleType.Pinned);

					// The array stays pinned until the finally block, so this address stays valid
					// for the whole native call.
					init_param.pNewAdminPin = soPINBytesHandle.AddrOfPinnedObject();
					init_param.ulNewAdminPinLen = (UInt32)soPINBytes.Length;
				}

                if (format_params["userPIN"].hasValue())
				{
					ValidateStringParam(format_params["userPIN"]);

					userPINBytes = Encoding.UTF8.GetBytes(format_params["userPIN"].Value);
					userPINBytesHandle = GCHandle.Alloc(userPINBytes, GCHandleType.Pinned);

					init_param.pNewUserPin = userPINBytesHandle.AddrOfPinnedObject();
					init_param.ulNewUserPinLen = (UInt32)userPINBytes.Length;
				}

                // Each integer setting is checked against its Min and Max before it is copied into
                // the structure; an out-of-range value throws ArgumentException and the native
                // call never runs.
                ValidateIntParam(format_params["minAdminPinLen"]);
                format_params["minAdminPinLen"].writeValue(ref init_param.ulMinAdminPinLen);

                ValidateIntParam(format_params["minUserPinLen"]);
                format_params["minUserPinLen"].writeValue(ref init_param.ulMinUserPinLen);

                ValidateIntParam(format_params["changeUserPINPolicy"]);
                format_params["changeUserPINPolicy"].writeValue(ref init_param.ChangeUserPINPolicy);

                ValidateIntParam(format_params["maxAdminRetryCount"]);
                format_params["maxAdminRetryCount"].writeValue(ref init_param.ulMaxAdminRetryCount);

                ValidateIntParam(format_params["maxUserRetryCount"]);
                format_params["maxUserRetryCount"].writeValue(ref init_param.ulMaxUserRetryCount);

                if (format_params["label"].hasValue())
				{
					ValidateStringParam(format_params["label"]);

					tokenLabel = Encoding.UTF8.GetBytes(format_params["label"].Value);
					tokenLabelHandle = GCHandle.Alloc(tokenLabel, GCHandleType.Pinned);

					init_param.pTokenLabel = tokenLabelHandle.AddrOfPinnedObject();
					init_param.ulLabelLen = (UInt32)tokenLabel.Length;
				}

				C_EX_InitToken init_token = LoadFunction<C_EX_InitToken>();

				// Without a current SO PIN this passes a null pointer, and the length of the empty
				// array, 0.
				IntPtr currentSoPINPtr = currentSoPINBytesHandle.IsAllocated ? currentSoPINBytesHandle.AddrOfPinnedObject() : IntPtr.Zero;

				error = init_token((UInt32)slot_id, currentSoPINPtr, (UInt32)currentSoPINBytes.Length, ref init_param);

				if (error != Error.OK)
					throw new PKCS11Exception(error);
			}
			catch (Exception ex)
			{
                m_logger.ErrorFormat("CBaseRtPkcs11Module.InitTokenEx {0}", ex.Message);

                throw;
            }
			finally
			{
				if (currentSoPINBytesHandle.IsAllocated)
					currentSoPINBytesHandle.Free();

				if (soPINBytesHandle.IsAllocated)
					soPINBytesHandle.Free();

				if (userPINBytesHandle.IsAllocated)
					userPINBytesHandle.Free();

				if (tokenLabelHandle.IsAllocated)
					tokenLabelHandle.Free();
			}
        }

        /// <summary>
        /// Returns the extended token information for a slot; on failure it logs the message and
        /// rethrows.
        /// </summary>
        [DebugAspect]
        public CK_TOKEN_INFO_EXTENDED GetTokenInfoEx(UInt32 slot_id)
        {
            UInt32 error = Error.OK;
            CK_TOKEN_INFO_EXTENDED info = new CK_TOKEN_INFO_EXTENDED();
            try
            {
                info.ulSizeofThisStructure = (UInt32)Marshal.SizeOf(info);

                C_EX_GetTokenInfoExtended get_token_info_ex = LoadFunction<C_EX_GetTokenInfoExtended>();

                error = get_token_info_ex(slot_id, out info);

                if (error != Error.OK)
                    throw new PKCS11Exception(error);

                return info;
            }
            catch (Exception ex)
            {
                m_logger.ErrorFormat("CBaseRtPkcs11Module.GetTokenInfoEx {0}", ex.Message);

                throw;
            }
        }


        /// <summary>
        /// Unblocks the user PIN through an open PKCS#11 session handle; a non-OK code becomes a
        /// PKCS11Exception without logging.
        /// </summary>
        [DebugAspect]
        public void UnblockUserPin(UInt32 pkcs11_session)
        {
            C_EX_UnblockUserPIN unblock_user_pin = LoadFunction<C_EX_UnblockUserPIN>();

            UInt32 error = unblock_user_pin(pkcs11_session);

            if (Error.OK != error)
                throw new PKCS11Exception(error);
        }


        [DebugAspect]
        public void SetLabel(UInt32 pkcs11Session, String tokenLabel)
        {
            // Encodes the label as UTF-8, so the 32 limit counts bytes: 16 Cyrillic letters take
            // 32 bytes and pass, 17 take 34 and are rejected.
            SetLabel(pkcs11Session, Encoding.UTF8.GetBytes(tokenLabel));
        }


        /// <summary>
        /// Устанавливает метку токена через нативную функцию (от 1 до 32 байт в UTF-8).
        /// </summary>
        /// <param name="pkcs11Session"></param>
        /// <param name="utfTokenLabel"></param>
        [DebugAspect]
        public void SetLabel(UInt32 pkcs11Session, byte[] utfTokenLabel)
        {
            if (utfTokenLabel.Length > 32 || utfTokenLabel.Length < 1)
                throw new ArgumentOutOfRangeException("utfTokenLabel");

            GCHandle utfTokenLabelHandle = new GCHandle();

            try
            {
                // Pinning keeps the array from being moved while the native function reads it
                // through labelPtr.
                utfTokenLabelHandle = GCHandle.Alloc(utfTokenLabel, GCHandleType.Pinned);

                IntPtr labelPtr = utfTokenLabelHandle.AddrOfPinnedObject();

                UInt32 labelLen = (UInt32)utfTokenLabel.Length;

                C_EX_SetTokenName set_label_func = LoadFunction<C_EX_SetTokenName>();

                UInt32 error = set_label_func(pkcs11Session, labelPtr, labelLen);

                if (Error.OK != error)
                    throw new PKCS11Exception(error);
            }
            finally
            {
                if (utfTokenLabelHandle.IsAllocated)
                    utfTokenLabelHandle.Free();
            }
        }

		#region Вспомогательные методы

		/// <summary>
		/// Reads the parameter's value as an Int32 and throws ArgumentException, named by
		/// parameter.Id, when it lies outside the inclusive range Min to Max.
		/// </summary>
		[DebugAspect]
        protected void ValidateIntParam(AppletFormatParam parameter)
        {
            Int32 intParameterValue = 0;

            parameter.writeValue(ref intParameterValue);

            if (intParameterValue < parameter.Min || intParameterValue > parameter.Max)
                throw new ArgumentException(String.Format(Message.E_UNCORRECT_PARAMETER, parameter.Id, intParameterValue), parameter.Id);
        }

		[DebugAspect]
		protected void ValidateStringParam(AppletFormatParam parameter)
		{
            // The bounds apply to the string length in UTF-16 characters, not to the UTF-8 bytes
            // sent later: "пароль" counts as 6 here but is passed as 12 bytes.
            if (parameter.Value.Length < parameter.Min || parameter.Value.Length > parameter.Max)
                throw new ArgumentException(String.Format(Message.E_UNCORRECT_PARAMETER, parameter.Id, parameter.Value), parameter.Id);
		}

		#endregion

		#region Методы для работы с нативным интерфейсом

		/// <summary>
		/// The native entry points use the Cdecl convention and return a UInt32 code that callers
		/// compare with Error.OK.
		/// </summary>
		[System.Runtime.InteropServices.UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        protected delegate UInt32 C_EX_GetTokenInfoExtended(UInt32 slotID, out CK_TOKEN_INFO_EXTENDED pExInfo);

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        protected delegate UInt32 C_EX_UnblockUserPIN(UInt32 hPkcs11Session);

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		protected delegate UInt32 C_EX_InitToken(
				UInt32 slotID,
				IntPtr pPin,                       // Pin ([in], variable)	
				UInt32 ulPinLen,                   // Length in bytes of pin	
				ref CK_RUTOKEN_INIT_PARAM pInitInfo    // initialization params
			);

		[System.Runtime.InteropServices.UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		protected delegate UInt32 C_EX_SetTokenName(
				UInt32 hPkcs11Session,
				IntPtr tokenLabel,
				UInt32 labelSize
			);
        #endregion
    }
}
