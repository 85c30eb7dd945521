namespace MelmeLin.Admin.Interfaces.DataObject
{
	/// <summary>
	/// Holds the role of a delegate. Unlike its neighbours, it carries no DataContract attribute.
	/// </summary>
	public class DelegateControl
	{
		#region Public properties

		/// <summary>
		/// Роль делегата 
		/// </summary>
		public Role Role { get; set; }

		#endregion
	}
}
