/*
 * Decodes an ASN.1 sequence of three required integers and an optional octet string. It then
 * rejects the result unless the third integer is 64 or 128 and the second passes Integer.Validate
 * with arguments false, 8 and 127.
 */
using System;
using System.IO;
using Aladdin.ASN1.ISO;

namespace Aladdin.ASN1.ANSI.RSA
{
	public class RC5CBCParameter : Sequence
	{
		private static readonly Item[] info = new Item[]
		{
			new Item(ObjectCreator<Integer>.Factory(), TypeUse.Required),
			new Item(ObjectCreator<Integer>.Factory(), TypeUse.Required),
			new Item(ObjectCreator<Integer>.Factory(), TypeUse.Required),
			new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Optional)
		};
		public Integer Version
		{
			get
			{
				return (Integer)this[0];
			}
		}
		public Integer Rounds
		{
			get
			{
				return (Integer)this[1];
			}
		}
		public Integer BlockSize
		{
			get
			{
				return (Integer)this[2];
			}
		}
		public OctetString IV
		{
			get
			{
				return (OctetString)this[3];
			}
		}
		public RC5CBCParameter(IEncodable encodable) : base(encodable, RC5CBCParameter.info)
		{
			// Only block sizes 64 and 128 pass. For example, 32 throws InvalidDataException before
			// the rounds check runs.
			if (this.BlockSize.Value.IntValue != 64 && this.BlockSize.Value.IntValue != 128)
			{
				throw new InvalidDataException();
			}
			Integer.Validate(this.Rounds, false, 8, 127);
		}
	}
}
