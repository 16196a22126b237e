// Stand-in of the phone platform: the Silverlight types (System.Windows.*) that the app calls.
// Called members only; no rendering and no layout engine.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Threading;

namespace System.Windows
{
    public class DependencyProperty
    {
        internal Type PropertyType;

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType)
        {
            // The name and owner type are dropped and no default value is kept, so a registration
            // here is told apart only by object identity.
            return new DependencyProperty { PropertyType = propertyType };
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        public void SetValue(DependencyProperty property, object value) { values[property] = value; }

        public object GetValue(DependencyProperty property)
        {
            // An unset property gives null in this stub, where Silverlight gives the property's
            // default value, such as 0 for Grid.Row.
            return values.TryGetValue(property, out object value) ? value : null;
        }
    }

    public class RoutedEventArgs : EventArgs { }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public enum Visibility { Visible, Collapsed }
    public enum TextWrapping { NoWrap, Wrap }
    public enum HorizontalAlignment { Stretch, Left }
    public enum MessageBoxButton { OK, OKCancel }
    public enum MessageBoxResult { None, OK, Cancel }

    public struct Size
    {
        public Size(double width, double height) { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Thickness
    {
        public Thickness(double uniform) : this(uniform, uniform, uniform, uniform) { }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public override string ToString() { return Left + "," + Top + "," + Right + "," + Bottom; }
    }

    public class UIElement : DependencyObject
    {
        // A leaf's height when nothing sets one: the stand-in measures no text.
        internal const double LineHeight = 32;

        public Visibility Visibility { get; set; }
        public bool IsHitTestVisible { get; set; } = true;
        public event MouseButtonEventHandler MouseLeftButtonDown;
        /// <summary>
        /// Computed on every read, with a width that is always 0, where Silverlight fills
        /// DesiredSize only during a layout pass.
        /// </summary>
        public Size DesiredSize { get { return new Size(0, Visibility == Visibility.Collapsed ? 0 : Measure()); } }
        internal UIElement Parent { get; set; }

        internal virtual double Measure() { return LineHeight; }
        internal void OnMouseLeftButtonDown() { MouseLeftButtonDown?.Invoke(this, new MouseButtonEventArgs()); }
    }

    public class FrameworkElement : UIElement
    {
        // The names of the XAML that this element is the root of.
        internal Dictionary<string, object> NameScope;

        public string Name { get; set; }
        public Thickness Margin { get; set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        /// <summary>
        /// Taken from the desired height, not from an arrange pass as in Silverlight.
        /// </summary>
        public double ActualHeight { get { return DesiredSize.Height; } }
        public object DataContext { get; set; }
        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();
        public Style Style { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public event RoutedEventHandler Loaded;

        public object FindName(string name)
        {
            return NameScope != null && NameScope.TryGetValue(name, out object element) ? element : null;
        }

        internal override double Measure() { return double.IsNaN(Height) ? Natural() : Height; }
        internal virtual double Natural() { return base.Measure(); }
        internal void OnLoaded() { Loaded?.Invoke(this, new RoutedEventArgs()); }
    }

    public class Style
    {
        public string TargetType { get; set; }
        public Style BasedOn { get; set; }
        public List<Setter> Setters { get; } = new List<Setter>();
    }

    public class Setter
    {
        public string Property { get; set; }
        public object Value { get; set; }
    }

    public class ResourceDictionary : Dictionary<string, object> { }

    public class DataTemplate
    {
        public object Content { get; set; }
    }

    public class Application
    {
        public Application()
        {
            Current = this;
            // The thread that starts the app is its UI thread.
            UIThread.Start();
            // Only these theme keys exist, and the text styles carry no setters, where the phone
            // supplies its full theme.
            Resources["PhoneFontFamilyNormal"] = new FontFamily("Segoe WP");
            Resources["PhoneFontSizeNormal"] = 20.0;
            Resources["PhoneForegroundBrush"] = new SolidColorBrush("White");
            Resources["PhoneBackgroundBrush"] = new SolidColorBrush("Black");
            Resources["PhoneAccentBrush"] = new SolidColorBrush("Blue");
            foreach (string style in new[] { "PhoneTextNormalStyle", "PhoneTextLargeStyle", "PhoneTextAccentStyle", "PhoneTextSubtleStyle", "PhoneTextTitle1Style" })
            {
                Resources[style] = new Style { TargetType = "TextBlock" };
            }
        }

        public static Application Current { get; private set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public UIElement RootVisual { get; set; }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        // The phone's user answers on the console: "ok", or "cancel" where the box offers it.
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            if (!UIThread.IsCurrent) throw new UnauthorizedAccessException("Invalid cross-thread access.");
            Console.WriteLine("[message] " + (caption == "" ? "" : caption + ": ") + messageBoxText
                + (button == MessageBoxButton.OK ? " (ok)" : " (ok/cancel)"));
            string answer;
            while ((answer = Console.ReadLine()) != null)
            {
                answer = answer.Trim();
                if (answer == "ok") return MessageBoxResult.OK;
                if (answer == "cancel" && button == MessageBoxButton.OKCancel) return MessageBoxResult.Cancel;
                Console.WriteLine("[message] answer " + (button == MessageBoxButton.OK ? "ok" : "ok or cancel"));
            }
            // Reached only when console input ends.
            return MessageBoxResult.None;
        }
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public Brush Foreground { get; set; }
        public FontFamily FontFamily { get; set; }
        public double FontSize { get; set; }
        public bool IsEnabled { get; set; } = true;
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class UserControl : Control
    {
        public UIElement Content { get; set; }
    }

    public class Page : UserControl
    {
        public NavigationService NavigationService { get; internal set; }
        protected internal virtual void OnNavigatedTo(NavigationEventArgs e) { }
    }

    public class UIElementCollection : Collection<UIElement>
    {
        private readonly UIElement owner;
        internal UIElementCollection(UIElement owner) { this.owner = owner; }

        protected override void InsertItem(int index, UIElement item)
        {
            item.Parent = owner;
            base.InsertItem(index, item);
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }
        public UIElementCollection Children { get; }
        public Brush Background { get; set; }

        internal override double Natural()
        {
            double sum = 0;
            // Child heights are added for every panel, even a horizontal StackPanel or Grid
            // children that share a row, where Silverlight would take the largest height or
            // overlap them.
            foreach (UIElement child in Children) sum += child.DesiredSize.Height;
            return sum;
        }
    }

    public enum Orientation { Vertical, Horizontal }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    public class Grid : Panel
    {
        public static readonly DependencyProperty RowProperty = DependencyProperty.RegisterAttached("Row", typeof(int), typeof(Grid));
        public static readonly DependencyProperty ColumnProperty = DependencyProperty.RegisterAttached("Column", typeof(int), typeof(Grid));
        public static readonly DependencyProperty RowSpanProperty = DependencyProperty.RegisterAttached("RowSpan", typeof(int), typeof(Grid));
        public static readonly DependencyProperty ColumnSpanProperty = DependencyProperty.RegisterAttached("ColumnSpan", typeof(int), typeof(Grid));

        public List<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
        public List<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
    }

    public class RowDefinition
    {
        public string Height { get; set; }
    }

    public class ColumnDefinition
    {
        public string Width { get; set; }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        public TextWrapping TextWrapping { get; set; }
    }

    public class ScrollViewer : ContentControl { }

    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;
        internal virtual void OnClick() { Click?.Invoke(this, new RoutedEventArgs()); }
    }

    public class Button : ButtonBase { }

    public class HyperlinkButton : ButtonBase { }

    public class RadioButton : ButtonBase
    {
        private bool? isChecked = false;

        public string GroupName { get; set; }
        public event RoutedEventHandler Checked;

        // Checking one button unchecks the others of its group in the same panel.
        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                if (value != true) return;
                // Only siblings in the same panel are unchecked, even when a GroupName is set,
                // which in Silverlight groups buttons across the whole visual tree; no Unchecked
                // event is raised.
                if (Parent is Panel panel)
                {
                    foreach (UIElement other in panel.Children)
                    {
                        if (other != this && other is RadioButton radio && radio.GroupName == GroupName) radio.IsChecked = false;
                    }
                }
                Checked?.Invoke(this, new RoutedEventArgs());
            }
        }

        internal override void OnClick() { IsChecked = true; base.OnClick(); }
    }

    public class ProgressBar : Control
    {
        public double Minimum { get; set; }
        public double Maximum { get; set; } = 100;
        public double Value { get; set; }
    }

    public class ListBox : System.Windows.Controls.Primitives.Selector { }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs { }
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

namespace System.Windows.Shapes
{
    public class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
    }

    public class Rectangle : Shape
    {
        public double RadiusX { get; set; }
        public double RadiusY { get; set; }
    }

    public class Ellipse : Shape { }

    public class Line : Shape
    {
        public double X1 { get; set; }
        public double X2 { get; set; }
    }
}

namespace System.Windows.Media
{
    public class Brush { }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(string color) { Color = color; }
        public string Color { get; }
    }

