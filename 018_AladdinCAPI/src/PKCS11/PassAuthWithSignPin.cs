namespace Aladdin.CAPI.PKCS11
{
	///////////////////////////////////////////////////////////////////////////
    // Аутентификация пользователя с pin-кодом подписи
	///////////////////////////////////////////////////////////////////////////
	public class PassAuthWithSignPin : PasswordAuthentication
	{
		// конструкторы
		public PassAuthWithSignPin(string userPin, PasswordCallback signPinCallback)

            : base(userPin) { m_SignPinCallback = signPinCallback; }
		/// <summary>
		/// Both PINs come from callbacks, so no signing PIN string is stored.
		/// </summary>
		public PassAuthWithSignPin(PasswordCallback userPinCallback, PasswordCallback signPinCallback)

            : base(userPinCallback) { m_SignPinCallback = signPinCallback; }
		/// <summary>
		/// A fixed signing PIN is wrapped in a callback so that SignPinCallback is set in every
		/// form. The callback ignores the container info and passes the stored PIN to the function.
		/// </summary>
		public PassAuthWithSignPin(string userPin, string signPin) : base(userPin)
        {   
            // сохранить pin-код подписи
            m_SignPin = signPin; 
            
            // установить перехватчик
            m_SignPinCallback = new PasswordCallback(InterceptPin);
        }

        // обратный вызов для вычисления pin-кода подписи
        public PasswordCallback SignPinCallback 
        {
            // обратный вызов для вычисления pin-кода подписи
            get { return m_SignPinCallback; } 
        }

        // перехватчик pin-кода подписи
        private object InterceptPin(ContainerInfo info, PasswordFunction function)
        {
            // вызвать функцию для pin-кода подписи
            return function(m_SignPin);
        }

        // данные аутентификации
        private string m_SignPin;
        // обратный вызов для вычисления pin-кода подписи
        private PasswordCallback m_SignPinCallback;
	}
}
