/*
 * Computes a 32-byte hash over 32-byte blocks, keeping an eight-word chaining value and a 99-word
 * working vector between blocks. Init loads sixteen fixed words into the vector and an optional
 * start value into the chaining value. Transform turns each full block into little-endian words
 * and hands it to ProcessBlock. Finish zero-pads the last partial block, hashes one more block
 * holding the byte count, and writes the chaining value out. ProcessBlock adds the block into the
 * vector, expands it with Rho into four 64-word tables, runs Omega over the block XOR the chaining
 * value, and then uses PowerXi and DoublePhi to produce the new chaining value.
 */
using System;
using Aladdin.Logging;

////////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.STB
{
namespace STB11761
{
////////////////////////////////////////////////////////////////////////////
// Алгоритм хэширования

public class Hash : BlockHash, IHashTransform
{
    // частично инициализированный старт
    private byte[] start;
    /// <summary>
    /// Eight-word chaining value; ProcessBlock replaces it after each block, and Finish writes it
    /// out little-endian.
    /// </summary>
    private uint[] hash;
    /// <summary>
    /// Working vector: slots 0–15 carry over between blocks, and every Rho call regenerates slots
    /// 16–98, which is why it needs exactly 16 + 83 words.
    /// </summary>
    private uint[] vec;
    // длина выделенного
    private int length;

    // Константы
    private static readonly uint[] StartV = {
        3515112134u, 2889688518u, 4100400253u,  127046827u, 
        4053411021u, 3028100550u, 3562153105u,  226587785u, 
        2278840943u, 1029120454u, 1463227592u,  125990107u, 
         713693814u, 3697743302u, 3035702653u,  185767084u
    };

    /// <summary>
    /// Fixed table passed to Omega as Y1, so after unpacking to 256 bytes it substitutes bits 8–15
    /// of the first word of each half-block; T3, T5 and T7 serve bits 24–31 of the first word and
    /// bits 8–15 and 24–31 of the second.
    /// </summary>
    private static readonly uint[] T1 = {
        2854922286u, 2315913358u, 2720178214u, 2181169286u, 
        2922163240u, 2349730952u, 2787419168u, 2214993562u, 
        2871765295u, 2332756367u, 2737021223u, 3005297575u, 
        2366611227u, 2938978235u,  126289283u,  394632473u, 
        3124410430u, 2553813694u, 2989600805u, 2153976485u, 
        2906505001u, 2310622063u, 3174887274u, 3485209906u, 
        3946572141u, 2604231629u, 2972771126u, 3775923126u, 
        2652675096u, 3939125870u, 1323256985u, 1585427585u, 
        3899193964u, 3360185038u, 3798130740u, 2453815446u, 
        4001295482u, 3708624843u, 3865502816u, 2535280531u, 
        4217994221u, 3377060685u, 4083234801u,   24360817u, 
        1532757081u, 3428801814u, 1200902801u,  905902099u, 
        4067588220u, 2423281916u,  343492277u, 3671704167u, 
        3882214673u, 3236971389u, 4150575940u, 3338664388u, 
        4118238804u, 2504392053u, 3252212598u, 3346285022u, 
        3528675792u, 3319256566u, 1356255575u, 3562396916u
    };

    private static readonly uint[] T3 = {
        1305333583u, 1776937835u, 1709565799u, 1103217475u, 
        1237961547u, 1844309871u, 1642193763u, 1170589511u, 
        1574816844u, 2046421096u, 4050731200u, 3579143396u, 
        1372701250u, 1979051116u, 4252847822u, 3646513386u, 
        1557978718u, 1794701944u, 1726406754u, 1221102604u, 
        2057873960u, 2383301322u, 1406387268u, 4286541550u, 
         480042847u,  716766075u, 3798991233u, 2651684013u, 
        1928627031u, 1188079917u, 2371555291u, 4084498065u, 
        1422316630u,  552661538u,  754720510u, 1490565306u, 
        1355972690u,  815833650u,  981621466u,  143167634u, 
          81188613u, 1939975342u, 3154815773u, 2402255918u, 
         411732233u,  700053053u, 2751919905u, 2235532919u, 
         126326037u,  599499563u, 2779716248u,   10102205u, 
         833721091u,  186230709u, 1010701503u, 3006867383u, 
         521238052u,  647269173u, 2568723351u, 2637469243u, 
         859287742u,   34608918u,  312909748u, 3054712498u
    };

    private static readonly uint[] T5 = {
        1431782749u, 1192580220u, 1447315036u,  336992125u, 
        1364410713u, 1125208184u, 1886543994u, 4177197521u, 
        1598902021u,  488595188u, 1482311762u, 1243110385u, 
        1229658387u,  453581552u, 2121035380u, 4142200077u, 
        1970759039u, 1731556940u, 1684170344u,  875589903u, 
        1932681578u, 1664170048u, 1107759320u, 3671905787u, 
        4261408247u, 4022197814u, 3908889318u, 3103710515u, 
        3921341352u, 3655070226u, 1309352968u, 3034630204u, 
        3620063014u, 2509754426u, 3570844700u, 3331642233u, 
        3250819451u, 2474743358u, 3803247465u,  673852548u, 
        3754807265u, 3436362141u, 2862592653u, 3152381217u, 
        3385563393u, 3397828507u, 3466364841u, 1828957120u, 
        3887445871u, 2779226122u, 3064110638u, 2762400652u, 
        2978919305u, 2711874564u, 3270413208u, 2592604192u, 
         925181869u, 2322276925u,   33955472u, 3154906659u, 
        3197276076u, 2158968707u,  967737915u,  757673771u
    };

    private static readonly uint[] T7 = {
        2997891602u, 2451182527u, 3132635672u, 2584746935u, 
        3065263638u, 2518554555u, 3199999038u, 2652126993u, 
        3014734595u, 2467889838u, 3182376725u, 2668037802u, 
        3047634181u, 2534278329u, 2879979825u, 2601136215u, 
        2728403456u, 2416464813u, 2834970636u, 2555513763u, 
        2795779157u, 2486968194u, 2902349347u, 2619751716u, 
        2703324049u, 2208124970u, 4230903424u, 2396145467u, 
        2504366582u, 2777295988u, 2287609999u, 4177463599u, 
        4075823170u, 3495449085u, 3941104202u, 3661650935u, 
        4109723275u, 2250082575u, 2116933883u, 1585969540u, 
        4092686659u, 2170147822u, 4024952205u, 3967606747u, 
        3722848084u, 2232239653u,  963802990u, 2028093804u, 
        3765068868u, 3259554283u, 1751108395u, 3402194217u, 
        3830433904u, 2079189365u, 1300200896u, 2355617495u, 
        3814942165u, 3519508449u, 3279512156u, 1322672237u, 
        3487329099u, 1775097038u, 3326697804u, 3318530500u
    };

    /// <summary>
    /// Extends V[0..15] into V[16..98] by four linear recurrences, copies four 16-word windows into
    /// T, and moves the last window back to V[0..15]. Every word read is either in V[0..15] or was
    /// written earlier in the same call, so leftovers in V[16..98] never affect the output.
    /// Successive calls therefore chain from one evolving state.
    /// </summary>
    private static void Rho(uint[] V, uint[] T)
    {
        // цикл a
        for (int a = 0; a < 29; a++)
        {
            // Fills words 16–44; for example, a = 0 gives V[16] = (V[0] ^ V[3] ^ V[13] ^ V[15]) +
            // 0x2bda732e.
            V[a + 16] = (V[a] ^ V[a + 3] ^ V[a + 13] ^ V[a + 15]) + 0x2bda732e;
        }

        // цикл b
        for (int b = 29; b < 47; b++)
        {
            // Fills words 45–62 from three taps; V[b + 15] reaches back into the previous loop, so
            // b = 29 reads V[44].
            V[b + 16] = (V[b] ^ V[b + 2] ^ V[b + 15]) + 0x3920fe85;
        }

        // цикл c
        for (int c = 47; c < 66; c++)
        {
            V[c + 16] = (V[c] ^ V[c + 4] ^ V[c + 9]) + 0xbc1641f9;
        }

        // цикл d
        for (int d = 66; d < 83; d++)
        {
            // Fills words 82–98; d = 82 writes V[98], the last slot of the 99-word vector.
            V[d + 16] = (V[d] ^ V[d + 8] ^ V[d + 13]) + 0x75fe243b;
        }

        // преобразование к упакованному виду
        Array.Copy(V, 29, T,  0, 16);
        // With the copy above, T receives V[29..44], V[47..62], V[66..81] and V[83..98]; the last
        // window also seeds the next call.
        Array.Copy(V, 47, T, 16, 16);
        Array.Copy(V, 66, T, 32, 16);
        Array.Copy(V, 83, T, 48, 16);

        // финальные переброски
        Array.Copy(T, 48, V, 0, 16);
    }

    /// <summary>
    /// Runs 32 rounds in place over X[xOff..xOff+3], treating X[xOff] and X[xOff+1] as the low and
    /// high halves of a 64-bit value. Each round substitutes every byte of that value through its
    /// own table, rotates it left by 3, XORs it into the other two words and swaps the halves. The
    /// eight Y arrays supply the tables.
    /// </summary>
    private static void Omega(uint[] X, int xOff, 
        uint[] Y0, uint[] Y1, uint[] Y2, uint[] Y3,
        uint[] Y4, uint[] Y5, uint[] Y6, uint[] Y7)
    {
        byte[] N0 = new byte[256];
        byte[] N1 = new byte[256];
        byte[] N2 = new byte[256];
        byte[] N3 = new byte[256];
        byte[] N4 = new byte[256];
        byte[] N5 = new byte[256];
        byte[] N6 = new byte[256];
        byte[] N7 = new byte[256];
        // Unpacks each Y array little-endian into a 256-byte table, so Nk[4i] is the low byte of
        // Yk[i]. The bound reaches 64 only because callers pass an eight-word X, and each Y must
        // hold that many words.
        for (int i = 0; i < 8 * X.Length; i++)
        {
            N0[i * 4 + 0] = (byte)(Y0[i] >> 0 & 0xff);
            N0[i * 4 + 1] = (byte)(Y0[i] >> 8 & 0xff);
            N0[i * 4 + 2] = (byte)(Y0[i] >> 16 & 0xff);
            N0[i * 4 + 3] = (byte)(Y0[i] >> 24 & 0xff);

            N1[i * 4 + 0] = (byte)(Y1[i] >> 0 & 0xff);
            N1[i * 4 + 1] = (byte)(Y1[i] >> 8 & 0xff);
            N1[i * 4 + 2] = (byte)(Y1[i] >> 16 & 0xff);
            N1[i * 4 + 3] = (byte)(Y1[i] >> 24 & 0xff);

            N2[i * 4 + 0] = (byte)(Y2[i] >> 0 & 0xff);
            N2[i * 4 + 1] = (byte)(Y2[i] >> 8 & 0xff);
            N2[i * 4 + 2] = (byte)(Y2[i] >> 16 & 0xff);
            N2[i * 4 + 3] = (byte)(Y2[i] >> 24 & 0xff);

            N3[i * 4 + 0] = (byte)(Y3[i] >> 0 & 0xff);
            N3[i * 4 + 1] = (byte)(Y3[i] >> 8 & 0xff);
            N3[i * 4 + 2] = (byte)(Y3[i] >> 16 & 0xff);
            N3[i * 4 + 3] = (byte)(Y3[i] >> 24 & 0xff);

            N4[i * 4 + 0] = (byte)(Y4[i] >> 0 & 0xff);
            N4[i * 4 + 1] = (byte)(Y4[i] >> 8 & 0xff);
            N4[i * 4 + 2] = (byte)(Y4[i] >> 16 & 0xff);
            N4[i * 4 + 3] = (byte)(Y4[i] >> 24 & 0xff);

            N5[i * 4 + 0] = (byte)(Y5[i] >> 0 & 0xff);
            N5[i * 4 + 1] = (byte)(Y5[i] >> 8 & 0xff);
            N5[i * 4 + 2] = (byte)(Y5[i] >> 16 & 0xff);
            N5[i * 4 + 3] = (byte)(Y5[i] >> 24 & 0xff);

            N6[i * 4 + 0] = (byte)(Y6[i] >> 0 & 0xff);
            N6[i * 4 + 1] = (byte)(Y6[i] >> 8 & 0xff);
            N6[i * 4 + 2] = (byte)(Y6[i] >> 16 & 0xff);
            N6[i * 4 + 3] = (byte)(Y6[i] >> 24 & 0xff);

            N7[i * 4 + 0] = (byte)(Y7[i] >> 0 & 0xff);
            N7[i * 4 + 1] = (byte)(Y7[i] >> 8 & 0xff);
            N7[i * 4 + 2] = (byte)(Y7[i] >> 16 & 0xff);
            N7[i * 4 + 3] = (byte)(Y7[i] >> 24 & 0xff);
        }

        // головной цикл
        for (int j = 0; j < 32; j++)
        {
            // S8
            uint u =       N0[X[xOff]       & 0xff];
            // Each byte of X[xOff] is replaced through the table for its position, indexed by that
            // byte's value.
            u |=     (uint)N1[X[xOff] >>  8 & 0xff] <<  8;
            u |=     (uint)N2[X[xOff] >> 16 & 0xff] << 16;
            u |=     (uint)N3[X[xOff] >> 24 & 0xff] << 24;

            uint w =       N4[X[xOff + 1]       & 0xff];
            w |=     (uint)N5[X[xOff + 1] >>  8 & 0xff] <<  8;
            w |=     (uint)N6[X[xOff + 1] >> 16 & 0xff] << 16;
            w |=     (uint)N7[X[xOff + 1] >> 24 & 0xff] << 24;

            // циклический сдвиг
            uint l = w >> 29;
            // Rotates the 64-bit value, with w as the high word, left by 3: the top three bits of
            // w, saved in l, become the bottom bits of u.
            w = w << 3 | u >> 29;
            u = u << 3 | l;

            // сложение с выравниванием
            u ^= X[xOff + 2];
            // The old left half moves right before X[xOff+0..1] is overwritten, so these lines
            // must keep this order.
            w ^= X[xOff + 3];
            X[xOff + 2] = X[xOff + 0];
            X[xOff + 3] = X[xOff + 1];
            X[xOff + 0] = u;
            X[xOff + 1] = w;
        }
    }

    /// <summary>
    /// Maps eight words to eight by XOR alone, reusing outputs: WO[6] builds on WO[7], WO[5] on
    /// WO[6], WO[4] on WO[5], WO[1] on WO[4], and WO[0] on WO[5] and WO[7]. WI and WO must be
    /// different arrays, because WI is still read after WO is written.
    /// </summary>
    private static void PowerXi(uint[] WI, uint[] WO)
    {
        WO[7] = WI[0] ^ WI[2];
        WO[2] = WI[0] ^ WI[4] ^ WI[6];
        WO[3] = WI[1] ^ WI[5] ^ WI[7];
        WO[6] = WO[7] ^ WI[1] ^ WI[4] ^ WI[7];
        WO[5] = WO[6] ^ WI[0] ^ WI[3] ^ WI[6];
        WO[4] = WO[5] ^ WI[0] ^ WI[4] ^ WI[5] ^ WI[7];
        WO[1] = WO[4] ^ WI[1] ^ WI[4] ^ WI[6] ^ WI[7];
        WO[0] = WO[5] ^ WO[7] ^ WI[4];
    }

    /// <summary>
    /// Folds four words of H at hOff into W. Since + binds tighter than ^, phi is (W[i] + H[i]) ^
    /// W[i+4], and W[i] becomes (phi + H[i]) ^ W[i] before phi replaces W[i+4].
    /// </summary>
    private static void DoublePhi(uint[] H, int hOff, uint[] W)
    {
        // Phi
        uint phi = 0;
        for (int i = 0; i < 4; i++)
        {
            phi = W[i] + H[hOff + i] ^ W[i + 4];
            W[i + 0] = phi + H[hOff + i] ^ W[i + 0];
            W[i + 4] = phi;
        }
    }

    /// <summary>
    /// start is kept by reference and read on every Init; only start.Length / 4 whole words are
    /// used, so at most 35 bytes fit.
    /// </summary>
    public Hash(byte[] start) : base()
    {
        base.Construct(this);

        // выделение памяти
        this.start = start;
        hash = new uint[8];
        vec = new uint[99];
    }

    public override int BlockSize
    {
        get { return 32;  }
    }

    public override int HashSize
    {
        get { return 32;  }
    }

    /// <summary>
    /// Mixes eight words from src at srcOff into hash; the tables A0–A3 depend on every earlier
    /// block through vec as well as on the current block and chaining value.
    /// </summary>
    private void ProcessBlock(uint[] src, int srcOff)
    {
        // выделение памяти
        uint[] A0 = new uint[64];
        uint[] A1 = new uint[64];
        uint[] A2 = new uint[64];
        uint[] A3 = new uint[64];
        uint[] u = new uint[8];
        uint[] W = new uint[8];

        // добавление к векторам
        for (int i = 0; i < 8; i++)
        {
            // Adds the block and the chaining value word by word onto the 16 words Rho left from
            // the previous block, or onto StartV after Init.
            vec[i    ] += src[i + srcOff];
            vec[i + 8] += hash[i];
        }
        
        // расширение векторов
        Rho(vec, A0); Rho(vec, A1); Rho(vec, A2); Rho(vec, A3);

        // инициализация
        for (int i = 0; i < 8; i++)
        {
            // Omega's input is the block XOR the chaining value; for example, 0x00000001 with
            // 0x00000003 gives 0x00000002.
            u[i] = src[i + srcOff] ^ hash[i];
        }

        // два раунда Omega
        Omega(u, 0, A0, T1, A1, T3, A2, T5, A3, T7);
        // The second half uses the same fixed tables but takes the expanded ones in the order A2,
        // A0, A3, A1.
        Omega(u, 4, A2, T1, A0, T3, A3, T5, A1, T7);

        // Xi
        PowerXi(u, W);

        // Phi
        DoublePhi(hash, 0, W);
        // The four calls alternate chaining-value halves and block halves, each passing W forward,
        // so their order fixes the result.
        DoublePhi(src, srcOff, W);
        DoublePhi(hash, 4, W);
        DoublePhi(src, srcOff + 4, W);
        for (int i = 0; i < 8; i++)
        {
            hash[i] = W[i];
        }
    }

    /// <summary>
    /// Must run before the first Transform, because the constructor seeds neither vec nor hash and
    /// length is reset only here.
    /// </summary>
    public override void Init()
    {
        base.Init();

        // свойства
        length = 0;

        // старт
        for (int i = 0; i < StartV.Length; i++)
        {
            // Only slots 0–15 need seeding, since Rho rebuilds slots 16–98 before reading them.
            vec[i] = StartV[i];
        }
        // извлечение из start
        Array.Clear(hash, 0, hash.Length);
        // Loads start little-endian into the leading words; a 16-byte start fills hash[0..3] and,
        // after the clear above, leaves hash[4..7] zero, while a 6-byte start fills only hash[0].
        for (int i = 0; i < start.Length / 4; i++)
        {
            hash[i] =
                ((uint)start[i * 4 + 0] <<  0) |
                ((uint)start[i * 4 + 1] <<  8) |
                ((uint)start[i * 4 + 2] << 16) |
                ((uint)start[i * 4 + 3] << 24);
        }
    }

    ////////////////////////////////////////////////////////////////////////
    //Запись данных

    // src[BlockSize], srcOff
    public void Transform(byte[] src, int srcOff)
    {
        // приведение к uint[]
        uint[] x = new uint[BlockSize / 4];
        // Reads 32 bytes at srcOff as eight little-endian words, so src must hold srcOff + 32
        // bytes.
        for (int i = 0; i < BlockSize / 4; i++)
        {
            x[i] =
                ((uint)src[srcOff + i * 4 + 0] <<  0) |
                ((uint)src[srcOff + i * 4 + 1] <<  8) |
                ((uint)src[srcOff + i * 4 + 2] << 16) |
                ((uint)src[srcOff + i * 4 + 3] << 24);
        }
        ProcessBlock(x, 0);
        // Counts bytes hashed so far; Finish corrects the count for padding.
        length += BlockSize;
    }

    ////////////////////////////////////////////////////////////////////////
    //Вычисление хэш-функции

    // data[dataLen], 0 < dataLen <= BlockSize, buf[BlockSize]
    // возвращает BlockSize
    public int Finish(byte[] data, int dataOff, int dataLen, 
        byte[] buf, int bufOff)
    {
        // перевод в блочную форму
        byte[] x = new byte[BlockSize];
        // dataLen above BlockSize would overrun x, and the rest of x is zero-filled below.
        Array.Copy(data, dataOff, x, 0, dataLen);
        for (int j = dataLen; j < BlockSize; j++)
        {
            x[j] = 0;
        }
        Transform(x, 0);
        // Removes the pad bytes from the count; one earlier full block plus dataLen 5 gives 64 -
        // 27 = 37.
        length -= (BlockSize - dataLen);

        // финальный блок
        x[0] = (byte)(length >> 0 & 0xff);
        // Stores the count as a 64-bit little-endian value; the int is widened to long, so bytes
        // 4–7 are zero for any non-negative count.
        x[1] = (byte)(length >> 8 & 0xff);
        x[2] = (byte)(length >> 16 & 0xff);
        x[3] = (byte)(length >> 24 & 0xff);
        x[4] = (byte)((long)length >> 32 & 0xff);
        x[5] = (byte)((long)length >> 40 & 0xff);
        x[6] = (byte)((long)length >> 48 & 0xff);
        x[7] = (byte)((long)length >> 56 & 0xff);
        // Bytes 8–31 must be cleared because x still holds the last data block.
        for (int j = 8; j < BlockSize; j++)
        {
            x[j] = 0;
        }
        Transform(x, 0);
        // Undoes the count added by the length block, leaving length at the message byte count.
        length -= BlockSize;

        // сохранение
        for (int i = 0; i < BlockSize / 4; i++ )
        {
            // Writes the chaining value to buf at bufOff, which needs room for 32 bytes.
            buf[bufOff + i * 4 + 0] = (byte)(hash[i] >> 0 & 0xff);
            buf[bufOff + i * 4 + 1] = (byte)(hash[i] >> 8 & 0xff);
            buf[bufOff + i * 4 + 2] = (byte)(hash[i] >> 16 & 0xff);
            buf[bufOff + i * 4 + 3] = (byte)(hash[i] >> 24 & 0xff);
        }
        return BlockSize;
    }
}

////////////////////////////////////////////////////////////////////////////
}
}
////////////////////////////////////////////////////////////////////////////
