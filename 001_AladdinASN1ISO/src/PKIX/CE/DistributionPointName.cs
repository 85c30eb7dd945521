using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX.CE
{
    /// <summary>
    /// Тип <c>DistributionPointName</c> является выборкой из двух
    /// обязательных объектов: последовательности общих имен или
    /// относительного различительного имени.
    /// </summary>
	[Debug]
    public class DistributionPointName : Choice
    {
		/// <summary>
		/// The two alternatives differ only by context tags 0 and 1.
		/// </summary>
		static DistributionPointName()
		{		
			// GeneralNames is tagged 0 and RelativeDistinguishedName is tagged 1, so the tag on
			// its own decides which alternative is decoded.
			info = new Item[] {
				new Item(ObjectCreator<GeneralNames>.Factory(), TypeUse.Empty, Tag.Context(0)),
                new Item(ObjectCreator<RelativeDistinguishedName>.Factory(), TypeUse.Empty, Tag.Context(1))
			};
		}
		// точка/способ кодирования
		private static readonly Item[] info;

		/// <summary>
		/// Создает контейнер с нулевым значением.
		/// </summary>
		public DistributionPointName()
            : base(info)
        {
		}
    }
}
