using System.ComponentModel;

namespace MelmeLin.Common.UI.HeavyTaskExecutors
{
    partial class BlockUIControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BlockUIControl));
            this.pictureEdit1 = new System.Windows.Forms.PictureBox();
            this.labelControlCaption = new System.Windows.Forms.Label();
            this.labelControlDescription = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureEdit1
            // 
            resources.ApplyResources(this.pictureEdit1, "pictureEdit1");
            this.pictureEdit1.Image = global::MelmeLin.Common.Localization.Resources.Error;
            this.pictureEdit1.Name = "pictureEdit1";
            this.pictureEdit1.TabStop = false;
            // 
            // labelControlCaption
            // 
            resources.ApplyResources(this.labelControlCaption, "labelControlCaption");
            this.labelControlCaption.ForeColor = System.Drawing.Color.Red;
            this.labelControlCaption.Name = "labelControlCaption";
            // 
            // labelControlDescription
            // 
            resources.ApplyResources(this.labelControlDescription, "labelControlDescription");
            this.labelControlDescription.ForeColor = System.Drawing.Color.Red;
            this.labelControlDescription.Name = "labelControlDescription";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.labelControlDescription);
            this.Controls.Add(this.labelControlCaption);
            this.Controls.Add(this.pictureEdit1);
            this.Name = "BlockUIControl";
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        public System.Windows.Forms.PictureBox pictureEdit1;
        private System.Windows.Forms.Label labelControlCaption;
        private System.Windows.Forms.Label labelControlDescription;
    }
}
