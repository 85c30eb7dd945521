using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using log4net;
using MelmeLin.Common.Tokens;

namespace MelmeLin.Common
{
    /// <summary>
    /// Members of the shared helpers that the callers in the other parts use.
    /// </summary>
    public static partial class Helpers
    {
        /// <summary>
        /// Throws ArgumentNullException when value is null (same check as SYRERIX.Common.Helpers).
        /// </summary>
        public static void CheckNull(object value, string name)
        {
            SYRERIX.Common.Helpers.CheckNull(value, name);
        }

        /// <summary>
        /// Throws when value is null or empty (same check as SYRERIX.Common.Helpers).
        /// </summary>
        public static void CheckNullOrEmpty(string value, string name)
        {
            SYRERIX.Common.Helpers.CheckNullOrEmpty(value, name);
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
                action(item);
        }

        /// <summary>
        /// Cuts the text to at most maxLength characters; null stays null.
        /// </summary>
        public static string TruncateString(string value, int maxLength)
        {
            if (value == null || value.Length <= maxLength)
                return value;
            return value.Substring(0, maxLength);
        }

        public static string ByteArrayToHexString(byte[] data)
        {
            return ByteArrayToHexString(data, string.Empty);
        }

        /// <summary>
        /// Upper-case hex digits, bytes joined by separator: {0x0A, 0xFF} with "-" gives "0A-FF".
        /// </summary>
        public static string ByteArrayToHexString(byte[] data, string separator)
        {
            if (data == null)
                return null;
            return string.Join(separator ?? string.Empty, data.Select(b => b.ToString("X2")).ToArray());
        }

        /// <summary>
        /// Reverse of ByteArrayToHexString without separator; "-" and blanks between bytes are skipped.
        /// </summary>
        public static byte[] HexStringToByteArray(string hex)
        {
            if (hex == null)
                return null;
            string digits = new string(hex.Where(c => c != '-' && !char.IsWhiteSpace(c)).ToArray());
            if (digits.Length % 2 != 0)
                throw new FormatException("Odd number of hex digits: " + hex);
            var result = new byte[digits.Length / 2];
            for (int i = 0; i < result.Length; i++)
                result[i] = Convert.ToByte(digits.Substring(i * 2, 2), 16);
            return result;
        }

        public static bool OnlyHexInString(string text)
        {
            return !string.IsNullOrEmpty(text) && text.All(Uri.IsHexDigit);
        }

        /// <summary>
        /// Name of the account that runs the process, as DOMAIN\user.
        /// </summary>
        public static string GetCurrentUserName()
        {
            using (var identity = WindowsIdentity.GetCurrent())
                return identity.Name;
        }

