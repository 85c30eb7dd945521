/*
 * A Windows Forms user control that lets the user pick how a certificate is to be found: by
 * thumbprint, or by issuer name plus enhanced key usages. Certificates come from whoever handles
 * OnCertificatesRequested. Picking one builds a CertificateSearchParams through
 * CreateFromCertificate and assigns it through the SearchParams setter, which checks it and fills
 * the read-only text boxes. The two radio buttons switch which group of fields is visible and
 * raise ValueChanged. The view link looks up the current criterion among the supplied certificates
 * and displays it. The dialogs and message boxes use ParentForm, so the control is expected to sit
 * on a form.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using MelmeLin.Common.Crypto;
using SYRERIX.Common;
using SYRERIX.Common.UI;
using MelmeLin.Common.UI.Localization;

namespace MelmeLin.Common.UI
{
	/// <summary>
	/// Элемент выбора критерия выбора сертификата
	/// </summary>
	public partial class CertificateSearchParamsSelector : UserControl
	{
		/// <summary>
		/// Критерий выбора сертификата
		/// </summary>
		private CertificateSearchParams m_SearchParams;

		/// <summary>
		/// Делегат, вызываемый при необходимости получения списка сертификатов
		/// </summary>
		public event GetCertificatesDelegate OnCertificatesRequested;

		/// <summary>
		/// Событие изменения значения контрола
		/// </summary>
		public event EventHandler ValueChanged;

		/// <summary>
		/// Message text for the certificate selection dialog; SelectCertificate picks one of these
		/// two according to the search mode at the moment the dialog opens.
		/// </summary>
		private string m_SelectCertificateByThumbprintTitle;
		private string m_SelectCertificateByAttributeTitle;

		/// <summary>
		/// The constructor sets localized defaults through this method, and a later call replaces
		/// both texts.
		/// </summary>
		public void SetCertificateTitle(string thumbprintTitle, string attributeTitle)
		{
			m_SelectCertificateByThumbprintTitle = thumbprintTitle;
			m_SelectCertificateByAttributeTitle = attributeTitle;
		}

		/// <summary>
		/// Конструктор
		/// </summary>
		public CertificateSearchParamsSelector()
		{
			InitializeComponent();

			SetCertificateTitle(Messages.CertificateSearchParamsSelector_SelectCertificateByThumbprint,
								Messages.CertificateSearchParamsSelector_SelectCertificateByAttribute);

			// Setting rbParams.Checked fires CheckedChanged, so the handler already runs here: it
			// shows the parameter fields and hides the thumbprint fields.
			txtEditIssuerName.Text = string.Empty;
			memEditEKU.Text = string.Empty;
			memEditThumbprint.Text = string.Empty;
			rbParams.Checked = true;
		}

		#region Свойства

		/// <summary>
		/// Надпись, отображаемая над контролом
		/// </summary>
		[Localizable(true)]
		public string Caption
		{
			get { return lCaption.Text; }
			set { lCaption.Text = value; }
		}

		/// <summary>
		/// Критерий выбора сертификата
		/// </summary>
		/// <exception cref="System.ArgumentNullException">Значением свойства <see cref="CertificateSearchParams.IssuerName"/> параметра
		/// <paramref name="value"/> является <see langword="null"/> или пустая строка.</exception>
		/// <exception cref="System.ArgumentNullException">Значением свойства <see cref="CertificateSearchParams.EnchancedKeyUsages"/> параметра
		/// <paramref name="value"/> является <see langword="null"/>.</exception>
		public CertificateSearchParams SearchParams
		{
			get
			{
				return m_SearchParams;
			}
			set
			{
				// A null value is ignored, which keeps the previous criterion and the text shown.
				// The checks run before the assignment, so a value that throws leaves the state
				// unchanged. Issuer and key usages are required only in parameter mode; a
				// thumbprint criterion may lack them.
				if (value != null)
				{
					if (!value.SearchByThumbprint)
					{
						SYRERIX.Common.Helpers.CheckNullOrEmpty(value.IssuerName, "IssuerName");
						SYRERIX.Common.Helpers.CheckNull(value.EnchancedKeyUsages, "EnchancedKeyUsages");
					}
					m_SearchParams = value;
					// Changing the radio button here can fire the mode handler, which also raises
					// ValueChanged.
					rbThumbprint.Checked = m_SearchParams.SearchByThumbprint;
					memEditThumbprint.Text = m_SearchParams.Thumbprint;
					txtEditIssuerName.Text = m_SearchParams.IssuerName;
					// Key usages are shown as their ToString values joined by comma and space; for
					// example, two usages give "A, B".
					if (m_SearchParams.EnchancedKeyUsages != null)
						memEditEKU.Text = string.Join(", ", m_SearchParams.EnchancedKeyUsages.Select(eku => eku.ToString()).ToArray());
					else
						memEditEKU.Text = String.Empty;
				}
			}
		}

		/// <summary>
		/// Выполнять ли поиск сертификата по отпечатку
		/// </summary>
		public bool SearchByThumbprint
		{
			// Reads the radio button rather than m_SearchParams, so after the user toggles the
			// mode it can differ from m_SearchParams.SearchByThumbprint.
			get { return rbThumbprint.Checked; }
			set { rbThumbprint.Checked = value; }
		}

		/// <summary>
		/// Выбран ли сертификат
		/// </summary>
		public Boolean IsCertificateSelected
		{
			get
			{
				// No criterion means nothing selected. In thumbprint mode a non-empty thumbprint
				// is enough. In parameter mode it needs a non-empty issuer and at least one key
				// usage.
				if (m_SearchParams == null)
					return false;

				if (SearchByThumbprint)
					return !string.IsNullOrEmpty(m_SearchParams.Thumbprint);

				return SearchByThumbprint || (!string.IsNullOrEmpty(m_SearchParams.IssuerName) &&
											  m_SearchParams.EnchancedKeyUsages != null &&
											  m_SearchParams.EnchancedKeyUsages.Any());
			}
		}

		#endregion Свойства

		/// <summary>
		/// Обработчик события - выбран тип параметров поиска
		/// </summary>
		/// <param name="sender">Отправитель события</param>
		/// <param name="e">Параметры события</param>
		private void rbgCertificateSearchType_SelectedIndexChanged(object sender, EventArgs e) 
		{
			// Both radio buttons are wired to this handler. Switching mode changes both buttons,
			// so ValueChanged can be raised twice for a single click.
			bool bByThumbprint = SearchByThumbprint;

			labelThumprintCaption.Visible = memEditThumbprint.Visible = btnSelectCertificateByThumbprint.Visible = bByThumbprint;
			lIssuerCaption.Visible = txtEditIssuerName.Visible = lEkuCaption.Visible = memEditEKU.Visible = !bByThumbprint;
			btnSelectCertificateByParams.Visible = !bByThumbprint;

			if (ValueChanged != null)
				ValueChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Обработчик события - нажата кнопка "Выбрать сертификат"
		/// </summary>
		/// <param name="sender">Отправитель события</param>
		/// <param name="e">Параметры события</param>
		private void btnSelectCertificateByThumbprint_Click(object sender, EventArgs e)
		{
			SelectCertificate();
		}

		/// <summary>
		/// Обработчик события - нажата кнопка "Выбрать сертификат"
		/// </summary>
		/// <param name="sender">Отправитель события</param>
		/// <param name="e">Параметры события</param>
		private void btnSelectCertificateByParams_Click(object sender, EventArgs e)
		{
			SelectCertificate();
		}

		/// <summary>
		/// Обработчик события - нажата кнопка "Просмотр сертификата"
		/// </summary>
		/// <param name="sender">Отправитель события</param>
		/// <param name="e">Параметры события</param>
		private void btnViewCertificate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (SearchByThumbprint)
				ViewCertificateByThumbprint();
			else
				ViewCertificateByParams();
		}

		/// <summary>
		/// Служебная процедура - выбрать сертификат
		/// </summary>
		private void SelectCertificate()
		{
			try
			{
				// With no handler attached, clicking the select button does nothing. Each returned
				// certificate's Body bytes are turned into an X509Certificate2 for the system
				// selection dialog.
				if (OnCertificatesRequested != null)
				{
					X509Certificate2Collection certCollection =
						new X509Certificate2Collection(
							OnCertificatesRequested().Select(c => new X509Certificate2(c.Body.ToArray())).ToArray());

					// The mode is read once, so the dialog title and the kind of criterion built
					// afterwards always agree.
					bool byThumbprint = SearchByThumbprint;
					X509Certificate2Collection selectedCertCollection =
						X509Certificate2UI.SelectFromCollection(
							certCollection,
							Messages.CertificateSearchParamsSelector_SelectCertificate,
							byThumbprint ? m_SelectCertificateByThumbprintTitle : m_SelectCertificateByAttributeTitle, 
							X509SelectionFlag.SingleSelection, Helpers.GetParentWindowForInterop(this.ParentForm.Handle));

					// The dialog allows a single selection. Cancelling returns an empty
					// collection, so only a real pick changes the criterion.
					if (selectedCertCollection.Count == 1)
					{
						// Going through the SearchParams setter both checks the new criterion and
						// refreshes the text boxes. Any exception thrown along the way ends in the
						// error box below.
						CertificateSearchParams searchParams = CertificateSearchParams.CreateFromCertificate(selectedCertCollection[0], byThumbprint);
						SearchParams = searchParams;
						if (ValueChanged != null)
							ValueChanged(this, EventArgs.Empty);
					}
				}
			}
			catch (Exception ex)
			{
				ErrorMessageBox.Show(ex, Messages.CertificateSearchParamsSelector_SetSearchParamsError,
									 this.ParentForm.Text, MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// Служебная процедура - просмотр сертификата по отпечатку
		/// </summary>
		private void ViewCertificateByThumbprint()
		{
			// The thumbprint in the text box is compared with each supplied certificate's
			// Thumbprint, ignoring case; the first match is displayed.
			string sCertHash = memEditThumbprint.Text;
			if (!string.IsNullOrEmpty(sCertHash))
			{
				ICertificate[] certs =
					OnCertificatesRequested().Where(c => c.Thumbprint.Equals(sCertHash, StringComparison.InvariantCultureIgnoreCase)).ToArray();

				if (!certs.Any())
				{
					MessageBox.Show(this, string.Format(Messages.CertificateSearchParamsSelector_CertificateNotFound, sCertHash),
									this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}

				X509Certificate2UI.DisplayCertificate(new X509Certificate2(certs.First().Body.ToArray()), this.ParentForm.Handle);
			}
			else
				MessageBox.Show(this, Messages.CertificateSearchParamsSelector_EmptyThumpbrint, this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}

		/// <summary>
		/// Служебная процедура - просмотр сертификата по параметрам
		/// </summary>
		private void ViewCertificateByParams()
		{
			// The issuer comes from the text box, while the key usages come from SearchParams. A
			// certificate matches when its issuer distinguished name equals the text, ignoring
			// case, and it passes CheckEnchancedKeyUsage for every usage OID.
			string sIssuerName = txtEditIssuerName.Text;
			string sEkuList = memEditEKU.Text;
			if (!string.IsNullOrEmpty(sIssuerName) && !string.IsNullOrEmpty(sEkuList) &&
				SearchParams.EnchancedKeyUsages != null && SearchParams.EnchancedKeyUsages.Length != 0)
			{
				var certs =
					      OnCertificatesRequested().Select(c => new { X509Certificate2 = new X509Certificate2(c.Body.ToArray()) }).
							  Where(c => c.X509Certificate2.IssuerName.Name != null &&
										 c.X509Certificate2.IssuerName.Name.Equals(sIssuerName, StringComparison.InvariantCultureIgnoreCase) &&
										 SearchParams.EnchancedKeyUsages.All(eku => X509CertificateValidaton.CheckEnchancedKeyUsage(c.X509Certificate2, eku.OID))).ToArray();

				if (!certs.Any())
				{
					MessageBox.Show(this, string.Format(Messages.CertificateSearchParamsSelector_CertificateNotFoundInStore, sIssuerName, sEkuList),
									this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}

                // A single match is displayed directly. Several matches are listed in a selection
                // dialog with a message about ambiguous parameters; that list only serves for
                // viewing, and the choice made in it is not used.
                if (certs.Length == 1)
                    X509Certificate2UI.DisplayCertificate(certs.First().X509Certificate2, this.ParentForm.Handle);
                else
                    X509Certificate2UI.SelectFromCollection(
                        new X509Certificate2Collection(certs.Select(c => c.X509Certificate2).ToArray()),
                        Messages.CertificateSearchParamsSelector_ViewCertificate, 
                        Messages.CertificateSearchParamsSelector_AmbiguousSearchParams,
                        X509SelectionFlag.SingleSelection, Helpers.GetParentWindowForInterop(this.ParentForm.Handle));
			}
			else
				MessageBox.Show(this, Messages.CertificateSearchParamsSelector_EmptyCertificateParams, this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
	}
}
