/*
 * Combines several IRand sources into one by XORing their outputs byte by byte.
 */
using System;
using System.Collections.Generic;
using Aladdin.Logging;

namespace Aladdin.CAPI
{
  ///////////////////////////////////////////////////////////
  // Random Number Generator implementation
  ///////////////////////////////////////////////////////////

  [PublicAspect]
  public partial class Rands : IRand, IAlgorithm
  {
    public Rands(params IRand[] rands)
      {
        this.rands = new List<IRand>();
        // An empty argument list, as in new Rands(), makes the shared Rand.Instance the single
        // source.
        if (rands.Length == 0)
        {
          this.rands.Add(Rand.Instance);
        }
        else
        {
          this.rands.AddRange(rands);
        }
      }
  }
  ///////////////////////////////////////////////////////////
  // IRand : random number generation
  ///////////////////////////////////////////////////////////

  public partial class Rands
  {
    public void Generate(byte[] buffer, int off, int len)
    {
      byte[] tmp = new byte[len];

      // clear output
      for( int i = 0; i < len; i++ )
        buffer[off + i] = (byte)0;

      // Each source refills tmp in turn and is XORed into the output. Since the range starts
      // zeroed, sources yielding 0x0F and 0xF0 leave 0xFF.
      foreach (IRand rand in rands)
      {
        rand.Generate(tmp, 0, len);
        //XOR it.
        for (int j = 0; j < len; j++)
          buffer[off + j] ^= tmp[j];
      }
    }

    private List<IRand> rands;
  }
}
