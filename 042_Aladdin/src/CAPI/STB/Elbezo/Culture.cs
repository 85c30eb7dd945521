#region using


using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.STB.Elbezo;
using Aladdin.CAPI;

using Aladdin.Math;

using Aladdin.Logging;

#endregion
namespace Aladdin.CAPI.STB.Elbezo
{
    #region ЗАЩИТА ИНФОРМАЦИИ

    /// <summary>Представление "Elbezo" алгоритмов и параметров</summary>
    public class Culture : CAPI.Culture
    {
        // экземпляр представления
        public static readonly ICulture Instance;

        // статический конструктор
        [PublicAspect] static Culture() { Instance = new Culture(); }

        // конструктор
        [PublicAspect] public Culture() {}

        #region inerface ICulture

        // идентификатор алгоритма хэширования
        protected override string HashOID { get { return "1.3.6.1.4.1.12656.1.10"; } }

        // идентификатор алгоритма имитозащиты
        protected override string MacOID { get { return "1.3.6.1.4.1.12656.1.34"; } }

        // идентификатор алгоритма шифрования
        protected override string CipherOID { get { return "1.3.6.1.4.1.12656.1.34.1.1"; } }

        // алгоритм диверсификации
        protected override string KeyWrapOID { get { return "1.3.6.1.4.1.12656.1.44"; } }

        // преобразовать алгоритм открытого ключа -> алгоритм хэширования
        [PublicAspect] protected override string GetSignHashOID(string oid)
        {
            // проверить алгоритм открытого ключа
            if (oid == "1.3.6.1.4.1.12656.1.33") return "1.3.6.1.4.1.12656.1.35";
            // Both public-key algorithms map to the same hash algorithm, so a key of either kind
            // yields an identical hash identifier. Identifiers not listed here fall through to the
            // base mapping.
            if (oid == "1.3.6.1.4.1.12656.1.37") return "1.3.6.1.4.1.12656.1.35";
            // использовать по умолчанию
            else return base.GetSignHashOID(oid);
        }

        // преобразовать алгоритм открытого ключа -> алгоритм подписи
        [PublicAspect] protected override string GetSignOID(string oid)
        {
            // проверить алгоритм открытого ключа
            if (oid == "1.3.6.1.4.1.12656.1.33") return "1.3.6.1.4.1.12656.1.40";
            // Unlike the hash and key-agreement mappings, the signature mapping differs per key
            // algorithm: each public-key identifier gets its own signature identifier. Changing
            // one branch does not affect the other.
            if (oid == "1.3.6.1.4.1.12656.1.37") return "1.3.6.1.4.1.12656.1.36";
            // использовать по умолчанию
            else return base.GetSignOID(oid);
        }

        // преобразовать алгоритм открытого ключа -> алгоритм согласования
        [PublicAspect] protected override string GetTransportOID(string oid)
        {
            // проверить алгоритм открытого ключа
            if (oid == "1.3.6.1.4.1.12656.1.33") return "1.3.6.1.4.1.12656.1.32";
            // Both public-key algorithms share one key-agreement identifier, which also receives
            // NULL parameters in AlgorithmParameters. Other identifiers fall through to the base
            // mapping.
            if (oid == "1.3.6.1.4.1.12656.1.37") return "1.3.6.1.4.1.12656.1.32";
            // использовать по умолчанию
            else return base.GetTransportOID(oid);
        }
        #endregion

