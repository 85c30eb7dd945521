/*
 * Decrypts data through the PKCS#11 module of the token that owns the cipher. Finish passes the
 * whole input to DecryptUpdate and then lets DecryptFinal add any remaining output, working on the
 * session held in the session field.
 */
namespace Aladdin.CAPI.PKCS11
{
	///////////////////////////////////////////////////////////////////////////
	// Расшифрование
	///////////////////////////////////////////////////////////////////////////
    public partial class Decryption : ITransform
	{
		// конструктор
		public Decryption(Cipher cipher, IKey key)
		{
            // сохранить переданные параметры
            this.cipher = cipher; this.key = key;
		}

        // размер блока
        public virtual int BlockSize
        {
            // размер блока
            get { return cipher.BlockSize; }
        }

        // расшифровать данные
        public virtual int Finish(
            byte[] data, int dataOff, int dataLen, byte[] buf, int bufOff)
		{            
			// получить поставщика ключей
			BaseProvider provider = (BaseProvider)cipher.Token.Provider;
			
			// DecryptFinal writes directly after the update output, at bufOff plus resLen. For
			// example, with bufOff 4 and 16 update bytes it writes from offset 20, and Finish
			// returns its count plus 16. The finally block disposes both objects even when a call
			// throws.
			try 
			{ 
                // расшифровать очередной блок
				int resLen = (int)provider.Module.DecryptUpdate(
                    session.Handle, data, (uint)dataOff, (uint)dataLen, buf, (uint)bufOff);

                // завершить расшифрование
                return (int)provider.Module.DecryptFinal(
                    session.Handle, buf, (uint)(resLen + bufOff)) + resLen;
			}
			finally 
			{
				// освободить ресурсы
                if (sessionKey != null) sessionKey.Dispose(); if (session != null) session.Dispose();
			}
		}

        private Cipher     cipher;
        private IKey       key;
        /// <summary>
        /// The session and session key belong to one Finish call, which disposes them on exit.
        /// </summary>
        private Session    session;
        private SessionObject     sessionKey;
    };
}
