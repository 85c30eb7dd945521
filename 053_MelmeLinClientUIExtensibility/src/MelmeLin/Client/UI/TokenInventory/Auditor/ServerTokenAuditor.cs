/*
 * Mirrors the user's tokens and card readers, as reported by the client manager, in a map keyed by
 * Id. RefreshTokensList fetches both lists and diffs them against the map under the base class
 * lock, returning the new contents plus what was added and removed. GetTokens snapshots the map
 * under the same lock.
 */
using System.Collections.Generic;
using System.Linq;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Client.UI.Extensibility.TokenInventory.Auditors;
using MelmeLin.Transport;
using SYRERIX.Common;
using SYRERIX.Common.Tracing;
using log4net;

namespace MelmeLin.Client.UI.TokenInventory.Auditor
{
	[Trace]
	public sealed class ServerTokenAuditor : BaseTokenAuditor
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(ServerTokenAuditor).Name);

		/// <summary>
		/// Keyed by entity Id; read and written only while holding TokensSyncRoot.
		/// </summary>
		private Dictionary<int, ITokenEntity> m_Tokens = new Dictionary<int, ITokenEntity>();

		private IClientManager _client;

		public ServerTokenAuditor(IClientManager client)
		{
			Helpers.CheckNull(client, "Client");
			_client = client;
		}

		public ITokenEntity[] GetTokens()
		{
			ITokenEntity[] array;
			lock (base.TokensSyncRoot)
			{
				array = m_Tokens.Values.ToArray();
			}
			logger.DebugFormat("returned {0} tokens", array.Length);
			return array;
		}

		public ITokenEntity[] RefreshTokensList(out ITokenEntity[] AddedTokens, out ITokenEntity[] RemovedTokens)
		{
			ITokenEntity[] tokensList = UpdateTokensList(out AddedTokens, out RemovedTokens);
			logger.DebugFormat("returned {0} tokens", tokensList.Length);
			logger.DebugFormat("Added {0} tokens", AddedTokens.Length);
			logger.DebugFormat("Removed {0} tokens", RemovedTokens.Length);
			return tokensList;
		}

		public ITokenEntity GetTokenByMetaToken(MetaToken metaToken)
		{
			if (metaToken.IsCardReader)
			{
				// Card readers and tokens use separate client lookups, both by token id and model
				// id.
				return _client.GetCardReader(metaToken.TokenId, metaToken.TalToken.ModelId);
			}
			return _client.GetToken(metaToken.TokenId, metaToken.TalToken.ModelId);
		}

		private ITokenEntity[] UpdateTokensList(out ITokenEntity[] AddedTokens, out ITokenEntity[] RemovedTokens)
		{
			lock (base.TokensSyncRoot)
			{
				// These stay empty rather than null when nothing changed, so callers can read
				// Length.
				AddedTokens = new ITokenEntity[0];
				RemovedTokens = new ITokenEntity[0];
				IEnumerable<ITokenEntity> enumerable = _client.GetUserTokens().Cast<ITokenEntity>();
				Helpers.CheckNull(enumerable, "Tokens");
				IEnumerable<ITokenEntity> enumerable2 = _client.GetUserCardReaders().Cast<ITokenEntity>();
				Helpers.CheckNull(enumerable2, "CardReader");
				ITokenEntity[] source = enumerable.Union(enumerable2).ToArray();
				IEnumerable<ITokenEntity> values = m_Tokens.Values;
				// These comparisons use the entities' own equality, not their Ids.
				List<ITokenEntity> list = values.Except(source).ToList();
				List<ITokenEntity> list2 = source.Except(values).ToList();
				// Removing first frees the Id of a replaced entity, since Add throws on a
				// duplicate key.
				if (list.Any())
				{
					list.ForEach(delegate(ITokenEntity t)
					{
						m_Tokens.Remove(t.Id);
						logger.DebugFormat("\tRemoved token: {0}", t.Id);
					});
					RemovedTokens = list.ToArray();
				}
				if (list2.Any())
				{
					list2.ForEach(delegate(ITokenEntity a)
					{
						m_Tokens.Add(a.Id, a);
						logger.DebugFormat("\tAdded token: {0}", a.Id);
					});
					AddedTokens = list2.ToArray();
				}
				// Keys are copied because writing through the indexer while enumerating the
				// dictionary would throw. Each stored entry is then swapped for the freshly
				// fetched entity with the same Id.
				int[] array = m_Tokens.Keys.ToArray();
				int[] array2 = array;
				foreach (int key in array2)
				{
					ITokenEntity value = source.FirstOrDefault((ITokenEntity t) => t.Id == key);
					if (value != null)
					{
						m_Tokens[key] = value;
					}
				}
				return m_Tokens.Values.ToArray();
			}
		}
	}
}
