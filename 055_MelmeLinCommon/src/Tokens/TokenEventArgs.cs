/*
 * Event data that carries a list of physical tokens, initialised empty. ToString reports only the
 * count, or notes that the public field was set to null.
 */
using System;
using System.Collections.Generic;

namespace MelmeLin.Common.Tokens
{
	
	public class TokenEventArgs : EventArgs
	{
		public List<IPhysicalToken> Tokens = new List<IPhysicalToken>();

		public override string ToString()
		{
			if (Tokens == null) {
				return "TokenEventArgs{Tokens == null}";
			}
			return $"TokenEventArgs{{Tokens.Count={Tokens.Count}}}";
		}
	}
}
