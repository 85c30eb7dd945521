using Aladdin.ASN1;
using Aladdin.Logging;



namespace Aladdin.ASN1.ISO.PKIX.CE
{
    /// <summary>
    /// Lista de Alvos para aplicação do Atributo de Controle de Acesso
    /// </summary>
    public class Targets : Sequence
    {
        /// <summary>
        /// Construtor
        /// </summary>
        [DebugAspect(SkipConstructor = false)]
        public Targets(IEncodable encodable)
            : base(ChoiceCreator<Target>.Factory(), encodable)
        {
        }

        /// <summary>
        /// Construtor
        /// </summary>
        [DebugAspect(SkipConstructor=false)]
        public Targets(params IEncodable[] values)
            : base(ChoiceCreator<Target>.Factory(), values)
        {
        }
    }
}
