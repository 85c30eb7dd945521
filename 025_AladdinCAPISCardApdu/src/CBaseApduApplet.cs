/*
 * Base for a card applet reached through a reader session: subclasses supply the applet identifier
 * and an error helper, and the base builds SELECT-by-AID commands from them. SelectApplet sends
 * that command and hands the reply's status to the error helper, while CheckIfExist sends the same
 * command and only reports whether the status was 0x9000. Init and every sub-application accessor
 * throw NotSupportedException unless a subclass overrides them.
 */
using System;
using System.IO;

namespace Aladdin.CAPI.SCard.Apdu
{
	public abstract class CBaseApduApplet :
		IApduApplet
	{
		#region Logging
		protected log4net.ILog m_log = log4net.LogManager.GetLogger("ApduLogging");
		#endregion

		protected readonly IReaderSession m_reader_session;

		public CBaseApduApplet(IReaderSession reader_session)
		{
			m_reader_session = reader_session;
		}

#region IApduApplet
		public virtual void Init()
		{
			throw new NotSupportedException();
		}

		public virtual void SelectApplet()
		{
			Byte[] r_apdu = null;

			using(MemoryStream command_stream = new MemoryStream())
			{
				command_stream.WriteByte((byte)CApduConstants.TStandartApduBytes.CLA_STANDART);
				command_stream.WriteByte((byte)CApduConstants.TStandartApduBytes.INS_SELECT);
				command_stream.WriteByte((byte)CApduConstants.TStandartApduBytes.P1_SELECT_APPLET);
				command_stream.WriteByte((byte)CApduConstants.TStandartApduBytes.P2_NONE);
				// Lc is a single byte, so the AID must fit in 255 bytes; a 7-byte AID gives 00 A4
				// 04 00 07 plus those 7 bytes, 12 bytes in all.
				command_stream.WriteByte((byte)Aid.Length);
				command_stream.Write(Aid, 0, Aid.Length);
				// The reply may be up to 0x100 (256) bytes long.
				r_apdu = m_reader_session.SendCommand(command_stream.ToArray(), (int)CApduConstants.TApduConstants.MAX_RAPDU_SIZE);
			}

			// The status is taken from the reply and passed to the subclass's ThrowError.
			ErrorApp.ThrowError(ErrorApp.ExtractErrorCode(r_apdu));
		}

		public virtual Boolean CheckIfExist()
		{
			CApduConstants.TApduErrorCodes error;

			Byte[] reply = null;
			using(MemoryStream command_stream = new MemoryStream())
			{
				command_stream.WriteByte((byte)CApduConstants.TStandartApduBytes.CLA_STANDART);
				command_stream.WriteByte((byte)CApduConstants.TStandartApduBytes.INS_SELECT);
				command_stream.WriteByte((byte)CApduConstants.TStandartApduBytes.P1_SELECT_APPLET);
				command_stream.WriteByte((byte)CApduConstants.TStandartApduBytes.P2_NONE);
				command_stream.WriteByte((byte)Aid.Length);
				command_stream.Write(Aid, 0, Aid.Length);
				reply = m_reader_session.SendCommand(command_stream.ToArray(), (int)CApduConstants.TApduConstants.MAX_RAPDU_SIZE);
			}

			// проверяем, вернул ли выбор аплета хотя бы 2 байта ответа
			error = CApduConstants.TApduErrorCodes.UNKNOWN;
			// A shorter reply carries no status word, so error stays UNKNOWN and the method
			// returns false.
			if (reply.Length >= 2)
				error = (CApduConstants.TApduErrorCodes)ErrorApp.ExtractErrorCode(reply);
			// Only 0x9000 counts as present; a warning such as 0x6283 also gives false.
			return error == CApduConstants.TApduErrorCodes.SW_OK;
		}

		public virtual IApduBio BioApp
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		public virtual IApduCrypto CryptoApp
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		public virtual IApduFileSystem FileSystemApp
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		public virtual IApduInfo InfoApp
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		public virtual IApduLabel LabelApp
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		public virtual IApduLicense LicenseApp
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		public virtual IApduPack PackApp
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		public virtual IApduPin PinApp
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Extracts the status word and maps it to an exception, for both SELECT paths.
		/// </summary>
		protected abstract IApduError ErrorApp
		{
			get;
		}
		protected abstract Byte[] Aid
		{
			get;
		}
#endregion
	}
}
