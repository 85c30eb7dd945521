/*
 * Orders tokens ascending: null first, then tokens without a server object, then server tokens
 * whose state is not exactly Locked, then Locked ones. Ties break on Linked for unlocked pairs and
 * on HasTalObject for locked pairs, with the true side ranking higher.
 */
using System.Collections.Generic;
using MelmeLin.Admin.Interfaces.Entities;

namespace MelmeLin.Client.UI.Extensibility
{
	public sealed class MetaTokenComparator : IComparer<MetaToken>
	{
		#region IComparer<MetaToken> Members

		public int Compare(MetaToken x, MetaToken y)
		{
			return CompareTokens(x, y);
		}

		#endregion

		public static int CompareTokens(MetaToken x, MetaToken y)
		{
			if (x == null)
			{
				if (y != null)
					return -1;
				return 0;
			}

			if (y == null)
			{
				return 1;
			}

			// Example: x unlocked and linked with y unlocked and unlinked gives 1, so y sorts
			// before x.
			if (x.HasServerObject)
			{
				if (!y.HasServerObject) return 1;
				ITokenEntity w = x.ServerToken;
				ITokenEntity z = y.ServerToken;
				if (w.State == TokenStateMask.Locked)
				{
					if (z.State == TokenStateMask.Locked)
					{
						if (x.HasTalObject)
						{
							if (!y.HasTalObject) return 1;
							return 0;
						}
						if (!y.HasTalObject) return 0;
						return -1;
					}
					return 1;
				}
				if (z.State == TokenStateMask.Locked) return -1;
				if (x.Linked)
				{
					if (!y.Linked) return 1;
					return 0;
				}
				if (!y.Linked) return 0;
				return -1;
			}
			else
			{
				if (!y.HasServerObject) return 0;
				return -1;
			}
		}
	}
}
