using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX.CE
{
    /// <summary>
    /// Тип <c>CrlDistributionPoints</c> является последовательностью
    /// некоторого количества точек распространения CRL (списка
    /// отозванных сертификатов).
    /// </summary>	
	[Debug]
    public class CrlDistributionPoints : Sequence<DistributionPoint>
    {
        /// <summary>
        /// Создает контейнер <c>CrlDistributionPoints</c>
        /// с закодированным представлением, равным заданному<para/>
        /// контейнеру информации, закодированному согласно
        /// правилам распознавания объектов ASN.1
        /// (путем либо явного, либо неявного вызова метода <c>IEncodable.GetEncoding()</c>).
        /// </summary>
        /// 
        /// <param name="encodable">
        /// закодированное представление контейнера информации.
        /// </param>
        public CrlDistributionPoints(IEncodable encodable)
            : base(encodable)
        {
        }

        /// <summary>
        /// Создает контейнер для переданных точек распространения CRL.
        /// </summary>
        /// 
        /// <param name="values">
        /// набор точек распространения CRL.
        /// </param> 
        public CrlDistributionPoints(params DistributionPoint[] values)
            : base(values)
        {
        }
    }
}
