/*
 * Covers the TwoPeriodicExecutor's restart after Stop, a MetaToken built from a server token whose
 * applet list is null, and how PhysicalLocked depends on the applet's auth factor type when only
 * the PIN is locked.
 */
using System.Collections.Generic;
using System.Threading;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Client.UI.Extensibility.TokenInventory.PeriodicExecutor;
using MelmeLin.Common.Tokens;
using Xunit;

namespace MelmeLin.Client.UI.Tests
{
    // The tray engine's token timer and the token view the cards are built from.
    public class ClientUIExtensibilityTests
    {
        [Fact]
        public void TheTimerRunsItsActionAgainAfterStopAndRun()
        {
            // 10 ms intervals keep each pass of the loop short.
            var executor = new TwoPeriodicExecutor(new TwoPeriodicExecutorSettings { Interval = 10, FastInterval = 10 });
            var ran = new ManualResetEvent(false);
            executor.Run(() => ran.Set());
            executor.SwitchMode(PeriodicMode.Normal);
            // Bounded at 5 s so a stalled timer fails the test instead of hanging it.
            Assert.True(ran.WaitOne(5000));
            executor.Stop();

            // Run is ignored until the stopped loop has ended.
            var again = new ManualResetEvent(false);
            // At most 50 tries of 100 ms each, about 5 s; every try issues Run and SwitchMode
            // again, since early calls can be dropped while the old loop is still ending.
            for (int i = 0; i < 50 && !again.WaitOne(100); i++)
            {
                executor.Run(() => again.Set());
                executor.SwitchMode(PeriodicMode.Normal);
            }
            executor.Stop();
            // WaitOne(0) only reads the signal; it is false if all 50 tries ran out.
            Assert.True(again.WaitOne(0));
        }

        [Fact]
        public void AServerTokenWithNoAppletListHasNoApplets()
        {
            var token = new Token { GlobalId = "T-1", TokenModel = new TokenModel { GlobalId = "M-1" }, Applets = null };

            // A null list gives an empty collection, neither null nor an exception.
            Assert.Empty(new MetaToken(token).Applets);
        }

        [Fact]
        public void OneLockedFactorLocksAPinAndBioTokenButNotAPinOrBioToken()
        {
            // The PIN is locked, the fingerprints are not.
            MetaToken pinLocked(AuthFactorType factor) => new MetaToken(Fake<IPhysicalTokenWithTokenModel>.Of(new Dictionary<string, object> { { "TokenId", "T-1" }, { "ModelId", "M-1" },
                { "Applets", new[] { Fake<ITokenApplet>.Of(new Dictionary<string, object> { { "AppletId", "A1" }, { "AuthFactorType", factor }, { "UserIsLocked", true }, { "UserBioIsLocked", false } }) } } }));

            // With PinOrBio the unlocked fingerprints alone keep the token usable.
            Assert.False(pinLocked(AuthFactorType.PinOrBio).PhysicalLocked);
            // With PinAndBio both factors are needed, so the one locked PIN locks the token.
            Assert.True(pinLocked(AuthFactorType.PinAndBio).PhysicalLocked);
        }
    }
}
