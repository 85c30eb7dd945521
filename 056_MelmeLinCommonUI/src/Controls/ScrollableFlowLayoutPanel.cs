/*
 * A flow layout panel that scrolls only vertically. UpdateSize makes every child as wide as the
 * client area minus the right padding, then sets the panel height to fit the first few children.
 */
using System.Linq;
using System.Windows.Forms;


namespace MelmeLin.Common.UI.Controls
{
    public class ScrollableFlowLayoutPanel : FlowLayoutPanel
    {
        public ScrollableFlowLayoutPanel()
        {
            HorizontalScroll.Enabled = false;
            HorizontalScroll.Visible = false;
        }

        protected override void InitLayout()
        {
            base.InitLayout();
            if (AutoScroll)
            {
                // The horizontal bar is disabled while AutoScroll is off, then AutoScroll is
                // turned back on, so only vertical scrolling returns.
                AutoScroll = false;
                HorizontalScroll.Enabled = false;
                AutoScroll = true;
            }
        }

        public void UpdateSize(int maxVisibleControlsCount = 3)
        {
            // Suspending layout lets all the child and height changes settle in one pass, and
            // finally resumes layout even if resizing throws.
            SuspendLayout();
            try
            {
                UpdateSizeImpl(maxVisibleControlsCount);
            }
            finally
            {
                ResumeLayout();
            }
        }

        private void UpdateSizeImpl(int maxVisibleControlsCount)
        {
            Helpers.ForEach(Controls.OfType<Control>(), c =>
                             {
                                 // Minimum, maximum and size are all set the same, which fixes the
                                 // width and keeps each child's own height.
                                 var size = new System.Drawing.Size(ClientSize.Width - Padding.Right, c.Height);
                                 c.MaximumSize = size;
                                 c.MinimumSize = size;
                                 c.Size = size;
                             });

            // Adds height plus top margin for the first children in control order. For example,
            // three 20 px children with 3 px top margins give 69.
            var newHeight =
                Controls.OfType<Control>()
                    .OrderBy(c => Controls.IndexOf(c))
                    .Take(maxVisibleControlsCount)
                    .Sum(c => c.Height + c.Margin.Top);
            Height = newHeight;
        }
    }
}
