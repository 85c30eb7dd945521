using System.Linq;

using Aladdin.Logging;

namespace Aladdin.CAPI
{
    public class PBKDF_TC26 : PBKDF2
    {
        /// <summary>
        /// Создает класс, реализующий алгоритм PBKDF2 (RFC 2898 PKCS#5). 
        /// </summary>
        /// 
        /// <param name="salt">Синхропосылка.</param> 
        /// <param name="iterations">Число итераций.</param>
		/// 
		public PBKDF_TC26(IHash hashAlgorithm, byte[] salt, int iterations) : base(new PRFHMAC(new HMAC(hashAlgorithm)), salt, iterations, 32)
        {}

        /// <summary>
        /// Создает класс, реализующий алгоритм PBKDF2 (RFC 2898 PKCS#5). 
        /// </summary>
        /// 
        /// <param name="salt">Синхропосылка.</param> 
        /// <param name="iterations">Число итераций.</param>
        /// 
		public PBKDF_TC26(IPRF prf, byte[] salt, int iterations) : base(prf, salt, iterations, 32)
        {}

		public override IKey DeriveKey(IKey password, int keySize)
		{
			// Three times the requested length is derived, and only the last third is kept.
			var okm = base.DeriveKey(password, 3 * keySize).Value;

			// For example, keySize 32 derives 96 bytes and returns bytes 64 to 95.
			return Key.FromBinary(okm.Skip(2 * keySize).ToArray());
		}
   }
}
