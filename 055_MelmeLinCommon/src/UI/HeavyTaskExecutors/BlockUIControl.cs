/*
 * A white, bordered user control that shows a caption and description in red beside an error icon,
 * with a compact gray variant when the icon is hidden. HiddenControls starts as an empty list for
 * callers to fill; nothing in this class reads it.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MelmeLin.Common.Localization;

namespace MelmeLin.Common.UI.HeavyTaskExecutors
{
    internal partial class BlockUIControl : UserControl
    {
        public List<Control> HiddenControls { get; set; }

        public string Caption
        {
            get { return labelControlCaption.Text; }
            set { labelControlCaption.Text = value; }
        }

        public string Description
        {
            get { return labelControlDescription.Text; }
            set { labelControlDescription.Text = value; }
        }


        /// <summary>
        /// The getter returns the icon's Visible value, which WinForms reports as false while the
        /// control itself is not shown. With the icon, both labels start at x 47 to clear it and
        /// the caption is 13 pt red. Without it, the labels shift left, the description widens from
        /// 169 to 200 and the caption becomes 8.25 pt bold gray.
        /// </summary>
        public bool ShowIconMode
        {
            get { return pictureEdit1.Visible; }
            set
            {
                pictureEdit1.Visible = value;

                if (value)
                {
                    labelControlCaption.Location = new Point(47, 8);
                    labelControlDescription.Location = new Point(47, 35);
                    labelControlDescription.Size = new Size(169, 13);


                    labelControlCaption.Font = new Font(labelControlCaption.Font.FontFamily, 13, FontStyle.Regular);
                    labelControlCaption.ForeColor = Color.Red;
                }
                else
                {
                    labelControlCaption.Location = new Point(8, 8);
                    labelControlDescription.Location = new Point(16, 27);
                    labelControlDescription.Size = new Size(200, 13);

                    labelControlCaption.Font = new Font(labelControlCaption.Font.FontFamily, 8.25f, FontStyle.Bold);
                    labelControlCaption.ForeColor = Color.Gray;
                }
            }
        }


        public BlockUIControl()
        {
            InitializeComponent();
            // The list is created in the constructor, so callers never find HiddenControls null
            // unless they assign null themselves.
            HiddenControls = new List<Control>();
        }
    }
}
