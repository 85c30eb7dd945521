/*
 * Scaffolding shared by the UI tests. Fake builds interface objects from a table of per-member
 * answers through a remoting proxy. Ui keeps one background STA thread running a message loop.
 * Every form is created on that thread, and every control is read or changed there through Invoke.
 * Tests call Run first, then WaitForm to find the shown window, then Do, On and WaitFor to act and
 * poll. The static host control is shared by all tests, which is why test parallelization is
 * disabled for the assembly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MelmeLin.Common.UI.Tests
{
    /// <summary>An object of interface T whose called members answer from the given functions (else default).</summary>
    class Fake<T> : RealProxy
    {
        /// <summary>
        /// Keyed by the method name as the proxy sees it. Property getters arrive as "get_X", and
        /// overloads of one name share a single entry.
        /// </summary>
        private readonly Dictionary<string, Func<object[], object>> m_Members = new Dictionary<string, Func<object[], object>>();

        public Fake() : base(typeof(T)) { }

        public Fake<T> On(string member, Func<object[], object> answer)
        {
            // A later On for the same member replaces the earlier answer.
            m_Members[member] = answer;
            return this;
        }

        public T Object { get { return (T)GetTransparentProxy(); } }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var args = call.Args;
            var type = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
            Func<object[], object> answer;
            object result = null;
            // When an answer throws, the exception goes back to the caller as the call's
            // exception. This lets a handler answer fail the wizard's operation.
            if (m_Members.TryGetValue(call.MethodName, out answer))
            {
                try { result = answer(args); }
                catch (Exception ex) { return new ReturnMessage(ex, call); }
            }
            else if (type.IsValueType && type != typeof(void))
                result = Activator.CreateInstance(type);
            // Void methods return null even when their answer produced a value; the ChangeUserPin
            // answer, for example, yields its assignment.
            if (type == typeof(void))
                result = null;
            // The args array is returned as the out arguments. An answer that assigns args[i]
            // therefore sets that out or ref parameter.
            return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
        }
    }

    /// <summary>Runs a form on its own UI thread and reaches into it.</summary>
    static class Ui
    {
        private static Control s_Host;

        /// <summary>Shows the form on the one UI thread of the tests (Mono's WinForms keeps the first UI thread's synchronization context).</summary>
        public static void Run(Func<Form> create)
        {
            // The first call starts the UI thread, and later calls reuse it.
            if (s_Host == null)
            {
                var ready = new ManualResetEvent(false);
                // The host control gets its handle before ready is signalled, so Invoke on it
                // works. Application.Run with no form keeps the message loop alive for all later
                // tests.
                var thread = new Thread(() => { s_Host = new Control(); s_Host.CreateControl(); ready.Set(); Application.Run(); });
                thread.SetApartmentState(ApartmentState.STA);
                // A background thread does not keep the test process alive after the tests end.
                thread.IsBackground = true;
                thread.Start();
                ready.WaitOne();
            }
            // create runs on the UI thread, so the new form belongs to that thread's message loop.
            Do(s_Host, () => create().Show());
        }

        public static Form WaitForm(Func<Form, bool> match, int timeout = 20000)
        {
            var watch = Stopwatch.StartNew();
            // Polls every 100 ms. The default timeout is 20 seconds.
            while (watch.ElapsedMilliseconds < timeout)
            {
                // OpenForms is copied before filtering, so the match runs over a fixed snapshot.
                var form = Application.OpenForms.Cast<Form>().ToArray().FirstOrDefault(f => f.IsHandleCreated && f.Visible && match(f));
                if (form != null)
                    return form;
                Thread.Sleep(100);
            }
            throw new TimeoutException("No such window");
        }

        public static R On<R>(Control control, Func<R> func)
        {
            // Invoke blocks until func has run on the control's thread, then returns its result.
            return (R)control.Invoke(func);
        }

        public static void Do(Control control, Action action)
        {
            control.Invoke(action);
        }

        /// <summary>Waits until the condition, read on the control's thread, holds.</summary>
        public static void WaitFor(Control control, Func<bool> condition, int timeout = 20000)
        {
            var watch = Stopwatch.StartNew();
            // Each check runs on the UI thread. The test thread sleeps between checks.
            while (!On(control, condition))
            {
                // On timeout, the message lists each open form's title with the type names of its
                // visible wizard pages.
                if (watch.ElapsedMilliseconds > timeout)
                    throw new TimeoutException(string.Join(", ", Application.OpenForms.Cast<Form>().ToArray()
                        .Select(f => f.Text + ": " + string.Join(" ", On(f, () => All(f).Where(c => c.Visible && c is SYRERIX.WizardFramework.CustomPage).Select(c => c.GetType().Name).ToArray())))));
                Thread.Sleep(100);
            }
        }

        public static IEnumerable<Control> All(Control control)
        {
            // Walks depth-first, yielding each child before that child's own descendants.
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (var grandChild in All(child))
                    yield return grandChild;
            }
        }

        /// <summary>Clicks a link label as the user does.</summary>
        public static void ClickLink(LinkLabel label)
        {
            // Raises the protected OnLinkClicked through reflection, passing the label's first
            // link, or null if it has none.
            typeof(LinkLabel).GetMethod("OnLinkClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(label, new object[] { new LinkLabelLinkClickedEventArgs(label.Links.Count > 0 ? label.Links[0] : null) });
        }

        /// <summary>Fails with the window's layout faults: shown controls that cover one another or stand outside their parent.</summary>
        public static void AssertLaidOut(Control window)
        {
            // The faults are computed on the UI thread. An empty string means the layout has none,
            // and otherwise the text becomes the assertion message.
            string faults = On(window, () => WindowLayout.Faults(window));
            Xunit.Assert.True(faults == "", faults);
        }

        /// <summary>The visible control of that name in the form.</summary>
        public static Control Find(Control form, string name)
        {
            // First throws if no visible control has that name.
            return All(form).First(c => c.Name == name && c.Visible);
        }
    }
}
