/*
 * Lets the user edit the app's stored options and its background task "Battery Status", applying
 * nothing until Save. The constructor loads every value from IsolatedStorageSettings into
 * switches, radio buttons and an icon-style picker, and collapses the panels whose parent switch
 * is off. Only then does it subscribe the two switches that animate those panels open and shut.
 * Save writes the controls back to storage, adds or removes the periodic task, clears the history
 * if that was confirmed, updates the tile and goes back; Cancel just goes back, dropping every
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Shell;
using Helpers;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Input;
using System.ComponentModel;

namespace BatteryStatus
{
    /// <summary>
    /// A picker entry that pairs an icon preview image with its display name; only its position in
    /// the picker is stored.
    /// </summary>
    public class IconStyle
    {
        public IconStyle(string path, string name)
        {
            Path = path;
            Name = name;
        }
        public string Path { get; set; }
        public string Name { get; set; }
    }

    public partial class Settings : PhoneApplicationPage
    {
        /// <summary>
        /// One animation object serves both collapsible panels, so every use sets StartHeight and
        /// EndHeight just before playing it.
        /// </summary>
        private RadResizeHeightAnimation slideAnimation;
        /// <summary>
        /// Set by the history switch handler and acted on only in SaveButton_Click, so cancelling
        /// keeps the history.
        /// </summary>
        private bool deleteHistory = false;
        /// <summary>
        /// Stays false while the constructor sets the radio buttons, so radioButton10Min_Checked
        /// skips its message for the initial value and shows it only for a later user choice.
        /// </summary>
        private bool loaded = false;


        public Settings()
        {
            // Turned off again in PhoneApplicationPage_Loaded, so the indicator covers page
            // construction.
            GlobalLoading.Instance.IsLoading = true;
            InitializeComponent();

            //Add Continuum to page
            this.SetValue(RadContinuumAnimation.ContinuumElementProperty, PageTitle);
            this.SetValue(RadContinuumAnimation.HeaderElementProperty, ApplicationTitle);

            // slide animation initialize
            slideAnimation = new RadResizeHeightAnimation()
            {
                Duration = TimeSpan.FromMilliseconds(150)
            };

            // set up the list picker 
            listPicker.ItemsSource = new IconStyle[]{
                    new IconStyle("Images/0/30.png", Localization.AppResources.defaultColor), 
                    new IconStyle("Images/1/30.png", Localization.AppResources.colorful),
                    new IconStyle("Images/2/30.png", Localization.AppResources.coloredTile), 
                    new IconStyle("Images/3/30.png", Localization.AppResources.coloredStatus + " 1"), 
                    new IconStyle("Images/4/30.png", Localization.AppResources.coloredStatus + " 2"), 
                    new IconStyle("Images/5/30.png", Localization.AppResources.coloredStatus + " 3"),
                    new IconStyle("Images/6/30.png", Localization.AppResources.iconModern)
                };

            //initialize ApplicationBar
            ApplicationBar = new Microsoft.Phone.Shell.ApplicationBar();
            ApplicationBar.IsVisible = true;
            ApplicationBar.IsMenuEnabled = false;
            Microsoft.Phone.Shell.ApplicationBarIconButton button1 = new ApplicationBarIconButton(new Uri("/Images/save.png", UriKind.Relative));
            button1.Text = Localization.AppResources.settingsSave;
            button1.Click += new EventHandler(SaveButton_Click);
            Microsoft.Phone.Shell.ApplicationBarIconButton button2 = new Microsoft.Phone.Shell.ApplicationBarIconButton(new Uri("/Images/cancel.png", UriKind.Relative));
            button2.Text = Localization.AppResources.settingsCancel;
            button2.Click += new EventHandler(CancelButton_Click);
            ApplicationBar.Buttons.Add(button1);
            ApplicationBar.Buttons.Add(button2);

            IsolatedStorageSettings storage = IsolatedStorageSettings.ApplicationSettings;

            try
            {
                // Find throws InvalidOperationException when background agents are disabled for
                // the app, and the catch then shows the switch as off. A missing task also means
                // off, and an existing task counts as on only while it is scheduled.
                if (ScheduledActionService.Find("Battery Status") == null)
                {
                    toggleSwitchLiveTile.IsChecked = false;
                }
                else
                {
                    toggleSwitchLiveTile.IsChecked = ScheduledActionService.Find("Battery Status").IsScheduled;
                }
            }
            catch (InvalidOperationException exception)
            {
                if (exception.Message.Contains("BNS Error: The action is disabled"))
                {
                    MessageBox.Show("Background agents for this application have been disabled by the user.");
                }

                toggleSwitchLiveTile.IsChecked = false;
            }

            if (toggleSwitchLiveTile.IsChecked == false)
            {
                // In the constructor the panel has not been laid out yet, so ActualHeight is 0 and
                // the animation just leaves the panel collapsed.
                MinimizeSettings(panelUpdate);
                toggleSwitchLiveTile.Content = Localization.AppResources.off;
            }
            else 
            {
                toggleSwitchLiveTile.Content = Localization.AppResources.on;
            }

            // Every key read here must exist in application settings, since the indexer throws
            // KeyNotFoundException otherwise; "icons" must also be 0 to 6 to match one of the
            // seven picker entries.
            listPicker.SelectedIndex = Convert.ToInt32(storage["icons"]);
            toggleSwitchLog.IsChecked = Convert.ToBoolean(storage["keepHistory"]);
            toggleSwitchCharge.IsChecked = Convert.ToBoolean(storage["charging"]);
            toggleSwitchVoltage.IsChecked = Convert.ToBoolean(storage["voltage"]);
            toggleSwitchProcesses.IsChecked = Convert.ToBoolean(storage["processes"]);
            toggleSwitchUpdates.IsChecked = Convert.ToBoolean(storage["updateCheck"]);
            toggleSwitchPhoneInfo.IsChecked = Convert.ToBoolean(storage["phoneInfo"]);

            // The phone-info switch governs the processes panel, so with phone info off the
            // processes option is hidden.
            if (toggleSwitchPhoneInfo.IsChecked == false)
            {
                MinimizeSettings(panelProcesses);
                toggleSwitchPhoneInfo.Content = Localization.AppResources.off;
            }
            else 
            {
                toggleSwitchPhoneInfo.Content = Localization.AppResources.on;
            }

            // Subscribed only after the initial states are applied, so loading the stored values
            // does not play the open and close animations.
            toggleSwitchLiveTile.CheckedChanged += new EventHandler<CheckedChangedEventArgs>(toggleSwitchLiveTile_CheckedChanged);
            toggleSwitchPhoneInfo.CheckedChanged += new EventHandler<CheckedChangedEventArgs>(toggleSwitchPhoneInfo_CheckedChanged);

            // Only the string "30" selects the 30-minute option; any other stored value, such as
            // "10", falls back to 10 minutes, matching the two strings SaveButton_Click writes.
            if(storage["update"].ToString() == "30")
            {
                radioButton30Min.IsChecked = true;
            }
            else 
            {
                radioButton10Min.IsChecked = true;
            }

            if (toggleSwitchLog.IsChecked == false)
            {
                toggleSwitchLog.Content = Localization.AppResources.off;
            }
            else
            {
                toggleSwitchLog.Content = Localization.AppResources.on;
            }

            if (toggleSwitchCharge.IsChecked == false)
            {
                toggleSwitchCharge.Content = Localization.AppResources.off;
            }
            else
            {
                toggleSwitchCharge.Content = Localization.AppResources.on;
            }

            if (toggleSwitchVoltage.IsChecked == false)
            {
                toggleSwitchVoltage.Content = Localization.AppResources.off;
            }
            else
            {
                toggleSwitchVoltage.Content = Localization.AppResources.on;
            }

            if (toggleSwitchProcesses.IsChecked == false)
            {
                toggleSwitchProcesses.Content = Localization.AppResources.off;
            }
            else
            {
                toggleSwitchProcesses.Content = Localization.AppResources.on;
            }

            if (toggleSwitchUpdates.IsChecked == false)
            {
                toggleSwitchUpdates.Content = Localization.AppResources.off;
            }
            else
            {
                toggleSwitchUpdates.Content = Localization.AppResources.on;
            }

            loaded = true;
        }


        private void CancelButton_Click(object sender, EventArgs e)
        {
            NavigationService.GoBack();
        }


        private void SaveButton_Click(object sender, EventArgs e)
        {
            IsolatedStorageSettings storage = IsolatedStorageSettings.ApplicationSettings;

            // The switches' nullable IsChecked values are stored as they are and read back with
            // Convert.ToBoolean by the constructor and, for "processes", by the PhoneInfo page.
            storage["keepHistory"] = toggleSwitchLog.IsChecked;
            storage["charging"] = toggleSwitchCharge.IsChecked;
            storage["voltage"] = toggleSwitchVoltage.IsChecked;
            storage["processes"] = toggleSwitchProcesses.IsChecked;
            storage["updateCheck"] = toggleSwitchUpdates.IsChecked;
            storage["phoneInfo"] = toggleSwitchPhoneInfo.IsChecked;

            // The cast needs IsChecked to be non-null; the constructor always checks one of the
            // two radio buttons.
            if ((bool)radioButton30Min.IsChecked)
            {
                storage["update"] = "30"; 
            }
            else
            {
                storage["update"] = "10";
            }

            storage["icons"] = listPicker.SelectedIndex;

            // Each save rebuilds the task with an expiry 14 days from now, so saving again renews
            // it. An existing task with the same name is removed first, because Add rejects a
            // duplicate name.
            if (toggleSwitchLiveTile.IsChecked == true)
            {
                PeriodicTask periodicTask = new PeriodicTask("Battery Status");
                periodicTask.Description = Localization.AppResources.agentText;
                periodicTask.ExpirationTime = DateTime.Now.AddDays(14);
                try
                {
                    if (ScheduledActionService.Find(periodicTask.Name) != null)
                    {
                        ScheduledActionService.Remove("Battery Status");
                    }
                    ScheduledActionService.Add(periodicTask);

                    // For the 10-minute choice the task is also asked to run after ten minutes
                    // through LaunchForTest; the 30-minute choice leaves it to the system's
                    // periodic schedule.
                    if ((bool)radioButton10Min.IsChecked)
                    {
                        ScheduledActionService.LaunchForTest("Battery Status", TimeSpan.FromMinutes(10));
                    }
                }
                catch (InvalidOperationException exception)
                {
                    // The disabled-agents case gets a specific hint, and any other failure shows
                    // the raw exception message; saving continues either way.
                    if (exception.Message.Contains("BNS Error: The action is disabled"))
                    {
                        MessageBox.Show("Background agents for this application have been disabled by the user. Reenable in settings.");
                    }
                    else
                    {
                        MessageBox.Show(exception.Message);
                    }
                }
            }
            else
            {
                try
                {
                    if (ScheduledActionService.Find("Battery Status") != null)
                    {
                        ScheduledActionService.Remove("Battery Status");
                    }
                }
                catch (InvalidOperationException)
                {
                    // Find throws when the user has turned off this app's background agents; no
                    // task of this app runs then, so there is nothing to remove.
                }
            }

            // Writing an empty list replaces the stored history, which happens only after the user
            // confirmed deletion in toggleSwitchLog_CheckedChanged.
            if (DeleteHistory)
            {
                List<HistoryStore> list = new List<HistoryStore>();
                HistoryHelper.writeHistoryFile(list);
            }

            // Called after every setting is written and the task is added or removed, just before
            // leaving the page.
            BatteryStatusHelper.updateTile();

            NavigationService.GoBack();
        }

        public EventHandler saveSettings { get; set; }
        public EventHandler cancel { get; set; }

        public bool DeleteHistory
        {
            get { return this.deleteHistory; }
            set
            {
                this.deleteHistory = value;
            }
        }

        /// <summary>
        /// Warns about the 10-minute choice each time the user picks it after the constructor has
        /// finished.
        /// </summary>
        private void radioButton10Min_Checked(object sender, RoutedEventArgs e)
        {
            if (loaded)
            {
                MessageBox.Show(Localization.AppResources.tenMinMessage);
            }
        }


        /// <summary>
        /// Sums the panel's own desired height and each child's: a panel reporting 0 with children
        /// of 60 and 40 gives 100, which is the height the panel expands to.
        /// </summary>
        private double panelUpdateDesiredHeight
        {
            get
            {
                double sum = panelUpdate.DesiredSize.Height;

                foreach (var child in panelUpdate.Children)
                {
                    sum += child.DesiredSize.Height;
                }

                return sum;
            }
        }

        /// <summary>
        /// The same sum for the processes panel, used when the phone-info switch turns on.
        /// </summary>
        private double panelProcessesDesiredHeight
        {
            get
            {
                double sum = panelProcesses.DesiredSize.Height;

                foreach (var child in panelProcesses.Children)
                {
                    sum += child.DesiredSize.Height;
                }

                return sum;
            }
        }

        /// <summary>
        /// Turning on slides the update panel from 0 up to its summed desired height; turning off
        /// collapses it from whatever height it has now.
        /// </summary>
        private void toggleSwitchLiveTile_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (e.NewState == true)
            {
                toggleSwitchLiveTile.Content = Localization.AppResources.on;
                slideAnimation.StartHeight = 0;
                slideAnimation.EndHeight = panelUpdateDesiredHeight;
                RadAnimationManager.Play(panelUpdate, slideAnimation);
            }
            else
            {
                MinimizeSettings(panelUpdate);
                toggleSwitchLiveTile.Content = Localization.AppResources.off;
            }
        }

        private void toggleSwitchPhoneInfo_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (e.NewState == true)
            {
                toggleSwitchPhoneInfo.Content = Localization.AppResources.on;
                slideAnimation.StartHeight = 0;
                slideAnimation.EndHeight = panelProcessesDesiredHeight;
                RadAnimationManager.Play(panelProcesses, slideAnimation);
            }
            else 
            {
                MinimizeSettings(panelProcesses);
                toggleSwitchPhoneInfo.Content = Localization.AppResources.off;
            }
        }

        /// <summary>
        /// Starts from the panel's current ActualHeight, so a collapse begun in the middle of an
        /// expansion starts where the panel is rather than jumping.
        /// </summary>
        public void MinimizeSettings (StackPanel panel)
        {
            slideAnimation.StartHeight = panel.ActualHeight;
            slideAnimation.EndHeight = 0;
            RadAnimationManager.Play(panel, slideAnimation);
        }

        /// <summary>
        /// Turning the log off asks whether to delete the stored history. OK marks it for deletion
        /// on save, while Cancel keeps the history and still leaves the switch off. Turning the
        /// switch back on clears the mark.
        /// </summary>
        private void toggleSwitchLog_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (e.NewState == false)
            {
                MessageBoxResult result = MessageBox.Show(Localization.AppResources.deleteHistoryMessage, Localization.AppResources.deleteHistoryTitle, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    DeleteHistory = true;
                }
                toggleSwitchLog.Content = Localization.AppResources.off;
            }
            else
            {
                DeleteHistory = false;
                toggleSwitchLog.Content = Localization.AppResources.on;
            }
        }

        /// <summary>
        /// Clears the loading indicator set at the start of the constructor once the page has
        /// loaded.
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            GlobalLoading.Instance.IsLoading = false;
        }

        /// <summary>
        /// This and the other plain switch handlers only keep the on/off label in step with the
        /// switch; their values reach storage in SaveButton_Click.
        /// </summary>
        private void toggleSwitchCharge_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (e.NewState == true)
            {
                toggleSwitchCharge.Content = Localization.AppResources.on;
            }
            else
            {
                toggleSwitchCharge.Content = Localization.AppResources.off;
            }
        }


        private void toggleSwitchVoltage_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (e.NewState == true)
            {
                toggleSwitchVoltage.Content = Localization.AppResources.on;
            }
            else
            {
                toggleSwitchVoltage.Content = Localization.AppResources.off;
            }
        }

        /// <summary>
        /// The processes switch decides whether the PhoneInfo page offers its Processes button.
        /// </summary>
        private void toggleSwitchProcesses_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (e.NewState == true)
            {
                toggleSwitchProcesses.Content = Localization.AppResources.on;
            }
            else
            {
                toggleSwitchProcesses.Content = Localization.AppResources.off;
            }
        }



        /// <summary>
        /// Only the label changes here; the "updateCheck" value is saved with the rest in
        /// SaveButton_Click.
        /// </summary>
        private void toggleSwitchUpdates_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (e.NewState == true)
            {
                toggleSwitchUpdates.Content = Localization.AppResources.on;
            }
            else
            {
                toggleSwitchUpdates.Content = Localization.AppResources.off;
            }
        }

    }
}
