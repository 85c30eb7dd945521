/*
 * Holds domain parameters as an ASN.1 sequence of required integers P, G and Q, an optional
 * integer J and an optional ValidationParms. One constructor decodes an encoding against the info
 * table; the other builds the sequence from the five values in that same order.
 */
using Aladdin.ASN1.ANSI.X957;
namespace Aladdin.ASN1.ANSI.X942
{
	public class DomainParameters : Sequence
	{
		private static readonly Item[] info = new Item[]
		{
			new Item(ObjectCreator<Integer>.Factory(), TypeUse.Required),
			new Item(ObjectCreator<Integer>.Factory(), TypeUse.Required),
			new Item(ObjectCreator<Integer>.Factory(), TypeUse.Required),
			new Item(ObjectCreator<Integer>.Factory(), TypeUse.Optional),
			new Item(ObjectCreator<ValidationParms>.Factory(), TypeUse.Optional)
		};
		public Integer P
		{
			get
			{
				return (Integer)this[0];
			}
		}
		public Integer G
		{
			get
			{
				return (Integer)this[1];
			}
		}
		public Integer Q
		{
			get
			{
				return (Integer)this[2];
			}
		}
		public Integer J
		{
			get
			{
				return (Integer)this[3];
			}
		}
		public ValidationParms Parameters
		{
			get
			{
				return (ValidationParms)this[4];
			}
		}
		public DomainParameters(IEncodable encodable) : base(encodable, DomainParameters.info)
		{
		}
		/// <summary>
		/// Arguments must follow the table order P, G, Q, J, parameters, because each getter reads
		/// a fixed index; for example, Q is read from position 2.
		/// </summary>
		public DomainParameters(Integer p, Integer g, Integer q, Integer j, ValidationParms parameters) 
			: base(DomainParameters.info, p, g, q, j, parameters)
		{
		}
	}
}