    public class FontFamily
    {
        public FontFamily(string familyName) { }
    }

    public class ImageSource { }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        public BitmapImage(Uri uriSource) { UriSource = uriSource; }
        public Uri UriSource { get; }
        public override string ToString() { return UriSource.OriginalString; }
    }
}

namespace System.Windows.Input
{
    public class MouseButtonEventArgs : RoutedEventArgs { }
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs { }

    public sealed class NavigationService
    {
        private readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;
        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame) { this.frame = frame; }

        public bool Navigate(Uri source) { return frame.Navigate(source); }
        public void GoBack() { frame.GoBack(); }
    }
}

namespace System.Windows.Threading
{
    public class DispatcherTimer
    {
        private DateTime due;

        public TimeSpan Interval { get; set; }
        public bool IsEnabled { get; private set; }
        public event EventHandler Tick;

        public void Start()
        {
            due = DateTime.UtcNow + Interval;
            IsEnabled = true;
            // The timer ticks only while the host calls UIThread.Pump, not on a running
            // dispatcher.
            UIThread.Timers.Add(this);
        }

        public void Stop()
        {
            IsEnabled = false;
            UIThread.Timers.Remove(this);
        }

        internal void TickIfDue(DateTime now)
        {
            if (now < due) return;
            due = now + Interval;
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }

