using Aladdin.ASN1;
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX.CE
{
    /// <summary>
    /// Informação do(s) Alvo(s) para aplicação do Atributo de Controle de Acesso 
    /// </summary>
    public class TargetInformation : Sequence<Targets>
    {
        /// <summary>
        /// Construtor
        /// </summary>
        [DebugAspect(SkipConstructor = false)]
        public TargetInformation(IEncodable encodable)
            : base(encodable)
        {
        }

		/// <summary>
        /// Construtor
		/// </summary>
        [DebugAspect(SkipConstructor=false)]
		public TargetInformation(params Targets[] values) : base(values)
		{
		}
	}
}
