/*
 * Computes a 32-byte hash over 32-byte blocks, using the GOST 28147 block cipher with a
 * caller-supplied substitution table and start value. Init loads the start value into hash and
 * clears the checksum and byte count. Transform adds each full block into the checksum and runs it
 * through ProcessBlock. Finish zero-pads the last partial block and processes it, then compresses
 * a block holding the message length in bits and then the checksum, and writes the resulting hash.
 * Init must run before the first Transform, because the constructor leaves hash zeroed rather than
 * set to start.
 */
using System;

using Aladdin.CAPI.GOST.GOST28147;

using Aladdin.Logging;

namespace Aladdin.CAPI.GOST.GOSTR3411
{
////////////////////////////////////////////////////////////////////////////
// ГОСТ Р 34.11-94: алгоритм хэширования
////////////////////////////////////////////////////////////////////////////
public class Hash : BlockHash, IHash, IHashTransform
{
    [PublicAspect]
    public Hash(byte[] sbox, byte[] start)
    {
        Construct(this); this.sbox = sbox; this.start = start;
        // создать хэш и контрольную сумму
        hash = new byte[BlockSize]; sum = new byte[BlockSize];
    }

    // размер блока и размер хэша
    public override int BlockSize { get { return 32; } } public override int HashSize { get { return 32; } }

    /// <summary>
    /// Encrypts each of the four 8-byte pieces of the current hash with its own key built from the
    /// hash and the block. It then mixes that ciphertext S with the block and the old hash through
    /// repeated FW steps and stores the result as the new hash.
    /// </summary>
    private void ProcessBlock(byte[] src, int srcOff)
    {
        byte[] U = new byte[BlockSize]; 
        byte[] W = new byte[BlockSize];
        byte[] V = new byte[BlockSize];
        byte[] S = new byte[BlockSize];
        // начальная подстановка
        Array.Copy(hash, 0, U, 0, BlockSize);
        Array.Copy(src,  srcOff, W,    0, BlockSize);
        for (int i = 0; i < BlockSize; i++) V[i] = (byte)(U[i] ^ W[i]);
        // The first key comes straight from hash XOR block. Pieces i = 1, 2, 3, at offsets 8, 16
        // and 24, use keys from U and W after A steps.
        E(sbox, V, hash, 0, S, 0);
        for (int i = 1; i < 4; i++)
        {
            // Each round U takes one A step plus a constant and W takes two A steps, so all four
            // keys differ.
            A(U); for (int j = 0; j < BlockSize; j++) U[j] ^= C[i - 1][j];
            A(W); A(W);
            for (int j = 0; j < BlockSize; j++) V[j] = (byte)(U[j] ^ W[j]);
            E(sbox, V, hash, i * BlockSize / 4, S, i * BlockSize / 4);
        }
        // переместить влево 12 раз и добавить блок
        for (int i = 0; i < 12; i++) FW(S);
        for (int i = 0; i < BlockSize; i++) S[i] ^= src[srcOff + i];
        // переместить влево еще раз и добавить хэш
        FW(S); 
        for (int i = 0; i < BlockSize; i++) S[i] ^= hash[i];
        // переместить влево 61 раз и сохранить хэш
        for (int i = 0; i < 61; i++) FW(S);
        // The old hash is still read by the XOR above, so it may only be overwritten here.
        Array.Copy(S, 0, hash, 0, BlockSize);
    }

    /// <summary>
    /// Resets hash to start, sum to zero and length to 0, so the object can be reused for a new
    /// message.
    /// </summary>
    public override void Init() { base.Init();
        Array.Copy(start, 0, hash, 0, BlockSize); 
        for (int i = 0; i < sum.Length; i++) sum[i] = 0; length = 0;
    }

    public void Transform(byte[] data, int dataOff)
    {
        int c = 0;
        for (int i = 0; i < BlockSize; i++)
        {
            // Adds the block into sum as a 256-bit little-endian number and drops the final carry.
            // For example, 0xFF + 0x02 leaves byte 0x01 and carries 1.
            int n = (sum[i] & 0xFF) + (data[dataOff + i] & 0xFF) + c;
            sum[i] = (byte)n; c = n >> 8;
        }
        // Expects a full 32-byte block; length counts bytes here.
        ProcessBlock(data, dataOff); length += BlockSize;
    }

