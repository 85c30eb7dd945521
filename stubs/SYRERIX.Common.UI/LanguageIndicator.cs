// Stand-in for SYRERIX.Common.UI.LanguageIndicator (SYRERIX framework, not in the tree): a small badge
// beside a text box that shows the current keyboard input language.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SYRERIX.Common.UI
{
    public class LanguageIndicator : Control
    {
        private Control m_AttachedTo;
        private readonly Timer m_Timer = new Timer();

        public LanguageIndicator()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            Size = new Size(22, 16);
            m_Timer.Interval = 500;
            m_Timer.Tick += delegate { UpdateText(); };
        }

        /// <summary>The text box whose input language is shown.</summary>
        public Control AttachedTo
        {
            get { return m_AttachedTo; }
            set
            {
                if (m_AttachedTo != null)
                    m_AttachedTo.Enter -= OnAttachedEnter;
                m_AttachedTo = value;
                if (m_AttachedTo != null)
                    m_AttachedTo.Enter += OnAttachedEnter;
                UpdateText();
            }
        }

        private void OnAttachedEnter(object sender, EventArgs e)
        {
            UpdateText();
        }

        private void UpdateText()
        {
            string text;
            try
            {
                InputLanguage language = InputLanguage.CurrentInputLanguage;
                text = language == null ? string.Empty
                    : language.Culture.TwoLetterISOLanguageName.ToUpperInvariant();
            }
            catch (Exception)
            {
                text = string.Empty;
            }
            if (Text != text)
            {
                Text = text;
                Invalidate();
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            m_Timer.Enabled = Visible && !DesignMode;
            UpdateText();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_Timer.Dispose();
                if (m_AttachedTo != null)
                    m_AttachedTo.Enter -= OnAttachedEnter;
                m_AttachedTo = null;
            }
            base.Dispose(disposing);
        }
    }
}
