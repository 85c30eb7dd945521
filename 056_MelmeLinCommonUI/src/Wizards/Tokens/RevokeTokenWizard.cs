/*
 * Implements a wizard that revokes a single token. The public constructor chains to the protected
 * one, which fills the wizard's metadata from localized messages and runs the designer setup. It
 * then builds a revoke-type TokenWizardContext for the given token, stores it in the wizard's
 * Context, and adds four pages in display order: welcome, reason, confirm and finish.
 * GetComfirmationValues turns a context into the rows shown for confirmation, and OnLoad sets the
 * window caption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using SYRERIX.Common.Tracing;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.Localization;
using MelmeLin.Common.Extensibility;
using SYRERIX.WizardFramework;
using Messages = MelmeLin.Common.UI.Localization.Messages;
using Resources = MelmeLin.Common.UI.Localization.Resources;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
	[AccessMethod("RevokeToken")]
	public class RevokeTokenWizard : TokenWizardBase, IWizard
	{
		#region Fields

		private readonly WizardMetadata m_Metadata;
		private IWizardHandler m_Handler;
		private IContainer components;

		#endregion

		#region Constructor

		/// <summary>
		/// Every title and description comes from localized messages. The caption set in OnLoad is
		/// read from this metadata.
		/// </summary>
		protected RevokeTokenWizard()
		{
			m_Metadata = new WizardMetadata
			{
				WizardName = Messages.RevokeTokenWizard_Name,
				WelcomeTitle = Messages.RevokeTokenWizard_Title,
				WelcomeDescription = Messages.RevokeTokenWizard_Description,
				ConfirmDescription = Messages.RevokeTokenWizard_ConfirmDescription,
				FinishTitle = Messages.Wizard_FinishTItle,
				FinishDescription = Messages.RevokeTokenWizard_FinishDescription
			};

			InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// This runs after base.OnLoad, so the caption set here is the one that stays.
			Text = Metadata.WizardName;
		}

		#endregion

		#region Public Methods

		public WizardMetadata Metadata 
		{ 
			get { return m_Metadata; } 
		}
		
		public IWizardHandler Handler 
		{ 
			get { return m_Handler; } 
		}

		/// <summary>
		/// The model row is added only when a model resolves, so the list has two or three rows.
		/// The revoke reason is shown as localized enum text.
		/// </summary>
		public List<WizardConfirmationItem> GetComfirmationValues(TokenWizardContext context)
		{
			var newContext = context;

			var items = new List<WizardConfirmationItem>();

			// The token's own model object is used first. Otherwise the handler's models are
			// searched by TokenModelId, and SingleOrDefault throws if two models share that id.
			var tokenModel = newContext.Token.TokenModel ?? m_Handler.TokenModels.SingleOrDefault(tm => tm.Id == newContext.Token.TokenModelId);

			if (tokenModel != null)
			{
				items.Add(new WizardConfirmationItem(Messages.Common_ModelName, tokenModel.Description));
			}
			items.Add(new WizardConfirmationItem(Messages.Common_TokenId, newContext.Token.GlobalId));
			items.Add(new WizardConfirmationItem(Messages.RevokeReasonPage_RevokeReason, LocalizedEnumConverter.ConvertToString(newContext.RevokeReason)));

			return items;
		}

		#endregion

		/// <summary>
		/// m_Handler must be set here before GetComfirmationValues is called, because model lookup
		/// goes through it.
		/// </summary>
		public RevokeTokenWizard(
			Token token,
			IWizardHandler handler,
			bool useCryptoDeviceLicense = false
		) : this()
		{
			m_Handler = handler;

			var context = new TokenWizardContext
			{
				Token = token,
				RevokedToken = token,
				TokenWizardType = TokenWizardType.Revoke,
				UseCryptoDeviceLicense = useCryptoDeviceLicense
			};
			// The context is stored under the string key "TokenWizardContext" in the wizard's
			// Context dictionary.
			Context["TokenWizardContext"] = context;

			AddPage(new OperationWelcomePage
			{
				VerticalBanner = Resources.VerticalBanner
			});

			AddPage(new RevokeReasonPage
			{
				HorizontalBanner = Resources.HorizontalBanner,
			});

			AddPage(new RevokeTokenConfirmPage
			{
				HorizontalBanner = Resources.HorizontalBanner,
			});

			AddPage(new OperationFinishPage
			{
				VerticalBanner = Resources.VerticalBanner,
			});
		}

		protected override void Dispose(bool disposing)
		{
			// InitializeComponent never assigns components, so the null check is what makes
			// disposal skip it.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(RevokeTokenWizard));
			this.SuspendLayout();
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "RevokeTokenWizard";
			this.ResumeLayout(false);
		}
	}
}