    public int Finish(byte[] data, int dataOff, int dataLen, byte[] buf, int bufOff)
    {
        byte[] temp = new byte[BlockSize];
        // dataLen must be 0..32, and the rest is zero-padded. With dataLen 0 a zero block still
        // goes through Transform, and length ends up unchanged.
        Array.Copy(data, dataOff, temp, 0, dataLen);
        for (int i = dataLen; i < BlockSize; i++)
            temp[i] = 0;
        // Transform counted a whole block, so the padding bytes are taken back off length.
        Transform(temp, 0); length -= BlockSize - dataLen;
        // Stores the bit length little-endian in bytes 0..7. For example, 40 bytes give 320 bits,
        // so temp[0] = 0x40 and temp[1] = 0x01.
        temp[0] = (byte)(((ulong)length * 8) & 0xFF);
        temp[1] = (byte)(((ulong)length * 8) >> 8 & 0xFF);
        temp[2] = (byte)(((ulong)length * 8) >> 16 & 0xFF);
        temp[3] = (byte)(((ulong)length * 8) >> 24 & 0xFF);
        temp[4] = (byte)(((ulong)length * 8) >> 32 & 0xFF);
        temp[5] = (byte)(((ulong)length * 8) >> 40 & 0xFF);
        temp[6] = (byte)(((ulong)length * 8) >> 48 & 0xFF);
        temp[7] = (byte)(((ulong)length * 8) >> 56 & 0xFF);
        for (int i = 8; i < BlockSize; i++)
            temp[i] = 0;
        ProcessBlock(temp, 0);
        // The checksum is compressed last, after the length block, and the hash that follows is
        // the result.
        ProcessBlock(sum, 0);
        Array.Copy(hash, 0, buf, bufOff, BlockSize);
        return BlockSize;
    }

    // сдвинуть на 8 байт влево
    private static void A(byte[] x)
    {
        byte[] A = new byte[8];

        for (int i = 0; i < 8; i++) 
        {
            // The new last 8 bytes are x[0..7] XOR x[8..15], and the other 24 bytes move down 8
            // places.
            A[i] = (byte)(x[i] ^ x[i+8]);
        }
        Array.Copy(x, 8, x, 0, 24);
        Array.Copy(A, 0, x, 24, 8);
    }

    // сдвинуть 16-битное слово на единицу влево
    private static void FW(byte[] S)
    {
        ushort[] w = new ushort[S.Length / 2];
        ushort[] w_ = new ushort[S.Length / 2];

        for (int j = 0; j < S.Length / 2; j++) 
        { 
            // Reads little-endian 16-bit words, so bytes 0x34 and 0x12 give word 0x1234.
            uint v_0 = S[j * 2], v_1 = (uint)S[j * 2 + 1] << 8;
            w[j] = (ushort)(v_0 | v_1);
        }
        Array.Copy(w, 1, w_, 0, 15); 
        // Words shift down one place, and the new last word is the XOR of old words 0, 1, 2, 3, 12
        // and 15.
        w_[15] = (ushort)(w[0] ^ w[1] ^ w[2] ^ w[3] ^ w[12] ^ w[15]);
        for (int j = 0; j < w_.Length; j++) 
        {
            S[j * 2 + 0] = (byte)((w_[j] >> 0) & 0xFF);
            S[j * 2 + 1] = (byte)((w_[j] >> 8) & 0xFF);
        }
    }

    // зашифровать блок в режиме простой замены
    private static void E(byte[] sbox, byte[] W, byte[] src, int srcOff, byte[] dest, int destOff)
    {
        // создать движок
        IBlockEngine engine = new GOST28147.BlockEngine(sbox);

        // преобразовать ключ
        byte[] K = new byte[32];
        // Interleaves W into the key, so K[0..3] = W[0], W[8], W[16], W[24].
        for (int i = 0; i < 8; i++) 
        {
            K[i * 4 + 0] = W[i + 0];   K[i * 4 + 1] = W[i + 8];
            K[i * 4 + 2] = W[i + 16];  K[i * 4 + 3] = W[i + 24];
        }

        // зашифровать блок
        IBlockTransform cipher = engine.GetEncryption(Key.FromBinary(K)); 
        // Encrypts one 8-byte block. ProcessBlock passes equal offsets, so piece i of hash lands
        // in piece i of S.
        cipher.Transform(src, srcOff, dest, destOff);
    }

    // таблица подстановок и стартовое значение хэша
    private byte[] sbox; private byte[] start;

    // хэш и контрольная сумма
    private byte[] hash; private byte[] sum; private int length;

    // константы
    private static readonly byte[] C2 = new byte[32]; 
    private static readonly byte[] C3 = new byte[] 
    {
        0x00, 0xFF, 0x00, 0xFF, 0x00, 0xFF, 0x00, 0xFF, 
        0xFF, 0x00, 0xFF, 0x00, 0xFF, 0x00, 0xFF, 0x00,
        0x00, 0xFF, 0xFF, 0x00, 0xFF, 0x00, 0x00, 0xFF, 
        0xFF, 0x00, 0x00, 0x00, 0xFF, 0xFF, 0x00, 0xFF
    };
    private static readonly byte[] C4 = new byte[32];
    /// <summary>
    /// C[i - 1] is the constant for round i of ProcessBlock.
    /// </summary>
    private static readonly byte[][] C = { C2, C3, C4 };
}
}
