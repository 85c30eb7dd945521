namespace Aladdin.ASN1.ISO.PKCS.PKCS7
{
    /// <summary>Данные для получателя.</summary>
    public class RecipientInfo : Aladdin.ASN1.Choice
    {
        /// <summary>Конструктор.</summary>
        public RecipientInfo() : base(info) {}

            /// <summary>Выбор.</summary>
		private static readonly Item[] info = new Item[] { 
            new Item(ObjectCreator<KeyTransRecipientInfo>.Factory(),   TypeUse.Explicit, Tag.Any),
            new Item(ObjectCreator<KeyAgreeRecipientInfo>.Factory(),   TypeUse.Explicit, Tag.Context(1)),
            new Item(ObjectCreator<KEKRecipientInfo>.Factory(),        TypeUse.Explicit, Tag.Context(2)),
            new Item(ObjectCreator<PasswordRecipientInfo>.Factory(),   TypeUse.Explicit, Tag.Context(3)),
            new Item(ObjectCreator<OtherRecipientInfo>.Factory(),      TypeUse.Explicit, Tag.Context(4))
        };
    }
}
