/*
 * Shows a vertically scrolling list of credential choices (domain login, physical tokens,
 * password, domain password) as stacked child controls, and reports which one the user picks.
 * RebuildCredentialControls replaces all children, wires their selection and double-click
 * handlers, fits each one to the panel width, restores focus to the last selected choice by key,
 * then raises OnContentSizeChanged. When a child gains selection, every other child is deselected,
 * a SelectedCredentials object is built from the child's type and OnCredentialsSelected is raised.
 * SetSelectCredetials works the other way, focusing the child that matches credentials passed in.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Common;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI;
using MelmeLin.Transport.STS;
using MelmeLin.Transport.STS.ProxyConfig;
using MelmeLin.Client.UI.Extensibility.Localization;

namespace MelmeLin.Client.UI.Extensibility.Controls {
    public sealed class FlowLayoutPanelSelectable : FlowLayoutPanel {
        /// <summary>
        /// Base for the left and right margins of every child control.
        /// </summary>
        public const int PaddingSize = 10;

        /// <summary>
        /// Raised with arguments on selection or double-click, and with null arguments when a child
        /// loses selection, so handlers must accept null.
        /// </summary>
        public event EventHandler<SelectedCredentialsEventArgs> OnCredentialsSelected;
        public event EventHandler<ContentSizeEventArgs> OnContentSizeChanged;

        /// <summary>
        /// ControlKey of the last child that gained selection; it outlives rebuilds so focus can
        /// return to the same choice, and stays null until the first selection.
        /// </summary>
        private string _lastFocusedControlKey;

        public FlowLayoutPanelSelectable() {
        }

        public bool IsSelectedCredentialsValid {
            get {
                var focusedControl = Controls.OfType<Control>().FirstOrDefault(x => x.Focused); //не слушает Focus Event
                // False when no direct child has focus or the focused one is not an
                // ISelectableControl.
                if ((focusedControl == null) || !(focusedControl is ISelectableControl)) {
                    return false;
                }
                return (focusedControl as ISelectableControl).IsContentValid;
            }
        }

        protected override void InitLayout() {
            base.InitLayout();

            // Horizontal scroll settings only take effect while AutoScroll is off, so it is
            // switched off, horizontal scrolling disabled, then AutoScroll restored, leaving
            // vertical scrolling only.
            if (AutoScroll) {
                AutoScroll = false;
                HorizontalScroll.Enabled = false;
                AutoScroll = true;
            }
        }

        protected override void OnControlAdded(ControlEventArgs e) {
            base.OnControlAdded(e);
            // Starts each new child at full panel width; UpdateSizeImpl later narrows it to leave
            // room for the scrollbar.
            e.Control.Width = Width;
        }

        protected override void OnControlRemoved(ControlEventArgs e) {
            base.OnControlRemoved(e);
        }

        public void RebuildCredentialControls(IEnumerable<MetaToken> tokens, bool showAll) {
            int prevCount = 0;

            SuspendLayout();
            try {
                // Detaches handlers from the old children and clears their Selected flag before
                // they are removed, so they no longer raise events into this panel.
                UnSubscribeFromControls();

                var topControls = new List<FocusedUserControl>();
                // The domain login choice is offered only when both the computer and the current
                // user are in a domain, and then it comes first.
                if (Helpers.IsComputerInDomain() && Helpers.IsCurrentUserInDomain()) {
                    topControls.Add(DomainCredentialControl);
                }
                // Only tokens with a Tal object and an authenticator flag that is true are listed;
                // card readers and OTP tokens are skipped.
                foreach (MetaToken token in tokens.Where(t => t.HasTalObject && t.HasAuthentificator.HasValue && t.HasAuthentificator.Value && !t.IsCardReader && !t.IsOtpToken)) {
                    topControls.Add(CreateTokenCredentialControl(token.TalToken));
                }

                // Password and domain password choices are appended last, and only when showAll is
                // set.
                if (showAll) {
                    topControls.Add(PasswordCredentialControl);
                    topControls.Add(DomainPasswordCredentialControl);
                }

                // Child count before the rebuild, reported as LastControlsCount in the size event.
                prevCount = Controls.Count;

                // Each getter used above builds a new control, so these subscriptions attach to
                // fresh instances every rebuild.
                foreach (FocusedUserControl control in topControls) {
                    control.GotSelection += CredentialControlGotSelection;
                    control.LostSelection += CredentialControlLostSelection;
                    control.DoubleClick += ControlOnDoubleClick;
                }

                Controls.Clear();
                Controls.AddRange(topControls.ToArray());

                // Run after AddRange, because OnControlAdded has just set every child to the full
                // panel width.
                UpdateSizeImpl();

                // If the remembered choice is no longer among the new children (for example a
                // token was removed), no child is focused.
                if (_lastFocusedControlKey != null) {
                    var control = Controls.OfType<CredentialsUserControl>().FirstOrDefault(c => c.ControlKey == _lastFocusedControlKey);
                    if (control != null) {
                        control.Focus();
                    }
                }
            } finally {
                ResumeLayout();
            }
            // Built after ResumeLayout so heights reflect the finished layout; TotalHeight is the
            // children's heights plus 20, e.g. three 40-pixel children give 140.
            var eventArgs = new ContentSizeEventArgs{
                NewControlsCount = Controls.OfType<Control>().Count(),
                LastControlsCount = prevCount,
                TotalHeight =  Controls.OfType<Control>().Sum(c=>c.Height) + 20
            };
            Helpers.RaiseEventSyncAndSafe(OnContentSizeChanged, this, eventArgs);
        }

        /// <summary>
        /// Uses the focused child rather than the sender, acts only when its content is valid, and
        /// raises the selection with byDoubleClick set to true.
        /// </summary>
        private void ControlOnDoubleClick(object sender, EventArgs eventArgs) {
            var focusedControl = Controls.Cast<Control>().FirstOrDefault(control => control.Focused);

            if ((focusedControl == null) || !(focusedControl is ISelectableControl) || !(focusedControl as ISelectableControl).IsContentValid) {
                return;
            }
            var cedentials = GetCredentialsByControl(focusedControl);
            CredentialsChanged(cedentials, true);
        }

        /// <summary>
        /// Also subscribes OnCredentialsChanged, so edits inside the control raise the selection
        /// again with the new values.
        /// </summary>
        private FocusedUserControl PasswordCredentialControl {
            get {
                var control = new PasswordCredentialsControl { Dock = DockStyle.Fill, AutoSize = true, Margin = new Padding( PaddingSize + LeftPaddingDelta, 0, PaddingSize + RightPaddingDelta, 1) };
                control.OnCredentialsChanged += CredentialControlGotSelection;
                return control;
            }
        }

        private FocusedUserControl DomainPasswordCredentialControl {
            get {
                var control = new DomainPasswordCredentialsControl { Dock = DockStyle.Fill, AutoSize = true, Margin = new Padding( PaddingSize + LeftPaddingDelta, 0, PaddingSize + RightPaddingDelta, 1) };
                control.OnCredentialsChanged += CredentialControlGotSelection;
                return control;
            }
        }

        private FocusedUserControl DomainCredentialControl {
            get {
                var control = new DomainCredentialsControl { Dock = DockStyle.Fill, AutoSize = true, Margin = new Padding(PaddingSize + LeftPaddingDelta, 0, PaddingSize + RightPaddingDelta, 1) };
                return control;
            }
        }

        /// <summary>
        /// With PaddingSize 10 these give each child a left margin of 11, a right margin of 10 and
        /// a bottom margin of 1.
        /// </summary>
        private int LeftPaddingDelta { get { return 1; } }
        private int RightPaddingDelta { get { return 0; } }

        private FocusedUserControl CreateTokenCredentialControl(IPhysicalToken token) {
            var control = new SimpleTokenControl();
            control.AssignToken(token);
            control.Dock = DockStyle.Fill;
            control.AutoSize = true;
            control.Margin = new Padding(PaddingSize + LeftPaddingDelta, 0, PaddingSize + RightPaddingDelta, 1);
            return control;
        }

        /// <summary>
        /// Public entry that refits the children with layout suspended, e.g. after the panel is
        /// resized.
        /// </summary>
        public void UpdateSize() {
            SuspendLayout();
            try {
                UpdateSizeImpl();
            } finally {
                ResumeLayout();
            }
        }

        private void UpdateSizeImpl() {
            Controls.OfType<Control>().ForEach(c => {
                // Width is the client width minus the scrollbar width, right padding and 5, e.g.
                // 300 - 17 - 0 - 5 = 278; height is kept, and setting minimum, maximum and size to
                // the same value stops AutoSize from changing it.
                var size = new Size(ClientSize.Width - SystemInformation.VerticalScrollBarWidth - Padding.Right - 5, c.Height);
                c.MaximumSize = size;
                c.MinimumSize = size;
                c.Size = size;
            });
        }

        /// <summary>
        /// Null credentials are ignored. Windows maps to DomainCredentialsControl, Password to
        /// PasswordCredentialsControl and Domain to DomainPasswordCredentialsControl; for each, the
        /// first matching child gets focus.
        /// </summary>
        public void SetSelectCredetials(SelectedCredentials credentials) {
            if (credentials == null) return;
            Control controlForFocus = null;
            switch (credentials.CredentialType) {
                case EClientCredentialType.Windows:
                    // The break leaves only the foreach, keeping the first child of the matching
                    // type.
                    foreach (var control in Controls) {
                        controlForFocus = control as DomainCredentialsControl;
                        if (controlForFocus != null) {
                            break;
                        }
                    }
                    break;
                case EClientCredentialType.Password:
                    foreach (var control in Controls) {
                        controlForFocus = control as PasswordCredentialsControl;
                        if (controlForFocus != null) {
                            break;
                        }
                    }
                    break;
                case EClientCredentialType.Domain:
                    foreach (var control in Controls) {
                        controlForFocus = control as DomainPasswordCredentialsControl;
                        if (controlForFocus != null) {
                            break;
                        }
                    }
                    break;
                case EClientCredentialType.Token:
                    // Credentials of Token type that are not SelectedTokenCredentials focus
                    // nothing.
                    var tokenCredentials = credentials as SelectedTokenCredentials;
                    if (tokenCredentials != null) {
                        foreach (var control in Controls) {
                            controlForFocus = control as SimpleTokenControl;
                            if (controlForFocus != null) {
                                // Token ids are compared case-insensitively; a token control that
                                // does not match resets controlForFocus so a finished loop without
                                // a match leaves it null.
                                if ((control as SimpleTokenControl).Token.TokenId.ToUpper() == (tokenCredentials).Token.TokenId.ToUpper()) {
                                    break;
                                }
                                controlForFocus = null;
                            }
                        }
                    }
                    break;
            }
            // Other credential types and cases with no match leave focus unchanged.
            if (controlForFocus != null) {
                controlForFocus.Focus();
            }
        }

        private void UnSubscribeFromControls() {
            // Every child must be a FocusedUserControl, since Cast throws InvalidCastException
            // otherwise.
            foreach (var control in Controls.Cast<FocusedUserControl>()) {
                control.Selected = false;
                control.GotSelection -= CredentialControlGotSelection;
                control.LostSelection -= CredentialControlLostSelection;
                control.DoubleClick -= ControlOnDoubleClick;
                // Removes the OnCredentialsChanged subscription added by the
                // PasswordCredentialControl getter.
                if (control is PasswordCredentialsControl) {
                    (control as PasswordCredentialsControl).OnCredentialsChanged -= CredentialControlGotSelection;
                }
            }
        }

        private void CredentialsChanged(SelectedCredentials selectedCredentials, bool byDoubleClick) {
            var eventArgs = new SelectedCredentialsEventArgs { Credentials = selectedCredentials, SelectedByDoubleClick = byDoubleClick };
            Helpers.RaiseEventSyncAndSafe(OnCredentialsSelected, this, eventArgs);
        }

        void CredentialControlLostSelection(object sender, EventArgs e) {
            // Passes null arguments, which subscribers read as "nothing selected".
            Helpers.RaiseEventSyncAndSafe<SelectedCredentialsEventArgs>(OnCredentialsSelected, this, null);
        }

        /// <summary>
        /// Records the sender's key for later rebuilds, deselects all other children, then raises
        /// the selection; a sender whose type GetCredentialsByControl does not recognise raises
        /// NotSupportedException.
        /// </summary>
        private void CredentialControlGotSelection(object sender, EventArgs e) {
            var control = sender as CredentialsUserControl;
            if (control != null) {
                _lastFocusedControlKey = control.ControlKey;
            }

            foreach (var item in Controls) {
                // Compares by reference; only FocusedUserControl children are deselected.
                if (item != sender) {
                    var impl = item as FocusedUserControl;
                    if (impl != null) {
                        impl.Selected = false;
                    }
                }
            }

            var selectedCredentials = GetCredentialsByControl(sender as Control);
            if (selectedCredentials == null) {
                throw new NotSupportedException(Messages.FlowLayoutPanelSelectable_CredentialsСontrolNull);
            }
            CredentialsChanged(selectedCredentials, false);
        }

        /// <summary>
        /// Checks the sender's type against each known control in turn and returns null for a null
        /// or unrecognised sender; password fields are copied as they are at call time.
        /// </summary>
        private static SelectedCredentials GetCredentialsByControl(Control sender) {
            SelectedCredentials selectedCredentials = null;

            if (sender is DomainCredentialsControl) {
                selectedCredentials = new SelectedDomainCredentials();
            }
            if (sender is SimpleTokenControl) {
                var control = sender as SimpleTokenControl;
                // Token credentials carry the token id, model id and label read from the control's
                // token.
                selectedCredentials = new SelectedTokenCredentials(new TokenInfo { TokenId = control.Token.TokenId, ModelId = control.Token.ModelId, Label = control.Token.GetTokenLabel() });
            }
            if (sender is PasswordCredentialsControl) {
                var control = sender as PasswordCredentialsControl;

                selectedCredentials = new SelectedPasswordCredentials { PasswordCredentials = new PasswordCredentials {
                    UserName = control.UserName,
                    UserPassword = control.Password
                }};
            }
            if (sender is DomainPasswordCredentialsControl) {
                var control = sender as DomainPasswordCredentialsControl;
                selectedCredentials = new SelectedDomainPasswordCredentials
                                                    {
                                                        PasswordCredentials = new DomainPasswordCredentials
                                                                                  {
                                                                                      Domain = control.Domain,
                                                                                      UserName = control.UserName,
                                                                                      UserPassword = control.Password
                                                                                  }
                                                    };
            }
            return selectedCredentials;
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
