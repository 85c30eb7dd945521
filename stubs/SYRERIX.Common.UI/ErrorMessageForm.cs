// Part of the stand-in for SYRERIX.Common.UI.ErrorMessageBox (SYRERIX framework, not in the tree):
// the dialog that ErrorMessageBox shows.
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace SYRERIX.Common.UI
{
    internal class ErrorMessageForm : Form
    {
        private readonly TextBox m_Details;
        private readonly int m_CollapsedHeight;

        public ErrorMessageForm(Image picture, Exception ex, string text, string caption,
            MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton,
            MessageBoxOptions options, DateTime created)
        {
            Text = caption ?? string.Empty;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(460, 10);
            if ((options & MessageBoxOptions.RightAlign) != 0 || (options & MessageBoxOptions.RtlReading) != 0)
                RightToLeft = RightToLeft.Yes;

            int top = 0;
            if (picture != null)
            {
                PictureBox banner = new PictureBox();
                banner.Image = picture;
                banner.SizeMode = PictureBoxSizeMode.StretchImage;
                banner.SetBounds(0, 0, ClientSize.Width, Math.Min(picture.Height, 80));
                Controls.Add(banner);
                top = banner.Bottom;
            }

            int left = 12;
            Icon systemIcon = GetIcon(icon);
            if (systemIcon != null)
            {
                PictureBox iconBox = new PictureBox();
                iconBox.Image = systemIcon.ToBitmap();
                iconBox.SetBounds(12, top + 12, 32, 32);
                Controls.Add(iconBox);
                left = 56;
            }

            Label message = new Label();
            message.AutoSize = false;
            message.Text = string.IsNullOrEmpty(text) && ex != null ? ex.GetExceptionMessage() : text;
            Size size = TextRenderer.MeasureText(message.Text ?? string.Empty, Font,
                new Size(ClientSize.Width - left - 12, 0), TextFormatFlags.WordBreak);
            message.SetBounds(left, top + 12, ClientSize.Width - left - 12, Math.Max(size.Height + 4, 32));
            Controls.Add(message);
            top = message.Bottom + 12;

            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.FlowDirection = FlowDirection.RightToLeft;
            panel.SetBounds(0, top, ClientSize.Width, 36);
            Controls.Add(panel);

            Button[] created_buttons = AddButtons(panel, buttons);
            int index = defaultButton == MessageBoxDefaultButton.Button3 ? 2
                : defaultButton == MessageBoxDefaultButton.Button2 ? 1 : 0;
            if (index >= created_buttons.Length)
                index = 0;
            AcceptButton = created_buttons[index];
            ActiveControl = created_buttons[index];
            foreach (Button b in created_buttons)
            {
                if (b.DialogResult == DialogResult.Cancel || created_buttons.Length == 1)
                    CancelButton = b;
            }

            m_CollapsedHeight = panel.Bottom + 6;
            ClientSize = new Size(ClientSize.Width, m_CollapsedHeight);

            if (ex != null)
            {
                m_Details = new TextBox();
                m_Details.Multiline = true;
                m_Details.ReadOnly = true;
                m_Details.ScrollBars = ScrollBars.Both;
                m_Details.WordWrap = false;
                m_Details.Text = BuildDetails(ex, created);
                m_Details.SetBounds(12, m_CollapsedHeight, ClientSize.Width - 24, 160);
                m_Details.Visible = false;
                Controls.Add(m_Details);

                Button details = new Button();
                details.Text = "Details >>";
                details.AutoSize = true;
                details.Click += delegate
                {
                    m_Details.Visible = !m_Details.Visible;
                    details.Text = m_Details.Visible ? "<< Details" : "Details >>";
                    ClientSize = new Size(ClientSize.Width,
                        m_Details.Visible ? m_Details.Bottom + 12 : m_CollapsedHeight);
                };
                panel.Controls.Add(details);
            }
        }

        private static Button[] AddButtons(FlowLayoutPanel panel, MessageBoxButtons buttons)
        {
            DialogResult[] results;
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    results = new[] { DialogResult.OK, DialogResult.Cancel };
                    break;
                case MessageBoxButtons.AbortRetryIgnore:
                    results = new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                    break;
                case MessageBoxButtons.YesNoCancel:
                    results = new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                    break;
                case MessageBoxButtons.YesNo:
                    results = new[] { DialogResult.Yes, DialogResult.No };
                    break;
                case MessageBoxButtons.RetryCancel:
                    results = new[] { DialogResult.Retry, DialogResult.Cancel };
                    break;
                default:
                    results = new[] { DialogResult.OK };
                    break;
            }

            Button[] created = new Button[results.Length];
            // The panel flows right to left, so the last button is added first.
            for (int i = results.Length - 1; i >= 0; i--)
            {
                Button button = new Button();
                button.Text = results[i].ToString();
                button.DialogResult = results[i];
                button.Width = 80;
                panel.Controls.Add(button);
                created[i] = button;
            }
            return created;
        }

        private static string BuildDetails(Exception ex, DateTime created)
        {
            StringBuilder details = new StringBuilder();
            details.AppendLine(created.ToString("yyyy-MM-dd HH:mm:ss"));
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                details.AppendLine();
                details.AppendLine(e.GetType().FullName + ": " + e.Message);
                if (e.StackTrace != null)
                    details.AppendLine(e.StackTrace);
            }
            return details.ToString().Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
        }

        private static Icon GetIcon(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error:
                    return SystemIcons.Error;
                case MessageBoxIcon.Warning:
                    return SystemIcons.Warning;
                case MessageBoxIcon.Information:
                    return SystemIcons.Information;
                case MessageBoxIcon.Question:
                    return SystemIcons.Question;
                default:
                    return null;
            }
        }
    }
}
