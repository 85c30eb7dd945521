using System;

namespace MelmeLin.CAPI.Adapter
{
    public partial class TokenService
    {
        /// <summary>
        /// Computing the admin response from a challenge is the applet's own algorithm, which no
        /// applet in this build exposes; the response comes from the OnResponse callback of
        /// OpenAdminSessionCR instead.
        /// </summary>
        public string GenerateResponse(string challenge, string adminPin, string appletId)
        {
            throw new NotSupportedException("GenerateResponse");
        }
    }
}
