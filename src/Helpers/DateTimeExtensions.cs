using System;
using System.Globalization;

namespace Helpers
{
    public static class DateTimeExtensions
    {
        // The first day of the date's week, as the phone's culture counts weeks.
        public static DateTime StartOfWeek(this DateTime date)
        {
            int diff = date.DayOfWeek - CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            if (diff < 0)
            {
                diff += 7;
            }
            return date.Date.AddDays(-diff);
        }

        public static DateTime StartOfMonth(this DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1);
        }
    }
}
