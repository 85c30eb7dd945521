/*
 * Shows one token as a card in a WinForms user control and keeps its expand state, focus border
 * and action list in step with the data it is given. AssignToken fills the labels, pictures,
 * tooltips and status line from a MetaToken, using the client-side (Tal) object first, then the
 * server object, else blank values. CreateContextMenu copies enabled menu items into link labels
 * in an actions panel, which is visible only while the control is expanded. The control and every
 * focusable child share GotFocus/LostFocus handlers that draw or erase a focus border and raise
 * OnFocused. Non-focusable children move focus to the control on mouse down and toggle expansion
 * on double-click.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Client.UI.Localization;
using MelmeLin.Common;
using MelmeLin.Common.Localization;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI;
using SYRERIX.Common;
using log4net;
using Messages = MelmeLin.Client.UI.Localization.Messages;

namespace MelmeLin.Client.UI
{
    /// <summary>
    /// Control represents token smart card
    /// </summary>
    public class TokenControl : UserControl
    {
        #region Private fields

        // flag indicates that contextMenu is opened
        private bool _menuOpened;

        // flag indicate that control has additional actions lisk open in browser
        private bool _expanded;

        /// <summary>
        /// Per-type log4net logger, used only for debug messages about child subscription and focus
        /// changes.
        /// </summary>
        private readonly ILog logger;

        #endregion

        #region Public events
        
        /// <summary>
        /// Raised after the control or any focusable child subscribed in the constructor gets
        /// focus, with this control passed to the raising helper.
        /// </summary>
        public event EventHandler OnFocused;

        #endregion

#region Constants

        // default control height
        private const int DEFAULT_HEIGHT = 79;
        
#endregion

#region Constructors

        /// <summary>
        /// InitializeComponent must run before SubscribeOnAllChildControls, because the walk only
        /// reaches children that already exist; labels added later to panelActions get their own
        /// Click handlers in AddLinkLabels instead.
        /// </summary>
        public TokenControl()
        {
            logger = LogManager.GetLogger(typeof (TokenControl));

            // initialize components
            InitializeComponent();
            Load += TokenControl_Load;
            GotFocus += TokenControl_GotFocus;
            LostFocus += TokenControl_LostFocus;
            SubscribeOnAllChildControls(this);
        }

        /// <summary>
        /// Walks the tree depth-first and descends into every child, focusable or not, so controls
        /// inside panel1, panel2 and tableLayoutPanel1 are reached too.
        /// </summary>
        private void SubscribeOnAllChildControls(Control control)
        {
            foreach (var ctrl in control.Controls)
            {
                var c = ctrl as Control;
                if (c == null) continue;

                // Focusable children pass their focus changes to the shared handlers; the rest
                // cannot take focus, so a mouse down moves focus to this control and a
                // double-click toggles expansion.
                if (c.CanFocus)
                {
                    c.GotFocus += TokenControl_GotFocus;
                    c.LostFocus += TokenControl_LostFocus;
                    logger.DebugFormat("Control {0} was subscribed", c.Name);
                }
                else
                {
                    c.MouseDown += CtrlOnMouseDown;
                    c.DoubleClick += CtrlOnMouseDoubleCkick;
                }

                SubscribeOnAllChildControls(c);
            }
        }

        /// <summary>
        /// Fixes the collapsed height and reparents the state icon into pictureBox1, so its
        /// transparent background shows the token picture and it sits in the bottom-right corner; a
        /// 48x48 picture and a 16x16 icon give location (32,32).
        /// </summary>
        private void TokenControl_Load(object sender, EventArgs e)
        {
            Height = DEFAULT_HEIGHT;

            pictureBoxState.Parent = pictureBox1;
            pictureBoxState.Location = new Point(pictureBox1.Width - pictureBoxState.Width,
                pictureBox1.Height - pictureBoxState.Height);

            pictureBoxExpandCollapse.Image = CollapseImage;
        }
#endregion

#region Properties
        /// <summary>
        /// Get and set meta model token
        /// </summary>
        public MetaToken Token { get; set; }

        /// <summary>
        /// Get and set expanded state of control
        /// </summary>
        public bool Expanded
        {
            get { return _expanded; }
            // Acts only on a real change: setting the current value leaves the layout as it is and
            // draws no border.
            set
            {
                if (value == true)
                {
                    if (!_expanded)
                    {
                        ExpandCollapse(Expand);
                        _expanded = value;
                    }
                }
                else
                {
                    if (_expanded)
                    {
                        ExpandCollapse(Collapse);
                        _expanded = value;
                    }
                }
            }
        }
        /// <summary>
        /// Invalidate first erases any drawn border, layout is suspended so the visibility and dock
        /// changes apply in one pass, and the finally block resumes layout even if the action
        /// throws; the border is then redrawn on top.
        /// </summary>
        private void ExpandCollapse(Action action)
        {
            ClearFocus();
            SuspendLayout();
            try
            {
                action();
            }
            finally
            {
                ResumeLayout();
            }

            // redrow border
            DrowFocusRect();
        }
#endregion

#region Public methods
        /// <summary>
        /// Формирует уникальный идентификатор токена в рамках EAPClient'а. 
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public static string BuildControlKey(MetaToken token)
        {
            // Tal data wins over server data. The key is model name plus id with no separator, so
            // model "M1" and id "42" give "M142". A token with neither object throws, as null
            // does.
            if (token == null)
                throw new Exception("Internal error");

            if (token.HasTalObject)
                return token.TalToken.ModelName + token.TalToken.TokenId;

            if (token.HasServerObject)
                return token.ServerToken.TokenModel.Name + token.ServerToken.GlobalId;

            throw new Exception("Internal error");
        }

        /// <summary>
        /// The context menu and the link panel are switched off together, so both ways of running
        /// an action stay in step; EnableActions reverses it.
        /// </summary>
        public void DisableActions()
        {
            contextMenu.Enabled = false;
            panelActions.Enabled = false;
        }

        public void EnableActions()
        {
            contextMenu.Enabled = true;
            panelActions.Enabled = true;
        }

        public void AssignToken(MetaToken token)
        {
            Token = token;

            SYRERIX.Common.Helpers.CheckNull(token, "Token");

            // Name becomes the BuildControlKey value, so a token without Tal or server data throws
            // here, after Token has already been stored.
            Name = BuildControlKey(token);

            // Индикация состояния с физической точки зрения
            ShowPhysicalState(token);
            
            /////////////////////////////////////////////////////////
            // Если токен есть у клиента 
            if (token.HasTalObject)
            {
                // Tal branch: the label text comes from GetTokenLabel's applet priority rules, and
                // the picture is looked up by the Tal model id.
                lModel.Text = token.TalToken.ModelName;
                lSerial.Text = token.TalToken.TokenId;
                lLabel.Text = GetTokenLabel(token);
                pictureBox1.Image = TokenModelResourceConverter.GetTokenImage(token.TalToken.ModelId);

                // если процесс не бежит, то анализируем статус синхронизации
                if (!token.InProcess)
                {


                    // Tooltips and the state icon are cleared first, so a disallowed sync display,
                    // or a NeedSync value matched by no case, leaves no icon and no tooltip.
                    toolTip1.SetToolTip(pictureBox1, string.Empty);
                    toolTip1.SetToolTip(pictureBoxState, string.Empty);

                    pictureBoxState.Image = null;
                    // Each sync state maps to one icon and message, set on both picture boxes, and
                    // only when IsSyncInfoAllowed passes. Two of the states share the error icon
                    // but have different messages.
                    switch (token.NeedSync)
                    {
                        case ESyncNeedState.NeedSync:
                            if (IsSyncInfoAllowed(token))
                            {
                                pictureBoxState.Image = Images.wait;
                                toolTip1.SetToolTip(pictureBox1,
                                    Messages.TokenControl_AssignToken_NeedSync);
                                toolTip1.SetToolTip(pictureBoxState, Messages.TokenControl_AssignToken_NeedSync);
                            }
                            break;

                        case ESyncNeedState.NotNeedSync:
                            if (IsSyncInfoAllowed(token))
                            {
                                pictureBoxState.Image = Images.OKSyncro;
                                toolTip1.SetToolTip(pictureBox1,
                                    Messages.TokenControl_AssignToken_SyncNotNeed);
                                toolTip1.SetToolTip(pictureBoxState,
                                    Messages.TokenControl_AssignToken_SyncNotNeed);
                            }
                            break;

                        case ESyncNeedState.CheckCanSyncFault:
                            if (IsSyncInfoAllowed(token))
                            {
                                pictureBoxState.Image = Images.ErrorSyncro;
                                toolTip1.SetToolTip(pictureBox1,
                                    Messages.TokenControl_AssignToken_AutoSyncTurnedOff);
                                toolTip1.SetToolTip(pictureBoxState,
                                    Messages.TokenControl_AssignToken_AutoSyncTurnedOff);
                            }
                            break;

                        case ESyncNeedState.NeedSyncAndFaultState:
                            if (IsSyncInfoAllowed(token))
                            {
                                pictureBoxState.Image = Images.ErrorSyncro;
                                toolTip1.SetToolTip(pictureBox1,
                                    Messages.TokenControl_AssignToken_SyncError);
                                toolTip1.SetToolTip(pictureBoxState, Messages.TokenControl_AssignToken_SyncError);
                            }
                            break;
                    }
                }
                // // если процесс бежит, то индицируем это
                else
                {
                    // A running process shows the arrows icon whatever the sync state and without
                    // the IsSyncInfoAllowed check.
                    pictureBoxState.Image = Images.indicator_arrows;

                    toolTip1.SetToolTip(pictureBox1, Messages.TokenControl_AssignToken_SyncExecuting);
                    toolTip1.SetToolTip(pictureBoxState, Messages.TokenControl_AssignToken_SyncExecuting);
                }
            }
                /////////////////////////////////////////////////////////
                // Если токен есть на сервере
            else if (token.HasServerObject)
            {
                // Server-only branch: it shows the model description, not the name used in the
                // key. The label falls back to the no-data message when there are no applets, and
                // the picture is made grayscale with a not-connected tooltip.
                lModel.Text = token.ServerToken.TokenModel.Description;
                lSerial.Text = token.ServerToken.GlobalId;
                lLabel.Text = (token.ServerToken.Applets == null || token.ServerToken.Applets.Count == 0 ?
                            Messages.TokenControl_AssignToken_NoData : 
                            MelmeLin.Common.UI.TokenExtensionMethods.GetTokenLabel(token.ServerToken));

                var bitmap = TokenModelResourceConverter.GetTokenImage(token.ServerToken.TokenModel.GlobalId);
                bitmap = MelmeLin.Common.Helpers.MakeGrayscale3(bitmap);
                pictureBox1.Image = bitmap;

                // No state icon here, since the sync rules above apply only to tokens with Tal
                // data.
                pictureBoxState.Image = null;

                var toolTipText = $"{Messages.E_EAP_AGENT_KN} {Messages.E_EAP_AGENT_NOT_CONNECTED}";                
                toolTip1.SetToolTip(pictureBox1, toolTipText);
                toolTip1.SetToolTip(pictureBoxState, toolTipText);
            }
                /////////////////////////////////////////////////////////
                // Если токена нет
            else
            {
                lModel.Text = "";
                lSerial.Text = "";
                lLabel.Text = "";
                // Neither object: the texts are blanked and a grey picture is shown; the state
                // icon and tooltips keep whatever an earlier assignment set.
                pictureBox1.Image = Images.token_grey;
            }


            // Status text: Offline wins. Then, with server data, InUsage and Unknown are handled
            // apart from the other states. Without server data it shows either the detecting
            // message or the localized Unknown state.
            if (token.ConnectedState == TokenClientState.Offline)
                lbSmartStatus.Text = Messages.TokenControl_AssignToken_NotAvaliable;
            else if (token.HasServerObject)
            {
                var status = token.ServerToken.State;
                if (!token.HasTalObject)
                {
                    // Server-only: InUsage/Unknown show nothing, and other states show the state
                    // plus the not-connected suffix only for a linked token.
                    if (status == TokenStateMask.InUsage || status == TokenStateMask.Unknown)
                    {
                        lbSmartStatus.Text = string.Empty;
                    }
                        
                    else
                    {
                        lbSmartStatus.Text = token.Linked
                            ? $"{LocalizedEnumConverter.ConvertToString(token.ServerToken.State)} ({Messages.E_EAP_AGENT_NOT_CONNECTED})"
                            : string.Empty;
                    }
                }
                else
                {
                    // Tal and server present: InUsage/Unknown always show the state text, and
                    // other states show it only when linked, else the alien message.
                    if (status == TokenStateMask.InUsage || status == TokenStateMask.Unknown)
                        lbSmartStatus.Text = LocalizedEnumConverter.ConvertToString(token.ServerToken.State);
                    else
                    { 
                        lbSmartStatus.Text = token.Linked
                            ? LocalizedEnumConverter.ConvertToString(token.ServerToken.State)
                            : Messages.TokenControl_AssignToken_Alien;
                    }
                }                   
            }                 
            else
            {
                lbSmartStatus.Text = token.ObtainingServerInfo
                    ? Messages.TokenControl_AssignToken_Detecting
                    : LocalizedEnumConverter.ConvertToString(TokenStateMask.Unknown);
            }
        }

        /// <summary>
        /// Label priority: first a listed RSA applet, then each of two fixed applet ids in turn,
        /// then the first applet; null or empty applets give the no-data message.
        /// </summary>
        public string GetTokenLabel(MetaToken token)
        {
            var applets = token.Applets;
            if (applets == null || !applets.Any()) return Messages.TokenControl_AssignToken_NoData;

            var rsaGuids = new[]
            {
                "7F258209-7691-4B2C-A5E9-33CFCAE47023", //DORSARIO RSA
                "097FF50A-0335-4863-A81F-2E1C497EACF3",  //DORSARIO RSA
                "4376D672-750E-4EE0-89C3-41EE2F58E296",  //VASCO RSA
                "DDF0C439-B4DB-4FE3-A876-D62474FC2C7B", // AS RSA
                "8E4756BC-6878-4595-9A0A-FA068EBFF56E", // AS2048
            }.Select(a => a.ToUpper()); // Перевели к верхнему регистру чтобы производить сравнение через Intersect
            // Intersect yields matches in the order of the token's applets, not the list order;
            // applets [X, B, A] with B and A listed return B's label.
            var loadedApps = applets.Select(a => a.AppletId.ToUpper());

            var rsaIntersect = loadedApps.Intersect(rsaGuids).FirstOrDefault();
            if (rsaIntersect != null)
            {
                // loadedApps holds upper-cased ids, so the original applet is found again with a
                // case-insensitive comparison to read its Label.
                return applets.First(a => string.Equals(rsaIntersect, a.AppletId, StringComparison.InvariantCultureIgnoreCase)).Label;
            }

            var pki = applets.FirstOrDefault(
                a => string.Equals(a.AppletId, "DBBF8885-DBD3-416E-A112-39108869BF0E", StringComparison.InvariantCultureIgnoreCase));
            if (pki != null) return pki.Label;

            var signer = applets.FirstOrDefault(
                a => string.Equals(a.AppletId, "68AC9EA6-C32E-4654-9AD0-751863B3D56B", StringComparison.InvariantCultureIgnoreCase));
            if (signer != null) return signer.Label;

            var any = applets.FirstOrDefault();
            if (any != null) return any.Label;

            return Messages.TokenControl_AssignToken_NotAvaliable;
        }

        /// <summary>
        /// All four must hold: online, server data present, a user assigned on the server, and
        /// linked; otherwise AssignToken shows no sync icon.
        /// </summary>
        private bool IsSyncInfoAllowed(MetaToken token)
        {
            return token.ConnectedState == TokenClientState.Online &&
                   token.HasServerObject &&
                   token.ServerToken.UserId != null &&
                   token.Linked;
        }

        /// <summary>
        /// Collects lock messages for every applet: all user-PIN locks first, then biometric, then
        /// DS-PIN. A null flag counts as not locked.
        /// </summary>
        private void ShowPhysicalState(MetaToken token)
        {
            var errors = token.Applets
                .Where(a => a.UserIsLocked.GetValueOrDefault(false))
                .Select(a => a.DisplayName)
                .Select(name => string.Format(Messages.TokenControl_ShowPhysicalState_UserPinLocked, name))
                .ToList();
            errors.AddRange(
                token.Applets
                    .Where(a => a.UserBioIsLocked.GetValueOrDefault(false))
                    .Select(a => a.DisplayName)
                    .Select(name => string.Format(Messages.TokenControl_ShowPhysicalState_BioLocked, name))
                );
            errors.AddRange(
                token.Applets
                    .Where(a => a.DsPinIsLocked.GetValueOrDefault(false))
                    .Select(a => a.DisplayName)
                    .Select(name => string.Format(Messages.TokenControl_ShowPhysicalState_DsPinLocked, name))
                );

            var hasErrors = errors.Count != 0;

            lbSmartStatus.ForeColor = hasErrors ? Color.DarkRed : Color.Black;
            if (hasErrors)
            {
                // Any lock turns the status text dark red and lists one message per line in its
                // tooltip.
                toolTip1.SetToolTip(lbSmartStatus, string.Join(Environment.NewLine, errors));
            }
            else
            {
                // RemoveAll clears every tooltip of toolTip1, including the picture boxes, which
                // is why AssignToken calls this before setting those tooltips.
                toolTip1.RemoveAll();
            }
        }

        /// <summary>
        /// Create context menu
        /// </summary>
        /// <param name="items"></param>
        public void CreateContextMenu(ToolStripItem[] items)
        {
            // The links keep references to the same items, so clicking a link runs the same
            // PerformClick as choosing the menu entry.
            AddLinkLabels(items);
            contextMenu.Items.Clear();
            contextMenu.Items.AddRange(items);
        }
#endregion


        /// <summary>
        /// Rebuilds the actions panel from scratch on each call; disabled items and items whose
        /// runtime type is not exactly ToolStripMenuItem get no link.
        /// </summary>
        private void AddLinkLabels(IEnumerable<ToolStripItem> items)
        {
            panelActions.Controls.Clear();

            panelActions.SuspendLayout();
            try
            {
                var menuItems = items
                    .Where(i => i.Enabled)
                    .OfType<ToolStripMenuItem>().ToArray();

                if (menuItems.Any())
                {
                    foreach (var item in menuItems)
                    {
                        if (item.GetType() == typeof (ToolStripMenuItem))
                        {
                            var l = new LinkLabel
                            {
                                Text = item.Text,
                                TabStop = false,
                                Dock = DockStyle.Top,
                                AutoEllipsis = true
                            };
                            l.Size = new Size(panelActions.ClientSize.Width, l.PreferredSize.Height);
                            // Clicking a link or the placeholder focuses the control, since these
                            // labels were not covered by the constructor's subscription walk.
                            l.Click += (sender, args) => ChildControlMouseDownImpl();
                            l.LinkClicked += (sender, args) =>
                            {
                                item.PerformClick();
                            };
                            panelActions.Controls.Add(l);
                        }
                    }
                }
                else
                {
                    // With no usable items, one italic placeholder label is shown instead, and it
                    // counts as one row in the height formula.
                    var l = new Label
                    {
                        Text = Messages.TokenControl_AddLinkLabels_NoAvaliableActions,
                        TabStop = false,
                        Dock = DockStyle.Top,
                        Enabled = true
                    };
                    l.Size = new Size(panelActions.ClientSize.Width, l.PreferredSize.Height);
                    l.Font = new Font(l.Font, FontStyle.Italic);
                    l.Click += (sender, args) => ChildControlMouseDownImpl();
                    panelActions.Controls.Add(l);
                }
            }
            finally
            {
                panelActions.ResumeLayout();
            }

            // Only an expanded control is resized to its new row count; a collapsed one keeps its
            // height.
            if (_expanded)
            {
                Height = ComputeExpandedControlHieght();
            }
        }

        private void CtrlOnMouseDoubleCkick(object sender, EventArgs e)
        {
            InvertExpandState();
        }

        /// <summary>
        /// Compute expanded control height
        /// </summary>
        /// <returns></returns>
        private int ComputeExpandedControlHieght()
        {
            // Base height plus 15 per panelActions child: three links give 85 + 45 = 130, the
            // placeholder alone gives 100.
            return 85 + panelActions.Controls.Count*15;
        }

        private void contextMenu_Opening(object sender, CancelEventArgs e)
        {
            // Tracks whether the menu is open so HideMenuIfNeed closes it only when needed;
            // contextMenu_Closed resets the flag.
            _menuOpened = true;
        }

        private void contextMenu_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
        }

        /// <summary>
        /// Hide context menu
        /// </summary>
        public void HideMenuIfNeed()
        {
            if (_menuOpened) contextMenu.Close();
        }

        private void contextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            _menuOpened = false;
        }

        #region Layout related

        // image for expanding
        private Image ExpandImage
        {
            // Keys match the names given to the image stream entries in InitializeComponent.
            get { return imageList1.Images["DownDetailsFocused.bmp"]; }
        }

        // image for collapsing
        private Image CollapseImage
        {
            get { return imageList1.Images["UpDetailsFocused.bmp"]; }
        }

        /// <summary>
        /// Process child controls mousedown events
        /// </summary>
        private void CtrlOnMouseDown(object sender, MouseEventArgs mouseEventArgs)
        {
            ChildControlMouseDownImpl();
        }

        private void ChildControlMouseDownImpl()
        {
            // Focusing the user control itself runs TokenControl_GotFocus, which draws the border
            // and raises OnFocused.
            Focus(); // Модно ставить фокус только на элементы, которые имеют для этого свойство TabStop
        }

        private void TokenControl_LostFocus(object sender, EventArgs e)
        {
            logger.DebugFormat("LostFocus {0}", (sender as Control).Name);
            Console.WriteLine("LostFocus {0}", (sender as Control).Name);
            // Invalidate repaints the control, which erases the border drawn outside the paint
            // cycle.
            ClearFocus();
        }

        private void TokenControl_GotFocus(object sender, EventArgs e)
        {
            logger.DebugFormat("GotFocus {0}", (sender as Control).Name);
            Console.WriteLine("GotFocus {0}", (sender as Control).Name);
            // Draws the border before raising OnFocused, so handlers run with the border already
            // visible.
            DrowFocusRect();
            // raise event
            MelmeLin.Common.Helpers.RaiseEventSyncAndSafe(OnFocused, this);
        }

        /// <summary>
        /// Draws straight onto the window instead of in OnPaint, so the border lasts only until the
        /// next repaint, such as the Invalidate in ClearFocus.
        /// </summary>
        private void DrowFocusRect()
        {
            // It is not necessary to schedule repaint, since many redundant repaint messages leads to ugly repaint 
            ControlPaint.DrawFocusRectangle(Graphics.FromHwnd(Handle), ClientRectangle);
        }

        public void ClearFocus()
        {
            Invalidate();
        }

        // handle expand pictureBox clicking
        private void pictureBoxExpandCollapse_Click(object sender, EventArgs e)
        {
            InvertExpandState();
        }

        // Invert expand state of control and schedule repainting
        private void InvertExpandState()
        {
            // Chooses Expand or Collapse from the current _expanded value inside suspended layout,
            // then flips the flag and redraws the border, the same steps the Expanded setter
            // takes.
            const bool expanded = true;

            ClearFocus();
            SuspendLayout();
            try
            {
                if (!_expanded)
                {
                    Expand();
                }
                else if (_expanded == expanded)
                {
                    Collapse();
                }
            }
            finally
            {
                ResumeLayout();
            }

            _expanded = !_expanded;
            // redrow border
            DrowFocusRect();
        }

        /// <summary>
        /// Hides the table that holds the actions panel and docks the button to the top with the
        /// expand image; the height is not changed here.
        /// </summary>
        private void Collapse()
        {
            tableLayoutPanel1.Visible = false;
            // change button image
            pictureBoxExpandCollapse.Image = ExpandImage;

                        pictureBoxExpandCollapse.Dock = DockStyle.Top;

            }

        /// <summary>
        /// Shows the actions table and docks the button to the bottom with the collapse image.
        /// </summary>
        private void Expand()
        {
            tableLayoutPanel1.Visible = true;

            pictureBoxExpandCollapse.Image = CollapseImage;
                        pictureBoxExpandCollapse.Dock = DockStyle.Bottom;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // components holds the context menu, tooltip and image list created with it; child
            // controls are disposed by the base class.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer code: most sizes, positions and texts come from the resource file via
        /// ApplyResources, and layout is suspended until every control has been added.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            var resources = new ComponentResourceManager(typeof(TokenControl));
            this.label3 = new Label();
            this.lModel = new Label();
            this.label5 = new Label();
            this.label1 = new Label();
            this.lSerial = new Label();
            this.lLabel = new Label();
            this.label2 = new Label();
            this.contextMenu = new ContextMenuStrip(this.components);
            this.pictureBox1 = new PictureBox();
            this.lbSmartStatus = new Label();
            this.pictureBoxState = new PictureBox();
            this.toolTip1 = new ToolTip(this.components);
            this.panel1 = new Panel();
            this.pictureBoxExpandCollapse = new PictureBox();
            this.imageList1 = new ImageList(this.components);
            this.panel2 = new Panel();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.label4 = new Label();
            this.lHorizLine = new Label();
            this.panelActions = new Panel();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((ISupportInitialize)(this.pictureBoxState)).BeginInit();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)(this.pictureBoxExpandCollapse)).BeginInit();
            this.panel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // lModel
            // 
            this.lModel.AutoEllipsis = true;
            resources.ApplyResources(this.lModel, "lModel");
            this.lModel.Name = "lModel";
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
            // lSerial
            // 
            this.lSerial.AutoEllipsis = true;
            resources.ApplyResources(this.lSerial, "lSerial");
            this.lSerial.Name = "lSerial";
            // 
            // lLabel
            // 
            this.lLabel.AutoEllipsis = true;
            resources.ApplyResources(this.lLabel, "lLabel");
            this.lLabel.Name = "lLabel";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // contextMenu
            // 
            this.contextMenu.Name = "contextMenu";
            resources.ApplyResources(this.contextMenu, "contextMenu");
            this.contextMenu.Closed += new ToolStripDropDownClosedEventHandler(this.contextMenu_Closed);
            this.contextMenu.Closing += new ToolStripDropDownClosingEventHandler(this.contextMenu_Closing);
            this.contextMenu.Opening += new CancelEventHandler(this.contextMenu_Opening);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Images.token_blue;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // lbSmartStatus
            // 
            this.lbSmartStatus.AutoEllipsis = true;
            resources.ApplyResources(this.lbSmartStatus, "lbSmartStatus");
            this.lbSmartStatus.Name = "lbSmartStatus";
            // 
            // pictureBoxState
            // 
            this.pictureBoxState.BackColor = Color.Transparent;
            this.pictureBoxState.Image = Images.indicator_arrows;
            resources.ApplyResources(this.pictureBoxState, "pictureBoxState");
            this.pictureBoxState.Name = "pictureBoxState";
            this.pictureBoxState.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pictureBoxExpandCollapse);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // pictureBoxExpandCollapse
            // 
            resources.ApplyResources(this.pictureBoxExpandCollapse, "pictureBoxExpandCollapse");
            this.pictureBoxExpandCollapse.Name = "pictureBoxExpandCollapse";
            this.pictureBoxExpandCollapse.TabStop = false;
            this.pictureBoxExpandCollapse.Click += new EventHandler(this.pictureBoxExpandCollapse_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "DownDetailsFocused.bmp");
            this.imageList1.Images.SetKeyName(1, "UpDetailsFocused.bmp");
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.lLabel);
            this.panel2.Controls.Add(this.pictureBoxState);
            this.panel2.Controls.Add(this.lSerial);
            this.panel2.Controls.Add(this.lbSmartStatus);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.pictureBox1);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.lModel);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label4, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lHorizLine, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.panelActions, 2, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // lHorizLine
            // 
            resources.ApplyResources(this.lHorizLine, "lHorizLine");
            this.lHorizLine.BorderStyle = BorderStyle.Fixed3D;
            this.tableLayoutPanel1.SetColumnSpan(this.lHorizLine, 2);
            this.lHorizLine.Name = "lHorizLine";
            // 
            // panelActions
            // 
            resources.ApplyResources(this.panelActions, "panelActions");
            this.panelActions.Name = "panelActions";
            // 
            // TokenControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ContextMenuStrip = this.contextMenu;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "TokenControl";
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            ((ISupportInitialize)(this.pictureBoxState)).EndInit();
            this.panel1.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBoxExpandCollapse)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Container for the non-control components, disposed in Dispose.
        /// </summary>
        private IContainer components;
        private PictureBox pictureBox1;
        private Label label3;
        private Label lModel;
        private Label label5;
        private Label label1;
        private Label lSerial;
        private Label lLabel;
        private Label label2;
        private Label lbSmartStatus;
        private ContextMenuStrip contextMenu;
        private PictureBox pictureBoxState;
        /// <summary>
        /// Shared by the picture boxes and the status label, so RemoveAll in ShowPhysicalState
        /// affects all of them.
        /// </summary>
        private ToolTip toolTip1;
        private Panel panel1;
        private ImageList imageList1;
        private PictureBox pictureBoxExpandCollapse;
        private Panel panel2;
        private TableLayoutPanel tableLayoutPanel1;
        private Label lHorizLine;
        private Label label4;
        /// <summary>
        /// Holds the link labels built by AddLinkLabels; it sits in cell (2,1) of tableLayoutPanel1
        /// and is visible only when expanded.
        /// </summary>
        private Panel panelActions;
    }
}
