/*
 * Runs against the real PC/SC layer with no reader attached. Each test accepts either the empty or
 * failing result a running service gives, or SCardEstablishContextException carrying
 * SCARD_E_NO_SERVICE when the service cannot be reached.
 */
using System;
using Aladdin.CAPI.SCard.PCSC;
using Xunit;

namespace Aladdin.CAPI.SCard.Tests
{
    // PC/SC through pcsc-lite (winscard.dll mapped by the part's dll.config); pcscd runs with no
    // reader attached, or is not reachable, which is the code's no-service path.
    public class PcscTests
    {
        const int NoService = unchecked((int)0x8010001D);     // SCARD_E_NO_SERVICE
        const int UnknownReader = unchecked((int)0x80100009); // SCARD_E_UNKNOWN_READER

        [Fact]
        public void ReaderListIsEmpty()
        {
            try
            {
                Assert.Empty(PCSC.CardSystem.Instance.EnumerateReaders(Scope.Any));
                // The card list for the user scope is expected to be empty as well.
                Assert.Empty(PCSC.CardSystem.Instance.EnumerateCards(Scope.User));
            }
            catch (SCardEstablishContextException e) { Assert.Equal(NoService, e.ErrorCode); }
        }

        [Fact]
        public void ConnectToMissingReaderFails()
        {
            var reader = (Reader)PCSC.CardSystem.Instance.GetReader("No Such Reader 00 00");

            Exception e = Record.Exception(() => reader.CreateSession(ReaderMode.Shared, CardProtocol.T0T1));
            // Without a context the connect never reaches a reader, so the remaining checks are
            // skipped.
            if (e is SCardEstablishContextException) { Assert.Equal(NoService, ((PCSCException)e).ErrorCode); return; }

            Assert.Equal(UnknownReader, Assert.IsType<SCardConnectException>(e).ErrorCode);
            // GetCard, which waits on a status change, reports the same unknown-reader code as the
            // connect.
            Assert.Equal(UnknownReader, Assert.Throws<SCardGetStatusChangeException>(() => reader.GetCard()).ErrorCode);
        }

        [Fact]
        public void ScopeOtherThanAnySystemUserIsRejected()
        {
            // new Scope() is the enum's default value, which is expected to be none of the
            // accepted scopes.
            Assert.Throws<SCardInvalidScopeException>(() => PCSC.CardSystem.Instance.EnumerateReaders(new Scope()));
        }
    }
}
