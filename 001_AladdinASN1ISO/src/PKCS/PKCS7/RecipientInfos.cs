namespace Aladdin.ASN1.ISO.PKCS.PKCS7
{
    using System;

    /// <summary>Список данных для получателя.</summary>
    public class RecipientInfos : Aladdin.ASN1.Set
    {
        /// <summary>Конструктор.</summary>
        public RecipientInfos(IEncodable encodable) : base(ChoiceCreator<RecipientInfo>.Factory(), encodable) {}

        /// <summary>Конструктор.</summary>
        public RecipientInfos(params IEncodable[] values) : base(ChoiceCreator<RecipientInfo>.Factory(), values) {}

        /// <summary>Находит значение.</summary>
        public IEncodable GetAt(PKIX.IssuerSerialNumber value, Type type)
        {
            // для всех значений
            foreach (IEncodable encodable in this)
            {
                // данные для получателя
                if (!type.IsAssignableFrom(encodable.GetType())) continue;

                // данные для получателя
                if (encodable.Tag == Tag.Sequence)
                {
                    // данные для получателя
                    KeyTransRecipientInfo transInfo = new KeyTransRecipientInfo(encodable);

                    // данные для получателя
                    if (transInfo.Rid.Tag != Tag.Sequence) continue;

                    // конец метода
                    if (value.Equals(transInfo.Rid)) return encodable;
                }
                // данные для получателя
                else if (encodable.Tag == Tag.Context(1))
                {
                    // данные для получателя
                    KeyAgreeRecipientInfo agreeInfo = new KeyAgreeRecipientInfo(encodable);

                    // данные для получателя
                    if (agreeInfo.Originator.Tag != Tag.Sequence) continue;

                    // конец метода
                    if (value.Equals(agreeInfo.Originator)) return encodable;
                }
            }
            // конец метода
            return null;
        }
        /// <summary>Находит значение.</summary>
        public IEncodable GetAt(OctetString value, Type type)
        {
            // для всех значений
            foreach (IEncodable encodable in this)
            {
                // данные для получателя
                if (!type.IsAssignableFrom(encodable.GetType())) continue;

                // тип значения
                if (encodable.Tag == Tag.Sequence)
                {
                    // данные для получателя
                    KeyTransRecipientInfo transInfo = new KeyTransRecipientInfo(encodable);

                    // данные для получателя
                    if (transInfo.Rid.Tag != Tag.Context(0)) continue;

                    // конец метода
                    if (value.Equals(transInfo.Rid)) return encodable;
                }
                // данные для получателя
                else if (encodable.Tag == Tag.Context(1))
                {
                    // данные для получателя
                    KeyAgreeRecipientInfo agreeInfo = new KeyAgreeRecipientInfo(encodable);

                    // данные для получателя
                    if (agreeInfo.Originator.Tag != Tag.Context(0)) continue;

                    // конец метода
                    if (value.Equals(agreeInfo.Originator)) return encodable;
                }
                // данные для получателя
                else if (encodable.Tag == Tag.Context(2))
                {
                    // данные для получателя
                    KEKRecipientInfo kekInfo = new KEKRecipientInfo(encodable);

                    // конец метода
                    if (value.Equals(kekInfo.Kekid.KeyIdentifier)) return encodable;
                }
            }
            // конец метода
            return null;
        }
        /// <summary>Находит значение.</summary>
        public IEncodable GetAt(PKIX.SubjectPublicKeyInfo value, Type type)
        {
            // для всех значений
            foreach (IEncodable encodable in this)
            {
                // данные для получателя
                if (!type.IsAssignableFrom(encodable.GetType())) continue;

                // тип значения
                if (encodable.Tag == Tag.Context(1))
                {
                    // данные для получателя
                    KeyAgreeRecipientInfo agreeInfo = new KeyAgreeRecipientInfo(encodable);

                    // данные для получателя
                    if (agreeInfo.Originator.Tag != Tag.Context(1)) continue;

                    // конец метода
                    if (value.Equals(agreeInfo.Originator)) return encodable;
                }
            }
            // конец метода
            return null;
        }
    }
}
