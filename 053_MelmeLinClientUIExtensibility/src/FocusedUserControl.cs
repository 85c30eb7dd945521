/*
 * A selectable panel that shows mouse hover and selection through its background color and a
 * border drawn in OnPaint. InitializeComponent subscribes to Load, and the Load handler calls
 * InitializeFocusSettings. That method hooks mouse, focus and double-click events on the control
 * and on its direct children, so using a child acts on the whole control. A mouse down takes
 * focus, and gaining focus sets Selected, which raises GotSelection. Losing focus clears only the
 * focus flag, so the control stays selected until a caller sets Selected to false.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using MelmeLin.Common;
using SYRERIX.Common.Tracing;

namespace MelmeLin.Client.UI.Extensibility
{
    public class FocusedUserControl : UserControl, Controls.ISelectableControl
    {
        public event EventHandler GotSelection;
        public event EventHandler LostSelection;

        public virtual bool IsContentValid { get { return true; } }

        protected FocusedUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only children already in Controls when this runs are hooked, and only one level deep.
        /// Calling it a second time subscribes every handler again.
        /// </summary>
        protected void InitializeFocusSettings()
        {
            SetStyle(ControlStyles.Selectable, true);

            GotFocus += Control_GotFocus;
            LostFocus += Control_LostFocus;

            MouseEnter += FocusedUserControl_MouseEnter;
            MouseLeave += FocusedUserControl_MouseLeave;

            MouseDown += CtrlOnMouseDown;

            foreach (var child in Controls)
            {
                var ctrl = child as Control;
                if (ctrl != null)
                {
                    ctrl.MouseEnter += FocusedUserControl_MouseEnter;
                    ctrl.MouseLeave += FocusedUserControl_MouseLeave;
                    ctrl.MouseDown += CtrlOnMouseDown;

                    ctrl.GotFocus += Control_GotFocus;
                    ctrl.LostFocus += Control_LostFocus;
                    ctrl.DoubleClick += Control_DoubleClick;
                }
            }
        }

        /// <summary>
        /// Clicking the control or any hooked child moves focus here, which runs Control_GotFocus
        /// and selects the control.
        /// </summary>
        private void CtrlOnMouseDown([TraceSecret] object sender, MouseEventArgs mouseEventArgs)
        {
            Focus();
        }

        /// <summary>
        /// Handles focus arriving at the control or any hooked child, so focus on a child also
        /// marks the whole control as focused and selected.
        /// </summary>
        private void Control_GotFocus([TraceSecret] object sender, EventArgs e)
        {
            Trace.WriteLine(GetType().Name + " got focus");

            _focused = true;
            Selected = true;
            UpdateVisualCues();
        }

        private void Control_LostFocus([TraceSecret] object sender, EventArgs e)
        {
            Trace.WriteLine(GetType().Name + " lost focus");

            if (_focused)
                _focused = false;
        }

        /// <summary>
        /// The setter stores the value and raises GotSelection or LostSelection through
        /// Helpers.RaiseEventSyncAndSafe on every assignment, even when the value does not change.
        /// </summary>
        public bool Selected
        {
            get { return _selected; }
            set
            {
                _selected = value;

                Helpers.RaiseEventSyncAndSafe(value ? GotSelection : LostSelection, this);
                
                UpdateVisualCues();
            }
        }

        /// <summary>
        /// The control and its children share these handlers, so the hover flag follows the latest
        /// enter or leave from any of them.
        /// </summary>
        private void FocusedUserControl_MouseEnter([TraceSecret] object sender, EventArgs e)
        {
            _highLighted = true;
            UpdateVisualCues();
        }

        private void FocusedUserControl_MouseLeave([TraceSecret] object sender, EventArgs e)
        {
            if (_highLighted)
            {
                _highLighted = false;
                UpdateVisualCues();
            }
        }

        /// <summary>
        /// Picks the first match in this order: hovered and selected, hovered only, selected only,
        /// neither.
        /// </summary>
        private void UpdateVisualCues()
        {
            if (_highLighted && _selected)
                SetColor(_highLightSelectedBackColor);
            else if (_highLighted)
                SetColor(_highLightBackColor);
            else if (_selected)
                SetColor(_selectedBackColor);
            else
                SetColor(_emptyColor);
        }

        /// <summary>
        /// The size is shrunk by one pixel because DrawRectangle covers x through x+width. For a
        /// 100x50 control, it draws from (0,0) to (99,49), which keeps the right and bottom edges
        /// on screen.
        /// </summary>
        private void DrawFocusRect(Color color, float penWidth = 1)
        {
            var rect = new Rectangle(new Point(0, 0), new Size(Width - 1, Height - 1));

            // Draws on a Graphics created from the window handle rather than the one passed to
            // OnPaint.
            using (var graphics = Graphics.FromHwnd(Handle))
            using (var pen = new Pen(color, penWidth))
            {
                graphics.DrawRectangle(pen, rect);
            }
        }

        private void SetColor(Color color)
        {
            SuspendLayout();
            BackColor = color;
            ResumeLayout();
        }

        private void Control_DoubleClick([TraceSecret] object sender, EventArgs eventArgs)
        {
            OnDoubleClick(eventArgs);
        }

        /// <summary>
        /// Returns the flag set by the focus handlers, so it stays true while focus is on a hooked
        /// child.
        /// </summary>
        public override bool Focused { get { return _focused; } }

        private void FocusedUserControl_Load(object sender, EventArgs e)
        {
            InitializeFocusSettings();
        }

        /// <summary>
        /// Hover takes the highlight border whether or not the control is selected. A control that
        /// is neither hovered nor selected gets no border.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (_highLighted && _selected)
            {
                DrawFocusRect(_highLightBorderColor);
            }
            else if (_highLighted)
            {
                DrawFocusRect(_highLightBorderColor);
            }
            else if (_selected)
            {
                DrawFocusRect(_selectedBorderColor);
            }
        }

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FocusedUserControl));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // FocusedUserControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Name = "FocusedUserControl";
            this.Load += new System.EventHandler(this.FocusedUserControl_Load);
            this.ResumeLayout(false);
        }

        #endregion

        private readonly Color _highLightBackColor = Color.FromArgb(229, 243, 251);
        private readonly Color _highLightSelectedBackColor = Color.FromArgb(203, 232, 246);

        private readonly Color _highLightBorderColor = Color.FromArgb(38, 160, 218);

        private readonly Color _selectedBackColor = Color.GhostWhite;
        private readonly Color _selectedBorderColor = Color.LightGray;

        private readonly Color _emptyColor = Color.White;

        /// <summary>
        /// Set by MouseEnter and cleared by MouseLeave on the control or its hooked children.
        /// </summary>
        private bool _highLighted;

        private bool _selected;

        private bool _focused;

        private IContainer components;

        private ToolTip toolTip1;
    }
}