    // The app's UI thread: work posted to it (worker completions) and timer ticks run when the
    // host pumps it, as the phone's message loop does.
    internal sealed class UIThread : SynchronizationContext
    {
        private static readonly UIThread context = new UIThread();
        private static readonly System.Collections.Concurrent.ConcurrentQueue<Action> posted = new System.Collections.Concurrent.ConcurrentQueue<Action>();
        private static Thread thread;
        internal static readonly List<DispatcherTimer> Timers = new List<DispatcherTimer>();

        internal static bool IsCurrent { get { return Thread.CurrentThread == thread; } }

        internal static void Start()
        {
            thread = Thread.CurrentThread;
            Timers.Clear();
            SetSynchronizationContext(context);
        }

        public override void Post(SendOrPostCallback d, object state) { posted.Enqueue(() => d(state)); }

        public override SynchronizationContext CreateCopy() { return this; }

        // Runs what is posted and the timers that are due, for the given time.
        internal static void Pump(TimeSpan time)
        {
            DateTime end = DateTime.UtcNow + time;
            do
            {
                while (posted.TryDequeue(out Action action)) action();
                foreach (DispatcherTimer timer in Timers.ToArray()) timer.TickIfDue(DateTime.UtcNow);
                if (DateTime.UtcNow < end) Thread.Sleep(10);
            }
            while (DateTime.UtcNow < end);
        }
    }
}

// Namespaces that the pages import and take no type from.
namespace System.Windows.Documents { public class Run { } }
namespace System.Windows.Ink { public class Stroke { } }
namespace System.Windows.Media.Animation { public class Storyboard { } }
