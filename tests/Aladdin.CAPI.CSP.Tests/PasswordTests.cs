using System;
using System.Collections.Generic;
using Xunit;

namespace Aladdin.CAPI.CSP.Tests
{
    // The PIN retry of the CSP stores: which errors ask for a password, and the password cache.
    public class PasswordTests
    {
        static Exception Error(uint code) { return new System.Security.Cryptography.CryptographicException(unchecked((int)code)); }

        [Fact]
        public void WrongOrMissingPinAsksForThePasswordAndTheAcceptedOneIsCached()
        {
            var store = new ProviderStore(null, KeyFlags.None, null);
            Assert.True(store.AuthenticationRequired(Error(0x8010006B)));   // SCARD_W_WRONG_CHV
            Assert.True(store.AuthenticationRequired(Error(0x80090022)));   // NTE_SILENT_CONTEXT
            Assert.False(store.AuthenticationRequired(Error(0x80090019)));  // NTE_KEYSET_NOT_DEF
            Assert.False(store.AuthenticationRequired(new InvalidOperationException()));

            var cache = new PasswordCache(); var info = new ContainerInfo(store, @"\\.\Reader\c", Scope.Any, "c");
            var tried = new List<string>(); int asked = 0;
            PasswordFunction function = password => { tried.Add(password); if (password != "1234") throw Error(0x8010006B); return "opened"; };
            PasswordCallback callback = (i, f) => { asked++; return f("1234"); };

            // a test run tries without a password, then asks
            Assert.Equal("opened", cache.ProbePassword(store, info, callback, function, true));
            Assert.Equal(new string[] { null, "1234" }, tried);
            // the accepted password is used again without asking
            Assert.Equal("opened", cache.ProbePassword(store, info, callback, function, false));
            Assert.Equal(1, asked);
            // without a callback nothing can be asked
            cache.Clear();
            Assert.Throws<UnauthorizedAccessException>(() => cache.ProbePassword(store, info, null, function, false));
        }
    }
}
