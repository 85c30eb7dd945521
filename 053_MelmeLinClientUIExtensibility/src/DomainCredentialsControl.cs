/*
 * A credentials panel for Windows domain logon that refuses to be built on a machine outside a
 * domain. When it loads it fills two labels with the current account and domain names, and it
 * reports the key "domain".
 */
using System;
using System.Windows.Forms;
using MelmeLin.Client.UI.Extensibility.Localization;

namespace MelmeLin.Client.UI.Extensibility
{
	public class DomainCredentialsControl : CredentialsUserControl
	{

		public DomainCredentialsControl()
		{
			InitializeComponent();
			// The check runs after InitializeComponent, so a failing constructor throws after the
			// child controls already exist; whoever creates this control must handle that
			// exception.
			if (!Common.Helpers.IsComputerInDomain())
				throw new Exception(Messages.DomainCredentialsControl_DomainRequired);
		}

		[SYRERIX.Common.Tracing.Trace(false)]
		private void DomainCredentialsControl_Load(object sender, EventArgs e)
		{
			// Both values come from the process environment at load time, not from any entered
			// data.
			lAccountName.Text = System.Environment.UserName;
			lDomainName.Text = System.Environment.UserDomainName;
		}

		public override string ControlKey
		{
			[SYRERIX.Common.Tracing.Trace(false)]
			get
			{
				return "domain";
			}
		}

		#region Designer generated code
		[SYRERIX.Common.Tracing.Trace(false)]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}
		
		[SYRERIX.Common.Tracing.Trace(false)]
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DomainCredentialsControl));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.lAccountName = new System.Windows.Forms.Label();
			this.lDomainName = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::MelmeLin.Client.UI.Extensibility.Localization.Images.User;
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// lAccountName
			// 
			resources.ApplyResources(this.lAccountName, "lAccountName");
			this.lAccountName.Name = "lAccountName";
			// 
			// lDomainName
			// 
			resources.ApplyResources(this.lDomainName, "lDomainName");
			this.lDomainName.Name = "lDomainName";
			// 
			// DomainCredentialsControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.lDomainName);
			this.Controls.Add(this.lAccountName);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.pictureBox1);
			this.Name = "DomainCredentialsControl";
			this.Load += new System.EventHandler(this.DomainCredentialsControl_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lAccountName;
		private System.Windows.Forms.Label lDomainName;
		#endregion
	}
}
