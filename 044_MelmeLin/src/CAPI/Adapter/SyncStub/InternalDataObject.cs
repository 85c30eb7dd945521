/*
 * Pairs a stored data object with the id of the token it belongs to.
 */
using MelmeLin.Common.Tokens;

namespace MelmeLin.CAPI.Adapter.SyncStub
{
    internal class InternalDataObject
    {
        public string TokenId { get; set; }
        public TokenDataObject DataObject { get; set; }
    }
}
