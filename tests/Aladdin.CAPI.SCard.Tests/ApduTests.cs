/*
 * Exercises CBaseApduApplet, CBaseErrorApp and CApduAppletInfo against Card, an in-memory session
 * that records raw commands and returns queued raw replies. Applet supplies a fixed AID and
 * answers IApduInfo itself, so version formatting can be checked without card data. Each test
 * queues exactly the replies its calls consume; Dequeue throws if a call sends more commands than
 * expected.
 */
using System;
using System.Collections.Generic;
using Aladdin.CAPI.SCard.Apdu;
using Xunit;

namespace Aladdin.CAPI.SCard.Tests
{
    // APDU applet base (025): the SELECT it builds and the status words it reads, on bytes the
    // test gives as the card's replies.
    public class ApduTests
    {
        /// <summary>
        /// The five-byte AID makes the SELECT's length byte 05.
        /// </summary>
        static readonly byte[] Aid = { 0xA0, 0x00, 0x00, 0x01, 0x64 };

        // the card: records the commands and answers each with the next reply
        class Card : IReaderSession
        {
            /// <summary>
            /// Replies are returned as stored: data bytes first, status word last.
            /// </summary>
            public Queue<byte[]> Replies = new Queue<byte[]>();
            public List<byte[]> Commands = new List<byte[]>();
            /// <summary>
            /// This holds the max argument of the most recent command.
            /// </summary>
            public int Max;
            public IReader Reader { get { return null; } }
            public void Lock() {}
            public void Unlock() {}
            public bool IsLocked() { return false; }
            public byte[] SendControl(int code, byte[] data, int max) { throw new NotSupportedException(); }
            public byte[] SendCommand(byte[] data, int max) { Commands.Add(data); Max = max; return Replies.Dequeue(); }
        }

        class Applet : CBaseApduApplet, IApduInfo
        {
            public Applet(IReaderSession session) : base(session) {}
            protected override IApduError ErrorApp { get { return new CBaseErrorApp(); } }
            protected override byte[] Aid { get { return ApduTests.Aid; } }
            /// <summary>
            /// The applet returns itself as its info source, so CApduAppletInfo reads versions from
            /// the methods below.
            /// </summary>
            public override IApduInfo InfoApp { get { return this; } }

            public bool IsFips() { return true; }
            /// <summary>
            /// The hardware version is bytes 01 0A, which formats as "01-0A"; the software version
            /// is 07.
            /// </summary>
            public byte[] Version(TInfoType type) { return type == TInfoType.hardware ? new byte[] { 1, 0x0A } : new byte[] { 7 }; }
            public byte[] Id(TInfoType type) { return new byte[0]; }
            public TApduColor Color() { return TApduColor.UNKNOWN; }
            public uint FreeMemory() { return 0; }
            public uint TotalMemory() { return 0; }
            public byte[] Random(ushort size) { return new byte[size]; }
        }

        [Fact]
        public void SelectSendsAidAndReadsStatusWord()
        {
            var card = new Card();
            // The first SELECT gets 9000 and the second 6A88.
            card.Replies.Enqueue(new byte[] { 0x90, 0x00 });
            card.Replies.Enqueue(new byte[] { 0x6A, 0x88 });
            var applet = new Applet(card);

            applet.SelectApplet();
            // SELECT is header 00 A4 04 00, then length 05 and the AID, with no Le byte.
            Assert.Equal(new byte[] { 0x00, 0xA4, 0x04, 0x00, 0x05, 0xA0, 0x00, 0x00, 0x01, 0x64 }, card.Commands[0]);
            // SELECT asks the session for up to 256 reply bytes.
            Assert.Equal(256, card.Max);

            Assert.Equal(CApduConstants.TApduErrorCodes.SW_NOT_FOUND, Assert.Throws<CApduException>(() => applet.SelectApplet()).ErrorCode);
        }

        [Fact]
        public void CheckIfExistIsTrueOnlyForSuccess()
        {
            var card = new Card();
            // Data before 9000 still counts as success, because the status is read from the last
            // two bytes.
            card.Replies.Enqueue(new byte[] { 0x01, 0x02, 0x90, 0x00 });
            card.Replies.Enqueue(new byte[] { 0x6A, 0x82 });
            // A one-byte reply carries no full status word and gives false, not an exception.
            card.Replies.Enqueue(new byte[] { 0x90 });
            var applet = new Applet(card);

            Assert.True(applet.CheckIfExist());
            Assert.False(applet.CheckIfExist());
            Assert.False(applet.CheckIfExist());
        }

        [Theory]
        [InlineData(0x6110, null)]
        [InlineData(0x6200, CApduConstants.TApduErrorCodes.SW_CARD_WARNING)]
        [InlineData(0x6286, CApduConstants.TApduErrorCodes.UNKNOWN)]
        [InlineData(0x63C2, CApduConstants.TApduErrorCodes.SW_WRONG_PIN)]
        [InlineData(0x6381, CApduConstants.TApduErrorCodes.SW_FILE_WRITE)]
        [InlineData(0x6A84, CApduConstants.TApduErrorCodes.SW_CARD_ERROR)]
        [InlineData(0x6A80, CApduConstants.TApduErrorCodes.SW_WRONG_DATA)]
        [InlineData(0x6D00, CApduConstants.TApduErrorCodes.SW_PARAMETERS)]
        [InlineData(0x6981, CApduConstants.TApduErrorCodes.SW_FILE_STATE)]
        [InlineData(0x6A88, CApduConstants.TApduErrorCodes.SW_NOT_FOUND)]
        [InlineData(0x6A8A, CApduConstants.TApduErrorCodes.SW_FOUND)]
        [InlineData(0x6F01, CApduConstants.TApduErrorCodes.SW_TECH)]
        public void StatusWordsMapToErrors(int sw, CApduConstants.TApduErrorCodes? expected)
        {
            var errors = new CBaseErrorApp();
            // sw >> 8 gives the high byte and the cast to byte keeps the low one.
            ushort code = errors.ExtractErrorCode(new byte[] { 0x55, (byte)(sw >> 8), (byte)sw });
            Assert.Equal(sw, code);

            Exception e = Record.Exception(() => errors.ThrowError(code));
            // A null expectation means ThrowError returns normally for that status word.
            if (expected == null) Assert.Null(e);
            else Assert.Equal(expected.Value, Assert.IsType<CApduException>(e).ErrorCode);
        }

        [Fact]
        public void AppletInfoSelectsAppletAndFormatsVersions()
        {
            var card = new Card();
            // Each version call selects the applet first, so two calls take two 9000 replies and
            // leave two commands.
            card.Replies.Enqueue(new byte[] { 0x90, 0x00 });
            card.Replies.Enqueue(new byte[] { 0x90, 0x00 });
            IAppletInfo info = new CApduAppletInfo(new Applet(card));

            Assert.Equal("01-0A", info.hardwareVersion());
            Assert.Equal("07", info.softwareVersion());
            Assert.Equal(2, card.Commands.Count);
        }
    }
}
