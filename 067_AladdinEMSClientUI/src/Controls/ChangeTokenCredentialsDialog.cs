using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;
using Aladdin.EMS.Client.UI.Localization;

namespace Aladdin.EMS.Client.UI.Controls
{
	/// <summary>
	/// Диалог смены ПИН-кодов токена.
	/// </summary>
	public class ChangeTokenCredentialsDialog : Form
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public ChangeTokenCredentialsDialog()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Описание заголовка
		/// </summary>
		protected virtual string GroupName 
		{ 
			// Empty by default, so the group box caption stays blank unless a derived dialog
			// overrides this.
			get { return string.Empty; }
		}
		/// <summary>
		/// Описание добавленых контролов
		/// </summary>
		protected Control[] CredentialControls
		{
			// Builds a new array on every call, in panel order. Changing the array does not change
			// the panel.
			get { return flowPanelApplets.Controls.Cast<Control>().ToArray(); }
		}

		/// <summary>
		/// Добавляет дочерние контролы
		/// </summary>
		/// <param name="controls">Массив дочерних контролов</param>
		protected void AddControls(Control[] controls)
		{
			// Added controls keep the order of the array.
			flowPanelApplets.Controls.AddRange(controls);
			flowPanelApplets.UpdateSize(3);
		}
		/// <summary>
		/// Инициализирует информацию о токене.
		/// </summary>
		/// <param name="tokenInfo">Информация о токене.</param>
		protected void InitializeTokenInfo(ChangeTokenCredentialsInfo tokenInfo)
		{
			lModel.Text = tokenInfo.ModelName;
			lSerial.Text = tokenInfo.Serial;
			lLabel.Text = tokenInfo.Label;
			// The picture is chosen by ModelId, not by the displayed model name.
			picTokenPreview.Image = TokenModelResourceConverter.GetTokenImage(tokenInfo.ModelId);
		}

