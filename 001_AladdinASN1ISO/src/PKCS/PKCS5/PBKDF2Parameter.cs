namespace Aladdin.ASN1.ISO.PKCS.PKCS5
{
    ///////////////////////////////////////////////////////////////////////////
    // PBKDF2-params ::= SEQUENCE {
    //      salt CHOICE {
    //          specified OCTET STRING,
    //          otherSource AlgorithmIdentifier {{PBKDF2-SaltSources}}
    //      },
    //      iterationCount INTEGER (1..MAX),
    //      keyLength INTEGER (1..MAX) OPTIONAL,
    //      prf AlgorithmIdentifier {{PBKDF2-PRFs}} DEFAULT algid-hmacWithSHA1 }   // RFC 8018 (A.2)

    public class PBKDF2Parameter : Sequence
    {
        // значение по умолчанию
        private static readonly AlgorithmIdentifier hmacWithSHA1 = 
            new AlgorithmIdentifier("1.2.840.113549.2.7", Null.Instance);

        private static readonly Item[] info = new Item[] {
            new Item(ImplicitCreator.Factory,                      TypeUse.Required),
            new Item(ObjectCreator<Integer            >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<Integer            >.Factory(), TypeUse.Optional),
            new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Default, Tag.Any, hmacWithSHA1)
        };
        // конструкторы
        public PBKDF2Parameter(IEncodable encodable) : base(encodable, info) {}
        public PBKDF2Parameter(IEncodable salt, Integer iterationCount, 
            Integer keyLength, AlgorithmIdentifier prf)
            : base(info, new IEncodable[] { salt, iterationCount, keyLength, prf }) {}

        // соль (OCTET STRING или AlgorithmIdentifier)
        public IEncodable          Salt           { get { return                      this[0]; } }
        public Integer             IterationCount { get { return (Integer            )this[1]; } }
        // размер ключа (может быть null)
        public Integer             KeyLength      { get { return (Integer            )this[2]; } }
        public AlgorithmIdentifier PRF            { get { return (AlgorithmIdentifier)this[3]; } }
    }
}