        /// <summary>
        /// True when the account that runs the process belongs to a domain, not to this computer.
        /// </summary>
        public static bool IsCurrentUserInDomain()
        {
            return !string.Equals(Environment.UserDomainName, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// SID of this computer (the account named after the computer).
        /// </summary>
        public static SecurityIdentifier LocalComputerSid
        {
            get
            {
                return (SecurityIdentifier)new NTAccount(Environment.MachineName).Translate(typeof(SecurityIdentifier));
            }
        }

        public static string LocalComputerSidAsString
        {
            get { return LocalComputerSid.Value; }
        }

        public static string GetX509ChainStatusFlagInfo(X509ChainStatusFlags status)
        {
            return string.Format("Chain status: {0}", status);
        }

        public static string GetX509UsageFlagName(X509KeyUsageFlags flag)
        {
            return flag.ToString();
        }

        public static void LogInitAppletParams(ILog log, IEnumerable<IAppletInitParam> initParams)
        {
            if (initParams == null)
                return;
            foreach (IAppletInitParam p in initParams)
                log.DebugFormat("Applet init parameter {0} ({1}): value '{2}', default '{3}', range {4}..{5}",
                    p.Id, p.ParamType, p.Value, p.DefaultValue, p.Min, p.Max);
        }

        /// <summary>
        /// Runs the action on this thread; an exception is logged and goes no further.
        /// </summary>
        public static void ActionSyncAndSafe(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                logger.Error("Action failed.", ex);
            }
        }

        /// <summary>
        /// Runs the action on a pool thread; an exception is logged and goes no further.
        /// </summary>
        public static void ActionAsyncAndSafe(Action action)
        {
            ThreadPool.QueueUserWorkItem(state => ActionSyncAndSafe(action));
        }

        /// <summary>
        /// Runs the action on the control's thread and waits for it (its callers read what it sets
        /// and catch what it throws), or here when the control has no window yet.
        /// </summary>
        public static void InvokeAsync(Control control, Action action)
        {
            if (control != null && control.IsHandleCreated && !control.IsDisposed)
                control.Invoke(action);
            else
                action();
        }

        public static void RaiseEventSyncAndSafe(this EventHandler handler, object sender)
        {
            RaiseSafe(handler, false, sender, EventArgs.Empty);
        }

        public static void RaiseEventSyncAndSafe<T>(this EventHandler<T> handler, object sender, T args) where T : EventArgs
        {
            RaiseSafe(handler, false, sender, args);
        }

        public static void RaiseEventAsyncAndSafe(this EventHandler handler, object sender)
        {
            RaiseSafe(handler, true, sender, EventArgs.Empty);
        }

        public static void RaiseEventAsyncAndSafe<T>(this EventHandler<T> handler, object sender, T args) where T : EventArgs
        {
            RaiseSafe(handler, true, sender, args);
        }

        /// <summary>
        /// Calls every subscriber apart, so one that throws does not stop the others. A subscriber
        /// that is a control is called on its own thread.
        /// </summary>
        private static void RaiseSafe(Delegate handler, bool async, object sender, EventArgs args)
        {
            if (handler == null)
                return;
            foreach (Delegate d in handler.GetInvocationList())
            {
                Delegate subscriber = d;
                Action call = () => ActionSyncAndSafe(() => subscriber.DynamicInvoke(sender, args));
                var target = subscriber.Target as ISynchronizeInvoke;
                // A control without a window (a closed dialog) is called here, as .NET's
                // InvokeRequired answers for it (Mono's answers by the creating thread and throws).
                if (target != null && target.InvokeRequired && !(target is Control && !((Control)target).IsHandleCreated))
                {
                    if (async)
                        target.BeginInvoke(call, null);
                    else
                        target.Invoke(call, null);
                }
                else if (async)
                    ActionAsyncAndSafe(call);
                else
                    call();
            }
        }

        /// <summary>
        /// SHA-256 of the file as upper-case hex (the form the update package lists carry).
        /// </summary>
        public static string CalculateCheckSum(string filePath)
        {
            using (var stream = File.OpenRead(filePath))
            using (var sha = SHA256.Create())
                return ByteArrayToHexString(sha.ComputeHash(stream));
        }

        /// <summary>
        /// Messages of the exception and all its inner exceptions, one a line.
        /// </summary>
        public static string GetInnerExceptionsMessage(Exception ex)
        {
            var messages = new List<string>();
            for (Exception e = ex; e != null; e = e.InnerException)
                messages.Add(e.Message);
            return string.Join(Environment.NewLine, messages.ToArray());
        }

        /// <summary>
        /// Runs the action for the named operation; a failure is logged and thrown on.
        /// </summary>
        public static void Do(Action action, string operationName, ILog log)
        {
            log.DebugFormat("{0} started.", operationName);
            try
            {
                action();
            }
            catch (Exception ex)
            {
                log.Error(operationName + " failed.", ex);
                throw;
            }
            log.DebugFormat("{0} finished.", operationName);
        }

        public static byte[] GetBytes(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }

        /// <summary>
        /// Window handle to pass as the owner of a native dialog.
        /// </summary>
        public static IntPtr GetParentWindowForInterop(IntPtr handle)
        {
            return handle;
        }

        /// <summary>
        /// Grey copy of the image (luminance weights 0.3, 0.59, 0.11).
        /// </summary>
        public static Bitmap MakeGrayscale3(Bitmap original)
        {
            var result = new Bitmap(original.Width, original.Height);
            using (Graphics g = Graphics.FromImage(result))
            using (var attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(new ColorMatrix(new[]
                    {
                        new[] { .3f, .3f, .3f, 0, 0 },
                        new[] { .59f, .59f, .59f, 0, 0 },
                        new[] { .11f, .11f, .11f, 0, 0 },
                        new[] { 0f, 0, 0, 1, 0 },
                        new[] { 0f, 0, 0, 0, 1 }
                    }));
                g.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height),
                    0, 0, original.Width, original.Height, GraphicsUnit.Pixel, attributes);
            }
            return result;
        }

        /// <summary>
        /// Full DNS name of this computer (host and domain).
        /// </summary>
        public static string GetWorkStationFullName()
        {
            IPGlobalProperties properties = IPGlobalProperties.GetIPGlobalProperties();
            return string.IsNullOrEmpty(properties.DomainName)
                ? properties.HostName
                : properties.HostName + "." + properties.DomainName;
        }

        /// <summary>
        /// DNS name under which this computer resolves.
        /// </summary>
        public static string DnsName
        {
            get
            {
                try
                {
                    return Dns.GetHostEntry(Dns.GetHostName()).HostName;
                }
                catch (Exception ex)
                {
                    logger.Warn("Error resolving the computer DNS name", ex);
                    return GetWorkStationFullName();
                }
            }
        }

        /// <summary>
        /// Name of the operating system as it calls itself (WMI caption), else the version string.
        /// </summary>
        public static string OSFriendlyName
        {
            get
            {
                try
                {
                    using (var searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem"))
                    {
                        var os = searcher.Get().OfType<ManagementBaseObject>().FirstOrDefault();
                        if (os != null && os["Caption"] != null)
                            return os["Caption"].ToString();
                    }
                }
                catch (Exception ex)
                {
                    logger.Debug("WMI has no operating system caption", ex);
                }
                return Environment.OSVersion.ToString();
            }
        }
    }
}
