/*
 * Lays out a 32-pixel icon at the left, with a bold caption and a description to its right.
 * Caption and Description pass straight through to the two labels. Only Mode chooses the icon, and
 * the constructor sets InProgress so the progress image shows before any caller sets a mode.
 */
using System.Drawing;
using System.Windows.Forms;
using MelmeLin.Common.Localization;

namespace MelmeLin.Common.UI.HeavyTaskExecutors
{
    /// <summary>
    /// Панель ожидания: значок хода операции или ошибки, заголовок и описание.
    /// </summary>
    public class WaitUIControl : UserControl
    {
        private readonly PictureBox pictureBoxIcon;
        private readonly Label labelCaption;
        private readonly Label labelDescription;
        private WaitUIControlMode mode;

        public WaitUIControl()
        {
            pictureBoxIcon = new PictureBox { Location = new Point(8, 8), Size = new Size(32, 32), SizeMode = PictureBoxSizeMode.Zoom };
            // The caption keeps the control's font family but is drawn at 9.75 pt bold; the
            // description keeps the default font.
            labelCaption = new Label { Location = new Point(47, 8), AutoSize = true, Font = new Font(Font.FontFamily, 9.75f, FontStyle.Bold) };
            labelDescription = new Label { Location = new Point(47, 30), AutoSize = true };
            Controls.Add(pictureBoxIcon);
            Controls.Add(labelCaption);
            Controls.Add(labelDescription);
            Mode = WaitUIControlMode.InProgress;
        }

        public string Caption
        {
            get { return labelCaption.Text; }
            set { labelCaption.Text = value; }
        }

        public string Description
        {
            get { return labelDescription.Text; }
            set { labelDescription.Text = value; }
        }

        /// <summary>
        /// Ход операции или ошибка: определяет значок.
        /// </summary>
        public WaitUIControlMode Mode
        {
            get { return mode; }
            set
            {
                mode = value;
                // Every mode other than Error, including undefined enum values, shows the progress
                // image.
                pictureBoxIcon.Image = value == WaitUIControlMode.Error ? Resources.Error : Resources.Progress;
            }
        }
    }
}
