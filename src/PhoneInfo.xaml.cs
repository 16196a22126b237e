/*
 * Shows a phone-information page with memory usage, read once when the page is built, and cellular
 * and Wi-Fi state, refreshed every time the page is shown. Its two buttons open the system
 * connection settings for cellular or Wi-Fi. An app bar button leading to the Processes page
 * appears only when the stored "processes" setting, written by the Settings page, is true.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Net.NetworkInformation;
using Helpers;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using Telerik.Windows.Controls;

namespace BatteryStatus
{
    public partial class PhoneInfo : PhoneApplicationPage
    {
        public PhoneInfo()
        {
            InitializeComponent();

            //Add Continuum to page
            this.SetValue(RadContinuumAnimation.ContinuumElementProperty, this.PageTitle);
            // The page title and application title become the elements the Telerik continuum
            // transition animates when navigating to and from this page.
            this.SetValue(RadContinuumAnimation.HeaderElementProperty, this.ApplicationTitle);


            // The "processes" key must already exist in application settings, because the indexer
            // throws KeyNotFoundException for a missing key; when the setting is false the page
            // gets no application bar at all.
            if (Convert.ToBoolean(IsolatedStorageSettings.ApplicationSettings["processes"]))
            {
                // ApplicationBar
                ApplicationBar = new Microsoft.Phone.Shell.ApplicationBar();
                ApplicationBar.IsVisible = true;
                ApplicationBar.IsMenuEnabled = false;
                ApplicationBarIconButton button1 = new Microsoft.Phone.Shell.ApplicationBarIconButton(new Uri("/Images/processes.png", UriKind.Relative));
                button1.Text = Localization.AppResources.processes;
                button1.Click += new EventHandler(ProcessesButton_Click);
                ApplicationBar.Buttons.Add(button1);
            }

            textBlockNetworkTitle.Text = Localization.AppResources.network.ToLower();
            buttonCellular.Content = Localization.AppResources.cellularSettings;
            buttonWifi.Content = Localization.AppResources.wifiSettings;

            // Memory figures are read only here, so they stay as they were when the page was
            // created. Used memory is total minus available: with a total of 512 and 200
            // available, the bar runs 0 to 512 at value 312, and the texts read 312, 512 and 200
            // MB. Any exception leaves these controls as the page markup defines them.
            try
            {
                Helpers.Memory memory = ProcessHelper.getMemory();
                progressBar.Minimum = 0;
                progressBar.Maximum = memory.TotalMemory;
                progressBar.Value = memory.TotalMemory - memory.AvailMemory;
                textBlockInUseCount.Text = (memory.TotalMemory - memory.AvailMemory).ToString() + " " + Localization.AppResources.MB;
                textBlockTotalCount.Text = memory.TotalMemory.ToString() + " " + Localization.AppResources.MB;
                textAvailableCount.Text = memory.AvailMemory.ToString() + " " + Localization.AppResources.MB;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Runs on every arrival, including the return from the connection settings opened below,
        /// so the operator name and the Wi-Fi and cellular data texts show any change made there.
        /// </summary>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            textBlockCellularText.Text = DeviceNetworkInformation.CellularMobileOperator;
            textBlockWifiText.Text = DeviceNetworkInformation.IsWiFiEnabled ? Localization.AppResources.on : Localization.AppResources.off;
            textBlockCellularDataText.Text = DeviceNetworkInformation.IsCellularDataEnabled ? Localization.AppResources.on : Localization.AppResources.off;
        }




        private void ProcessesButton_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Processes.xaml", UriKind.Relative));
        }

        private void buttonCellular_Click(object sender, RoutedEventArgs e)
        {
            // Opens the phone's own cellular settings screen; OnNavigatedTo refreshes the texts
            // when the user comes back.
            ConnectionSettingsTask connectionSettingsTask = new ConnectionSettingsTask();
            connectionSettingsTask.ConnectionSettingsType = ConnectionSettingsType.Cellular;
            connectionSettingsTask.Show();
        }

        private void buttonWifi_Click(object sender, RoutedEventArgs e)
        {
            ConnectionSettingsTask connectionSettingsTask = new ConnectionSettingsTask();
            connectionSettingsTask.ConnectionSettingsType = ConnectionSettingsType.WiFi;
            connectionSettingsTask.Show();
        }
    }
}
