/*
 * Checks that ExceptionHelper.ShowError turns a CommunicationException into a dialog with its
 * localized EAP error: the connection error normally, and the quota error when the inner exception
 * is a QuotaExceededException. The call runs on its own STA thread, where a timer reads and closes
 * the modal dialog, so the blocking call returns and the test can check the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using MelmeLin.Common.Exceptions;
using Xunit;

namespace MelmeLin.Common.Tests
{
    public class ExceptionHelperTests
    {
        [Theory]
        [InlineData(false, "E_EAP_CLIENT_CONN_ERROR")]
        [InlineData(true, "E_EAP_QUOTA_EXCEEDED")]
        public void CommunicationErrorIsShownAsItsLocalizedEapError(bool quota, string code)
        {
            Exception error = quota
                ? new CommunicationException("server down", new QuotaExceededException("quota"))
                : new CommunicationException("server down");

            string shown = ShowAndRead(() => ExceptionHelper.ShowError(null, error, null, "Caption",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning));

            // StartsWith allows the dialog to show more label text after the localized message.
            Assert.StartsWith("Caption: " + new EAPLocaleException(code).Message, shown);
        }

        // Runs the call on an STA thread as the program's UI thread; a timer in the dialog's message
        // loop reads the open modal dialog (caption and labels) and closes it.
        private static string ShowAndRead(Action show)
        {
            var shown = new List<string>();
            // WinForms dialogs need an STA thread with a message loop, which the modal dialog
            // itself provides.
            var thread = new Thread(() =>
            {
                // A WinForms timer ticks on the loop of the thread that created it, which the
                // modal dialog keeps pumping, so the tick runs while ShowError blocks.
                using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
                {
                    timer.Tick += delegate
                    {
                        // Copied with ToArray first because closing a form changes
                        // Application.OpenForms during the loop.
                        foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToArray())
                        {
                            shown.Add(form.Text + ": " + string.Join(" ", form.Controls.OfType<Label>().Select(l => l.Text)));
                            form.Close();
                        }
                    };
                    timer.Start();
                    show();
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromMinutes(1)));
            // The thread must finish within a minute, and exactly one dialog must have been seen.
            return Assert.Single(shown);
        }
    }
}
