/*
 * Runs a block engine in a chained mode: Transform walks the input in BlockSize steps, and each
 * call to the subclass's BlockTransform takes the current key and returns the key for the next
 * block, so state carries over through the key field. Finish also handles a partial last block by
 * zero-padding it.
 */
using Aladdin.Logging;
using System;

namespace Aladdin.CAPI
{
  ///////////////////////////////////////////////////////////
  // Block mode base implementation
  ///////////////////////////////////////////////////////////

  [PublicAspect]
  public abstract partial class BlockMode : ITransform, IAlgorithm
  {
    protected abstract void Init(IKey key);
    /// <summary>
    /// Transforms one block from data into buf and returns the key state for the next block, which
    /// Transform stores back into the key field.
    /// </summary>
    protected abstract IKey BlockTransform(IKey key, byte[] data, int dataOff, byte[] buf, int bufOff);

    public BlockMode(IBlockEngine engine, IKey key)
      {
        // save parameters
        this.engine = engine;
        this.key    = key;
      }

    public IBlockEngine BlockEngine
      {
        get { return engine; }
      }
    private IBlockEngine engine;
    private IKey key;
  }

  ///////////////////////////////////////////////////////////
  // ITransform : transformation
  ///////////////////////////////////////////////////////////

  public abstract partial class BlockMode
  {
    public int BlockSize
      {
        get { return engine.BlockSize; }
      }

    public virtual void Init()
      {
        // Passes the current key field, which Transform replaces after every block processed so
        // far.
        Init(this.key);
      }

    /// <summary>
    /// Advances in BlockSize strides, so callers pass whole blocks, as Finish does; the returned
    /// size always equals dataLen.
    /// </summary>
    public virtual int Transform(
            byte[] data, int dataOff, int dataLen, byte[] buf, int bufOff
        )
      {
          // for all blocks
          for (int i = 0; i < dataLen; i += BlockSize)
          {
            // transform
            this.key = BlockTransform(this.key, data, dataOff+i, buf, bufOff+i);
          }

          // transformed data size
          return dataLen;
      }

    /// <summary>
    /// Example with BlockSize 8 and dataLen 13: skip is 8, so one block goes through Transform. The
    /// 5 remaining bytes are zero-padded to 8 in tail and transformed as a block. Only 5 bytes are
    /// copied to buf, giving 13.
    /// </summary>
    public virtual int Finish(
      byte[] data, int dataOff, int dataLen, byte[] buf, int bufOff)
    {
      // process blocks
      int skip = (dataLen / BlockSize) * BlockSize;
      {
        Transform(data, dataOff,     skip, buf, bufOff);
        dataOff += skip;
        bufOff  += skip;
        dataLen -= skip;

        // all processed
        if (dataLen == 0) return skip;
      }

      // pad tail
      byte[] tail = new byte[BlockSize];
      {
        Array.Copy(data, dataOff, tail, 0, dataLen);
        // The padded block is transformed in place. Only its first dataLen bytes are kept, so the
        // output is as long as the input.
        Transform(tail, 0, BlockSize, tail, 0);
        Array.Copy(tail, 0, buf, bufOff, dataLen);
      }

      // transformed data size
      return skip + dataLen;
    }
  }
}
