/*
 * Shows the card readers currently connected so the user can pick one, then checks the pick and
 * stores it in the wizard context. The list is filled in one of two ways. If the wizard handler's
 * extension manager supplies an online device dispatcher, the page subscribes to its status
 * changes and rebuilds the list on the UI thread from the dispatcher's readers. Otherwise it asks
 * the token service for connected readers on a background delegate call and fills the list in the
 * completion callback. Both paths highlight rows whose server record conflicts with the wizard
 * mode or user, and OnNext stores the result of ValidateImpl, which OnValidate returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;

using SYRERIX.Common.Net35Extensions.UI;
using SYRERIX.Common.Tracing;
using SYRERIX.WizardFramework;

using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.Entities.CardReaders;
using MelmeLin.Common.Localization;
using MelmeLin.Common.Tokens;

#region using PostSharp Aspects

using PostSharp.Aspects;
using PostSharp.Extensibility;

#endregion

namespace MelmeLin.Common.UI.Wizards.Tokens
{
	/// <summary>
	/// Wizard page whose selection is the single highlighted row of _lvTokens; its Tag carries the
	/// IPhysicalToken behind that row.
	/// </summary>
	[TraceModule(TraceModule.COMMON_UI),
	CodeInstrumentation(AttributeTargetTypes = "MelmeLin.Common.UI.Wizards.Tokens.*", AttributeTargetTypeAttributes = MulticastAttributes.Instance, AttributeTargetMemberAttributes = MulticastAttributes.Static)]
	public class SelectCardReaderOnlinePage : CustomPage
	{
		#region Constructor

		/// <summary>
		/// Global id of the reader chosen earlier, captured in OnActive so that a refill can
		/// reselect the matching row; the asynchronous path clears it after one fill, while the
		/// dispatcher path keeps it.
		/// </summary>
		string m_SelectedTokenId;
		public SelectCardReaderOnlinePage()
			: base()
		{
			InitializeComponent();

			labelHint.Text = Localization.Messages.SelectCardReaderOnlinePage_Hint;
			labelDescription.Text = Localization.Messages.SelectCardReaderOnlinePage_Description;
			lblTokenList.Text = Localization.Messages.SelectCardReaderOnlinePage_CardReaderList;

			// On by default; it is read each time rows are built, so a change takes effect at the
			// next fill.
			HighlightTokenStates = true;
		}

		#endregion

		#region Реализация самого метода

		/// <summary>
		/// Makes the dispatcher lookup and subscription in OnActive happen only on the first
		/// activation.
		/// </summary>
		bool _firstActivate = true;

		/// <summary>
		/// This may be raised off the UI thread; the whole refresh, including the list filling,
		/// is marshalled to the UI thread through Sync.
		/// </summary>
		void OnlineDeviceDispatcher_StatusChanged(object sender, EventArgs e)
		{
			// Status events can still arrive after the page is disposed, so the check avoids
			// touching disposed controls.
			if (IsDisposed == false)
				Sync(RefreshListCardReaders);
		}

		/// <summary>
		/// Null when the extension manager offers no dispatcher; that choice routes both
		/// ListTokensStart and the search icon to the asynchronous enumeration instead.
		/// </summary>
		IOnlineDeviceDispatcher _onlineDeviceDispatcher;

		#endregion

		#region Wizard Navigation Data

		/// <summary>
		/// Получить контекст работы мастера
		/// </summary>
		public CardReaderWizardContext WizardContext
		{
			// The casts throw if the hosting wizard or its context is of another type.
			get { return (CardReaderWizardContext)((IWizard)Wizard).TokenWizardContext; }
		}

		/// <summary>
		/// Получить или задать признак подсветки считывателя ключевых носителей
		/// </summary>
		public bool HighlightTokenStates { get; set; }

		IWizardHandler WizardHandler
		{
			get { return ((IWizard)Wizard).Handler; }
		}

		#endregion

		#region Events

		public override void OnActive()
		{
			base.OnActive();

			UpdatePageDescription();

			// Remembered before the list is refilled so that the reader picked on an earlier visit
			// is selected again.
			m_SelectedTokenId = WizardContext.CardReader != null ?
				WizardContext.CardReader.GlobalId : null;

			if (_firstActivate)
			{
				_onlineDeviceDispatcher = WizardHandler.ExtensionManager.GetExtension<IOnlineDeviceDispatcher>();
				if (_onlineDeviceDispatcher != null)
				{
					// Removing before adding keeps the handler attached only once, even if it was
					// already attached.
					_onlineDeviceDispatcher.StatusChanged -= OnlineDeviceDispatcher_StatusChanged;
					_onlineDeviceDispatcher.StatusChanged += OnlineDeviceDispatcher_StatusChanged;
				}

				_firstActivate = false;
			}

			// The list is hidden while the dispatcher is refreshing or in error, so focus is only
			// moved to it when it is shown.
			if (_lvTokens.Visible == true)
			{
				_lvTokens.Select();
				_lvTokens.Focus();
			}

			// Runs after the subscription so that, with a dispatcher, the list is built
			// synchronously from its current status.
			ListTokensStart();
		}

		public override bool OnValidate()
		{
			// Returns the flag stored by OnNext: the result of ValidateImpl, or false when
			// anything there threw.
			return WizardContext.IsValid;
		}

		#region Private Methods

		private void UpdatePageDescription()
		{
			// Any other wizard type leaves the label texts as they were.
			switch (WizardContext.TokenWizardType)
			{
				case TokenWizardType.Register:
					labelDescription.Text = Localization.Messages.SelectCardReaderOnlinePage_EnterCardReaderToRegister;
					lblTokenList.Text = Localization.Messages.SelectCardReaderOnlinePage_CardReaderList;
					break;

				case TokenWizardType.Assign:
					labelDescription.Text = Localization.Messages.SelectCardReaderOnlinePage_EnterCardReaderToAssign;
					lblTokenList.Text = Localization.Messages.SelectCardReaderOnlinePage_CardReaderList;
					break;
			}
		}

		/// <summary>
		/// Builds a CardReader from the selected row and looks up the server record for its model
		/// and global id. If that record exists and the rule rejects it for the wizard type and
		/// user, the message is shown, with "{0}" filled by the owner's account name when an owner
		/// is set. Otherwise State and Id are copied from the server record, and the reader and
		/// token are stored in the context.
		/// </summary>
		private bool ValidateImpl()
		{
			CardReader cr = CardReader;
			IPhysicalToken token = PhysicalToken;

			if (cr == null || token == null)
			{
				MessageBox.Show(this, Localization.Messages.SelectCardReaderOnlinePage_EmptyCardReader, Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			CardReader cr2 = WizardHandler.GetCardReaderByGlobalId(cr.TokenModelId, cr.GlobalId);

			string message;
			if (cr2 != null && CardReaderOperationRule.ValidateCardReaderState(WizardContext.TokenWizardType, cr2, WizardContext.UserId, out message) == false)
			{
				if (message.Contains("{0}"))
				{
					// Without an owner id the message is shown with its placeholder untouched.
					if (cr2.UserId != null)
					{
						var user = WizardHandler.GetUserById(cr2.UserId.Value);
						message = String.Format(message, user.AccountName);
					}
				}

				MessageBox.Show(this, message, Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			// A reader unknown to the server gets state 0, the same default the list shows for
			// such readers.
			if (cr2 == null)
				cr.State = 0;
			else
			{
				cr.State = cr2.State;
				cr.Id = cr2.Id;
			}

			WizardContext.CardReader = cr;
			WizardContext.PhysicalToken = token;

			return true;
		}

		#endregion

		/// <summary>
		/// NextIndex is left unchanged. Any exception from validation or from reading TokenModels
		/// becomes a warning box and marks the context invalid.
		/// </summary>
		public override void OnNext(ref int NextIndex)
		{
			try
			{
				WizardContext.IsValid = ValidateImpl();
				WizardContext.TokenModels = WizardHandler.TokenModels;
				WizardContext.PreEnrollDataLoaded = false;
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				WizardContext.IsValid = false;
			}
		}

		#endregion

		#region Реализация самого метода

		public IPhysicalToken PhysicalToken
		{
			get
			{
				// MultiSelect is off, so the count is 0 or 1.
				if (_lvTokens.SelectedItems.Count == 1)
					return (IPhysicalToken)(_lvTokens.SelectedItems[0].Tag);
				else
					return null;
			}
		}

		public CardReader CardReader
		{
			get
			{
				// Each read builds a new instance, which is why ValidateImpl reads it once and
				// edits that instance.
				if (_lvTokens.SelectedItems.Count == 1)
					return new CardReader(PhysicalToken, WizardHandler.TokenModels);
				else
					return null;
			}
		}


		#region Sync

		delegate void SyncDelegate();

		void SyncImpl(SyncDelegate d)
		{
			d();
		}

		/// <summary>
		/// Off the UI thread this uses Invoke, which blocks the caller until the delegate has run
		/// on the UI thread and carries any exception back to it.
		/// </summary>
		void Sync(SyncDelegate d)
		{
			if (InvokeRequired)
				Invoke(new SyncImplDelegate(SyncImpl), d);
			else
				SyncImpl(d);
		}

		delegate void SyncImplDelegate(SyncDelegate d);

		#endregion

		/// <summary>
		/// Starts a list fill by whichever path applies. Must be called on the UI thread, because
		/// the dispatcher path touches controls directly.
		/// </summary>
		private void ListTokensStart()
		{
			// при наличии диспетчера устройств список обновляется в том же потоке
			if (_onlineDeviceDispatcher != null)
			{
				RefreshListCardReaders();
				return;
			}

			_firstActivate = false;

			// A non-null caller means an enumeration is still running, so repeated clicks are
			// ignored until the callback resets the field.
			if (m_ListTokensAsync == null)
			{
				m_ListTokensAsync = new AsyncMethodCaller(ListTokensAsyncProc);

				Exception error = null;
				IPhysicalToken[] Tokens = null;
				// The out arguments here are placeholders; the real results come back through
				// EndInvoke in OnListTokensComplete.
				m_ListTokensAsync.BeginInvoke(out Tokens, out error, OnListTokensComplete, this);

				pictureBoxProgress.Enabled = true;
				pictureBoxProgress.Visible = true;

				pictureBoxSearch.Enabled = false;
				pictureBoxSearch.Visible = false;
			}
		}

		delegate bool AsyncMethodCaller(out IPhysicalToken[] Tokens, out Exception Error);

		/// <summary>
		/// Runs on a pool thread. Exceptions are captured into Error rather than thrown, so the
		/// callback receives a failure as data.
		/// </summary>
		bool ListTokensAsyncProc(out IPhysicalToken[] Tokens, out Exception Error)
		{
			try
			{
				Tokens = ((ITokenService2)WizardHandler.TokenService).GetConnectedCardReaders();
				Error = null;
				return true;
			}
			catch (Exception ex)
			{
				Tokens = null;
				Error = ex;
				return false;
			}
		}

		void OnListTokensComplete(IAsyncResult ar)
		{
			try
			{
				// EndInvoke must be called on the delegate instance that began the call, so that
				// instance is recovered from the result object.
				AsyncMethodCaller c = (AsyncMethodCaller)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;

				Exception Error;
				IPhysicalToken[] Tokens;
				bool Result = c.EndInvoke(out Tokens, out Error, ar);

				Sync(delegate
				{
					if (IsDisposed == false)
					{
						pictureBoxProgress.Enabled = false;
						pictureBoxProgress.Visible = false;

						pictureBoxSearch.Enabled = true;
						pictureBoxSearch.Visible = true;

						try
						{
							_lvTokens.BeginUpdate();

							_lvTokens.Items.Clear();

							if (Result == true)
							{
								foreach (var token in Tokens)
								{
									// A token is kept only if it is not EEPRom and its ModelId
									// matches a known model's GlobalId, ignoring case; all other
									// tokens are skipped.
									TokenModel tm = WizardHandler.TokenModels.FirstOrDefault(m => (token.TokenType != TokenType.EEPRom && m.GlobalId.Equals(token.ModelId, StringComparison.InvariantCultureIgnoreCase)));
									if (tm != null)
									{
										CardReader cr = null;
										try
										{
											cr = WizardHandler.GetCardReaderByGlobalId(tm.Id, token.TokenId);
										}
										catch (FaultException<SYRERIX.Common.Net35Extensions.ServiceExceptionDetail> ex)
										{
											// Only a permission error on the security container
											// skips the reader with a message. Any other fault
											// aborts the fill, travels back through Invoke, and is
											// shown by the outer catch.
											if (ex.Detail.ID != EAPException.E_EAP_AUTHORIZATION_MANAGER_CONTAINER_PERMISSION_ERROR)
												throw;

											// недостаточно прав на контейнер безопасности - пропускаем считыватель
											ErrorMessageBox2.Show(this,
																  new Exception(String.Format(Localization.Messages.WIZ_CARD_READER_GET_SECURITY_ERROR, token.TokenId), ex),
																  Localization.Messages.WIZ_CARD_READER_ENUM_ERROR,
																  Wizard.Text,
																  MessageBoxButtons.OK,
																  MessageBoxIcon.Error);
											continue;
										}

										CardReaderStateMask state = (cr != null) ? cr.State : 0;

										ListViewItem lvItem = new ListViewItem();
										lvItem.Text = token.ModelName;
										lvItem.UseItemStyleForSubItems = true;
										lvItem.Tag = token;

										if (String.IsNullOrEmpty(m_SelectedTokenId) == false && String.Equals(m_SelectedTokenId, token.TokenId, StringComparison.InvariantCultureIgnoreCase))
											lvItem.Selected = true;

										// Any one of three checks colors the row: a state outside
										// ValidCardReaderStates, any server-known reader while
										// registering, or an owner other than the wizard user. For
										// example, in Register mode a known reader with a valid
										// state is still colored.
										if (HighlightTokenStates == true)
										{
											if (cr != null)
											{
												if (WizardContext.ValidCardReaderStates.Contains(cr.State) == false)
													lvItem.BackColor = Color.DarkSalmon;
											}

											if (cr != null)
											{
												if (WizardContext.TokenWizardType == TokenWizardType.Register)
													lvItem.BackColor = Color.DarkSalmon;
											}

											if (cr != null)
											{
												if (cr.UserId != null)
												{
													if (cr.UserId != WizardContext.UserId)
														lvItem.BackColor = Color.DarkSalmon;
												}
											}
										}

										ListViewItem.ListViewSubItem Column1 = new ListViewItem.ListViewSubItem();
										Column1.Text = token.TokenId;
										lvItem.SubItems.Add(Column1);

										ListViewItem.ListViewSubItem Column2 = new ListViewItem.ListViewSubItem();
										Column2.Text = LocalizedEnumConverter.ConvertToString(state);
										lvItem.SubItems.Add(Column2);

										_lvTokens.Items.Add(lvItem);
									}
								}
							}
							else
							{
								ErrorMessageBox2.Show(this,
													Error,
													Localization.Messages.WIZ_CARD_READER_ENUM_ERROR,
													Wizard.Text,
													MessageBoxButtons.OK,
													MessageBoxIcon.Error);
							}
						}
						finally
						{
							_lvTokens.EndUpdate();

							_lvTokens.Select();
							_lvTokens.Focus();
						}
					}
				});

				// Reached only if the fill did not throw; later fills then no longer preselect.
				m_SelectedTokenId = null;
			}
			catch (Exception ex)
			{
				Sync(delegate
				{
					if (IsDisposed == false)
					{
						ErrorMessageBox2.Show(this,
										   ex,
										   Localization.Messages.WIZ_CARD_READER_ENUM_ERROR,
										   Wizard.Text,
										   MessageBoxButtons.OK,
										   MessageBoxIcon.Error);
					}
				});
			}

			// Reset on success and on failure, so the search icon can start a new enumeration.
			m_ListTokensAsync = null;
		}

		AsyncMethodCaller m_ListTokensAsync;

		#endregion

		#region Private Methods

		/// <summary>
		/// Can be called from any thread; the control changes always run on the UI thread.
		/// </summary>
		void UpdateOnlineDeviceUIControls(string caption, string description, bool inProgress, bool isError)
		{
			Action a = () => UpdateOnlineDeviceUIControlsUIThread(caption, description, inProgress, isError);

			if (InvokeRequired)
				Invoke(a);
			else
				a();
		}

		void UpdateOnlineDeviceUIControlsUIThread(string caption, string description, bool inProgress, bool isError)
		{
			// Rows are cleared for every status; RefreshListCardReaders adds them back only in the
			// Idle state.
			this._lvTokens.Items.Clear();

			pictureBoxProgress.Visible = inProgress;
			pictureBoxSearch.Visible = !inProgress;
			waitUIControl3.Mode = inProgress ? HeavyTaskExecutors.WaitUIControlMode.InProgress : HeavyTaskExecutors.WaitUIControlMode.Error;
			waitUIControl3.Caption = caption;
			waitUIControl3.Description = description;
			// Refreshing shows the wait panel in progress mode, Error shows it in error mode, and
			// any other state hides it and shows the list.
			tlpWait.Visible = inProgress || isError;
			_lvTokens.Visible = !inProgress && !isError;
		}

		/// <summary>
		/// Rebuilds the list from the dispatcher's current status. It must run on the UI thread and
		/// needs a non-null dispatcher.
		/// </summary>
		void RefreshListCardReaders()
		{
			if (IsDisposed == false)
			{
				try
				{
					var status = _onlineDeviceDispatcher.GetStatus();

					switch (status.State)
					{
						case OnlineDeviceDispatcherState.Refreshing:
							UpdateOnlineDeviceUIControls(Localization.Messages.SelectCardReaderOnlinePage_GettingCardReaders_Caption, Localization.Messages.SelectCardReaderOnlinePage_GettingCardReaders_Description, true, false);
							break;

						case OnlineDeviceDispatcherState.Error:
							string caption = Localization.Messages.SelectCardReaderOnlinePage_GettingCardReaders_Error;
							UpdateOnlineDeviceUIControls(caption, status.Error.Message, false, true);
							ErrorMessageBox2.Show(this, status.Error, Localization.Messages.WIZ_CARD_READER_ENUM_ERROR, Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
							break;

						default:
							UpdateOnlineDeviceUIControls(String.Empty, String.Empty, false, false);
							break;
					}

					// Only the Idle state refills rows; any other non-error state leaves the list
					// empty.
					if (status.State == OnlineDeviceDispatcherState.Idle)
					{
						_lvTokens.BeginUpdate();

						foreach (var cr in _onlineDeviceDispatcher.GetCardReaders())
						{
							// A reader with no server record shows state 0.
							var _state = (cr.CardReader != null) ? cr.CardReader.State : 0;

							ListViewItem lvItem = new ListViewItem();
							lvItem.Text = cr.ModelName;
							lvItem.UseItemStyleForSubItems = true;
							lvItem.Tag = cr.PhysicalToken;

							// The remembered id is not cleared here, so every dispatcher refresh
							// reselects the same reader.
							if (String.IsNullOrEmpty(m_SelectedTokenId) == false && String.Equals(m_SelectedTokenId, cr.PhysicalToken.TokenId, StringComparison.InvariantCultureIgnoreCase))
								lvItem.Selected = true;

							if (HighlightTokenStates == true)
							{
								if (cr.CardReader != null)
								{
									if (WizardContext.ValidCardReaderStates.Contains(cr.CardReader.State) == false)
										lvItem.BackColor = Color.DarkSalmon;
								}

								if (cr.CardReader != null)
								{
									if (WizardContext.TokenWizardType == TokenWizardType.Register)
										lvItem.BackColor = Color.DarkSalmon;
								}

								if (cr.CardReader != null)
								{
									if (cr.CardReader.UserId != null)
									{
										if (cr.CardReader.UserId != WizardContext.UserId)
											lvItem.BackColor = Color.DarkSalmon;
									}
								}
							}

							ListViewItem.ListViewSubItem Column1 = new ListViewItem.ListViewSubItem();
							Column1.Text = cr.PhysicalToken.TokenId;
							lvItem.SubItems.Add(Column1);

							ListViewItem.ListViewSubItem Column2 = new ListViewItem.ListViewSubItem();
							Column2.Text = LocalizedEnumConverter.ConvertToString(_state);
							lvItem.SubItems.Add(Column2);

							_lvTokens.Items.Add(lvItem);
						}
					}
				}
				finally
				{
					_lvTokens.EndUpdate();

					_lvTokens.Select();
					_lvTokens.Focus();
				}
			}
		}

		#endregion

		/// <summary>
		/// With a dispatcher, the list updates when the dispatcher raises StatusChanged; without
		/// one, this starts a new enumeration unless one is already running.
		/// </summary>
		private void pictureBoxSearch_Click(object sender, EventArgs e)
		{
			if (_onlineDeviceDispatcher != null)
				_onlineDeviceDispatcher.Refresh();
			else
				ListTokensStart();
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
		/// The three columns, model name, token id and state, match the order in which sub-items
		/// are added to each row.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectCardReaderOnlinePage));
			this.lblTokenList = new System.Windows.Forms.Label();
			this._lvTokens = new System.Windows.Forms.ListView();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
			this.pictureBoxSearch = new System.Windows.Forms.PictureBox();
			this.pictureBoxProgress = new System.Windows.Forms.PictureBox();
			this.panelContainer = new System.Windows.Forms.Panel();
			this.tlpWait = new System.Windows.Forms.TableLayoutPanel();
			this.waitUIControl3 = new MelmeLin.Common.UI.HeavyTaskExecutors.WaitUIControl();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).BeginInit();
			this.panelPlaceholder.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSearch)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxProgress)).BeginInit();
			this.panelContainer.SuspendLayout();
			this.tlpWait.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelHint
			// 
			resources.ApplyResources(this.labelHint, "labelHint");
			// 
			// labelDescription
			// 
			resources.ApplyResources(this.labelDescription, "labelDescription");
			// 
			// pictureBoxImage
			// 
			resources.ApplyResources(this.pictureBoxImage, "pictureBoxImage");
			// 
			// panelPlaceholder
			// 
			this.panelPlaceholder.Controls.Add(this.pictureBoxSearch);
			this.panelPlaceholder.Controls.Add(this.pictureBoxProgress);
			this.panelPlaceholder.Controls.Add(this._lvTokens);
			this.panelPlaceholder.Controls.Add(this.lblTokenList);
			this.panelPlaceholder.Controls.Add(this.panelContainer);
			// 
			// lblTokenList
			// 
			resources.ApplyResources(this.lblTokenList, "lblTokenList");
			this.lblTokenList.Name = "lblTokenList";
			// 
			// _lvTokens
			// 
			resources.ApplyResources(this._lvTokens, "_lvTokens");
			this._lvTokens.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
														  this.columnHeader3,
														  this.columnHeader1,
														  this.columnHeader8});
			this._lvTokens.FullRowSelect = true;
			this._lvTokens.MultiSelect = false;
			this._lvTokens.Name = "_lvTokens";
			this._lvTokens.ShowItemToolTips = true;
			this._lvTokens.UseCompatibleStateImageBehavior = false;
			this._lvTokens.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = Localization.Messages.Common_ModelName;
			resources.ApplyResources(this.columnHeader3, "columnHeader3");
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = Localization.Messages.Common_TokenId;
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			// 
			// columnHeader8
			// 
			resources.ApplyResources(this.columnHeader8, "columnHeader8");
			// 
			// pictureBoxSearch
			// 
			this.pictureBoxSearch.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxSearch.Image = global::MelmeLin.Common.UI.Localization.Resources.indicator_arrows_static;
			resources.ApplyResources(this.pictureBoxSearch, "pictureBoxSearch");
			this.pictureBoxSearch.Name = "pictureBoxSearch";
			this.pictureBoxSearch.TabStop = false;
			this.pictureBoxSearch.Click += new System.EventHandler(this.pictureBoxSearch_Click);
			// 
			// pictureBoxProgress
			// 
			this.pictureBoxProgress.Cursor = System.Windows.Forms.Cursors.Default;
			this.pictureBoxProgress.Image = global::MelmeLin.Common.UI.Localization.Resources.indicator_arrows;
			resources.ApplyResources(this.pictureBoxProgress, "pictureBoxProgress");
			this.pictureBoxProgress.Name = "pictureBoxProgress";
			this.pictureBoxProgress.TabStop = false;
			// 
			// panelContainer
			// 
			this.panelContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelContainer.Controls.Add(this.tlpWait);
			resources.ApplyResources(this.panelContainer, "panelContainer");
			this.panelContainer.Name = "panelContainer";
			// 
			// tlpWait
			// 
			this.tlpWait.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this.tlpWait, "tlpWait");
			this.tlpWait.Controls.Add(this.waitUIControl3, 1, 1);
			this.tlpWait.Name = "tlpWait";
			// 
			// waitUIControl3
			// 
			resources.ApplyResources(this.waitUIControl3, "waitUIControl3");
			this.waitUIControl3.BackColor = System.Drawing.SystemColors.Window;
			this.waitUIControl3.Caption = "Обновление подключенных ключевых носителей";
			this.waitUIControl3.Description = "Пожалуйста подождите...";
			this.waitUIControl3.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.waitUIControl3.Mode = MelmeLin.Common.UI.HeavyTaskExecutors.WaitUIControlMode.InProgress;
			this.waitUIControl3.Name = "waitUIControl3";
			// 
			// SelectCardReaderOnlinePage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "SelectCardReaderOnlinePage";
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).EndInit();
			this.panelPlaceholder.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSearch)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxProgress)).EndInit();
			this.panelContainer.ResumeLayout(false);
			this.tlpWait.ResumeLayout(false);
			this.tlpWait.PerformLayout();
			this.ResumeLayout(false);

		}
		Label lblTokenList;
		ColumnHeader columnHeader3;
		ColumnHeader columnHeader1;
		ColumnHeader columnHeader8;
		PictureBox pictureBoxSearch;
		PictureBox pictureBoxProgress;
		/// <summary>
		/// The Tag of each row holds the IPhysicalToken that PhysicalToken and CardReader read
		/// back.
		/// </summary>
		protected ListView _lvTokens;
		private IContainer components;
		Panel panelContainer;
		private TableLayoutPanel tlpWait;
		/// <summary>
		/// Shows the dispatcher's refreshing or error caption and description whenever the list is
		/// hidden.
		/// </summary>
		private HeavyTaskExecutors.WaitUIControl waitUIControl3;
		#endregion
	}
}