		/// <summary>
		/// Очищает заполники с аплетами.
		/// </summary>
		protected void Clear()
		{
			// Controls.Clear removes the controls without disposing them, so the caller still owns
			// them.
			flowPanelApplets.Controls.Clear();
		}
		/// <summary>
		/// Действия пред закрытием формы
		/// </summary>
		/// <param name="args">Параметры закрытия формы</param>
		protected virtual void FormClose(FormClosingEventArgs args)
		{
		}
		/// <summary>
		/// Обработчик события Load
		/// </summary>
		/// <param name="sender">источник события</param>
		/// <param name="e">параметры события</param>
		private void ChangeTokenCredentialsDialog_Load(object sender, EventArgs e)
		{
			// Read at Load rather than in the constructor, so an override can use fields that a
			// derived constructor sets after the base constructor has run.
			groupContent.Text = GroupName;
		}
		/// <summary>
		/// Обработчик события Closing
		/// </summary>
		/// <param name="sender">источник события</param>
		/// <param name="e">параметры события</param>
		private void ChangeTokenCredentialsDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			// btClose is both the OK button and the CancelButton, so the button, Escape and the
			// close box all arrive here. A derived dialog can set e.Cancel to keep the form open.
			FormClose(e);
		}
		/// <summary>
		/// Освобождает все используемые ресурсы.
		/// </summary>
		/// <param name="disposing">
		/// истинно, если управляемый ресурс должен быть удален; иначе ложно.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeTokenCredentialsDialog));
			this.panel1 = new System.Windows.Forms.Panel();
			this.btClose = new System.Windows.Forms.Button();
			this.lPolog = new System.Windows.Forms.Label();
			this.picTokenPreview = new System.Windows.Forms.PictureBox();
			this.lNumberCaption = new System.Windows.Forms.Label();
			this.lLabel = new System.Windows.Forms.Label();
			this.lSerial = new System.Windows.Forms.Label();
			this.lModelCaption = new System.Windows.Forms.Label();
			this.lLabelCaption = new System.Windows.Forms.Label();
			this.lModel = new System.Windows.Forms.Label();
			this.groupContent = new System.Windows.Forms.GroupBox();
			this.flowPanelApplets = new MelmeLin.Common.UI.Controls.ScrollableFlowLayoutPanel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.pnContent = new System.Windows.Forms.Panel();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picTokenPreview)).BeginInit();
			this.groupContent.SuspendLayout();
			this.panel2.SuspendLayout();
			this.pnContent.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btClose);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// btClose
			// 
			resources.ApplyResources(this.btClose, "btClose");
			this.btClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btClose.Name = "btClose";
			this.btClose.UseVisualStyleBackColor = true;
			// 
			// lPolog
			// 
			resources.ApplyResources(this.lPolog, "lPolog");
			this.lPolog.Name = "lPolog";
			// 
			// picTokenPreview
			// 
			resources.ApplyResources(this.picTokenPreview, "picTokenPreview");
			this.picTokenPreview.Name = "picTokenPreview";
			this.picTokenPreview.TabStop = false;
			// 
			// lNumberCaption
			// 
			resources.ApplyResources(this.lNumberCaption, "lNumberCaption");
			this.lNumberCaption.Name = "lNumberCaption";
			// 
			// lLabel
			// 
			this.lLabel.AutoEllipsis = true;
			resources.ApplyResources(this.lLabel, "lLabel");
			this.lLabel.Name = "lLabel";
			// 
			// lSerial
			// 
			this.lSerial.AutoEllipsis = true;
			resources.ApplyResources(this.lSerial, "lSerial");
			this.lSerial.Name = "lSerial";
			// 
			// lModelCaption
			// 
			resources.ApplyResources(this.lModelCaption, "lModelCaption");
			this.lModelCaption.Name = "lModelCaption";
			// 
			// lLabelCaption
			// 
			resources.ApplyResources(this.lLabelCaption, "lLabelCaption");
			this.lLabelCaption.Name = "lLabelCaption";
			// 
			// lModel
			// 
			this.lModel.AutoEllipsis = true;
			resources.ApplyResources(this.lModel, "lModel");
			this.lModel.Name = "lModel";
			// 
			// groupContent
			// 
			resources.ApplyResources(this.groupContent, "groupContent");
			this.groupContent.Controls.Add(this.flowPanelApplets);
			this.groupContent.Name = "groupContent";
			this.groupContent.TabStop = false;
			// 
			// flowPanelApplets
			// 
			resources.ApplyResources(this.flowPanelApplets, "flowPanelApplets");
			this.flowPanelApplets.Name = "flowPanelApplets";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.lPolog);
			this.panel2.Controls.Add(this.picTokenPreview);
			this.panel2.Controls.Add(this.lNumberCaption);
			this.panel2.Controls.Add(this.lModel);
			this.panel2.Controls.Add(this.lLabel);
			this.panel2.Controls.Add(this.lLabelCaption);
			this.panel2.Controls.Add(this.lSerial);
			this.panel2.Controls.Add(this.lModelCaption);
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// pnContent
			// 
			resources.ApplyResources(this.pnContent, "pnContent");
			this.pnContent.Controls.Add(this.groupContent);
			this.pnContent.Name = "pnContent";
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// ChangeTokenCredentialsDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btClose;
			this.Controls.Add(this.pnContent);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ChangeTokenCredentialsDialog";
			this.ShowIcon = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ChangeTokenCredentialsDialog_FormClosing);
			this.Load += new System.EventHandler(this.ChangeTokenCredentialsDialog_Load);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picTokenPreview)).EndInit();
			this.groupContent.ResumeLayout(false);
			this.groupContent.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.pnContent.ResumeLayout(false);
			this.pnContent.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Created in InitializeComponent to host errorProvider, so Dispose releases the provider
		/// through it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Панель с кнопкой закрытия окна.
		/// </summary>
		private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// Кнопка закрытия окна.
		/// </summary>
		private System.Windows.Forms.Button btClose;
		/// <summary>
		/// Краткая инфомрация о смене PIN-кода.
		/// </summary>
		private System.Windows.Forms.Label lPolog;
		/// <summary>
		/// Изображение токена.
		/// </summary>
		private System.Windows.Forms.PictureBox picTokenPreview;
		/// <summary>
		/// Заголовок "Уникальный номер".
		/// </summary>
		private System.Windows.Forms.Label lNumberCaption;
		/// <summary>
		/// Поле "Метка".
		/// </summary>
		private System.Windows.Forms.Label lLabel;
		/// <summary>
		/// Поле "Уникальный номер".
		/// </summary>
		private System.Windows.Forms.Label lSerial;
		/// <summary>
		/// Заголовок "Модель".
		/// </summary>
		private System.Windows.Forms.Label lModelCaption;
		/// <summary>
		/// Заголовок "Метка".
		/// </summary>
		private System.Windows.Forms.Label lLabelCaption;
		/// <summary>
		/// Поле "Модель".
		/// </summary>
		private System.Windows.Forms.Label lModel;
		/// <summary>
		/// Группа для отображения контролов смены PIN-кодов выбранного аплета.
		/// </summary>
		private System.Windows.Forms.GroupBox groupContent;
		/// <summary>
		/// Панель в которую добавляются контролы смены PIN-кода.
		/// </summary>
		private MelmeLin.Common.UI.Controls.ScrollableFlowLayoutPanel flowPanelApplets;
		/// <summary>
		/// Панель с информацией о токене.
		/// </summary>
		private System.Windows.Forms.Panel panel2;
		/// <summary>
		/// Панель для отображения содержимого диалога.
		/// </summary>
		private System.Windows.Forms.Panel pnContent;
		/// <summary>
		/// Провайдер ошибок.
		/// </summary>
		protected System.Windows.Forms.ErrorProvider errorProvider;
	}
}
