using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX.ACA
{
    /// <summary>
    /// Valores de Atributos IETF para Controle de Acesso 
    /// </summary>
    public class IetfAttrSyntaxValues : Sequence
    {
        /// <summary>
        /// Construtor
        /// </summary>
        [DebugAspect(SkipConstructor = false)]
        public IetfAttrSyntaxValues(IEncodable encodable)
            : base(ChoiceCreator<IetfAttrSyntaxValue>.Factory(), encodable)
        {
        }

        /// <summary>
        /// Construtor
        /// </summary>
        [DebugAspect(SkipConstructor=false)]
        public IetfAttrSyntaxValues(params IEncodable[] values) : base(ChoiceCreator<IetfAttrSyntaxValue>.Factory(), values)
        {
        }
    }
}
