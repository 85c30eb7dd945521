/*
 * Wraps an object identifier under explicit context tag 0 and resolves it to a ParamsList of
 * public key parameters. The lookup goes through a static table keyed by the identifier's dotted
 * string, which the static constructor fills once. Parameters and the ParamsList property read
 * that table, and IsValidTag accepts only the tag the value constructor writes.
 */
using Aladdin.ASN1.STB;
using System.Collections.Generic;

namespace Aladdin.ASN1.STB.Elbezo
{
	public class ParamsReference : Explicit<ObjectIdentifier>
	{
		private static readonly Dictionary<string, ParamsList> set;

		/// <summary>
		/// An identifier missing from the table makes the Dictionary indexer throw
		/// KeyNotFoundException, and a null oid throws ArgumentNullException.
		/// </summary>
		public static ParamsList Parameters(string oid)
		{
			ParamsList result;
			try
			{
				result = ParamsReference.set[oid];
			}
			finally
			{
			}
			return result;
		}

		static ParamsReference()
		{
			try
			{
				// Add throws on a duplicate key, so each identifier string may be added only once.
				ParamsReference.set = new Dictionary<string, ParamsList>();
				ParamsReference.set.Add("1.3.6.1.4.1.12656.7.2.1", new ParamsList(new PublicKeyParam[]
				{
					BaseBDS.R,
					BaseBDS.L,
					BaseBDS.Z,
					BaseBDS.P,
					BaseBDS.Q,
					BaseBDS.A,
					BaseBDS.H
				}));
				ParamsReference.set.Add("1.3.6.1.4.1.12656.7.2.2", new ParamsList(new PublicKeyParam[]
				{
					BaseBDH.R,
					BaseBDH.L,
					BaseBDH.Z,
					BaseBDH.P,
					BaseBDH.G
				}));
				ParamsReference.set.Add("1.3.6.1.4.1.12656.105.10.1", new ParamsList(new PublicKeyParam[]
				{
					NBRBBDS.R,
					NBRBBDS.L,
					NBRBBDS.Z,
					NBRBBDS.P,
					NBRBBDS.Q,
					NBRBBDS.A,
					NBRBBDS.H
				}));
				ParamsReference.set.Add("1.3.6.1.4.1.12656.105.10.2", new ParamsList(new PublicKeyParam[]
				{
					NBRBBDH.R,
					NBRBBDH.L,
					NBRBBDH.Z,
					NBRBBDH.P,
					NBRBBDH.G
				}));
				// An identifier without its final arc maps to both sub-lists joined. Here the
				// seven BaseBDS parameters are followed by the five BaseBDH ones, twelve in all.
				ParamsReference.set.Add("1.3.6.1.4.1.12656.7.2", new ParamsList(new PublicKeyParam[]
				{
					BaseBDS.R,
					BaseBDS.L,
					BaseBDS.Z,
					BaseBDS.P,
					BaseBDS.Q,
					BaseBDS.A,
					BaseBDS.H,
					BaseBDH.R,
					BaseBDH.L,
					BaseBDH.Z,
					BaseBDH.P,
					BaseBDH.G
				}));
				ParamsReference.set.Add("1.3.6.1.4.1.12656.7.3", new ParamsList(new PublicKeyParam[]
				{
					BarbBDS.R,
					BarbBDS.L,
					BarbBDS.Z,
					BarbBDS.P,
					BarbBDS.Q,
					BarbBDS.A,
					BarbBDS.H,
					BarbBDH.R,
					BarbBDH.L,
					BarbBDH.Z,
					BarbBDH.P,
					BarbBDH.G
				}));
				ParamsReference.set.Add("1.3.6.1.4.1.12656.105.10", new ParamsList(new PublicKeyParam[]
				{
					NBRBBDS.R,
					NBRBBDS.L,
					NBRBBDS.Z,
					NBRBBDS.P,
					NBRBBDS.Q,
					NBRBBDS.A,
					NBRBBDS.H,
					NBRBBDH.R,
					NBRBBDH.L,
					NBRBBDH.Z,
					NBRBBDH.P,
					NBRBBDH.G
				}));
			}
			finally
			{
			}
		}

		public static bool IsValidTag(Tag tag)
		{
			bool result;
			try
			{
				result = (tag == Tag.Context(0));
			}
			finally
			{
			}
			return result;
		}

		public ParamsReference(IEncodable encodable) : base(encodable)
		{
		}

		/// <summary>
		/// Encodes under context tag 0, the only tag IsValidTag accepts.
		/// </summary>
		public ParamsReference(ObjectIdentifier value) : base(Tag.Context(0), value)
		{
		}

		public ParamsList ParamsList
		{
			get
			{
				// The wrapped identifier's dotted value is the lookup key, so an identifier absent
				// from the table throws here just as Parameters does.
				return ParamsReference.Parameters(base.Inner.Value);
			}
		}
	}
}
