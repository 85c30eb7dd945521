/*
 * Provides Laser card authentication by choosing between a PIN protocol and a challenge-response
 * protocol, both built over the same card sender. GetAuthenticators always offers the PIN
 * protocol. It adds challenge-response only when the admin key object type reads as the
 * challenge-response kind. SelectAuthObject clears the active list and refills it from the chosen
 * role and the card's key object type. Authenticate then runs each queued protocol's sequence in
 * order. Because the list is shared state, SelectAuthObject has to come before Authenticate, or
 * nothing runs.
 */
using System;
using System.Globalization;
using Aladdin.CAPI.SCard.ApduServices;
using Aladdin.CAPI;
using log4net;

namespace Aladdin.CAPI.SCard.Laser
{
	partial class CLaserAuth : IAppletAuth, IAppletServiceDescription
	{
        private log4net.ILog _log;
		UInt16 m_appletId;
		CardSenderHolder m_SCard;

		CLaserPinProtocol m_pinAuth;
		CLaserChRespProtocol m_chrespAuth;
		System.Collections.Generic.List<IAuthProtocol> m_activeAuthenticators;

		//**************************************************************************
		// Helper functions
		//**************************************************************************
		private void ConvertLibApduError(UInt16 error)
		{
			// Always throws and never returns. Status 0x6300 becomes a wrong-PIN error, and every
			// other code becomes an internal authentication error, each carrying the raw code.
			switch (error)
			{
				case 0x6300: throw new CLibApduException(Localizator.GetString("E_WRONG_PIN"), error);
				default:
                    throw new CLibApduException(Localizator.GetString("E_INTERNAL_AUTH_ERROR"), error);
			}
		}

		// ctors
		public CLaserAuth(CardSenderHolder scard, UInt16 appletId)
		{
			m_appletId = appletId;
			m_SCard = scard;

            // The same logger name is used by both protocol classes, so all their output lands in
            // one log.
            _log = log4net.LogManager.GetLogger(@"ServicesLogging");

			m_activeAuthenticators = new System.Collections.Generic.List<IAuthProtocol>();
			m_pinAuth = new CLaserPinProtocol(m_SCard);
			m_chrespAuth = new CLaserChRespProtocol(m_SCard);
		}
		/// <summary>
		/// Sets up only the logger; the card, the protocols and the active list stay unassigned.
		/// </summary>
		public CLaserAuth()
        {
            _log = log4net.LogManager.GetLogger(@"ServicesLogging");
        }

		// IAppletAuth
		public virtual void SetPin(String pin, TAuthType pinType)
		{
			// SRP не поддерживается
			throw new NotSupportedException();
		}

		// Возвращает отображаемое имя операции на требуемом языке
		public virtual string DisplayName(CultureInfo culture)
		{
			// Returns the same text whatever culture is passed in.
			return "laser pin authentication";
		}

		// Описание аутентификации
		public virtual Type ServiceType
		{
			get { return typeof(IAppletAuth); }
		}
		public virtual IAppletServiceDescription Description
		{
			// Returns this object itself, so the service and its description are one instance.
			get { return this as IAppletServiceDescription; }
		}

		// Возвращает массив методов аутентификации
		public virtual IAuthProtocol[] GetAuthenticators()
		{
            _log.Debug(@"GetAuthenticators");
			System.Collections.Generic.List<IAuthProtocol> result = new System.Collections.Generic.List<IAuthProtocol>();
			result.Add(m_pinAuth);
			// The PIN protocol is always first in the array. Challenge-response is added only when
			// the admin key object type equals LaserPINChallengeResponseKO.
			if (TLaserKOType.LaserPINChallengeResponseKO == this.ReadAdminKOType())
				result.Add(m_chrespAuth);

			return result.ToArray();
		}
		
		//Выбирает метод аутентификации, который необходимо выполнить
		public virtual void SelectAuthObject(TAuthType authType, Authentication authObj)
		{
            _log.Debug(@"SetAuthObject");

			// Пользователь выбрал метод аутентификации и данные
			m_activeAuthenticators.Clear();
			// Clearing first means each call replaces any earlier selection instead of adding to
			// it.
			switch (authType)
			{
				case TAuthType.Admin:
					// For the admin role, a key object type other than the two handled here (for
					// example UnknownKO) leaves the list empty, so Authenticate then does nothing.
					switch (this.ReadAdminKOType())
					{
						case TLaserKOType.LaserPINKO:
							m_pinAuth.SetAuthenticator(authType, authObj);
							m_activeAuthenticators.Add(m_pinAuth);
							break;
						case TLaserKOType.LaserPINChallengeResponseKO:
							m_chrespAuth.SetAuthenticator(authType, authObj);
							m_activeAuthenticators.Add(m_chrespAuth);
							break;
					}
					break;

				case TAuthType.User:
					// For the user role only a PIN key object is handled; any other type leaves
					// the list empty.
					switch (this.ReadUserKOType())
					{
						case TLaserKOType.LaserPINKO:
							m_pinAuth.SetAuthenticator(authType, authObj);
							m_activeAuthenticators.Add(m_pinAuth);
							break;
					}
					break;

				case TAuthType.NotDefined: break;
			}
		}

		// Отменяет выделение методов аутентификации, 
		// после этого может быть снова вызван GetAuthenticators
		public virtual void ClearAuthObjects()
		{
			m_activeAuthenticators.Clear();
		}

		// Выполняет последовательность действий для во6произведения всех оставшихся протоколов
		public virtual void Authenticate()
		{
            _log.Debug(@"Authenticate");
			System.Collections.Generic.List<IAuthProtocol>.Enumerator it = m_activeAuthenticators.GetEnumerator();

			// An empty list skips the loop. A protocol that throws stops the protocols after it
			// from running.
			if (it.MoveNext())
			{
				do {
					it.Current.RunSequence();
				} while(it.MoveNext());
				it.Dispose();
			}
		}

		// Разблокировка пользователя с помощью пин-кода администратора
		public virtual void UnblockUserByPin(String adminPin)
		{
			throw new NotSupportedException();
		}

		// Разблокировка пользователя с помощью вызов-ответа + администратор
		public virtual void UnblockUserByChallResp(String adminPin)
		{
			throw new NotSupportedException();
		}
	};
}
