using MelmeLin.Common.Tokens;
using Xunit;

namespace MelmeLin.CryptoCore.Tests
{
    public class TokenServiceTests
    {
        [Fact]
        public void NoReaderGivesNoTokensAndNoReaders()
        {
            // pcscd runs without a reader: the adapter's PC/SC path lists nothing
            ITokenService2 service = new TokenService();
            Assert.Empty(service.GetConnectedTokens(true));
            Assert.Empty(new TokenService().GetConnectedCardReaders());
        }
    }
}
