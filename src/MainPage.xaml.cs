/*
 * Builds the start page's application bar each time the page is shown: History and Settings
 * buttons, a phone info button only while the stored phoneInfo setting is true, then About, and
 * each button navigates to its own page. The buttons keep a fixed order, so About is the third or
 * the fourth button depending on that setting.
 */
using System;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace BatteryStatus
{
    public partial class MainPage : PhoneApplicationPage
    {
        public MainPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The bar is built each time the page is shown, since Settings can turn phone info on or
        /// off in between.
        /// </summary>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // A new bar replaces the one from the last visit, so coming back to this page starts
            // from an empty button list instead of adding a second set.
            ApplicationBar = new ApplicationBar();
            ApplicationBar.IsVisible = true;
            ApplicationBar.IsMenuEnabled = false;

            addButton("/Images/history.png", Localization.AppResources.history, HistoryButton_Click);
            addButton("/Images/settings.png", Localization.AppResources.settings, SettingsButton_Click);
            // The key is read without a Contains check; App writes its default before any page
            // opens, so the lookup always finds a value.
            if (Convert.ToBoolean(IsolatedStorageSettings.ApplicationSettings["phoneInfo"]))
            {
                addButton("/Images/phoneInfo.png", Localization.AppResources.phoneInfo, PhoneInfoButton_Click);
            }
            addButton("/Images/about.png", Localization.AppResources.about, AboutButton_Click);
        }

        /// <summary>
        /// Appends to the current bar, so it works only after OnNavigatedTo has set ApplicationBar;
        /// the order of the calls is the order of the buttons on screen.
        /// </summary>
        private void addButton(string icon, string text, EventHandler click)
        {
            ApplicationBarIconButton button = new ApplicationBarIconButton(new Uri(icon, UriKind.Relative));
            button.Text = text;
            button.Click += click;
            ApplicationBar.Buttons.Add(button);
        }

        private void HistoryButton_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/History.xaml", UriKind.Relative));
        }

        private void SettingsButton_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Settings.xaml", UriKind.Relative));
        }

        private void PhoneInfoButton_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/PhoneInfo.xaml", UriKind.Relative));
        }

        private void AboutButton_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/About.xaml", UriKind.Relative));
        }
    }
}
