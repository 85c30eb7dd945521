/*
 * Exposes HMAC with SHA-256, SHA-384 and SHA-512 by wrapping the matching .NET HMAC class in the
 * shared NET.Mac base, together with a size.
 */
using System.Security.Cryptography;

using Aladdin.CAPI;
using Aladdin.CAPI.ANSI.NET;

using Aladdin.Logging;

namespace Aladdin.CAPI.ANSI
{
////////////////////////////////////////////////////////////////////////////
// HMAC-SHA256

[PublicAspect]
public class HMACSHA256 : NET.Mac
{
    /// <summary>
    /// 64 is the SHA-256 internal block size in bytes.
    /// </summary>
    public HMACSHA256() : base(new System.Security.Cryptography.HMACSHA256(), 64) {}
}

////////////////////////////////////////////////////////////////////////////
// HMAC-SHA384

[PublicAspect]
public class HMACSHA384 : NET.Mac
{
    /// <summary>
    /// SHA-384 and SHA-512 both use a 128-byte internal block, so both wrappers pass 128.
    /// </summary>
    public HMACSHA384() : base(new System.Security.Cryptography.HMACSHA384(), 128) {}
}

////////////////////////////////////////////////////////////////////////////
// HMAC-SHA512

[PublicAspect]
public class HMACSHA512 : NET.Mac
{
    public HMACSHA512() : base(new System.Security.Cryptography.HMACSHA512(), 128) {}
}
}
