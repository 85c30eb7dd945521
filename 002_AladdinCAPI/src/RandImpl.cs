/*
 * Supplies random bytes from a .NET RandomNumberGenerator. The shared Instance uses one
 * process-wide RNGCryptoServiceProvider, while the public constructor accepts any other generator.
 * Generate fills a temporary array of the requested length and copies it into the caller's buffer
 * at the given offset. Two static helpers build Aladdin.Math.BigInteger values by handing the
 * constructor a delegate that fills the byte range it asks for from any IRand.
 */
using System;
using System.Security.Cryptography;
using Aladdin.Logging;

namespace Aladdin.CAPI
{
  ///////////////////////////////////////////////////////////
  // Random Number Generator implementation
  ///////////////////////////////////////////////////////////

  [PublicAspect]
  public partial class Rand : IRand, IAlgorithm
  {
    // system generator
    private static readonly RandomNumberGenerator Generator;

    /// <summary>
    /// Generator must be assigned before Instance, because the private constructor used for
    /// Instance reads Generator.
    /// </summary>
    static Rand()
      {
        // system generator
        Generator = new RNGCryptoServiceProvider();

        // default instance
        Instance = new Rand();
      }

    public static readonly IRand Instance;
    private RandomNumberGenerator generator;
  }

  ///////////////////////////////////////////////////////////
  // Random Number Generator utilities
  ///////////////////////////////////////////////////////////

  public partial class Rand
  {
    /// <summary>
    /// The min and max bounds go straight to the BigInteger constructor, with the delegate as its
    /// byte source.
    /// </summary>
    public static Aladdin.Math.BigInteger Generate(IRand rand, Aladdin.Math.BigInteger min, Aladdin.Math.BigInteger max)
      {
        return new Aladdin.Math.BigInteger(min, max,
          delegate(byte[] data, int off, int len)
          {
            rand.Generate(data, off, len);
          }
        );
      }

    /// <summary>
    /// Same as the range form, but passes a bit count instead of bounds.
    /// </summary>
    public static Aladdin.Math.BigInteger Generate(IRand rand, int bits)
      {
            return new Aladdin.Math.BigInteger(bits,
              delegate(byte[] data, int off, int len)
              {
                rand.Generate(data, off, len);
              }
            );
      }
  }

  ///////////////////////////////////////////////////////////
  // system random number generator
  ///////////////////////////////////////////////////////////

  public partial class Rand
  {
    // access: private
    Rand()
        : this(Generator)
      {}
  }

  ///////////////////////////////////////////////////////////
  // system random number generator
  ///////////////////////////////////////////////////////////

  public partial class Rand
  {
    public Rand(RandomNumberGenerator generator)
      {
        // save parameters
        this.generator = generator;
      }
  }

  ///////////////////////////////////////////////////////////
  // IRand : random number generation
  ///////////////////////////////////////////////////////////

  public partial class Rand
  {
    public void Generate(byte[] data, int dataOff, int dataLen)
      {
        // GetBytes fills a whole array, so a buffer sized to dataLen is filled first and then
        // copied to dataOff.
        byte[] tmp = new byte[dataLen];

        // generate data
        generator.GetBytes(tmp);

        // store data
        Array.Copy(tmp, 0, data, dataOff, dataLen);
      }
  }
}
