// Stand-in of the phone: a console that does the host's part. It starts the app, shows the page
// as text and turns typed commands into the user's touches and the device's state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using BatteryStatus;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Info;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using Telerik.Windows.Controls;

namespace Phone
{
    // A command the phone cannot carry out, said to the user; the app goes on.
    internal class HostException : Exception
    {
        public HostException(string message) : base(message) { }
    }

    internal static class Program
    {
        private const string Help = "commands: show, tap NAME, bar N, menu N, pick NAME N, date NAME yyyy-MM-dd, track NAME N, back, rotate, "
            + "battery PERCENT MV charging|battery, network OPERATOR on|off on|off, agents on|off, agent, wait SECONDS, exit";
        private static App app;

        private static PhoneApplicationPage Page { get { return (PhoneApplicationPage)app.RootFrame.Content; } }

        private static int Main()
        {
            // The app's folder is its current folder, as on the phone.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            try
            {
                app = new App();
                UIThread.Pump(TimeSpan.FromMilliseconds(100));
                Show();
                Console.WriteLine(Help);
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    if (Console.IsInputRedirected) Console.WriteLine("> " + line);
                    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 0) continue;
                    if (words[0] == "exit") break;
                    try
                    {
                        if (!Run(words)) break;
                        UIThread.Pump(TimeSpan.FromMilliseconds(100));
                        Show();
                    }
                    catch (HostException e)
                    {
                        Console.WriteLine(e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("[the app stopped] " + (e is System.Reflection.TargetInvocationException ? e.InnerException : e));
                return 1;
            }
            // The phone keeps the settings when the app closes.
            IsolatedStorageSettings.ApplicationSettings.Save();
            Console.WriteLine("[closed]");
            return 0;
        }

        // Carries out one command; false when it closes the app.
        private static bool Run(string[] words)
        {
            switch (words[0] + "/" + (words.Length - 1))
            {
                case "show/0":
                    break;
                case "tap/1":
                    Tap(Find(words[1]));
                    break;
                case "bar/1":
                case "menu/1":
                    Bar(words[0], Number(words[1]));
                    break;
                case "pick/2":
                    Enabled<Selector>(words[1]).SelectedIndex = Number(words[2]);
                    break;
                case "date/2":
                    if (!DateTime.TryParseExact(words[2], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date)) throw new HostException("date: yyyy-MM-dd");
                    Enabled<RadDatePicker>(words[1]).Value = date;
                    break;
                case "track/2":
                    var chart = Enabled<RadCartesianChart>(words[1]);
                    if (!(chart.DataContext is IList data) || Number(words[2]) >= data.Count) throw new HostException("no point " + words[2]);
                    DataPointInfo info = chart.Track(Number(words[2]));
                    Console.WriteLine("[trackball] " + info.DisplayHeader + ": " + info.DisplayContent);
                    break;
                case "back/0":
                    if (!app.RootFrame.CanGoBack) return false;
                    app.RootFrame.GoBack();
                    break;
                case "rotate/0":
                    Page.Rotate();
                    break;
                case "battery/3":
                    Battery.RemainingChargePercent = Number(words[1]);
                    Battery.Voltage = Number(words[2]);
                    Battery.IsCharging = OneOf(words[3], "charging", "battery");
                    break;
                case "network/3":
                    DeviceNetworkInformation.CellularMobileOperator = words[1];
                    DeviceNetworkInformation.IsWiFiEnabled = OneOf(words[2], "on", "off");
                    DeviceNetworkInformation.IsCellularDataEnabled = OneOf(words[3], "on", "off");
                    break;
                case "agents/1":
                    ScheduledActionService.Disabled = !OneOf(words[1], "on", "off");
                    break;
                case "agent/0":
                    ScheduledTask[] tasks = ScheduledActionService.Actions.Values.OfType<ScheduledTask>().ToArray();
                    if (tasks.Length == 0) throw new HostException("no task is scheduled");
                    foreach (ScheduledTask task in tasks)
                    {
                        Console.WriteLine("[agent] " + task.Name + (ScheduledActionService.RunAgent(task) ? " done" : " did not complete"));
                    }
                    break;
                case "wait/1":
                    UIThread.Pump(TimeSpan.FromSeconds(Number(words[1])));
                    break;
                default:
                    throw new HostException("unknown command: " + string.Join(" ", words) + "\n" + Help);
            }
            return true;
        }

        private static void Tap(object element)
        {
            if (element is Control control && !control.IsEnabled) throw new HostException(((FrameworkElement)element).Name + " is disabled");
            switch (element)
            {
                case RadToggleSwitch toggle:
                    toggle.IsChecked = !toggle.IsChecked;
                    break;
                case ButtonBase button:
                    button.OnClick();
                    break;
                case UIElement touched when touched.IsHitTestVisible:
                    touched.OnMouseLeftButtonDown();
                    break;
                default:
                    throw new HostException("nothing to tap");
            }
        }

        // The open window's bar where a window is open, else the page's.
        private static void Bar(string which, int index)
        {
            RadWindow window = Elements(Page).OfType<RadWindow>().FirstOrDefault(w => w.IsOpen);
            if (window != null && which == "bar")
            {
                if (index >= window.ApplicationBarInfo.Buttons.Count) throw new HostException("no button " + index);
                window.ApplicationBarInfo.Buttons[index].OnClick();
                return;
            }
            IList items = Page.ApplicationBar == null ? null : which == "bar" ? Page.ApplicationBar.Buttons : Page.ApplicationBar.IsMenuEnabled ? Page.ApplicationBar.MenuItems : null;
            if (items == null || index >= items.Count) throw new HostException("no " + which + " item " + index);
            var item = (ApplicationBarMenuItem)items[index];
            if (!item.IsEnabled) throw new HostException(item.Text + " is disabled");
            item.OnClick();
        }

        private static object Find(string name)
        {
            return Elements(Page).OfType<FrameworkElement>().FirstOrDefault(e => e.Name == name) ?? throw new HostException("no element " + name + " on this page");
        }

        private static T Enabled<T>(string name) where T : Control
        {
            if (!(Find(name) is T control)) throw new HostException(name + " is no " + typeof(T).Name);
            if (!control.IsEnabled) throw new HostException(name + " is disabled");
            return control;
        }

        private static int Number(string word)
        {
            return int.TryParse(word, out int number) && number >= 0 ? number : throw new HostException("not a number: " + word);
        }

        private static bool OneOf(string word, string yes, string no)
        {
            return word == yes || (word == no ? false : throw new HostException("say " + yes + " or " + no));
        }

        // The visible element tree, in document order: a closed window and a collapsed element
        // hide what they hold.
        private static IEnumerable<object> Elements(object element)
        {
            yield return element;
            if (element is UIElement e && e.Visibility == Visibility.Collapsed || element is RadWindow w && !w.IsOpen) yield break;
            var children = new List<object>();
            foreach (string property in new[] { "Title", "Content", "Children", "Items" })
            {
                object value = element.GetType().GetProperty(property)?.GetValue(element);
                if (value is IList list) children.AddRange(list.Cast<object>());
                else if (value is UIElement) children.Add(value);
            }
            foreach (object child in children)
            {
                foreach (object inner in Elements(child)) yield return inner;
            }
        }

        private static void Show()
        {
            Console.WriteLine();
            Console.WriteLine("=== " + Page.GetType().Name + " (" + Page.Orientation + ") ===");
            if (SystemTray.ProgressIndicator != null && SystemTray.ProgressIndicator.IsVisible) Console.WriteLine("[tray] loading...");
            foreach (FrameworkElement element in Elements(Page).OfType<FrameworkElement>().Where(e => e.Name != null))
            {
                Console.WriteLine(element.Name + ": " + Describe(element));
            }
            RadWindow window = Elements(Page).OfType<RadWindow>().FirstOrDefault(w => w.IsOpen);
            if (window != null)
            {
                Console.WriteLine("window bar: " + string.Join("  ", window.ApplicationBarInfo.Buttons.Select((b, i) => "[" + i + "] " + b.Text + " " + b.IconUri)));
            }
            else if (Page.ApplicationBar != null && Page.ApplicationBar.IsVisible)
            {
                Console.WriteLine("bar: " + BarItems(Page.ApplicationBar.Buttons));
                if (Page.ApplicationBar.IsMenuEnabled) Console.WriteLine("menu: " + BarItems(Page.ApplicationBar.MenuItems));
            }
            if (ShellTile.ActiveTiles.First().Data is StandardTileData tile)
            {
                Console.WriteLine("[tile] " + tile.Title + " " + tile.BackgroundImage + (tile.BackContent == "" ? "" : " / " + tile.BackContent.Replace("\n", " ").Trim()));
            }
            foreach (ScheduledAction action in ScheduledActionService.Actions.Values)
            {
                Console.WriteLine("[task] " + action.Name + (action.IsScheduled ? " scheduled" : "") + " until " + action.ExpirationTime.ToString("g")
                    + (action.TestLaunch.HasValue ? ", test run at " + action.TestLaunch.Value.ToString("t") : ""));
            }
        }

        private static string BarItems(IList items)
        {
            return string.Join("  ", items.Cast<ApplicationBarMenuItem>().Select((b, i) => "[" + i + "] " + b.Text + (b.IsEnabled ? "" : " (disabled)")));
        }

        private static string Describe(FrameworkElement element)
        {
            var parts = new List<string> { element.GetType().Name };
            if (element.Visibility == Visibility.Collapsed) parts.Add("collapsed");
            if (element is Control control && !control.IsEnabled) parts.Add("disabled");
            if (!double.IsNaN(element.Height) && element is Panel) parts.Add("height " + element.Height);
            foreach (string property in new[] { "Header", "Title", "Message", "Notification", "Text", "Content", "IsChecked", "IsOpen", "Source" })
            {
                object value = element.GetType().GetProperty(property)?.GetValue(element);
                if (value is string || value is bool || value is Uri || value is System.Windows.Media.ImageSource) parts.Add(property + "=" + Quote(value));
            }
            switch (element)
            {
                case ProgressBar bar:
                    parts.Add("value " + bar.Value + " of " + bar.Minimum + ".." + bar.Maximum);
                    break;
                case RadDatePicker picker:
                    parts.Add("value " + picker.Value?.ToString("yyyy-MM-dd"));
                    break;
                case Selector selector:
                    IList items = selector.ItemsSource?.Cast<object>().ToList() ?? selector.Items;
                    parts.Add("selected " + selector.SelectedIndex);
                    if (!(selector is Pivot)) parts.Add("items:" + string.Concat(items.Cast<object>().Select((item, i) => "\n    [" + i + "] " + Item(item))));
                    break;
                case StackPanel panel when panel.Children.Any(c => !(c is FrameworkElement f) || f.Name == null):
                    foreach (TextBlock text in panel.Children.OfType<TextBlock>().Where(t => t.Name == null))
                    {
                        parts.Add("\n    " + StyleKey(text.Style) + Quote(text.Text));
                    }
                    break;
                case RadCartesianChart chart when chart.DataContext is IList data:
                    parts.Add(data.Count + " points:" + string.Concat(data.Cast<object>().Select((item, i) => "\n    [" + i + "] " + Item(item))));
                    break;
                case RadPieChart pie when pie.Series[0].DataPoints.Count > 0:
                    double sum = pie.Series[0].DataPoints.Sum(p => p.Value);
                    parts.Add("slices " + string.Join(" / ", pie.Series[0].DataPoints.Select(p => (100 * p.Value / sum).ToString("0.#") + "%" + (p.OffsetFromCenter > 0 ? " (pulled out)" : ""))));
                    break;
            }
            string grid = string.Join(",", new[] { Grid.RowProperty, Grid.ColumnProperty, Grid.RowSpanProperty, Grid.ColumnSpanProperty }
                .Select(p => element.GetValue(p)?.ToString() ?? "-"));
            if (grid != "-,-,-,-") parts.Add("grid " + grid + " (row,column,rowspan,columnspan)");
            if (!element.Margin.Equals(default(Thickness))) parts.Add("margin " + element.Margin);
            return string.Join(" ", parts);
        }

        // A list item as the page shows it: its text, or its public properties.
        private static string Item(object item)
        {
            if (item is string || item.GetType().GetMethod("ToString").DeclaringType != typeof(object)) return item.ToString();
            return string.Join(" ", item.GetType().GetProperties().Select(p => p.Name + "=" + p.GetValue(item)));
        }

        private static string StyleKey(Style style)
        {
            string key = Page.Resources.Concat(Application.Current.Resources).FirstOrDefault(r => r.Value == style).Key;
            return key == null ? "" : "[" + key + "] ";
        }

        private static string Quote(object value)
        {
            return value is string text ? "\"" + text.Replace("\n", "\n    ") + "\"" : value.ToString();
        }
    }
}
