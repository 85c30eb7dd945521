namespace Aladdin.ASN1.ISO
{
	/// <summary>Информация об аннулировании сертификата.</summary>
    public class RevocationInfoChoice : Aladdin.ASN1.Choice
    {
        /// <summary>Конструктор.</summary>
        public RevocationInfoChoice() : base(info) {}

            /// <summary>Выбор.</summary>
		private static readonly Item[] info = new Item[] { 
            new Item(ObjectCreator<Aladdin.ASN1.ISO.PKIX.CertificateList>.Factory(),     TypeUse.Explicit, Tag.Any),
            new Item(ObjectCreator<OtherRevocationInfoFormat>.Factory(), TypeUse.Explicit, Tag.Context(1))
        };
    }
}
