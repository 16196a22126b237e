/*
 * Checks the Helpers code without opening any page. ReportHistory adds up time on battery and on
 * charge from samples inside a date range. HistoryHelper writes the history file and reads it
 * back. The DateTimeExtensions week start follows the current culture, and the month start follows
 * the date.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Helpers;
using Xunit;

namespace BatteryStatus.Tests
{
    public class HelpersTests : PhoneTest
    {
        [Fact]
        public void ReportCountsEachGapToTheEarlierSampleWithinTheRange()
        {
            // Samples at 00:00, 01:00, 02:00 and 03:00 today, with charging false, true, true,
            // false. Each gap counts toward the state of its earlier sample: 0→1 gives 1h on
            // battery, and 1→2 and 2→3 give 2h on charge. The charging sample from yesterday and
            // the one from tomorrow fall outside the range and add nothing.
            List<HistoryStore> samples = Today(false, true, true, false);
            samples.Insert(0, new HistoryStore { Date = DateTime.Today.AddDays(-1), Charging = true });
            samples.Add(new HistoryStore { Date = DateTime.Today.AddDays(1) });

            ReportHistory report = new ReportHistory(samples, DateTime.Today, DateTime.Today);
            Assert.Equal(TimeSpan.FromHours(1), report.TimeOnBattery);
            Assert.Equal(TimeSpan.FromHours(2), report.TimeOnCharge);

            // A range that holds no samples gives zero for both totals.
            ReportHistory empty = new ReportHistory(samples, DateTime.Today.AddDays(2), DateTime.Today.AddDays(3));
            Assert.Equal(TimeSpan.Zero, empty.TimeOnBattery + empty.TimeOnCharge);
        }

        [Fact]
        public void HistoryFileReadsBackWhatWasWrittenAndNoFileReadsEmpty()
        {
            // The PhoneTest constructor has removed any history file, so reading with no file
            // present must give an empty list.
            Assert.Empty(HistoryHelper.readHistoryFile());
            HistoryHelper.writeHistoryFile(Today(false, true));
            List<HistoryStore> read = HistoryHelper.readHistoryFile();
            Assert.Equal(new[] { DateTime.Today, DateTime.Today.AddHours(1) }, read.ConvertAll(s => s.Date));
            // Voltages come from Today as 3800 + i and survive the round trip through the file.
            Assert.Equal(new[] { 3800, 3801 }, read.ConvertAll(s => s.Voltage));
            Assert.True(read[1].Charging);
        }

        [Fact]
        public void WeeksStartOnTheCulturesFirstDayAndMonthsOnTheFirst()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // In de-DE the week starts on Monday: Monday 7 December 2026 at 09:30 maps to its
                // own midnight, and Sunday the 13th maps back to the 7th.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal(new DateTime(2026, 12, 7), DateTimeExtensions.StartOfWeek(new DateTime(2026, 12, 7, 9, 30, 0)));
                Assert.Equal(new DateTime(2026, 12, 7), DateTimeExtensions.StartOfWeek(new DateTime(2026, 12, 13)));
                // In en-US the week starts on Sunday: the 13th maps to itself, and Saturday the
                // 12th maps to Sunday the 6th.
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                Assert.Equal(new DateTime(2026, 12, 13), DateTimeExtensions.StartOfWeek(new DateTime(2026, 12, 13)));
                Assert.Equal(new DateTime(2026, 12, 6), DateTimeExtensions.StartOfWeek(new DateTime(2026, 12, 12)));
            }
            finally
            {
                // The culture is restored in finally so that a failed assertion does not leave it
                // changed for later tests.
                CultureInfo.CurrentCulture = culture;
            }
            // StartOfMonth drops the time of day as well: 31 December 23:00 gives 1 December
            // 00:00.
            Assert.Equal(new DateTime(2026, 12, 1), DateTimeExtensions.StartOfMonth(new DateTime(2026, 12, 31, 23, 0, 0)));
            Assert.Equal(new DateTime(2026, 12, 1), DateTimeExtensions.StartOfMonth(new DateTime(2026, 12, 1)));
        }
    }
}
