using System.Collections.Generic;

namespace Aladdin.ASN1.STB.Elbezo
{
	////////////////////////////////////////////////////////////////////////////
	// Ссылочные таблицы подстановок

	public static class SBoxReference 
	{
		// список таблиц подстановок
		private static readonly Dictionary<string, OctetString> set;
 
		// извлечение таблицы подстановок
		public static OctetString Parameters(string oid)
		{
			// An identifier not registered below makes the dictionary indexer throw
			// KeyNotFoundException rather than return null.
			return set[oid];
		}

		// конструктор класса
		static SBoxReference()
		{
			set = new Dictionary<string, OctetString>();

			// заполнить список таблиц подстановок
			set.Add("1.3.6.1.4.1.12656.7.5.1", SBoxDefault.Instance);
			// Each identifier maps to a shared instance, so every caller receives the same object.
			set.Add("1.3.6.1.4.1.12656.7.5.2", SBoxMail.Instance);
		}
	}
}