        // создать описание алгоритмических параметров
        [PublicAspect] public override AlgorithmIdentifier AlgorithmParameters(string oid, IRand rand)
        {
            // проверить алгоритм
            if (oid == "1.3.6.1.4.1.12656.1.10") return new AlgorithmIdentifier(oid, Null.Instance);
            // This identifier and the hash identifier are encoded with explicit NULL parameters
            // rather than omitted parameters, so decoders comparing encodings see the NULL
            // element.
            if (oid == "1.3.6.1.4.1.12656.1.43") return new AlgorithmIdentifier(oid, Null.Instance);
            // For this identifier the encoded parameters hold only the object identifier that the
            // cipher branches also carry. Unlike those branches, no initialization vector appears
            // in the output, and it is not a CipherParameters structure.
            if (oid == "1.3.6.1.4.1.12656.1.34")
            {
                // для совместимости со старой версией - сгенерировать синхропосылку
                byte[] ct = new byte[8]; Generate(rand, ct, 0, ct.Length);
                // закодировать описание алгоритмических параметров
                IEncodable parameters = new ObjectIdentifier("1.3.6.1.4.1.12656.7.5.2");
                // вернуть описание алгоритмических параметров
                return new AlgorithmIdentifier(oid, parameters);
            }
            // проверить алгоритм
            if (oid == "1.3.6.1.4.1.12656.1.34.1.1")
            {
                // сгенерировать случайную синхропосылку
                byte[] ct = new byte[8]; Generate(rand, ct, 0, ct.Length);
                // закодировать синхропосылку и ссылку на алгоритм диверсификации
                IEncodable parameters = new CipherParameters(new OctetString(ct), new ObjectIdentifier("1.3.6.1.4.1.12656.7.5.2")); 
                // вернуть последовательность
                return new AlgorithmIdentifier(oid, parameters);
            }
            // проверить алгоритм
            if (oid == "1.3.6.1.4.1.12656.1.34.1.2")
            {
                // сгенерировать случайную синхропосылку
                byte[] ct = new byte[8]; Generate(rand, ct, 0, ct.Length);
                // закодировать синхропосылку и ссылку на алгоритм диверсификации
                IEncodable parameters = new CipherParameters(new OctetString(ct), new ObjectIdentifier("1.3.6.1.4.1.12656.7.5.2")); 
                // вернуть последовательность
                return new AlgorithmIdentifier(oid, parameters);
            }
            // алгоритм диверсификации
            if (oid == "1.3.6.1.4.1.12656.1.44")
            {
                // закодировать по умолчанию
                IEncodable parameters = new ObjectIdentifier("1.3.6.1.4.1.12656.7.5.2");
                // вернуть идентификатор алгоритма с параметрами
                return new AlgorithmIdentifier(oid, parameters);
            }
            // проверить алгоритм
            if (oid == "1.3.6.1.4.1.12656.1.31") return new AlgorithmIdentifier(oid, Null.Instance);
            // Hash, signature and key-agreement identifiers returned by the mappings above all get
            // NULL parameters here. A new mapping target without a branch here falls through to
            // the base method.
            if (oid == "1.3.6.1.4.1.12656.1.35") return new AlgorithmIdentifier(oid, Null.Instance);
            // Signature identifier for the first public-key algorithm, encoded with NULL
            // parameters like the others in this group.
            if (oid == "1.3.6.1.4.1.12656.1.40") return new AlgorithmIdentifier(oid, Null.Instance);
            // Signature identifier for the second public-key algorithm. It needs its own branch
            // because the two key algorithms map to different signature identifiers.
            if (oid == "1.3.6.1.4.1.12656.1.36") return new AlgorithmIdentifier(oid, Null.Instance);

            // проверить алгоритм согласования ключей
            if (oid == "1.3.6.1.4.1.12656.1.32") return new AlgorithmIdentifier(oid, Null.Instance);

            // для всех остальных вызвать базовый метод
            return base.AlgorithmParameters(oid, rand);
        }

        // установить параметры ключа
        [PublicAspect] public override AlgorithmIdentifier KeyParameters(string oid, KeyUsage keyUsage)
        {
            // проверить алгоритм
            if (oid == "1.3.6.1.4.1.12656.1.33")
            {
                // закодировать ссылку на параметры для библиотеки криптоядра
                IEncodable parameters = new ParamsReference(new ObjectIdentifier("1.3.6.1.4.1.12656.105.10"));
                // вернуть идентификатор алгоритма с параметрами
                return new AlgorithmIdentifier(oid, parameters);
            }
            // проверить алгоритм подписи
            if (oid == "1.3.6.1.4.1.12656.1.37")
            {
                // закодировать ссылку на параметры для библиотеки криптоядра
                IEncodable parameters = new ParamsReference(new ObjectIdentifier("1.3.6.1.4.1.12656.7.2"));
                // вернуть идентификатор алгоритма с параметрами
                return new AlgorithmIdentifier(oid, parameters);
            }
            // алгоритм не поддерживается
            throw new System.NotSupportedException();
        }
    }
    #endregion
}
