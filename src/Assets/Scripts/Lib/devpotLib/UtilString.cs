/*
 * Formats numbers with the invariant culture, so the output does not depend on the device's
 * locale. One method adds thousands commas to a numeric string; the other pads an int to at least
 * two digits, so 123 stays "123".
 */
using System.Globalization;

namespace devpotLib
{
	public static class UtilString
	{
		// "12345" -> "12,345"
		public static string CommaFormat(string number)
		{
			return long.Parse(number, CultureInfo.InvariantCulture).ToString("#,##0", CultureInfo.InvariantCulture);
		}

		// 5 -> "05"
		public static string ZeroNumberFormat(int number)
		{
			return number.ToString("00", CultureInfo.InvariantCulture);
		}
	}
}
