/*
 * Joins high and low bytes into a 16-bit value; on little-endian hosts 0x90,0x00 gives 0x9000.
 */
using System;

namespace Aladdin.CAPI.SCard.Apdu
{
	public class CApduCommon
	{
		#region Helpers
		protected UInt16 BytesToUInt16(Byte hi, Byte lo)
		{
			Byte[] bytes = new Byte[]{lo, hi};
			UInt16 data = BitConverter.ToUInt16(bytes, 0);
			return data;
		}
		#endregion
	}
}
