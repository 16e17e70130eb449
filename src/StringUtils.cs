/*
 * Small text helpers: underscores to dashes, integers with comma thousands separators whatever the
 * machine culture, and English ordinal suffixes.
 */
using System.Globalization;

public class StringUtils
{
	public static string replaceUnderscoreWithDashes(string text) {
		return text.Replace("_", "-");
	}

	public static string formatInt(int value) {
		return value.ToString("#,0", CultureInfo.InvariantCulture);
	}

	public static string getOrdinal(int number) {
		// 11, 12 and 13 take 'th' despite their last digit, so 112 gives 'th' and 122 gives 'nd'.
		int lastTwo = number % 100;
		if (lastTwo >= 11 && lastTwo <= 13) {
			return "th";
		}
		switch (number % 10) {
		case 1: return "st";
		case 2: return "nd";
		case 3: return "rd";
		default: return "th";
		}
	}
}
