/*
 * Creates GOST R 34.11 hash objects inside a CSP. Hash builds a GOST R 34.11-94 object and selects
 * its parameter set by OID, while Hash_12_256 builds a GOST R 34.11-2012 256-bit object with no
 * extra setup. Both report a 32-byte result, but their block sizes differ.
 */
using System;
using Aladdin.CAPI;
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.GOST.NortaVio.CSP.GOSTR3411
{
    ///////////////////////////////////////////////////////////////////////////
    // Хэширование ГОСТ Р 34.11-94 с набором параметров
    ///////////////////////////////////////////////////////////////////////////
    public class Hash : Aladdin.CAPI.CSP.Hash
    {
        // идентификатор набора параметров
        private string paramsOID; 

        // конструктор
        public Hash(ContextHandle hContext, string paramsOID) : base(hContext) { this.paramsOID = paramsOID; }

        // размер хэш-значения и блока
        public override int HashSize  { get { return 32; } }
        /// <summary>
        /// The 94 hash works on 32-byte blocks.
        /// </summary>
        public override int BlockSize { get { return 32; } }

        // создать хэширование
        public override HashHandle Construct()
        {
            // The parameter-set OID is set right after creation; if setting it fails, the new
            // handle is destroyed before the exception leaves.
            HashHandle hHash = hContext.CreateHash(0x801E, KeyHandle.Zero, 0); try
            {
                // установить набор параметров (HP_OID)
                Handle.SetParam(hHash, 10, paramsOID, 0); 
            }
            catch { hHash.Destroy(); throw; } return hHash;
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Хэширование ГОСТ Р 34.11-2012 (256 бит)
    ///////////////////////////////////////////////////////////////////////////
    public class Hash_12_256 : Aladdin.CAPI.CSP.Hash
    {
        // конструктор
        public Hash_12_256(ContextHandle hContext) : base(hContext) {}

        // размер хэш-значения и блока
        public override int HashSize  { get { return 32; } }
        /// <summary>
        /// 64-byte blocks for the 2012 hash, against 32 for Hash.
        /// </summary>
        public override int BlockSize { get { return 64; } }

        // создать хэширование (CALG_GR3411_2012_256)
        public override HashHandle Construct() { return hContext.CreateHash(0x8021, KeyHandle.Zero, 0); }
    }
}
