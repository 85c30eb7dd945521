using Aladdin.ASN1;
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX.CE
{
    /// <summary>
    /// Тип <c>DistributionPoint</c> является контейнером,
    /// содержащим идентификатор набора информации о состоянии сертификатов
    /// (CRL) и другую соответствующую информацию.
    /// </summary>	
	[Debug]
    public class DistributionPoint : Sequence
    {
		/// <summary>
		/// The shared layout is built once, before any instance is created.
		/// </summary>
		static DistributionPoint()
		{
			// All three fields are optional and carry context tags 0, 1 and 2, which tell them
			// apart when some are omitted. Item order must stay in step with the indices used by
			// the properties below.
			info = new Item[] {
				new Item(ChoiceCreator<DistributionPointName>.Factory(), TypeUse.Optional, Tag.Context(0)),
				new Item(ObjectCreator<BitFlags>.Factory(), TypeUse.Optional, Tag.Context(1)),
				new Item(ObjectCreator<GeneralNames>.Factory(), TypeUse.Optional, Tag.Context(2))
			};
		}
		// точка/способ кодирования
		private static readonly Item[] info;

		/// <summary>
        /// Создает контейнер <c>DistributionPoint</c><para/>
        /// из заданного контейнера информации, закодированного
        /// согласно правилам распознавания объектов ASN.1
        /// (путем либо явного, либо неявного вызова метода
        /// <c>IEncodable.GetEncoding()</c>).
        /// </summary>
        /// 
        /// <param name="encodable">
        /// закодированное представление контейнера информации.
        /// </param>
        public DistributionPoint(IEncodable encodable) : base(encodable, info)
        {
		}
        
        /// <summary>
        /// Создает контейнер с заданными параметрами.
        /// </summary>
        /// 
        /// <param name="distributionPointName">
        /// распределенное имя точки распространения (может быть <c>null</c>).
        /// </param>
        /// 
        /// <param name="reasons">
        /// причины, по которым сертификат был аннулирован (может быть <c>null</c>).
        /// </param>
        /// 
        /// <param name="cRLIssuer">
        /// последовательность общих имен, относящихся к издателю CRL (может быть <c>null</c>).
        /// </param>
		public DistributionPoint(
            IEncodable distributionPointName, BitFlags reasons, GeneralNames cRLIssuer
			) : base(info, new IEncodable[] { distributionPointName, reasons, cRLIssuer }) {}
        
        /// <summary>
        /// Распределенное имя.
        /// </summary>
        public IEncodable DistributionPointName
        {
            // Returned as IEncodable rather than DistributionPointName because the constructor
            // accepts any IEncodable for this field; it may be null when absent.
            get { return (IEncodable)this[0]; }
        }
        
        /// <summary>
        /// Причины аннулирования сертификатов.
        /// </summary>
        public BitFlags Reasons
        {
            // May be null when the reasons field is absent from the encoding.
            get { return (BitFlags)this[1]; }
        }
        
        /// <summary>
        /// Издатель CRL.
        /// </summary>
        public GeneralNames CRLIssuer
        {
            // May be null when no CRL issuer names are present.
            get { return (GeneralNames)this[2]; }
        }
    }
}
