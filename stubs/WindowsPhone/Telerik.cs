// Stand-in of the phone platform: the Telerik RadControls that the app calls. Called members only;
// no rendering: animations jump to their end, and a chart keeps its data and raises its
// trackball event for the point that the host touches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Telerik.Charting;
using Telerik.Windows.Controls.Input;

namespace Telerik.Windows.Controls
{
    public static class RadContinuumAnimation
    {
        public static readonly DependencyProperty ContinuumElementProperty = DependencyProperty.RegisterAttached("ContinuumElement", typeof(object), typeof(RadContinuumAnimation));
        public static readonly DependencyProperty HeaderElementProperty = DependencyProperty.RegisterAttached("HeaderElement", typeof(object), typeof(RadContinuumAnimation));
    }

    public class RadWindow : ContentControl
    {
        public bool IsFullScreen { get; set; }
        public bool IsOpen { get; set; }
        public ApplicationBarInfo ApplicationBarInfo { get; set; }
    }

    public class ApplicationBarInfo
    {
        public List<ApplicationBarButton> Buttons { get; } = new List<ApplicationBarButton>();
    }

    public class ApplicationBarButton
    {
        public string Text { get; set; }
        public Uri IconUri { get; set; }
        public event EventHandler Click;
        internal void OnClick() { Click?.Invoke(this, EventArgs.Empty); }
    }

    public class RadToggleSwitch : ContentControl
    {
        private bool isChecked;

        public object Header { get; set; }
        public event EventHandler<CheckedChangedEventArgs> CheckedChanged;

        // CheckedChanged is raised only when the state really changes.
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                CheckedChanged?.Invoke(this, new CheckedChangedEventArgs(value));
            }
        }
    }

    public class RadListPicker : Selector
    {
        public object Header { get; set; }
        public DataTemplate ItemTemplate { get; set; }
    }

    public class ValueChangedEventArgs<T> : EventArgs { }

    public class RadDatePicker : Control
    {
        // The picker opens on today's date.
        private DateTime? value = DateTime.Today;

        public event EventHandler<ValueChangedEventArgs<object>> ValueChanged;

        public DateTime? Value
        {
            get { return value; }
            set
            {
                if (this.value == value) return;
                this.value = value;
                ValueChanged?.Invoke(this, new ValueChangedEventArgs<object>());
            }
        }
    }

    public abstract class RadAnimation
    {
        public TimeSpan Duration { get; set; }
    }

    public class RadResizeHeightAnimation : RadAnimation
    {
        public double StartHeight { get; set; }
        public double EndHeight { get; set; }
    }

    public static class RadAnimationManager
    {
        public static void Play(UIElement target, RadAnimation animation)
        {
            // Sets the end height at once and ignores Duration and StartHeight, where the real
            // manager animates the height over the duration; any other animation type does nothing
            // in this stub.
            if (animation is RadResizeHeightAnimation resize) ((FrameworkElement)target).Height = resize.EndHeight;
        }
    }

    public abstract class Axis { }

    public class LinearAxis : Axis
    {
        public int DesiredTickCount { get; set; }
        public double MajorStep { get; set; }
        public int LabelInterval { get; set; }
        public double Maximum { get; set; }
        public double Minimum { get; set; }
    }

    public class DateTimeCategoricalAxis : Axis { }

    public class LineSeries
    {
        public string CategoryBinding { get; set; }
        public string ValueBinding { get; set; }
    }

    public class ChartDataContext
    {
        public DataPointInfo ClosestDataPoint { get; internal set; }
    }

    public class DataPointInfo
    {
        public DataPoint DataPoint { get; internal set; }
        public string DisplayHeader { get; set; }
        public string DisplayContent { get; set; }
    }

    public class TrackBallInfoEventArgs : EventArgs
    {
        public ChartDataContext Context { get; internal set; }
    }

    public class ChartTrackBallBehavior
    {
        public event EventHandler<TrackBallInfoEventArgs> TrackInfoUpdated;
        internal void OnTrackInfoUpdated(TrackBallInfoEventArgs e) { TrackInfoUpdated?.Invoke(this, e); }
    }

    public class RadCartesianChart : Control
    {
        public Axis HorizontalAxis { get; set; }
        public Axis VerticalAxis { get; set; }
        public List<LineSeries> Series { get; } = new List<LineSeries>();
        public List<ChartTrackBallBehavior> Behaviors { get; } = new List<ChartTrackBallBehavior>();

        // The user touches item N of the series' data (the chart's DataContext): its point is made
        // through the series' bindings, and the trackball tells what it shows.
        internal DataPointInfo Track(int index)
        {
            // Only the first series is read, and the point comes from an item index that the host
            // passes, where the real trackball finds the closest point from the touch position.
            LineSeries series = Series[0];
            object item = ((IList)DataContext)[index];
            var point = new CategoricalDataPoint
            {
                Category = item.GetType().GetProperty(series.CategoryBinding).GetValue(item),
                Value = Convert.ToDouble(item.GetType().GetProperty(series.ValueBinding).GetValue(item))
            };
            var e = new TrackBallInfoEventArgs { Context = new ChartDataContext { ClosestDataPoint = new DataPointInfo { DataPoint = point } } };
            foreach (ChartTrackBallBehavior behavior in Behaviors) behavior.OnTrackInfoUpdated(e);
            return e.Context.ClosestDataPoint;
        }
    }

    public class PieSeries
    {
        public List<PieDataPoint> DataPoints { get; } = new List<PieDataPoint>();
    }

    public class RadPieChart : Control
    {
        public List<PieSeries> Series { get; } = new List<PieSeries>();
    }
}

namespace Telerik.Windows.Controls.Input
{
    public class CheckedChangedEventArgs : EventArgs
    {
        public CheckedChangedEventArgs(bool newState) { NewState = newState; }
        public bool NewState { get; }
    }
}

namespace Telerik.Charting
{
    public abstract class DataPoint { }

    public class CategoricalDataPoint : DataPoint
    {
        public object Category { get; set; }
        public double? Value { get; set; }
    }

    public class PieDataPoint : DataPoint
    {
        public double Value { get; set; }
        public double OffsetFromCenter { get; set; }
    }
}
