/*
 * Value type holding a period as whole months and years, with a text form of months and years
 * joined by ';'. FromString and ToString use the same order, so a value can be written and read
 * back.
 */
using System;

namespace Aladdin.EMS.Common.Profiles
{
	public struct DateSpan
	{
		public const char cDelimeterChar = ';';

		public int Years;
		public int Months;

		public DateSpan(int months, int years)
		{
			Months = months;
			Years = years;
		}

		/// <summary>
		/// Splits on ';' and requires exactly two parts that both parse as int; "3;1" gives Months
		/// 3 and Years 1, while "3" or "3;1;0" throws ArgumentException.
		/// </summary>
		public static DateSpan FromString(string value)
		{
			SYRERIX.Common.Helpers.CheckNullOrEmpty(value, "Value");

			string[] parts = value.Split(cDelimeterChar);
			if (parts.Length != 2)
				throw new ArgumentException("Expected one comma in string");

			int months = 0;
			int years = 0;

			if (!int.TryParse(parts[0], out months))
				throw new ArgumentException("First argument is not integer");
			if (!int.TryParse(parts[1], out years))
				throw new ArgumentException("Second argument is not integer");

			return new DateSpan() { Months = months, Years = years };
		}

		/// <summary>
		/// Writes months first, so new DateSpan(months: 3, years: 1) becomes "3;1", which
		/// FromString turns back into the same value.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0}{1}{2}", Months, DateSpan.cDelimeterChar, Years);
		}
	}
}
