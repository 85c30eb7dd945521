using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Aladdin.GUI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Aladdin.CAPI.GUI.Tests
{
    // Runs a test body on its own STA thread, as the program's UI thread.
    internal static class Ui
    {
        public static void Run(Action body)
        {
            ExceptionDispatchInfo error = null;
            var thread = new Thread(() => { try { body(); } catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); } });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromMinutes(5)));
            if (error != null) error.Throw();
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }
    }

    // Answers the modal dialogs that the form's handlers open, in the order queued, the way a user
    // would: a timer on the UI thread runs inside each dialog's message loop. An ErrorDialog is
    // recorded and closed.
    internal sealed class Dialogs : IDisposable
    {
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
        private readonly Queue<Action<Form>> answers = new Queue<Action<Form>>();
        private readonly HashSet<Form> seen = new HashSet<Form>();
        public readonly List<string> Errors = new List<string>();

        public Dialogs()
        {
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (!form.Visible || !form.Modal || seen.Contains(form)) continue;
                    seen.Add(form);
                    if (form is ErrorDialog)
                    {
                        Errors.Add(form.Text + ": " + Ui.Find<TextBox>(form, "textError").Text); form.Close();
                    }
                    else if (answers.Count > 0)
                    {
                        try { answers.Dequeue()(form); }
                        catch (Exception e) { Errors.Add(e.ToString()); form.Close(); }
                    }
                }
            };
            timer.Start();
        }

        public Dialogs Then(Action<Form> answer) { answers.Enqueue(answer); return this; }

        public int Pending { get { return answers.Count; } }

        public void Dispose() { timer.Dispose(); }
    }
}
