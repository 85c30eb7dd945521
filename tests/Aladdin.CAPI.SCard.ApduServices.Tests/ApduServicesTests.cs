/*
 * Tests the APDU services against FakeCard, whose answers each test scripts in hex. Each test
 * builds a service, verifier or token model, runs it on the card, then checks the exact commands
 * sent and the values or exceptions that come back. Env writes a token configuration to a
 * temporary file and loads it through TokenEnvironment, so collectors, verifiers and the model are
 * created from class names. No state is shared between tests; each one builds its own environment
 * and card.
 */
using System;
using System.IO;
using Aladdin.CAPI.SCard.Apdu;
using Aladdin.CAPI.SCard.PCSC;
using Xunit;

namespace Aladdin.CAPI.SCard.ApduServices.Tests
{
    // The APDU services on answers the test makes: commands built and answers read.
    public class ApduServicesTests
    {
        /// <summary>
        /// This suffix turns the class names in the configuration into assembly-qualified type
        /// names.
        /// </summary>
        const string Asm = ", Aladdin.CAPI.SCard.ApduServices";
        // CPLC: IC type 5040, OS 4791 level 0100, fabricated 4123 (day 123 of a year ending in 4),
        // IC serial 1234ABCD
        const string Cplc = "9F7F2A479050404791635101004123" + "1234ABCD0001" + "000000000000000000000000000000000000000000000000";
        /// <summary>
        /// These are the exact hex commands expected when unique data is read: SelectIsd first,
        /// then GetCplc, which Cplc + "9000" answers.
        /// </summary>
        const string SelectIsd = "00A4040007A0000001510000", GetCplc = "80CA9F7F00";

