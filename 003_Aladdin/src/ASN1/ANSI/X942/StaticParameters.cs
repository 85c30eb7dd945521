/*
 * Holds one fixed set of X9.42 Diffie-Hellman domain parameters as a shared DomainParameters
 * value. The prime, generator, subgroup order and seed are private constants that exist only to
 * feed the public Instance field, which wraps each number in an ASN.1 Integer.
 */
using Aladdin.ASN1.ANSI.X957;
using Aladdin.Math;

namespace Aladdin.ASN1.ANSI.X942
{
  public static class StaticParameters
  {
    /// <summary>
    /// Prime modulus, given as 128 bytes (1024 bits).
    /// </summary>
    private static readonly BigInteger P = new BigInteger
    (
      1, new byte[]
      {
        224,    1, 232, 150, 125, 180, 147,  83, 225, 111, 142, 137,  34,  12, 206, 252, 
         92,   95,  18, 227, 223, 248, 241, 209,  73, 144,  18, 230, 239,  83, 227,  31, 
          2,  234, 204,  90, 221, 243,  55, 137,  53, 201,  91,  33, 234,  61, 111,  28, 
        215,  206,  99, 117,  82, 236,  56, 108,  14,  52, 247,  54, 173, 149,  23, 239, 
        254,   94,  77, 167, 168, 106, 249,  14,  44,  34, 143, 228, 185, 230, 216, 248, 
        240,   45,  32, 175, 120, 171, 182, 146, 172, 188,  75,  35, 250, 242, 197, 204, 
        212,  154,  12, 154, 139, 205, 145, 172,  12,  85, 146,   1, 230, 194, 253,  31, 
         71,  194, 203,  42, 136, 168,  60,  33,  15, 192,  84, 219,  41,  45, 188,  69 
      }
    );

    /// <summary>
    /// Generator, the same 128-byte length as P; it is passed second.
    /// </summary>
    private static readonly BigInteger G = new BigInteger
    (
      1, new byte[]
      {
         28, 224, 246, 105,  38,  70,  17, 151, 239,  69, 196, 101, 139, 131, 184, 171, 
          4, 169,  34,  66, 104,  80,  77,   5, 184,  25, 131, 153, 221, 113,  55,  24, 
        204,  31,  36,  93,  71, 108, 207,  97, 162, 249,  52, 147, 244,  31,  85,  82, 
         72, 101,  87, 230, 212, 202, 168,   0, 214, 208, 219,  60, 191,  90, 149,  75, 
         32, 138,  78, 186, 247, 230,  73, 251,  97,  36, 216, 162,  30, 242, 242,  43, 
        170, 174,  41,  33,  16,  25,  16,  81,  70,  71,  49, 182, 204,  60, 147, 220, 
        110, 128, 186,  22,  11, 102, 100, 165, 108, 250, 150, 234, 241, 178, 131,  57, 
        142, 180,  97, 100, 229, 233,  67, 132, 238,   2,  36, 231,  31,   3, 124,  35 
      }
    );

    /// <summary>
    /// Subgroup order, 20 bytes long, passed third to follow X9.42's p, g, q order.
    /// </summary>
    private static readonly BigInteger Q = new BigInteger
    (
      1, new byte[] { 134, 71, 23, 163, 158, 106, 234, 126, 137, 196, 50, 238, 119, 67, 21, 22, 150, 119, 196, 153 }
    );

    /// <summary>
    /// 20-byte seed, carried only inside the validation parameters.
    /// </summary>
    private static readonly BitString Seed = new BitString
    (
      new byte[] { 213, 1, 78, 75, 96, 239, 43, 168, 182, 33, 27, 64, 98, 186, 50, 36, 224, 66, 125, 211 }
    );

    /// <summary>
    /// This must stay below P, G, Q and Seed, because static initializers run in textual order and
    /// moving it up would build it from null fields. The null leaves out the optional cofactor j,
    /// and 246 is the counter paired with the seed in ValidationParms.
    /// </summary>
    public static readonly DomainParameters Instance = new DomainParameters
    (
      new Integer(P), 
      new Integer(G), 
      new Integer(Q), 
      null,
      new ValidationParms(Seed, new Integer(246))
    );
  }
}
