/*
 * Shows stored battery history as a line chart of percent charge or voltage over a chosen date
 * range, with a pie chart and day:hour:minute:second totals of time on battery against time
 * charging. The constructor loads the samples only when the "keepHistory" setting is true, keeps
 * the first entry's date as the start of the "until now" range, and wires the interval picker.
 * Picking an interval sets both date pickers while _isUpdateEnabled is false, then FillData
 * filters the samples by date, rebinds the line chart and calls UpdateReport. Editing a date
 * picker by hand switches the interval to custom and redraws. The app bar button flips
 * graphTypePercent and redraws, and the menu item empties the history and writes the empty list
 * back to the file.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Helpers;
using System.Windows.Media;
using Telerik.Charting;
using Telerik.Windows.Controls;

namespace BatteryStatus
{
    public partial class History : PhoneApplicationPage
    {

        /// <summary>
        /// The order here is the contract with intervalPicker_SelectionChanged, whose switch treats
        /// index 0 as today, 1 as this week, 2 as this month, 3 as until now and 4 as custom;
        /// reordering these strings changes what each choice does.
        /// </summary>
        private static readonly string[] TimeIntervals = { Localization.AppResources.today, Localization.AppResources.thisWeek, Localization.AppResources.thisMonth, Localization.AppResources.untilNow, Localization.AppResources.custom};
        /// <summary>
        /// True draws percent charge and false draws voltage; FillData and the trackball handler
        /// both read it, and only GraphTypeButton_Click changes it.
        /// </summary>
        bool graphTypePercent = true;
        private List<HistoryStore> historyList = new List<HistoryStore>();

        public History()
        {
            // The loading flag raised here is cleared in PhoneApplicationPage_Loaded.
            Helpers.GlobalLoading.Instance.IsLoading = true;
            InitializeComponent();

            SetValue(RadContinuumAnimation.HeaderElementProperty, pivotHeader);
            
            // Create the Application Bar and it's buttons.
            ApplicationBar = new ApplicationBar();
            ApplicationBar.IsVisible = true;
            ApplicationBar.IsMenuEnabled = true;

            // This button is Buttons[0], and GraphTypeButton_Click and Pivot_SelectionChanged
            // reach it by that index. It starts with the voltage icon because the chart starts in
            // percent mode, so the button offers the other mode.
            ApplicationBarIconButton button1 = new ApplicationBarIconButton(new Uri("/Images/chartV.png", UriKind.Relative));
            button1.Text = Localization.AppResources.graphMV;
            button1.Click += new EventHandler(GraphTypeButton_Click);
            ApplicationBar.Buttons.Add(button1);

            // This item is MenuItems[0]; the constructor and CleanButton_Click disable it by that
            // index.
            ApplicationBarMenuItem clearMenuItem = new ApplicationBarMenuItem();
            clearMenuItem.Text = Localization.AppResources.clear;
            clearMenuItem.Click += new EventHandler(CleanButton_Click);
            ApplicationBar.MenuItems.Add(clearMenuItem);
            

            // Grab the history data from the history file.
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            
            // When history keeping is off, HistoryList stays the empty list from the field
            // initializer, so the charts have nothing to show.
            if (Convert.ToBoolean(settings["keepHistory"]))
            {
                HistoryList = HistoryHelper.readHistoryFile();
            }

            // With no entries, _veryLastDate keeps DateTime's default value and the clear item is
            // disabled because there is nothing to delete.
            if (HistoryList.Count != 0)
                _veryLastDate = HistoryList[0].Date;
            else
                ((ApplicationBarMenuItem)ApplicationBar.MenuItems[0]).IsEnabled = false;

            // The constructor never calls FillData itself; the charts are drawn only through this
            // handler and the date picker handlers.
            intervalPicker.ItemsSource = TimeIntervals;
            intervalPicker.SelectionChanged += new SelectionChangedEventHandler(intervalPicker_SelectionChanged);
        }

        // Fills in the graph with the date ONLY in HistoryList.
        private void FillData()
        {
            // A new list is built on every call, so points from the previous range or mode are
            // dropped.
            List<BatteryChartData> chartData = new List<BatteryChartData>();
            dataGrid.Visibility = System.Windows.Visibility.Visible;
            
            // The range comes straight from the pickers, so they must already hold dates, as the
            // interval handler sets them, before FillData runs.
            DateTime from =((DateTime)fromDatePicker.Value);
            DateTime to = ((DateTime)toDatePicker.Value),
                    toPlusOne = to.AddDays(1);

            // A fresh axis replaces the previous one on every call. In voltage mode it gets no
            // bounds, so the chart picks its range from the data.
            LinearAxis axis = new LinearAxis();



            if (graphTypePercent)
            {
                // Graph Data on Percent charge
                axis.DesiredTickCount = 100;
                // The percent axis is fixed from 0 to 100 with a step of 1 and a label every 10
                // steps, giving labels at 0, 10, 20 up to 100.
                axis.MajorStep = 1;
                axis.LabelInterval = 10;
                axis.Maximum = 100;
                axis.Minimum = 0;
                radChart1.VerticalAxis = axis;
                foreach (HistoryStore data in historyList)
                {
                    // Only samples from the start of "from" to the end of "to" are kept. The
                    // picker dates are taken as midnight, so a range of 5 to 7 March keeps samples
                    // from 00:00 on the 5th to the end of the 7th.
                    if ((data.Date >= from) && (data.Date < toPlusOne))
                        chartData.Add(new BatteryChartData(data.Percent, data.Date));
                }
            }
            else
            {
                // Graph data on Voltage
                radChart1.VerticalAxis = axis;
                // Same date filter as the percent branch, so switching modes keeps the same range
                // of samples.
                foreach (HistoryStore data in historyList)
                {
                    if ((data.Date >= from) && (data.Date < toPlusOne))
                        chartData.Add(new BatteryChartData(data.Voltage, data.Date));
                }
            }
            
            // Setting DataContext rebinds the chart to the new list; UpdateReport then recomputes
            // the pie and totals for the same picker range.
            radChart1.DataContext = chartData;  
            UpdateReport();
        }


        /// <summary>
        /// Builds the trackball text for the point nearest the finger. Category holds the sample's
        /// date and Value holds percent or voltage, depending on graphTypePercent.
        /// </summary>
        private void ChartTrackBallBehavior_TrackInfoUpdated(object sender, TrackBallInfoEventArgs e)
        {
            CategoricalDataPoint dataPoint = e.Context.ClosestDataPoint.DataPoint as CategoricalDataPoint;

            DateTime date = (DateTime)dataPoint.Category;
            if (graphTypePercent) // Percent
            {
                e.Context.ClosestDataPoint.DisplayHeader = Localization.AppResources.BatteryStatusNormal;
                // The localized "battery" word gets its first letter upper-cased, so "battery"
                // becomes "Battery" and a point at 85 reads "Battery: 85%; " followed by the date
                // label and the date.
                e.Context.ClosestDataPoint.DisplayContent = char.ToUpper(Localization.AppResources.battery[0]) + Localization.AppResources.battery.Substring(1)
                                                            + ": " + dataPoint.Value + "%; " + Localization.AppResources.date + date.ToString();
            }
            else
            { // Voltage
                e.Context.ClosestDataPoint.DisplayHeader = Localization.AppResources.BatteryStatusNormal;
                e.Context.ClosestDataPoint.DisplayContent = Localization.AppResources.voltage + ": " + dataPoint.Value + Localization.AppResources.mV + "; " + Localization.AppResources.date + date.ToString();
            }
        }


        # region Properties

        /// <summary>
        /// FillData reads the backing field and UpdateReport reads this property; both see
        /// whichever list was assigned last, such as the empty one after a clear.
        /// </summary>
        public List<HistoryStore> HistoryList
        {
            get { return historyList; }
            set { historyList = value; }

        }

        # endregion 

        /// <summary>
        /// Only OK clears anything: the empty list is saved to the history file, the charts are
        /// redrawn empty and the clear item is disabled. Cancel leaves the data and file untouched.
        /// </summary>
        private void CleanButton_Click(object sender, EventArgs e)
        {
            MessageBoxResult result = MessageBox.Show(Localization.AppResources.clearHistoryMessage, Localization.AppResources.deleteHistoryTitle, MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                HistoryList = new List<HistoryStore>();
                HistoryHelper.writeHistoryFile(HistoryList);
                FillData();
                ((ApplicationBarMenuItem)ApplicationBar.MenuItems[0]).IsEnabled = false;
            }
        }

        

        private void UpdateReport()
        {
            // The "to" date is passed as picked, without the extra day FillData adds to its own
            // filter.
            ReportHistory report = new ReportHistory(this.HistoryList, ((DateTime)fromDatePicker.Value), ((DateTime)toDatePicker.Value));

            // The pie is drawn only when some time was recorded on battery or on charge.
            if (report.TimeOnBattery.TotalMinutes + report.TimeOnCharge.TotalMinutes != 0)
            {
                pieChart.Foreground = (Brush)Application.Current.Resources["PhoneBackgroundBrush"];

                PieDataPoint p1 = new PieDataPoint();
                PieDataPoint p2 = new PieDataPoint();

                // Replacing the series drops the slices of the previous report before the new ones
                // are added.
                pieChart.Series[0] = new PieSeries();
                // Ticks are used as slice values so the slices follow the exact durations; for
                // example, 3 hours on battery and 1 hour charging give slices of 75% and 25%.
                p1.Value = report.TimeOnBattery.Ticks;
                p2.Value = report.TimeOnCharge.Ticks;

                List<PieDataPoint> l = new List<PieDataPoint>();
                l.Add(p2);
                l.Add(p1);
                // With both durations above zero, the battery slice is pulled 0.2 out from the
                // centre. With one of them at zero there is a single full slice, and the chart is
                // sized to 240 by 240.
                if (p1.Value > 0 && p2.Value > 0)
                {
                    p1.OffsetFromCenter = 0.2;
                }
                else
                {
                    pieChart.Width = 240;
                    pieChart.Height = 240;
                }

                pieChart.Series[0].DataPoints.Add(p1);
                pieChart.Series[0].DataPoints.Add(p2);
            }
            else
            {
                // With no recorded time, an empty series replaces the old slices.
                pieChart.Series[0] = new PieSeries();
                pieChart.Foreground = (Brush)Application.Current.Resources["PhoneForegroundBrush"]; // this will put the old pie away only
            }

            // Each part is padded to two digits, so 1 day, 2 hours, 5 minutes and 9 seconds show
            // as "01:02:05:09"; 100 days or more show extra digits.
            textBlockTimeOnBatText.Text = string.Format("{0:00}:{1:00}:{2:00}:{3:00}",
                report.TimeOnBattery.Days,
                report.TimeOnBattery.Hours,
                report.TimeOnBattery.Minutes,
                report.TimeOnBattery.Seconds)
                + "\n";
            textBlockTimeChargingText.Text = string.Format("{0:00}:{1:00}:{2:00}:{3:00}",
                report.TimeOnCharge.Days,
                report.TimeOnCharge.Hours,
                report.TimeOnCharge.Minutes,
                report.TimeOnCharge.Seconds);
        }

        /// <summary>
        /// After the flip, the icon and text name the mode the next press switches to, and the
        /// chart is redrawn in the new mode.
        /// </summary>
        private void GraphTypeButton_Click(object sender, EventArgs e)
        {
            this.graphTypePercent = !graphTypePercent;

            ApplicationBarIconButton icon = (ApplicationBarIconButton)ApplicationBar.Buttons[0];

            if (graphTypePercent)
            {
                icon.IconUri = new Uri("/Images/chartV.png", UriKind.Relative);
                icon.Text = Localization.AppResources.graphMV;
            }
            else
            {
                icon.IconUri = new Uri("/Images/chartP.png", UriKind.Relative);
                icon.Text = Localization.AppResources.graphP;
            }
            FillData();
        }

        /// <summary>
        /// Date of the first history entry, used as the start of the "until now" interval.
        /// </summary>
        DateTime _veryLastDate;
        /// <summary>
        /// True only while the interval picker is on custom; the date picker handlers redraw only
        /// then.
        /// </summary>
        bool custom = false;

            /// <summary>
            /// Cleared while the interval handler writes to the date pickers, so their ValueChanged
            /// handlers neither force the custom interval nor redraw once per picker.
            /// </summary>
            bool _isUpdateEnabled = true;
        private void intervalPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _isUpdateEnabled = false;
            int intervalIndex = intervalPicker.SelectedIndex;


            switch (intervalIndex)
            {
                case 0: //Today
                    custom = false;
                    // Both pickers get the same day. FillData then widens "to" by a day, so the
                    // range covers today.
                    fromDatePicker.Value = toDatePicker.Value = DateTime.Today;
                    break;
                case 1: //This Week
                    custom = false;
                    // From the start of the week given by the helper up to today; FillData's extra
                    // day includes all of today.
                    fromDatePicker.Value = (DateTimeExtensions.StartOfWeek(DateTime.Today));
                    toDatePicker.Value = (DateTime.Today);
                    break;
                case 2: //This Month
                    custom = false;
                    fromDatePicker.Value = (DateTimeExtensions.StartOfMonth(DateTime.Today));
                    toDatePicker.Value = (DateTime.Today);
                    break;
                case 3: //Whole
                    custom = false;
                    // If there is no history, this start date is DateTime's default value, so the
                    // range reaches back to it.
                    fromDatePicker.Value = (_veryLastDate);
                    toDatePicker.Value = (DateTime.Today);
                    break;
                case 4: //Custom
                    // Custom keeps whatever dates the pickers hold and only unlocks them.
                    custom = true;
                    break;
                default:
                    break;
            }

            // The pickers can be edited only while the custom interval is selected.
            fromDatePicker.IsEnabled = custom;
            toDatePicker.IsEnabled = custom;

            
            _isUpdateEnabled = true;
            // One redraw after both pickers are set, instead of one per picker change.
            FillData();
        }

        /// <summary>
        /// A manual date change forces the custom interval. If the index was not already 4, the
        /// interval handler runs, sets custom and redraws; if it was, the custom check below does
        /// the redraw.
        /// </summary>
        private void fromDatePicker_ValueChanged(object sender, ValueChangedEventArgs<object> args)
        {
            if (_isUpdateEnabled)
            {
                intervalPicker.SelectedIndex = 4;
                // A start after the end is pulled back to the day before the end; for example,
                // with "to" on the 10th, choosing the 12th as "from" gives the 9th. That
                // assignment re-enters this handler, and the second pass finds the order valid.
                if (((DateTime)fromDatePicker.Value) > ((DateTime)toDatePicker.Value))
                {
                    fromDatePicker.Value = ((DateTime)toDatePicker.Value).AddDays(-1);
                }
                if (custom)
                {
                    FillData();
                }
            }
        }

        private void toDatePicker_ValueChanged(object sender, ValueChangedEventArgs<object> args)
        {
            if (_isUpdateEnabled)
            {
                intervalPicker.SelectedIndex = 4;

                // An end before the start is pushed to the day after the start; for example, with
                // "from" on the 10th, choosing the 8th as "to" gives the 11th. The re-entered call
                // then finds the order valid.
                if (((DateTime)toDatePicker.Value) < ((DateTime)fromDatePicker.Value))
                {
                    toDatePicker.Value = ((DateTime)fromDatePicker.Value).AddDays(1);
                }

                if (custom)
                {
                    FillData();
                }

            }
        }

        /// <summary>
        /// Rearranges the same controls for each orientation by changing grid cells, spans, margins
        /// and which of the two sets of date labels is visible.
        /// </summary>
        private void PhoneApplicationPage_OrientationChanged(object sender, OrientationChangedEventArgs e)
        {
            

            // Only the two landscape values take this branch; every other orientation gets the
            // portrait layout below.
            if (Orientation == PageOrientation.LandscapeLeft
                || Orientation == PageOrientation.LandscapeRight)
            {

                // Data grid moves up.
                dataGrid.Margin = new Thickness(0, -35, 0, 0);
                
                // Change Visibilities
                textBlockChooseDate.Visibility = System.Windows.Visibility.Collapsed;
                textBlockFrom.Visibility = System.Windows.Visibility.Collapsed;
                textBlockTo.Visibility = System.Windows.Visibility.Collapsed;
                textBlockFrom2.Visibility = System.Windows.Visibility.Visible;
                textBlockTo2.Visibility = System.Windows.Visibility.Visible;
                textBlockChooseDate2.Visibility = System.Windows.Visibility.Visible;
                toDatePicker.Margin = new Thickness(0, 0, 0, 0);
                
                
                radChart1.Margin = new Thickness(0,0, 0, 250);

                // In landscape the pie sits in one column across seven rows, with the ellipses and
                // time texts in the columns to its right.
                pieChart.SetValue(Grid.ColumnSpanProperty, 1);
                pieChart.SetValue(Grid.RowSpanProperty, 7);
                pieChart.Margin = new Thickness(0,0,20,0);


                ellipseBat.SetValue(Grid.ColumnProperty, 1);
                ellipseBat.SetValue(Grid.RowProperty, 1);

                ellipseChar.SetValue(Grid.ColumnProperty, 1);
                ellipseChar.SetValue(Grid.RowProperty, 4);

                textBlockTimeOnBatLabel.SetValue(Grid.ColumnProperty, 2);
                textBlockTimeOnBatLabel.SetValue(Grid.RowProperty, 1);


                textBlockTimeOnBatText.SetValue(Grid.RowProperty, 2);
                textBlockTimeOnBatText.SetValue(Grid.ColumnProperty, 2);
                textBlockTimeOnBatText.SetValue(Grid.ColumnSpanProperty, 2);

                textBlockTimeChargingLabel.SetValue(Grid.ColumnProperty, 2);
                textBlockTimeChargingLabel.SetValue(Grid.RowProperty, 4);

                textBlockTimeChargingText.SetValue(Grid.ColumnProperty, 2);
                textBlockTimeChargingText.SetValue(Grid.RowProperty, 5);
                textBlockTimeChargingText.SetValue(Grid.ColumnSpanProperty, 2);

            }
            // Portrait orientation
            else
            {
                dataGrid.Margin = new Thickness(0, 0, 0, 0);


                // Change Visibilities
                textBlockChooseDate.Visibility = System.Windows.Visibility.Visible;
                textBlockFrom.Visibility = System.Windows.Visibility.Visible;
                textBlockTo.Visibility = System.Windows.Visibility.Visible;
                textBlockFrom2.Visibility = System.Windows.Visibility.Collapsed;
                textBlockTo2.Visibility = System.Windows.Visibility.Collapsed;
                textBlockChooseDate2.Visibility = System.Windows.Visibility.Collapsed;
                toDatePicker.Margin = new Thickness(-12, 0, 0, 0); // So it goes at the end.

                radChart1.Margin = new Thickness(0, 0, 0, 50);

                // In portrait the pie spans three columns above the ellipses and time texts, which
                // move into rows 5 to 8.
                pieChart.SetValue(Grid.ColumnSpanProperty, 3);
                pieChart.SetValue(Grid.RowSpanProperty, 5);
                pieChart.Margin = new Thickness(0, 20, 0, 20);


                ellipseBat.SetValue(Grid.ColumnProperty, 0);
                ellipseBat.SetValue(Grid.RowProperty, 5);

                ellipseChar.SetValue(Grid.ColumnProperty, 0);
                ellipseChar.SetValue(Grid.RowProperty, 7);

                textBlockTimeOnBatLabel.SetValue(Grid.ColumnProperty, 1);
                textBlockTimeOnBatLabel.SetValue(Grid.RowProperty, 5);


                textBlockTimeOnBatText.SetValue(Grid.RowProperty, 6);
                textBlockTimeOnBatText.SetValue(Grid.ColumnProperty, 1);
                textBlockTimeOnBatText.SetValue(Grid.ColumnSpanProperty, 1);

                textBlockTimeChargingLabel.SetValue(Grid.ColumnProperty, 1);
                textBlockTimeChargingLabel.SetValue(Grid.RowProperty, 7);

                textBlockTimeChargingText.SetValue(Grid.ColumnProperty, 1);
                textBlockTimeChargingText.SetValue(Grid.RowProperty, 8);
                textBlockTimeChargingText.SetValue(Grid.ColumnSpanProperty, 1);
            }
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Clears the loading flag that the constructor raised.
            Helpers.GlobalLoading.Instance.IsLoading = false;
        }

        private void Pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The graph-type button works only on the first pivot item and is disabled on the
            // second; any other index leaves its state unchanged.
            switch (pivot.SelectedIndex)
            {
                case 0:
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = true;
                    break;
                case 1:
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = false;
                    break;
                default:
                    break;
            }
        }
    }
}
