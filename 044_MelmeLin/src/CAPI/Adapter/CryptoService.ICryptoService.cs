using MelmeLin.Common.Crypto;

namespace MelmeLin.CAPI.Adapter
{
    public partial class CryptoService : ServiceBase, ICryptoServiceExt, ICryptoService
    {
    }
}
