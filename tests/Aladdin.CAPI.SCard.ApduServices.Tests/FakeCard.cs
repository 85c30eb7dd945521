/*
 * Provides the scripted card session and applet provider that ApduServicesTests uses. FakeCard
 * writes each command as uppercase hex and answers it with the next queued hex string; running out
 * of answers throws InvalidOperationException from Dequeue. TestAppletProvider is named in the
 * test configuration, and it reports its applet only when a SELECT of the applet's AID succeeds on
 * the given session.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Aladdin.CAPI.SCard.Apdu;

namespace Aladdin.CAPI.SCard.ApduServices.Tests
{
    // A card the test makes: answers the commands in order with the hex answers it is given and
    // keeps the commands it was sent.
    class FakeCard : IReaderSession
    {
        /// <summary>
        /// One answer is consumed per SendCommand, in order, and the max argument is ignored.
        /// </summary>
        readonly Queue<string> answers;
        public readonly List<string> Commands = new List<string>();
        /// <summary>
        /// Lock only counts upward, so tests can check how many times the lock was taken while
        /// IsLocked shows whether it was released.
        /// </summary>
        public int Locks;
        bool locked;

        public FakeCard(params string[] answers) { this.answers = new Queue<string>(answers); }

        public IReader Reader { get { return null; } }
        public void Lock() { locked = true; Locks++; }
        public void Unlock() { locked = false; }
        public bool IsLocked() { return locked; }
        /// <summary>
        /// Any use of the control channel fails outright.
        /// </summary>
        public byte[] SendControl(int code, byte[] data, int max) { throw new NotSupportedException(); }
        public byte[] SendCommand(byte[] data, int max)
        {
            Commands.Add(new SoapHexBinary(data).ToString());
            return SoapHexBinary.Parse(answers.Dequeue()).Value;
        }
    }

    // An applet provider of the token environment that finds its applet by SELECT (025).
    public class TestAppletProvider : IAppletProvider, IAppletDescription
    {
        /// <summary>
        /// The configuration's applet id and the "appletID" identity value both carry this GUID.
        /// </summary>
        public static readonly Guid AppletId = new Guid("DBBF8885-DBD3-416E-A112-39108869BF0E");

        /// <summary>
        /// The environment argument is accepted but not kept.
        /// </summary>
        public TestAppletProvider(IEnvironment environment) {}

        class Applet : CBaseApduApplet, IApplet
        {
            public Applet(IReaderSession session, IAppletDescription description) : base(session) { Description = description; }
            public IAppletDescription Description { get; private set; }
            public IAppletService GetAppletService(Type serviceType) { return null; }
            protected override IApduError ErrorApp { get { return new CBaseErrorApp(); } }
            /// <summary>
            /// These are the bytes CBaseApduApplet puts into its SELECT.
            /// </summary>
            protected override byte[] Aid { get { return new byte[] { 0xA0, 0x00, 0x00, 0x04, 0x48 }; } }
        }

        public LockRequierdEnum LockRequired { get { return LockRequierdEnum.notUsed; } }
        public IAppletDescription[] SupportedApplets { get { return new IAppletDescription[] { this }; } }
        public IApplet[] GetSCardApplets(IReaderSession session)
        {
            Applet applet = new Applet(session, this);
            // CheckIfExist sends the SELECT; any answer other than success (e.g. 6A82) gives an
            // empty array rather than an exception.
            return applet.CheckIfExist() ? new IApplet[] { applet } : new IApplet[0];
        }

        public Guid Id { get { return AppletId; } }
        public string DisplayName(CultureInfo culture) { return "TEST"; }
        public Type ResponseGenerator { get { return null; } }
        public FormatParams GetFormatParams() { return null; }
        public IEnumerable<EnviromentIssue> checkEnviroment() { return new EnviromentIssue[0]; }
        public IProvider[] AvailableProviders { get { return new IProvider[0]; } }
        public string[] SupportedProviders { get { return new string[0]; } }
        public IAppletServiceDescription[] AvailableServices { get { return new IAppletServiceDescription[0]; } }
        public uint MinOperationAllowebleMemorySpace { get { return 0; } }
    }
}
