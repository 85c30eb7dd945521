#region using


using Aladdin.ASN1;
using Aladdin.CAPI.GOST;
using Aladdin.Logging;

#endregion
namespace Aladdin.ASN1.STB.Elbezo
{
    /// <summary>Открытый ключ подписи</summary>
    public class SubjectPublicKey : Sequence<PublicKeyItem>
    {
        // конструктор
        [DebugAspect] public SubjectPublicKey(IEncodable encodable)
            : base(encodable) { if (Length != 2) throw new System.IO.InvalidDataException(); }

        // конструктор
        [DebugAspect] public SubjectPublicKey(params PublicKeyItem[] values) 
            : base(values) { if (Length != 2) throw new System.ArgumentException(); }

        // получить дескриптор ключа проверки подписи в соответствии с алгоритмом
        public BitString this[string oid]
        {
            // Returns the first item whose algorithm identifier equals the given string, so with
            // duplicate identifiers the later item is never reached. Returns null when neither of
            // the two items matches.
            get
            {
                // перебрать ключи в последовательности
                foreach (PublicKeyItem item in this) if (item.KeyAlg.Value == oid) return item.KeyValue;
                // указанного алгоритма не найдено
                return null;
            }
        }
    }
}
