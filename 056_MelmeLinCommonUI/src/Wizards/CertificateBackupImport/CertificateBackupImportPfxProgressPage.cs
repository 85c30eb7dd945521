/*
 * Imports one PFX certificate backup as a wizard progress step. Each activation creates a fresh
 * importer engine and subscribes to its events before the base page activates. DoAction passes the
 * context's file name, password and token, plus the Proxy property set by the caller, to the
 * engine. Engine events other than Imported become exceptions, and any exception that leaves
 * Import is logged and stored in WizardContext.Exception.
 */
using System;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Common.Localization;
using MelmeLin.Common.UI.Localization;
using Messages = MelmeLin.Common.UI.Localization.Messages;
using MelmeLin.Common.UI.Wizards.CertificateBackupImport.Engine;
using MelmeLin.Common.UI.Wizards.Tokens;
using MelmeLin.CryptoCore;
using log4net;

namespace MelmeLin.Common.UI.Wizards.CertificateBackupImport
{
	public class CertificateBackupImportPfxProgressPage : ProgressPage
	{
		private log4net.ILog Logger = LogManager.GetLogger(typeof (CertificateBackupImportPfxProgressPage));

        /// <summary>
        /// Assigned only in OnActive, so DoAction expects OnActive to have run first.
        /// </summary>
        private CertificateBackupImporterPfx _engine;

		private System.ComponentModel.IContainer components;

        public CertificateBackupImportPfxProgressPage()
		{
			InitializeComponent();
			base.labelHint.Text = Messages.CertificateBackupImport_ProgressPage_HintText;
			base.labelDescription.Text = Messages.CertificateBackupImport_ProgressPage_DescriptionText;
			base.lblStateDescription.Text = Messages.CertificateBackupImport_ProgressPage_CertBackupImportOperation;
		}

		public IIntegrationManagerProxy Proxy { get; set; }

		public override void OnActive()
		{
			// A new engine per activation means repeated activations never stack handlers on one
			// instance.
			_engine = new CertificateBackupImporterPfx();
            _engine.ImportAction += EngineOnImportAction;
			base.OnActive();
		}

        protected override void DoAction()
		{
			try
			{
                // A context of another type throws InvalidCastException, which the catch records
                // like an import failure.
                var context = (CertificateBackupImportPfxWizardContext) WizardContext;
                // The engine takes a list of files, so the single PFX name is wrapped in a
                // one-element array.
                _engine.Import(new []{context.PfxFileName}, context.Password, Proxy, context.TokenObject);
			}
			catch (Exception e)
			{
				Logger.Error("Error on ProcessAction", e);
                // The failure is stored rather than rethrown.
                WizardContext.Exception = e;
			}
		}

		private void EngineOnImportAction(object sender, ImportEventArgs args)
		{
			switch (args.EventType)
			{
				case ImportEventType.CertificateNotFound:
				case ImportEventType.AlreadyExists:
				case ImportEventType.TokenNotFound:
					throw new Exception(GetTextMessage(args), args.Exception);
				// Picks the most specific text: the inner exception under the generic message,
				// else the engine's message, else the generic message.
				case ImportEventType.Error:
					if (args.Exception != null)
					{
						throw new Exception(Messages.CertBackupImport_Error_NotImported, args.Exception);									
					}
					if (!string.IsNullOrEmpty(args.Message))
					{
						throw new Exception(args.Message);
					}
					throw new Exception(Messages.CertBackupImport_Error_NotImported);				
				// Imported is the only event type that does not stop the import.
				case ImportEventType.Imported:								
					break;
				default:
					throw new ArgumentOutOfRangeException("args.EventType");
			}
		}

		private string GetTextMessage(ImportEventArgs args)
		{
			if (!string.IsNullOrEmpty(args.Message))
			{
				return args.Message;
			}
		   return LocalizedEnumConverter.ConvertToString(args.EventType);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
	}
}
