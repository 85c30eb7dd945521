using System;

namespace MelmeLin.Client.Interfaces
{
	#region IControlManager configuration

	/// <summary>
	/// Settings the control manager of the client service reads: the address it listens on.
	/// </summary>
	public interface IControlManagerConfig
	{
		String Address { get; }
	}

	#endregion
}
