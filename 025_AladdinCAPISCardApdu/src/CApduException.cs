/*
 * Exception that carries the card status word of a failed APDU command. ErrorCode can only be set
 * through a constructor, and the second constructor also takes a message.
 */
using System;

namespace Aladdin.CAPI.SCard.Apdu
{
	public class CApduException : System.Exception
	{
		#region Private members
		private CApduConstants.TApduErrorCodes m_error;
		#endregion
		#region Public accessors
		public CApduConstants.TApduErrorCodes ErrorCode
		{
			get
			{
				return m_error;
			}
			private set
			{
				m_error = value;
			}
		}
		#endregion

		#region Constructors
		public CApduException(CApduConstants.TApduErrorCodes error)
		{
			ErrorCode = error;
		}
		public CApduException(CApduConstants.TApduErrorCodes error, string message) : base(message)
		{
			ErrorCode = error;
		}
		#endregion
	}
}
