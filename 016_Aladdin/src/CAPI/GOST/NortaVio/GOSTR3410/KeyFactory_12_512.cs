using System;
using System.IO;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

using Aladdin.CAPI;
using Aladdin.CAPI.GOST;
using Aladdin.CAPI.GOST.GOSTR3410;

using Aladdin.Math;

using Aladdin.ASN1.GOST.NortaVio;

namespace Aladdin.CAPI.GOST.NortaVio.GOSTR3410
{
    ///////////////////////////////////////////////////////////////////////////
    // Фабрика ключей по ГОСТ Р 34.10-2012 на кривой длины 512 бит
    ///////////////////////////////////////////////////////////////////////////
	public class KeyFactory_12_512 : KeyFactory
	{
        // размер точки
        private const uint m_EcPointSize = 64;

        // конструктор
        public KeyFactory_12_512(IEncodable encodable) 
		{ 
			// считать параметры
            parameters = new PublicKeyParameters(encodable); 
		}

		// конструктор
		public KeyFactory_12_512(string curveOID, string hashOID)
		{
			// найти параметры
			GOSTR3410ParamSet param = GOSTR3410ParamSet.Parameters(curveOID);
			// сохранить параметры кривой
			p = param.P.Value; q = param.Q.Value;
			// Curve parameters are kept on the factory only for this constructor; the encodable
			// constructor sets only the signature parameters.
			a = param.A.Value; px = param.X.Value;
			b = param.B.Value; py = param.Y.Value;

            // сформировать параметры подписи
            parameters = 
                new PublicKeyParameters(new ObjectIdentifier(curveOID), 
                new ObjectIdentifier(hashOID), null); 
		}

		/////////////////////////////////////////////////////////////////////////
		// Имя и параметры алгоритма
		/////////////////////////////////////////////////////////////////////////
		public override string Oid { get { return "1.2.643.7.1.1.1.2"; } }

		/////////////////////////////////////////////////////////////////////////
		// Закодировать и раскодировать открытые и секретные ключи
		/////////////////////////////////////////////////////////////////////////
		public override BitString EncodePublicKey(IPublicKey key)
		{
			// привести тип открытого ключа
			Aladdin.CAPI.GOST.GOSTR3410.IPublicKey pk = (Aladdin.CAPI.GOST.GOSTR3410.IPublicKey)key;

			// перевернуть координаты точки Q - big endian
			byte[] qX = pk.QX.ToByteArrayU(); Array.Reverse(qX);
			byte[] qY = pk.QY.ToByteArrayU(); Array.Reverse(qY);

			// сформировать данные
			byte[] data = new byte[2 * m_EcPointSize]; Array.Clear(data, 0, data.Length);
            // Both halves start at zero, so a coordinate shorter than 64 bytes keeps zero bytes at
            // the end, which are its high-order bytes in this little-endian layout.
            Array.Copy(qX, 0, data, 0, qX.Length); Array.Copy(qY, 0, data, m_EcPointSize, qY.Length);

			// закодировать точку
			byte[] encoded = new OctetString(data).Encoded;
			// закодировать параметры как битовую строку
			return new BitString(encoded, encoded.Length * 8);
		}
		public override OctetString EncodePrivateKey(IPrivateKey key)
		{
			// привести тип закрытого ключа
			Aladdin.CAPI.GOST.GOSTR3410.IPrivateKey pk = (Aladdin.CAPI.GOST.GOSTR3410.IPrivateKey)key;

			// перевернуть число - big endian
			byte[] d = pk.D.ToByteArrayU(); Array.Reverse(d);

			// сформировать данные
			byte[] data = new byte[m_EcPointSize]; Array.Clear(data, 0, data.Length);
            // A short D is padded with zeros at the end, its high-order side, so the result is
            // always exactly 64 bytes.
            Array.Copy(d, 0, data, 0, d.Length);

			// закодировать число
			return new OctetString(data);
		}

		/// <summary>
		/// Expects the public key bit string to carry a DER OCTET STRING of exactly 128 bytes.
		/// </summary>
		public override IPublicKey DecodePublicKey(BitString encoded)
		{
            // проверить длину 
			byte[] data = encoded.Value; uint length = 2 * m_EcPointSize;
			
			// дополнить данные до нужной длины
            if (data.Length < length + 3)
            {
                // скопировать данные
                byte[] value = new byte[length + 3]; Array.Clear(value, 0, value.Length);
                // Zero-pads short input to 131 bytes so decoding can read a full OCTET STRING; a
                // 128-byte body needs a tag, a 0x81 length form and a one-byte length, so 128 + 3.
                Array.Copy(data, value, data.Length); data = value;
            }

			// раскодировать точку эллиптической кривой
			byte[] encoded2 = new OctetString(Aladdin.ASN1.Encodable.Decode(data)).Value;

			// проверить длину
			if (encoded2.Length != length) throw new InvalidDataException();

			// перевернуть координаты точки и считать их
			byte[] qX = new byte[m_EcPointSize], qY = new byte[m_EcPointSize]; 
            // The 128-byte value holds X then Y, each stored least significant byte first;
            // reversing each 64-byte half gives the big-endian arrays BigInteger(1, ...) expects,
            // so byte 63 becomes the top byte of X and byte 127 the top byte of Y.
            for(int i = 0; i < m_EcPointSize; i++) qX[i] = encoded2[m_EcPointSize - 1 - i];  
            for(int i = 0; i < m_EcPointSize; i++) qY[i] = encoded2[length - 1 - i]; 
            
            // сформировать координаты
			BigInteger pointX = new BigInteger(1, qX);
			BigInteger pointY = new BigInteger(1, qY);

			// сформировать ключ проверки подписи
			return new Aladdin.CAPI.GOST.GOSTR3410.PublicKey(this, pointX, pointY);
		}
		/// <summary>
		/// Input longer than 64 bytes is treated as a DER OCTET STRING wrapping the key; exactly 64
		/// bytes is taken as the raw number, and any other final length is rejected.
		/// </summary>
		public override IPrivateKey DecodePrivateKey(IFactory factory, OctetString encoded)
		{
			// раскодировать полное число
			byte[] total = encoded.Value.Length > m_EcPointSize ? 
                new OctetString(Aladdin.ASN1.Encodable.Decode(encoded.Value)).Value : encoded.Value;

			// проверить длину
			if (total.Length != m_EcPointSize) throw new InvalidDataException();

			// перевернуть число - little endian
            Array.Reverse(total); BigInteger number = new BigInteger(1, total);

			// сформировать ключ подписи
			return new Aladdin.CAPI.GOST.GOSTR3410.PrivateKey(factory, this, number);
		}
	}
}
