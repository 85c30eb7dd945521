/*
 * Read-only transport manager settings: DNS search flag, server URL, forced non-domain
 * authentication flag and security protocol type.
 */
using System;
using SYRERIX.Common.Host.Interfaces;
using MelmeLin.Common;

namespace MelmeLin.Client.Interfaces
{
	#region ITransportManager configuration

	public interface ITransportManagerConfig
	{
		bool UseDNSSearch { get; }
		String ServerUrl { get; }
		bool ForceNonDomainAuthentication { get; }
		SecurityProtocolType SecurityProtocol { get; }
	}

	#endregion
}
