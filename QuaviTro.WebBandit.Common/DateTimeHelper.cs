/*
 * Gives the English ordinal suffix for a day of the month.
 */
namespace QuaviTro.WebBandit.Common
{
    public static class DateTimeHelper
    {
        public static string GetDaySuffix(int day)
        {
            switch (day)
                {
                    case 1:
                    case 21:
                    case 31:
                        return "st";
                    case 2:
                    case 22:
                        return "nd";
                    case 3:
                    case 23:
                        return "rd";
                    // This branch covers 11, 12 and 13, so 12 gives "th" as in 12th, and any value
                    // outside 1–31 also gets "th".
                    default:
                        return "th";
                }
        }
    }
}
