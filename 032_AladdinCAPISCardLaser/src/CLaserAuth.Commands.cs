using System;
using System.Text;
using Aladdin.CAPI.SCard.PKCS11;

namespace Aladdin.CAPI.SCard.Laser
{
	partial class CLaserAuth
	{
		// ПИН-команда ISO 7816-4 (ссылка на ПИН - значение TAuthType)
		private void SendPinCommand(byte ins, byte p1, TAuthType authType, String pin)
		{
			byte[] data = (pin == null) ? new byte[0] : Encoding.UTF8.GetBytes(pin);
			byte[] command = new byte[(data.Length == 0) ? 4 : 5 + data.Length];
			command[0] = 0x00; command[1] = ins; command[2] = p1; command[3] = (byte)authType;
			if (data.Length != 0) { command[4] = (byte)data.Length; data.CopyTo(command, 5); }

			byte[] answer = m_SCard.SendCommand(command);
			UInt16 sw = (UInt16)((answer[answer.Length - 2] << 8) | answer[answer.Length - 1]);
			if (sw != 0x9000) ConvertLibApduError(sw);
		}

		// Тип ключевого объекта администратора (по параметрам персонализации апплета)
		private TLaserKOType ReadAdminKOType()
		{
			using (JcModule module = new JcModule())
			{
				uint slot = module.FindModelSlot(m_SCard.Reader.Name, JcAppletEnum.modelLaser);
				return (module.Laser.GetComplexity(slot).AdminIsChalResp == 1) ?
					TLaserKOType.LaserPINChallengeResponseKO : TLaserKOType.LaserPINKO;
			}
		}

		// Тип ключевого объекта пользователя
		private TLaserKOType ReadUserKOType()
		{
			return TLaserKOType.LaserPINKO;
		}

		/// <summary>
		/// The applet was selected by the provider that found it on the card (the applet id to AID
		/// table was in the native libapdu).
		/// </summary>
		public virtual void Select()
		{
			_log.Debug(@"Select");
		}

		// Сброс аутентификации (VERIFY с P1 FF)
		public virtual void AuthReset()
		{
			_log.Debug(@"AuthReset");
			SendPinCommand(0x20, 0xFF, TAuthType.User, null);
		}

		// Смена ПИН-кода после аутентификации (CHANGE REFERENCE DATA с P1 01)
		public virtual void ChangeAuthData(TAuthType authType, String newAuthData)
		{
			_log.Debug(@"ChangeAuthData");
			SendPinCommand(0x24, 0x01, authType, newAuthData);
		}
	};
}
