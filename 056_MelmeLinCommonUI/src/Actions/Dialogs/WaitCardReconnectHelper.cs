/*
 * Shows a modal wait dialog while the user pulls out and reinserts a smart card, and closes it
 * once the card is back. The constructor attaches CardRemoved and CardInserted to the device
 * detector's card events. CardRemoved records the removal once the context reports the token as
 * disconnected. CardInserted acts only after such a removal: it shows a message and posts WM_CLOSE
 * to the dialog window, which ends the ShowDialog call made by ShowWaitForm. Callers construct the
 * helper, call ShowWaitForm, then Dispose to detach the handlers and dispose the dialog.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.Localization;
using MelmeLin.Common.UI.Wizards.Tokens;
using SYRERIX.Common.DeviceDetection;

namespace MelmeLin.Common.UI.Actions.Dialogs
{
	
	public class WaitCardReconnectHelper: IDisposable
	{
		private TokenWizardContext _context;
		private ITokenService _tokenService;
		private DeviceDetector _deviceDetector;
		private bool _cardWasRemoved;
		private bool _cardWasInserted;
		private IWin32Window _window;
		private WaitCardReconnectDialog waitCardReconnectDialog;

		const uint WM_CLOSE = 0x10;
		[DllImport("user32.Dll", EntryPoint = "PostMessage")]
		private static extern int PostMessage(IntPtr hWnd, uint msg, int wParam, int lParam);
		[DllImport("user32.dll", EntryPoint = "FindWindow", SetLastError = true)]
		static extern IntPtr FindWindowByCaption(IntPtr ZeroOnly, string lpWindowName);

		public WaitCardReconnectHelper(TokenWizardContext context, ITokenService tokenService, IWin32Window window)
		{
			_context = context;
			_tokenService = tokenService;
			_window = window;
			_deviceDetector = DeviceDetector.GetDeviceDetector();
			_deviceDetector.OnCardInserted += CardInserted;
			_deviceDetector.OnCardRemoved += CardRemoved;
		}

		public void ShowWaitForm()
		{
			waitCardReconnectDialog = new WaitCardReconnectDialog();
			ShowDialogSafely(waitCardReconnectDialog, _window);
		}

		private void CardInserted()
		{
			// Insertion events are ignored until a removal has been recorded, while no dialog
			// exists, or while the context does not report the token as connected.
			if (_cardWasRemoved && waitCardReconnectDialog != null && _context.IsTokenConnected(_tokenService)) 
			{
				_cardWasInserted = true;
				waitCardReconnectDialog.ShowActionInfo(string.Format(Messages.WaitCardReconnectHelper_CardInserted, _context.Token.GlobalId));
				// The dialog window is found by its caption and closed with a posted WM_CLOSE,
				// which queues the close on the dialog's own message loop. If no window has that
				// caption, the handle is zero, nothing is posted and the dialog stays open.
				IntPtr windowPtr = FindWindowByCaption(IntPtr.Zero, waitCardReconnectDialog.Text);
				if (windowPtr.ToInt32() != 0)
				{
					PostMessage(windowPtr, WM_CLOSE, 0, 0);
				}
			}
		}

		private void CardRemoved()
		{
			// After an insertion is recorded, later removals are ignored, so the flags only move
			// forward: first removed, then inserted.
			if (!_cardWasInserted && !_context.IsTokenConnected(_tokenService))
			{
				_cardWasRemoved = true;
				// The field is read once into a local, so the null check and the call use the same
				// reference.
				WaitCardReconnectDialog dialog = waitCardReconnectDialog;
				if (dialog != null)
				{
					dialog.ShowActionInfo(string.Format(Messages.WaitCardReconnectHelper_CardRemoved, _context.Token.GlobalId));
				}
			}
		}

		public void Dispose()
		{
			if (_deviceDetector != null)
			{
				// Detaching the handlers keeps the detector from calling back into this helper
				// after disposal.
				_deviceDetector.OnCardInserted -= CardInserted;
				_deviceDetector.OnCardRemoved -= CardRemoved;
			}

			if (waitCardReconnectDialog != null)
			{
				waitCardReconnectDialog.Dispose();
			}
		}


		private delegate DialogResult ShowDialogSafelyDelegate(Form childForm, IWin32Window owner);
		private static DialogResult ShowDialogSafelyImpl(Form childForm, IWin32Window owner)
		{
			return childForm.ShowDialog(owner);
		}	
		/// <summary>
		/// The owner is cast to Form, so it must be a Form at runtime. When called off that form's
		/// thread, the call goes through Invoke, which blocks until the dialog closes and returns
		/// its result.
		/// </summary>
		public static DialogResult ShowDialogSafely(Form childForm, IWin32Window owner)
		{
			Form parentForm = (Form)owner;
			if (parentForm.InvokeRequired)
			{
				// Use Control.Invoke to call the ShowDialogSafelyImpl method on the UI thread.
				return (DialogResult)parentForm.Invoke(new ShowDialogSafelyDelegate(ShowDialogSafelyImpl), new object[] { childForm, owner });
			}
			else
				return ShowDialogSafelyImpl(childForm, owner);
		}
	}
}
