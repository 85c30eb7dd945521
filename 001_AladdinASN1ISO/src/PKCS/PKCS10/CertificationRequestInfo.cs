/*
 * Models the PKCS#10 certification request body as a four-element ASN.1 sequence decoded from an
 * existing encodable against a static item table, then checks its version. Properties expose
 * elements by their table position.
 */
using System;

using Aladdin.ASN1.ISO.PKIX;

using PostSharp;
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKCS.PKCS10
{
    //
    // CertificationRequestInfo ::=
    //
    //     SEQUENCE {
    //       version Version,
    //       subject Name, -- CHOICE
    //       subjectPKInfo SubjectPublicKeyInfo,
    //       attributes [0] implicit Attributes }
    //
	
    public class CertificationRequestInfo : Sequence
    {
        #region Constructor

		// ENCODABLE
        public CertificationRequestInfo(IEncodable encodable)
            : base(encodable, info) 
		{
            // Runs after the base constructor has filled the elements, so Version can already be
            // read here.
            Integer.Validate(Version, false, 0);
		}

        static readonly Item[] info = new Item[] {
				new Item(ObjectCreator<Integer>     				.Factory(), TypeUse.Required, Tag.Any),
				new Item(ChoiceCreator<Name>       					.Factory(), TypeUse.Required, Tag.Any),
				new Item(ObjectCreator<SubjectPublicKeyInfo>		.Factory(), TypeUse.Required, Tag.Any),
				new Item(ObjectCreator<Attributes>  				.Factory(), TypeUse.Required, Tag.Context(0))
        };

        #endregion
        #region Properties

        public Integer                 Version           { get { return (Integer)base[0]; } } 
        /// <summary>
        /// Returned untyped because the Name item comes from a choice creator, so its concrete
        /// alternative is not fixed.
        /// </summary>
        public IEncodable Subject           { get { return     (IEncodable)base[1]; } } 
		public SubjectPublicKeyInfo	   SubjectPKInfo	 { get { return (SubjectPublicKeyInfo)base[2]; } }
        public Attributes               Attributes        { get { return (Attributes)base[3]; } } 
   
    
        #endregion
    }
}