        // the token environment from a token section: the test's applet provider, SCardEnumApplets,
        // and a model whose unique data eTokenISDRead reads
        static TokenEnvironment Env()
        {
            // Each call writes a new uniquely named file, so environments never read each other's
            // configuration.
            string path = Path.Combine(Path.GetTempPath(), "apdu-" + Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(path, "<configuration><configSections><section name=\"token\" " +
                "type=\"Aladdin.CAPI.Environment.TokenSection, Aladdin.CAPI.Environment\" /></configSections><token>" +
                "<applets><applet name=\"TEST\" displayName=\"TEST\" id=\"" + TestAppletProvider.AppletId + "\"><limits /></applet></applets>" +
                "<services><service class=\"" + typeof(TestAppletProvider).AssemblyQualifiedName + "\" /></services>" +
                "<tokenIdentity><identityCollectors><collector name=\"applets\" class=\"Aladdin.CAPI.SCard.ApduServices.SCardEnumApplets" + Asm + "\" /></identityCollectors>" +
                "<identityVerifiers><verifier name=\"gost\" class=\"Aladdin.CAPI.SCard.ApduServices.eTokenGostVerifier" + Asm + "\" priority=\"1\" /></identityVerifiers>" +
                "<uniqueCollectors><collector name=\"isd\" class=\"Aladdin.CAPI.SCard.ApduServices.eTokenISDRead" + Asm + "\" /></uniqueCollectors>" +
                "<models><model name=\"JaCarta\" id=\"" + Guid.NewGuid() + "\" atr=\"3B00\" atrMask=\"FF00\" formFactor=\"USB\" memory=\"72K\" identifyMethodName=\"gost\" uniqueCollector=\"isd\">" +
                "<installedApplets><applet name=\"TEST\" /></installedApplets></model></models></tokenIdentity></token></configuration>");
            TokenEnvironment env = new TokenEnvironment(null);
            env.InitEnvironment(path);
            return env;
        }

        [Fact]
        public void EnumAppletsThroughTokenEnvironment()
        {
            TokenEnvironment env = Env();
            // The first SELECT is answered 9000 and the second 6A82.
            FakeCard card = new FakeCard("9000", "6A82");

            INamedData applet = Assert.Single(new SCardEnumApplets(env).ReadIdentityData(card));
            // The SELECT carries the five AID bytes of TestAppletProvider's applet after the
            // header 00A40400 and length 05.
            Assert.Equal("00A4040005A000000448", card.Commands[0]);
            Assert.Equal("appletID", applet.Name());
            Assert.Equal(TestAppletProvider.AppletId.ToString(), applet.Value());
            // 6A82: the applet is not on the card
            Assert.Empty(new SCardEnumApplets(env).ReadIdentityData(card));
        }

        [Fact]
        public void SerialAndProductionDateOfModelFromIsd()
        {
            // The configuration declares a single model, so index 0 is that model.
            ITokenModel model = Env().TokenModels.SupportedTokenModels()[0];
            FakeCard card = new FakeCard("9000", Cplc + "9000");

            ITokenUniqueData data = model.ReadUniqueData(card);
            Assert.Equal(new[] { SelectIsd, GetCplc }, card.Commands);
            Assert.Equal("1234ABCD", data.TokenID());
            Assert.Equal("JaCarta", data.TokenModelTag());
            // Only one digit of the year sits in the CPLC, so any year ending in 4 within the last
            // ten is accepted.
            int year = data.ProductionDate().Year;
            Assert.True(year % 10 == 4 && year <= DateTime.Today.Year && year > DateTime.Today.Year - 10);
            // Day 123 is 1 January plus 122 days, because day 1 is 1 January itself.
            Assert.Equal(new DateTime(year, 1, 1).AddDays(122), data.ProductionDate());
            // ReadUniqueData takes the card lock exactly once and releases it.
            Assert.True(card.Locks == 1 && !card.IsLocked());

            // no date (0000) gives the unspecified date; a day that is no BCD day fails
            Assert.Equal(new DateTime(0), model.ReadUniqueData(new FakeCard("9000", Cplc.Replace("4123", "0000") + "9000")).ProductionDate());
            // 999 is no valid day of the year, so ProductionDateException comes wrapped in
            // UniqueIdReadException.
            Assert.IsType<ProductionDateException>(Assert.Throws<UniqueIdReadException>(() =>
                model.ReadUniqueData(new FakeCard("9000", Cplc.Replace("4123", "4999") + "9000"))).InnerException);
            // the card has no CPLC
            Assert.IsType<CApduException>(Assert.Throws<UniqueIdReadException>(() =>
                model.ReadUniqueData(new FakeCard("9000", "6A88"))).InnerException);
        }

        [Fact]
        public void VerifiersCheckIdentityDataAgainstModel()
        {
            ITokenModel model = Env().TokenModels.SupportedTokenModels()[0];
            // ATR 3B12 passes the model's mask: 3B12 AND FF00 = 3B00, which equals the model's
            // atr.
            INamedData[] data = { new CIdentityData("ATR", "3B12"), new CIdentityData("appletID", TestAppletProvider.AppletId.ToString()),
                new CIdentityData("caseType", "USB"), new CIdentityData("memory", "72K") };

            // ATR under the mask, applets, case and memory, and an ISD without the TLV container
            FakeCard card = new FakeCard("9000", "6A88");
            // eTokenVerifier sends SelectIsd and then 00CA000100, and accepts the 6A88 answer to
            // the second command.
            Assert.True(new eTokenVerifier("1").IsCorrectModel(data, model, card));
            Assert.Equal(new[] { SelectIsd, "00CA000100" }, card.Commands);
            // When the second command returns data (010203) with 9000, the model is rejected.
            Assert.False(new eTokenVerifier("1").IsCorrectModel(data, model, new FakeCard("9000", "0102039000")));
            // the GOST verifier sends nothing; another ATR or applet set fails
            Assert.True(new eTokenGostVerifier("1").IsCorrectModel(data, model, null));
            // 3C00 AND FF00 = 3C00, which does not match 3B00.
            Assert.False(new eTokenGostVerifier("1").IsCorrectModel(new[] { new CIdentityData("ATR", "3C00"), data[1] }, model, null));
            // Identity data without the applet ID fails the applet-set check.
            Assert.False(new eTokenGostVerifier("1").IsCorrectModel(new[] { data[0] }, model, null));
        }

        [Fact]
        public void PinVerification()
        {
            // The first VERIFY is answered 9000 and the second 63C2.
            FakeCard card = new FakeCard("9000", "63C2");
            CTokenPinAuth auth = new CTokenPinAuth(new CardSenderHolder(card), null, null);
            auth.SelectAuthObject(TAuthType.User, new PasswordAuthentication("1234"));

            auth.Authenticate();
            // VERIFY is header 00200001, length 04, then the PIN's ASCII bytes 31 32 33 34.
            Assert.Equal("002000010431323334", card.Commands[0]);
            // The same Authenticate call now meets 63C2, which arrives as SW_WRONG_PIN inside
            // ApplyPinException.
            ApplyPinException e = Assert.Throws<ApplyPinException>(() => auth.Authenticate());
            Assert.Equal(CApduConstants.TApduErrorCodes.SW_WRONG_PIN, ((CApduException)e.InnerException).ErrorCode);
        }

        [Fact]
        public void AppletInfoPinCountersIdsAndMemory()
        {
            // The calls below consume these answers strictly in order; the last, 6A88, is left for
            // UserPINTrysCurrent.
            FakeCard card = new FakeCard("63C2", "6983", "9000", Cplc + "9000", "9000", "FF210D81010582040001234583020800" + "9000", "6A88");
            CAppletInfo info = new CAppletInfo(new CardSenderHolder(card), (ushort)0x2001);

            IAppletPinInfo user = info.UserPinInfo();
            // 63C2 yields 2 tries left, the lock is not set, and no maximum is known.
            Assert.True(user.TrysCurrent() == 2 && user.IsLocked() == false && user.TrysMax() == null);
            Assert.True(info.AdminIsLocked());
            // By this point only the two VERIFY commands have been sent; the CPLC and memory
            // answers are read by the calls that follow.
            Assert.Equal(new[] { "00200001", "00200002" }, card.Commands);
            // The IC serial 1234ABCD from Cplc comes back with a hyphen between bytes.
            Assert.Equal("12-34-AB-CD", info.hardwareId());
            // 0x12345 matches the four bytes 00012345 inside the TLV answer.
            Assert.Equal(0x12345u, info.memoryFree());
            Assert.Throws<ReadInfoException>(() => info.UserPINTrysCurrent());
        }

        [Fact]
        public void FileSelectInfoAndRead()
        {
            // Answers in order: an FCP plus 9000 for the select, DEADBEEF plus 9000 for the read,
            // and 6A82 for the later select.
            FakeCard card = new FakeCard("620782010180020100" + "9000", "DEADBEEF9000", "6A82");
            CFileSystem fs = new CFileSystem(null, new CardSenderHolder(card), 0x2001);

            // The whole path goes in one SELECT with P1 08, which drops the leading 3F00 and sends
            // 1000 1001.
            fs.select(new ushort[] { 0x3F00, 0x1000, 0x1001 });
            IAppFileInfo info = fs.info();
            Assert.True(info.GetFileType() == TFileType.@file && info.GetFileSize() == 256);
            byte[] buffer = new byte[4];
            // The second argument is the offset: READ BINARY P1P2 0002, with Le 04 taken from the
            // buffer length.
            fs.read(buffer, 2);
            Assert.Equal(new[] { "00A4080404100010010" + "0", "00B0000204" }, card.Commands);
            Assert.Equal(new byte[] { 0xDE, 0xAD, 0xBE, 0xEF }, buffer);
            // The 6A82 answer becomes TokenFileSelectException.
            Assert.Throws<TokenFileSelectException>(() => fs.select(new ushort[] { 0x2000 }));
        }

        [Fact]
        public void NoTokenOverPcsc()
        {
            // pcsc-lite with no reader attached lists none (without the service: no context)
            PCSC.CardSystem system = PCSC.CardSystem.Instance;
            try { Assert.Empty(system.EnumerateReaders(Scope.Any)); }
            catch (SCardEstablishContextException) {}
            // reading the ATR needs a session, and connecting to a missing reader fails in PC/SC
            Reader reader = (Reader)system.GetReader("Absent Reader 00 00");
            // CreateSession already fails for the absent reader, so SCardReadATR never reads an
            // ATR.
            Assert.ThrowsAny<PCSCException>(() => new SCardReadATR(null).ReadIdentityData(reader.CreateSession(ReaderMode.Shared, CardProtocol.Any)));
        }
    }
}
