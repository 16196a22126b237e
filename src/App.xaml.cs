using System;
using System.IO.IsolatedStorage;
using System.Windows;
using Microsoft.Phone.Controls;

namespace BatteryStatus
{
    public partial class App : Application
    {
        /// <summary>
        /// The frame that hosts the app's pages.
        /// </summary>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Writes the default of every setting that the pages read before any page opens, then
        /// shows the start page that the manifest names.
        /// </summary>
        public App()
        {
            InitializeComponent();

            // A fresh install has no settings yet; stored values are left as they are.
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            writeDefault(settings, "keepHistory", true);
            writeDefault(settings, "charging", true);
            writeDefault(settings, "voltage", false);
            writeDefault(settings, "processes", true);
            writeDefault(settings, "updateCheck", true);
            writeDefault(settings, "phoneInfo", true);
            writeDefault(settings, "update", "30");
            writeDefault(settings, "icons", 0);
            writeDefault(settings, "donateLater", "later");

            RootFrame = new PhoneApplicationFrame();
            RootVisual = RootFrame;
            string startPage = System.Xml.Linq.XDocument.Load("WMAppManifest.xml").Root.Element("App").Element("Tasks").Element("DefaultTask").Attribute("NavigationPage").Value;
            RootFrame.Navigate(new Uri("/" + startPage, UriKind.Relative));
        }

        private static void writeDefault(IsolatedStorageSettings settings, string key, object value)
        {
            if (!settings.Contains(key))
            {
                settings[key] = value;
            }
        }
    }
}
