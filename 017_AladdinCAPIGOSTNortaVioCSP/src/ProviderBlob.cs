using System;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;

namespace Aladdin.CAPI.GOST.NortaVio.CSP
{
    /// <summary>
    /// Открытые ключи ГОСТ Р 34.10 в формате PUBLICKEYBLOB провайдера: BLOBHEADER (6, 0x20, 0, 
    /// алгоритм), магическое число MAG1 и размер ключа в битах, параметры ключа в DER-кодировке 
    /// и значение ключа.
    /// </summary>
    public partial class Provider
    {
        // размер заголовка PUBLICKEYBLOB
        private const int PublicKeyHeaderSize = 16;

        // получить открытый ключ из провайдера
        public override SubjectPublicKeyInfo GetPublicKeyInfo(string oid, Aladdin.CAPI.CSP.KeyHandle hPublicKey)
        {
            return DecodePublicKeyBlob(oid, hPublicKey.Export(Aladdin.CAPI.CSP.KeyHandle.Zero, 6, 0));
        }
        // представление открытого ключа для провайдера
        public override byte[] ConvertPublicKeyInfo(uint algID, SubjectPublicKeyInfo info)
        {
            return EncodePublicKeyBlob(algID, info);
        }
        // раскодировать PUBLICKEYBLOB
        public static SubjectPublicKeyInfo DecodePublicKeyBlob(string oid, byte[] blob)
        {
            // проверить тип и магическое число
            if (blob.Length < PublicKeyHeaderSize || blob[0] != 6 || BitConverter.ToUInt32(blob, 8) != 0x3147414D) 
                throw new System.IO.InvalidDataException();

            // размер значения ключа
            int keySize = (int)BitConverter.ToUInt32(blob, 12) / 8; 
            
            // раскодировать параметры ключа
            IEncodable parameters = Encodable.Decode(blob, 
                PublicKeyHeaderSize, blob.Length - PublicKeyHeaderSize - keySize
            ); 
            // извлечь значение ключа
            byte[] value = new byte[keySize]; Array.Copy(blob, blob.Length - keySize, value, 0, keySize);

            // закодировать значение ключа
            byte[] encoded = new OctetString(value).Encoded; 

            return new SubjectPublicKeyInfo(new AlgorithmIdentifier(oid, parameters), new BitString(encoded, encoded.Length * 8));
        }
        // закодировать PUBLICKEYBLOB
        public static byte[] EncodePublicKeyBlob(uint algID, SubjectPublicKeyInfo info)
        {
            // параметры и значение ключа
            byte[] parameters = info.Algorithm.Parameters.Encoded; 
            byte[] value = new OctetString(Encodable.Decode(info.SubjectPublicKey.Value)).Value; 

            // сформировать заголовок
            byte[] blob = new byte[PublicKeyHeaderSize + parameters.Length + value.Length]; blob[0] = 6; blob[1] = 0x20; 
            BitConverter.GetBytes(algID).CopyTo(blob, 4); BitConverter.GetBytes(0x3147414Du).CopyTo(blob, 8);
            BitConverter.GetBytes((uint)value.Length * 8).CopyTo(blob, 12); 

            // скопировать параметры и значение ключа
            parameters.CopyTo(blob, PublicKeyHeaderSize); value.CopyTo(blob, PublicKeyHeaderSize + parameters.Length); return blob;
        }
    }
}
