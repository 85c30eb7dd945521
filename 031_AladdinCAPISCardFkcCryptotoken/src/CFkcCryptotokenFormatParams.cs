using Aladdin;
using Aladdin.CAPI;

namespace Aladdin.CAPI.SCard.FkcCryptotoken
{
	// Параметры форматирования токена
	public class CFkcCryptotokenFormatParams : FormatParams
	{
		// Конструктор
		public CFkcCryptotokenFormatParams() {}
	};
}
