using MelmeLin.Client.UI.Extensibility.Localization;

namespace MelmeLin.Client.UI.Extensibility
{
	/// <summary>
	/// Domain account and password, typed as "domain\user" in the name field.
	/// </summary>
	public class DomainPasswordCredentialsControl : PasswordCredentialsControl
	{
		public DomainPasswordCredentialsControl()
		{
			Name = "DomainPasswordCredentialsControl";
		}

		/// <summary>
		/// Домен: часть имени до "\"; без неё null
		/// </summary>
		public string Domain
		{
			get
			{
				int index = tbUserName.Text.IndexOf('\\');
				return index < 0 ? null : tbUserName.Text.Substring(0, index);
			}
		}

		/// <summary>
		/// Имя пользователя: часть имени после "\"
		/// </summary>
		public override string UserName
		{
			get { return tbUserName.Text.Substring(tbUserName.Text.IndexOf('\\') + 1); }
		}

		public override string ControlKey
		{
			get { return "domainpassword"; }
		}

		protected override string UserNamePattern
		{
			get { return Messages.PasswordCredentialsControl_DomainCredentialsControl_DomainUserPattern; }
		}
	}
}
