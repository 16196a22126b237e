// Stand-in of the phone platform: the Microsoft.Phone types, the phone toolkit's and the device's
// state (network, battery, live tile, scheduled tasks) that the app calls. Called members only;
// what a launcher would open is written to the console, where the phone's user reads it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace System.Windows.Controls.Primitives
{
    public class Selector : Control
    {
        private int selectedIndex = -1;

        public IEnumerable ItemsSource { get; set; }
        public List<object> Items { get; } = new List<object>();
        public event SelectionChangedEventHandler SelectionChanged;

        // A new index raises SelectionChanged before the setter returns.
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (selectedIndex == value) return;
                selectedIndex = value;
                // The event args are empty here, unlike the platform's SelectionChangedEventArgs,
                // which carry the added and removed items; a handler under this stub can only read
                // SelectedIndex.
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            }
        }
    }
}

namespace System.IO.IsolatedStorage
{
    // The application settings, kept in a file of the app's isolated storage and written by Save,
    // which the phone calls when the app closes.
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "__ApplicationSettings";
        internal static IsolatedStorageSettings applicationSettings;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (applicationSettings != null) return applicationSettings;
                applicationSettings = new IsolatedStorageSettings();
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!store.FileExists(FileName)) return applicationSettings;
                    using (var reader = new StreamReader(store.OpenFile(FileName, FileMode.Open)))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            string[] parts = line.Split('\t');
                            applicationSettings.values[parts[0]] = Convert.ChangeType(parts[2], Type.GetType(parts[1]), CultureInfo.InvariantCulture);
                        }
                    }
                }
                return applicationSettings;
            }
        }

        // A key that was never stored throws KeyNotFoundException, as on the phone.
        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public bool Contains(string key) { return values.ContainsKey(key); }

        public void Save()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var writer = new StreamWriter(store.CreateFile(FileName)))
            {
                foreach (KeyValuePair<string, object> pair in values)
                {
                    writer.WriteLine(pair.Key + "\t" + pair.Value.GetType().FullName + "\t" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
                }
            }
        }
    }
}

namespace Microsoft.Phone.Controls
{
    public enum PageOrientation { Portrait, PortraitUp, LandscapeLeft, LandscapeRight }
    public enum SupportedPageOrientation { Portrait, PortraitOrLandscape }

    public class OrientationChangedEventArgs : EventArgs { }

    public class PhoneApplicationPage : Page
    {
        public IApplicationBar ApplicationBar { get; set; }
        public PageOrientation Orientation { get; set; }
        public SupportedPageOrientation SupportedOrientations { get; set; }
        public event EventHandler<OrientationChangedEventArgs> OrientationChanged;

        // The phone turned: a page that supports landscape turns between portrait and landscape.
        internal void Rotate()
        {
            if (SupportedOrientations == SupportedPageOrientation.Portrait) return;
            Orientation = Orientation == PageOrientation.LandscapeLeft ? PageOrientation.PortraitUp : PageOrientation.LandscapeLeft;
            OrientationChanged?.Invoke(this, new OrientationChangedEventArgs());
        }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        private readonly Stack<PhoneApplicationPage> backStack = new Stack<PhoneApplicationPage>();

        public bool CanGoBack { get { return backStack.Count > 0; } }

        // Creates the page that the XAML at the URI names in its x:Class.
        public bool Navigate(Uri source)
        {
            Assembly app = Application.Current.GetType().Assembly;
            string page = XamlLoader.Read(app, source.OriginalString).Attribute(XamlLoader.X + "Class").Value;
            var next = (PhoneApplicationPage)Activator.CreateInstance(app.GetType(page));
            // Navigation finishes here before Navigate returns, and the page being left gets no
            // OnNavigatedFrom call; on the phone, navigation is asynchronous and the page being
            // left is told before the next page is shown.
            if (Content is PhoneApplicationPage current) backStack.Push(current);
            Show(next);
            return true;
        }

        public void GoBack() { Show(backStack.Pop()); }

        private void Show(PhoneApplicationPage page)
        {
            Content = page;
            page.NavigationService = new NavigationService(this);
            page.OnNavigatedTo(new NavigationEventArgs());
            page.OnLoaded();
        }
    }

    public class Pivot : Selector
    {
        public Pivot() { SelectedIndex = 0; }
        public object Title { get; set; }
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }

    public class HubTile : Control
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string Notification { get; set; }
    }
}

namespace Microsoft.Phone.Shell
{
    public interface IApplicationBar
    {
        bool IsVisible { get; set; }
        bool IsMenuEnabled { get; set; }
        IList Buttons { get; }
        IList MenuItems { get; }
    }

