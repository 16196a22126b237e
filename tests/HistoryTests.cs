/*
 * Opens the History page over a history file written before the app starts. The tests select
 * intervals, edit dates, switch the chart between percent and voltage, rotate the page and clear
 * the history. The chart's data is read from its DataContext. The interval picker sets the From
 * and To pickers, and only the custom interval leaves them editable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Helpers;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Telerik.Windows.Controls;
using Xunit;

namespace BatteryStatus.Tests
{
    public class HistoryTests : PhoneTest
    {
        private RadListPicker Interval { get { return Named<RadListPicker>("intervalPicker"); } }
        private RadDatePicker From { get { return Named<RadDatePicker>("fromDatePicker"); } }
        private RadDatePicker To { get { return Named<RadDatePicker>("toDatePicker"); } }
        /// <summary>
        /// The chart's DataContext holds the list of points it plots, so the tests read the plotted
        /// values from there.
        /// </summary>
        private List<BatteryChartData> Chart { get { return (List<BatteryChartData>)Named<RadCartesianChart>("radChart1").DataContext; } }

        /// <summary>
        /// The file is written before Start so that the page finds these samples when it opens.
        /// </summary>
        private void OpenWith(List<HistoryStore> samples)
        {
            HistoryHelper.writeHistoryFile(samples);
            Start();
            Open("History");
        }

        [Fact]
        public void ChartsPercentOrVoltageWithItsTrackballText()
        {
            OpenWith(Today(false, false, true));
            Interval.SelectedIndex = 0;
            // By default the chart shows Percent, which Today sets to 50 + i. Bar button 0
            // switches it to Voltage (3800 + i) and renames the button to graphP.
            Assert.Equal(new double[] { 50, 51, 52 }, Chart.Select(p => p.Value));
            // Tracking point 1 gives the trackball text for the 51% sample.
            DataPointInfo point = Named<RadCartesianChart>("radChart1").Track(1);
            Assert.StartsWith("Battery: 51%; " + Localization.AppResources.date, point.DisplayContent);

            Bar(0);
            Assert.Equal(new double[] { 3800, 3801, 3802 }, Chart.Select(p => p.Value));
            Assert.Equal(Localization.AppResources.graphP, ((ApplicationBarIconButton)Page.ApplicationBar.Buttons[0]).Text);
        }

        [Fact]
        public void ReportsTimeOnBatteryAndOnChargeAndRotates()
        {
            OpenWith(Today(false, false, true, false));
            Interval.SelectedIndex = 0;
            Assert.Equal(Visibility.Visible, Named<Grid>("dataGrid").Visibility);
            // Samples false, false, true, false give 0→1 and 1→2 on battery and 2→3 on charge, so
            // 2h on battery and 1h on charge. Times show as days:hours:minutes:seconds. Only the
            // battery text ends in a newline. The pie chart gets the same two durations in ticks.
            Assert.Equal("00:02:00:00\n", Named<TextBlock>("textBlockTimeOnBatText").Text);
            Assert.Equal("00:01:00:00", Named<TextBlock>("textBlockTimeChargingText").Text);
            Assert.Equal(new double[] { TimeSpan.FromHours(2).Ticks, TimeSpan.FromHours(1).Ticks }, Named<RadPieChart>("pieChart").Series[0].DataPoints.Select(p => p.Value));

            // On the second pivot item bar button 0 is disabled. Each Rotate toggles the layout:
            // one rotation hides textBlockFrom and stretches the pie over 7 rows, and the next
            // restores the label and 5 rows.
            Named<Pivot>("pivot").SelectedIndex = 1;
            Assert.False(((ApplicationBarIconButton)Page.ApplicationBar.Buttons[0]).IsEnabled);
            Page.Rotate();
            Assert.Equal(Visibility.Collapsed, Named<TextBlock>("textBlockFrom").Visibility);
            Assert.Equal(7, Named<RadPieChart>("pieChart").GetValue(Grid.RowSpanProperty));
            Page.Rotate();
            Assert.Equal(Visibility.Visible, Named<TextBlock>("textBlockFrom").Visibility);
            Assert.Equal(5, Named<RadPieChart>("pieChart").GetValue(Grid.RowSpanProperty));
        }

        [Fact]
        public void IntervalsSetTheDatesAndOnlyCustomEnablesThem()
        {
            // The only sample is dated 6 May 2020 at 07:00. Index 1 sets From to the start of this
            // week and index 2 to the start of this month, both with the pickers disabled. Index 3
            // spans from that first sample's exact time to today, and index 4 enables both
            // pickers.
            OpenWith(new List<HistoryStore> { new HistoryStore { Date = new DateTime(2020, 5, 6, 7, 0, 0) } });
            Interval.SelectedIndex = 1;
            Assert.Equal(DateTimeExtensions.StartOfWeek(DateTime.Today), From.Value);
            Assert.False(From.IsEnabled);
            Interval.SelectedIndex = 2;
            Assert.Equal(DateTimeExtensions.StartOfMonth(DateTime.Today), From.Value);
            Interval.SelectedIndex = 3;
            Assert.Equal(new DateTime(2020, 5, 6, 7, 0, 0), From.Value);
            Assert.Equal(DateTime.Today, To.Value);
            Interval.SelectedIndex = 4;
            Assert.True(From.IsEnabled && To.IsEnabled);
        }

        [Fact]
        public void EditingADateSwitchesToCustomAndKeepsFromBeforeTo()
        {
            OpenWith(Today(false, true));
            Interval.SelectedIndex = 0;
            // Setting From to three days after To switches the picker to custom (index 4) and
            // moves From to the day before To. Setting To five days back moves it to today, so the
            // range still holds both of today's samples.
            From.Value = DateTime.Today.AddDays(3);
            Assert.Equal(4, Interval.SelectedIndex);
            Assert.Equal(DateTime.Today.AddDays(-1), From.Value);
            To.Value = DateTime.Today.AddDays(-5);
            Assert.Equal(DateTime.Today, To.Value);
            Assert.Equal(2, Chart.Count);
        }

        [Theory]
        [InlineData("cancel", 2)]
        [InlineData("ok", 0)]
        public void ClearHistoryEmptiesTheFileOnlyAfterOk(string answer, int left)
        {
            OpenWith(Today(false, true));
            Interval.SelectedIndex = 0;
            // The queued answer is read by the confirmation box. "cancel" keeps both samples,
            // while "ok" empties the file and the chart and disables the clear menu item.
            Answer(answer);
            ((ApplicationBarMenuItem)Page.ApplicationBar.MenuItems[0]).OnClick();
            Assert.Equal(left, HistoryHelper.readHistoryFile().Count);
            Assert.Equal(left, Chart.Count);
            Assert.Equal(left > 0, ((ApplicationBarMenuItem)Page.ApplicationBar.MenuItems[0]).IsEnabled);
        }

        [Fact]
        public void HistoryOffShowsNoSamples()
        {
            // With keepHistory off the chart stays empty and the clear item is disabled, even
            // though the file holds two samples.
            Settings["keepHistory"] = false;
            OpenWith(Today(false, true));
            Interval.SelectedIndex = 0;
            Assert.Empty(Chart);
            Assert.False(((ApplicationBarMenuItem)Page.ApplicationBar.MenuItems[0]).IsEnabled);
        }
    }
}
