using System;
using System.ComponentModel;
using System.Windows.Forms;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Common;
using Aladdin.EMS.Client.UI.Localization;


namespace Aladdin.EMS.Client.UI.Controls
{
	/// <summary>
	/// Контрол для смены PIN-кодов аплетов, контейнеров и токена
	/// </summary>
	public class ChangeCredentialsControl : UserControl
	{
		/// <summary>
		/// Состояние PIN-кода было изменено
		/// </summary>
		public event EventHandler CrededntialsStateChanged;
		/// <summary>
		/// Произошла ошибка смены учетного данного
		/// </summary>
		public event EventHandler<ExceptionEventArgs> ChangeErrorOccurred;

		/// <summary>
		/// Состояние PIN-кода было изменено
		/// </summary>
		protected virtual void OnCrededntialsStateChanged()
		{
			// Raised through the shared helper rather than invoked directly, so derived controls
			// report PIN state changes the same way.
			Helpers.RaiseEventSyncAndSafe(CrededntialsStateChanged, this);
		}

		/// <summary>
		/// Произошла ошибка смены учетного данного
		/// </summary>
		/// <param name="e">Параметры ошибки</param>
		protected virtual void OnCredentialsChangeErrorOccurred(Exception e)
		{
			// The exception is wrapped so that handlers read it from e.Exception.
			Helpers.RaiseEventSyncAndSafe(ChangeErrorOccurred, this, new ExceptionEventArgs { Exception = e });
		}

		/// <summary>
		/// Описание аплета
		/// </summary>
		protected ChangeTokenAppletCredentialsInfo _appletInfo;
		/// <summary>
		/// Указывает на то, что действие было отложено
		/// </summary>
		protected bool _skipped;

		/// <summary>
		/// Возвращает признак того, что действие отложено
		/// </summary>
		public bool Skipped { get { return _skipped; } }
		/// <summary>
		/// Возвращает отображаемое имя аплета
		/// </summary>
		public string AppletDisplayName { get { return _appletInfo.TalApplet.DisplayName; } }
		/// <summary>
		/// Возвращает GUID аплета
		/// </summary>
		public string AppletId { get { return _appletInfo.TalApplet.AppletId; } }

		/// <summary>
		/// Конструктор
		/// </summary>
		public ChangeCredentialsControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Освобождает все используемые ресурсы.
		/// </summary>
		/// <param name="disposing">
		/// истинно, если управляемый ресурс должен быть удален; иначе ложно.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			// InitializeComponent never creates a container here, so components stays null and
			// this check is what lets Dispose run without throwing.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeCredentialsControl));
			this.pnContent = new System.Windows.Forms.Panel();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.lStatusCaption = new System.Windows.Forms.Label();
			this.chbForgotPin = new System.Windows.Forms.CheckBox();
			this.lSubjectName = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lStatus = new System.Windows.Forms.Label();
			this.linkAnotherAction = new System.Windows.Forms.LinkLabel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.lSubjectValue = new System.Windows.Forms.Label();
			this.linkAction = new System.Windows.Forms.LinkLabel();
			this.pnContent.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnContent
			// 
			this.pnContent.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnContent.Controls.Add(this.tableLayoutPanel1);
			resources.ApplyResources(this.pnContent, "pnContent");
			this.pnContent.Name = "pnContent";
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.lStatusCaption, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.chbForgotPin, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.lSubjectName, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.panel1, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.panel2, 1, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// lStatusCaption
			// 
			resources.ApplyResources(this.lStatusCaption, "lStatusCaption");
			this.lStatusCaption.Name = "lStatusCaption";
			// 
			// chbForgotPin
			// 
			resources.ApplyResources(this.chbForgotPin, "chbForgotPin");
			this.tableLayoutPanel1.SetColumnSpan(this.chbForgotPin, 2);
			this.chbForgotPin.Name = "chbForgotPin";
			this.chbForgotPin.UseVisualStyleBackColor = true;
			// 
			// lSubjectName
			// 
			resources.ApplyResources(this.lSubjectName, "lSubjectName");
			this.lSubjectName.Name = "lSubjectName";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.lStatus);
			this.panel1.Controls.Add(this.linkAnotherAction);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// lStatus
			// 
			this.lStatus.AutoEllipsis = true;
			resources.ApplyResources(this.lStatus, "lStatus");
			this.lStatus.Name = "lStatus";
			// 
			// linkAnotherAction
			// 
			resources.ApplyResources(this.linkAnotherAction, "linkAnotherAction");
			this.linkAnotherAction.Name = "linkAnotherAction";
			this.linkAnotherAction.TabStop = true;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.lSubjectValue);
			this.panel2.Controls.Add(this.linkAction);
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// lSubjectValue
			// 
			this.lSubjectValue.AutoEllipsis = true;
			resources.ApplyResources(this.lSubjectValue, "lSubjectValue");
			this.lSubjectValue.Name = "lSubjectValue";
			// 
			// linkAction
			// 
			resources.ApplyResources(this.linkAction, "linkAction");
			this.linkAction.Name = "linkAction";
			this.linkAction.TabStop = true;
			// 
			// ChangeCredentialsControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.pnContent);
			this.Name = "ChangeCredentialsControl";
			this.pnContent.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Stays null for this control; only Dispose reads it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel pnContent;
		private System.Windows.Forms.Label lStatusCaption;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		/// <summary>
		/// Состояние флага "Забыли пин-код"
		/// </summary>
		protected internal System.Windows.Forms.CheckBox chbForgotPin;
		/// <summary>
		/// Ссылка для выбора действия
		/// </summary> 
		protected internal System.Windows.Forms.LinkLabel linkAction;
		/// <summary>
		/// Состояние PIN-кода аплета
		/// </summary>
		protected internal System.Windows.Forms.Label lStatus;
		/// <summary>
		/// Имя субьекта
		/// </summary>
		protected internal System.Windows.Forms.Label lSubjectValue;
		/// <summary>
		/// Заголовок имени субьекта
		/// </summary>
		protected System.Windows.Forms.Label lSubjectName;
		/// <summary>
		/// Ссылка для выбора другого действия
		/// </summary>
		protected internal System.Windows.Forms.LinkLabel linkAnotherAction;
	}
}
