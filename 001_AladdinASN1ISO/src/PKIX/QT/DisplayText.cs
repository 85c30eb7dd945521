using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX.QT
{
    /// <summary>
    /// Тип <c>DisplayText</c> является выборкой таких строковых типов,
    /// как <c>IA5String</c>, <c>VisibleString</c>, <c>BMPString</c>
    /// или <c>UTF8String</c>.
    /// </summary>
	[Debug]
    public class DisplayText : Choice
    {
		static DisplayText()
		{		
			// Each alternative is limited to 1 to 200 characters, so an empty string or a
			// 201-character one matches none of them. The alternatives are told apart by their
			// universal string tags.
			info = new Item[] {
			    new Item(ObjectCreator<IA5String>.Factory(1, 200), TypeUse.Empty), 
			    new Item(ObjectCreator<VisibleString>.Factory(1, 200), TypeUse.Empty), 
			    new Item(ObjectCreator<BMPString>.Factory(1, 200), TypeUse.Empty),
			    new Item(ObjectCreator<UTF8String>.Factory(1, 200), TypeUse.Empty)
            };
		}
		// точка/способ кодирования
		private static readonly Item[] info;

		/// <summary>
		/// Создает нулевое значение выборки типов строк.
		/// </summary>
		public DisplayText() : base(info)
        {
        }
    }
}
