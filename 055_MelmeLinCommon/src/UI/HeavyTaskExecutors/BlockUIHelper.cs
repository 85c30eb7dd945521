/*
 * Locks a WinForms container by adding a full-size BlockUIControl overlay as a direct child,
 * hiding every other visible child and recording those hidden controls on the overlay itself. The
 * fixed overlay name is the only shared state: lock, centering and unlock all find the overlay by
 * searching the container's direct children for it. UnblockUI reverses a lock by showing the
 * recorded controls again and removing the overlay. BlockUI also centers the overlay, while
 * BlockUIInPropertyView pins it borderless at the origin with icon mode off.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace MelmeLin.Common.UI.HeavyTaskExecutors
{
    /// <summary>
    /// UI锁定辅助工具.
    /// </summary>
    public class BlockUIHelper
    {
        /// <summary>
        /// Lookup key used by every method to find the overlay among the container's direct
        /// children, so it must be the same for locking and unlocking.
        /// </summary>
        private static readonly string blockUIControlName = "BlockUI_Control";

        /// <summary>
        /// 锁定指定的控件上的UI.
        /// </summary>
        /// <param name="control">指定的控件.</param>
        /// <param name="caption">指定的标题.</param>
        /// <param name="description">指定的描述.</param>
        public static void BlockUI(Control control, string caption, string description)
        {
            //如果已经存在BlockUI控件,则直接返回, 否则会生成反复的生成.
            var existingBlockUIControl = control.Controls.Find(blockUIControlName, false).FirstOrDefault();
            // Find is called with searchAllChildren false, so only direct children count; a
            // repeated lock on an already locked container therefore returns here without adding a
            // second overlay.
            if (existingBlockUIControl != null && existingBlockUIControl is BlockUIControl)
                return;
                        
            //生成需要锁定的UI.
            var blockUIControl = new BlockUIControl()
            {
                ShowIconMode = true,
                Caption = caption,
                Description = description,
                Dock = DockStyle.Fill,
                Name = blockUIControlName
            };

            //在当前窗口渲染并锁定需要锁定的UI控件
            control.Controls.Add(blockUIControl);

            //让需要锁定的UI控件显示在可视的最前边.
            blockUIControl.BringToFront();

            //将当前控件中的所有子控件(除了锁定控件之外)隐藏.
            foreach (Control existingControl in control.Controls)
            {
                //跳过所有的锁定控件
                if (existingControl.Name == blockUIControl.Name)
                    continue;

                //隐藏并记录.
                if (existingControl.Visible == true)
                {
                    // Only children that are visible at this moment are hidden and recorded, so a
                    // control that was already hidden stays hidden after UnblockUI.
                    existingControl.Visible = false;
                    // The overlay owns this list; UnblockUI reads it back to know which controls
                    // to show again.
                    blockUIControl.HiddenControls.Add(existingControl);
                }
            }

            //使BlockUI居中
            CenterBlockUIControl(control);
        }

       

        /// <summary>
        /// 锁定指定的控件上的UI.
        /// </summary>
        /// <param name="control">指定的控件.</param>
        /// <param name="caption">指定的标题.</param>
        /// <param name="description">指定的描述.</param>
        public static void BlockUIInPropertyView(Control control, string caption, string description)
        {
            // A null container makes the call do nothing instead of throwing.
            if (control == null) return;

            //如果已经存在BlockUI控件,则直接返回, 否则会生成反复的生成.
            var existingBlockUIControl = control.Controls.Find(blockUIControlName, false).FirstOrDefault();
            // Same guard as in BlockUI: an existing overlay among the direct children makes this
            // lock call do nothing.
            if (existingBlockUIControl != null && existingBlockUIControl is BlockUIControl)
                return;

            //生成需要锁定的UI.
            var blockUIControl = new BlockUIControl()
            {
                ShowIconMode = false,
                Caption = caption,
                Description = description,
                Dock = DockStyle.Fill,
                Location = new Point(0,0),
                Name = blockUIControlName,
                BorderStyle = BorderStyle.None
            };

            //在当前窗口渲染并锁定需要锁定的UI控件
            control.Controls.Add(blockUIControl);

            //让需要锁定的UI控件显示在可视的最前边.
            blockUIControl.BringToFront();

            //将当前控件中的所有子控件(除了锁定控件之外)隐藏.
            foreach (Control existingControl in control.Controls)
            {
                //跳过所有的锁定控件
                if (existingControl.Name == blockUIControl.Name)
                    continue;

                //隐藏并记录.
                if (existingControl.Visible == true)
                {
                    // Same hide-and-record step as BlockUI, but no centering follows, so the
                    // overlay keeps its (0,0) location.
                    existingControl.Visible = false;
                    blockUIControl.HiddenControls.Add(existingControl);
                }
            }
        }

        /// <summary>
        /// 居中BlockUIControl.
        /// </summary>
        /// <param name="control">存储BlockUIControl的控件.</param>
        private static void CenterBlockUIControl(Control control)
        {
            // First throws when nothing matches; it is reached only from BlockUI after the overlay
            // has been added, so a match exists.
            Control existingBlockUIControl = control.Controls.Find(blockUIControlName, false).First();
            // Integer division places the overlay's top-left corner; e.g. a 400x300 container and
            // a 200x100 overlay give (100,100), and an overlay larger than the container gets
            // negative coordinates.
            existingBlockUIControl.Location = new Point((control.Width - existingBlockUIControl.Width) / 2, (control.Height - existingBlockUIControl.Height) / 2);
        }

        /// <summary>
        /// 解锁指定的控件上的UI.
        /// </summary>
        /// <param name="control">指定的控件.</param>
        public static void UnblockUI(Control control)
        {
            // A null container is ignored.
            if (control == null) return;

            //如果存在BlockUI控件,则进行解锁.
            Control existingBlockUIControl = control.Controls.Find(blockUIControlName, false).FirstOrDefault();
            // With no overlay present, nothing happens, so unlocking an unlocked container is
            // harmless.
            if (existingBlockUIControl != null && existingBlockUIControl is BlockUIControl)
            {
                //将所有之前隐藏的控件恢复为显示状态
                foreach (Control c in ((BlockUIControl)existingBlockUIControl).HiddenControls)
                    c.Visible = true;

                //移除BlockUI控件,从而解锁
                control.Controls.Remove(existingBlockUIControl);
            }
        }
    }
}
