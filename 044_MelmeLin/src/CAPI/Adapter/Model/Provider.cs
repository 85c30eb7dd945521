/*
 * Plain record pairing a provider's id with its name.
 */
using MelmeLin.Common.Tokens;

namespace MelmeLin.CAPI.Adapter.Model
{
    public class Provider : IProvider
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