    public class ApplicationBar : IApplicationBar
    {
        public bool IsVisible { get; set; }
        public bool IsMenuEnabled { get; set; }
        /// <summary>
        /// The list takes any number of buttons, unlike the phone, whose application bar holds at
        /// most four icon buttons and throws on a fifth.
        /// </summary>
        public IList Buttons { get; } = new List<object>();
        public IList MenuItems { get; } = new List<object>();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }
        public bool IsEnabled { get; set; } = true;
        public event EventHandler Click;
        internal void OnClick() { Click?.Invoke(this, EventArgs.Empty); }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public ApplicationBarIconButton(Uri iconUri) { IconUri = iconUri; }
        public Uri IconUri { get; set; }
    }

    public static class SystemTray
    {
        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.RegisterAttached("IsVisible", typeof(bool), typeof(SystemTray));
        public static ProgressIndicator ProgressIndicator { get; set; }
    }

    public class ProgressIndicator
    {
        public bool IsVisible { get; set; }
        public bool IsIndeterminate { get; set; }
    }

    public abstract class ShellTileData { }

    public class StandardTileData : ShellTileData
    {
        public string Title { get; set; }
        public Uri BackgroundImage { get; set; }
        public string BackContent { get; set; }
    }

    // The live tiles; the first is the app's primary tile.
    public class ShellTile
    {
        private static readonly ShellTile[] activeTiles = { new ShellTile() };

        public static IEnumerable<ShellTile> ActiveTiles { get { return activeTiles; } }
        internal ShellTileData Data { get; private set; }

        public void Update(ShellTileData data) { Data = data; }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class WebBrowserTask
    {
        public Uri Uri { get; set; }
        public void Show() { Console.WriteLine("[browser] " + Uri.OriginalString); }
    }

    public class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public void Show() { Console.WriteLine("[e-mail] to " + To + ", subject " + Subject); }
    }

    public enum ConnectionSettingsType { WiFi, Cellular }

    public class ConnectionSettingsTask
    {
        public ConnectionSettingsType ConnectionSettingsType { get; set; }
        public void Show() { Console.WriteLine("[settings] " + ConnectionSettingsType); }
    }
}

namespace Microsoft.Phone.Net.NetworkInformation
{
    public static class DeviceNetworkInformation
    {
        public static string CellularMobileOperator { get; internal set; } = "";
        public static bool IsWiFiEnabled { get; internal set; }
        public static bool IsCellularDataEnabled { get; internal set; }
    }
}

namespace Microsoft.Phone.Info
{
    // The device's battery as its driver reports it; the host sets it.
    public static class Battery
    {
        public static int RemainingChargePercent { get; internal set; } = 80;
        public static int Voltage { get; internal set; } = 3900;
        public static bool IsCharging { get; internal set; }
    }
}

namespace Microsoft.Phone.Scheduler
{
    public abstract class ScheduledAction
    {
        protected ScheduledAction(string name) { Name = name; }
        public string Name { get; }
        public string Description { get; set; }
        public DateTime ExpirationTime { get; set; }
        public bool IsScheduled { get; internal set; }
        internal DateTime? TestLaunch { get; set; }
    }

    public abstract class ScheduledTask : ScheduledAction
    {
        protected ScheduledTask(string name) : base(name) { }
    }

    public sealed class PeriodicTask : ScheduledTask
    {
        public PeriodicTask(string name) : base(name) { }
    }

    // The tasks the app has scheduled, kept while the phone runs.
    public static class ScheduledActionService
    {
        internal static readonly Dictionary<string, ScheduledAction> Actions = new Dictionary<string, ScheduledAction>();

        // The phone's user has turned off this app's background agents in the system settings.
        internal static bool Disabled { get; set; }

        public static ScheduledAction Find(string name)
        {
            // The disabled state is checked here, on lookup, and Add below does not check it; on
            // the phone, Find does not throw for it, and it is Add that fails with this error when
            // the user has turned the app's background agents off.
            if (Disabled) throw new InvalidOperationException("BNS Error: The action is disabled");
            return Actions.TryGetValue(name, out ScheduledAction action) ? action : null;
        }

        public static void Add(ScheduledAction action)
        {
            if (Actions.ContainsKey(action.Name)) throw new InvalidOperationException("BNS Error: The action already exists");
            action.IsScheduled = true;
            Actions.Add(action.Name, action);
        }

        public static void Remove(string name)
        {
            if (!Actions.Remove(name)) throw new InvalidOperationException("BNS Error: The action does not exist");
        }

        public static void LaunchForTest(string name, TimeSpan delay)
        {
            if (!Actions.ContainsKey(name)) throw new InvalidOperationException("BNS Error: The action does not exist");
            // Only the time of the run is recorded, and nothing starts the agent when that time
            // comes, unlike the phone; the agent runs only when the host's agent command calls
            // RunAgent.
            Actions[name].TestLaunch = DateTime.Now + delay;
        }

        // Runs the agent that the app's manifest names for the task, as the phone does
        // periodically; true when the agent called NotifyComplete.
        internal static bool RunAgent(ScheduledTask task)
        {
            XElement agent = XDocument.Load("WMAppManifest.xml").Descendants("BackgroundServiceAgent").First();
            var instance = (ScheduledTaskAgent)Activator.CreateInstance(
                Type.GetType(agent.Attribute("Type").Value + ", " + agent.Attribute("Source").Value, true));
            instance.OnInvoke(task);
            return instance.Completed;
        }
    }

    public abstract class BackgroundAgent
    {
        internal bool Completed { get; private set; }
        /// <summary>
        /// Only sets the flag that RunAgent reads after OnInvoke returns; on the phone,
        /// NotifyComplete tells the system that the agent's work is done and that it may be shut
        /// down.
        /// </summary>
        protected void NotifyComplete() { Completed = true; }
    }

    public abstract class ScheduledTaskAgent : BackgroundAgent
    {
        protected internal abstract void OnInvoke(ScheduledTask task);
    }
}
