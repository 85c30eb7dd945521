using System.Linq;
using MelmeLin.Client.UI;
using Xunit;

namespace MelmeLin.ClientSTS.UI.Tests
{
    /// <summary>
    /// The Tokens tab and the token commands of the 067 plug-in, after a password logon as alice
    /// (no token attached here).
    /// </summary>
    public class TokenTests
    {
        /// <summary>The serial numbers the token cards show.</summary>
        private static string Cards(TrayClient client)
        {
            return client.Run(() => TrayClient.OnForm(() => string.Join(",", TrayClient.Field<TokensContainer>("tokensContainer").TokenControls
                .Select(c => c.Controls.Find("lSerial", true).Single().Text))));
        }

        [Fact]
        public void TheTokensTabShowsTheUsersServerTokens()
        {
            using (var client = new TrayClient())
            {
                TrayClientTests.Logon(client, "alice-pass");
                TrayClient.WaitFor(() => Cards(client) == "0A1B2C3D", "the cards show " + Cards(client));
            }
        }
    }
}
