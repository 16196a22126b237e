/*
 * Covers the app from its first start: MainPage and the pages its bar buttons open, the PhoneInfo
 * page and its Processes list, the background agent, and a custom control. Static phone state such
 * as network info, battery level and scheduled actions is set before Start or before the agent
 * runs. Results are read from page elements, the console, the tile and the history file.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Helpers;
using Microsoft.Phone.Info;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using Xunit;

namespace BatteryStatus.Tests
{
    public class StartTests : PhoneTest
    {
        [Fact]
        public void StartsOnMainPageWhoseBarOpensEveryPageAndBackReturns()
        {
            Start();
            Assert.IsType<MainPage>(Page);
            // The first start stores a donateLater value.
            Assert.True(Settings.Contains("donateLater"));
            // Bar buttons 0 to 3 open History, Settings, PhoneInfo and About, and GoBack returns
            // to MainPage each time.
            foreach (var (button, page) in new[] { (0, typeof(History)), (1, typeof(Settings)), (2, typeof(PhoneInfo)), (3, typeof(About)) })
            {
                Bar(button);
                Assert.IsType(page, Page);
                App.RootFrame.GoBack();
                Assert.IsType<MainPage>(Page);
            }
        }

        [Fact]
        public void PhoneInfoIsOfferedOnlyWhileItsSettingIsOn()
        {
            Settings["phoneInfo"] = false;
            Start();
            Assert.Equal(3, Page.ApplicationBar.Buttons.Count);
            // Changing the setting while MainPage is showing has no effect until the page is shown
            // again, here on coming back from About.
            Settings["phoneInfo"] = true;
            Open("About");
            App.RootFrame.GoBack();
            Assert.Equal(4, Page.ApplicationBar.Buttons.Count);
        }

        [Fact]
        public void PhoneInfoShowsNetworkAndMemoryAndOpensSettingsAndProcesses()
        {
            // Network state is set before Start so the page reads these values when it opens.
            DeviceNetworkInformation.CellularMobileOperator = "Carrier";
            DeviceNetworkInformation.IsWiFiEnabled = true;
            DeviceNetworkInformation.IsCellularDataEnabled = false;
            Start();
            Open("PhoneInfo");
            Assert.Equal("Carrier", Named<TextBlock>("textBlockCellularText").Text);
            Assert.Equal(Localization.AppResources.on, Named<TextBlock>("textBlockWifiText").Text);
            Assert.Equal(Localization.AppResources.off, Named<TextBlock>("textBlockCellularDataText").Text);
            Memory memory = ProcessHelper.getMemory();
            Assert.Equal(memory.TotalMemory + " " + Localization.AppResources.MB, Named<TextBlock>("textBlockTotalCount").Text);
            Named<Button>("buttonWifi").OnClick();
            // The Wi-Fi button opens the Wi-Fi settings, which the launcher prints as "[settings]
            // WiFi".
            Assert.Contains("[settings] WiFi", Screen.ToString());

            Bar(0);
            Assert.IsType<Processes>(Page);
            // Pumping for a second lets the process list fill. The list then includes the test
            // runner's own process, and the progress indicator is hidden.
            UIThread.Pump(TimeSpan.FromSeconds(1));
            Assert.Contains(System.Diagnostics.Process.GetCurrentProcess().ProcessName, Named<ListBox>("listBoxProcesses").ItemsSource.Cast<object>().Select(t => t.ToString()));
            Assert.False(SystemTray.ProgressIndicator.IsVisible);
        }

        [Fact]
        public void ProcessesErrorShowsTheMessageThenGoesBack()
        {
            Start();
            Open("PhoneInfo");
            Open("Processes");
            Answer("ok");
            ((Processes)Page).worker_RunWorkerCompleted(null, new System.ComponentModel.RunWorkerCompletedEventArgs(null, new Exception(), false));
            Assert.Contains(Localization.AppResources.taskViewerError, Screen.ToString());
            Assert.IsType<PhoneInfo>(Page);
        }

        [Fact]
        public void AgentRecordsASampleOnlyWhenHistoryIsKeptAndUpdatesTheTile()
        {
            Settings["keepHistory"] = false;
            Settings["voltage"] = true;
            Start();
            var task = new PeriodicTask("Battery Status");
            ScheduledActionService.Add(task);
            Battery.RemainingChargePercent = 64;
            Battery.Voltage = 3950;
            // With keepHistory off the agent writes no sample but still updates the tile. At 64%
            // the title is "64%" and the background is the 60 image of icon set 0. The back text
            // holds the voltage because the voltage setting is on.
            Assert.True(ScheduledActionService.RunAgent(task));
            Assert.Empty(HistoryHelper.readHistoryFile());
            var tile = (StandardTileData)ShellTile.ActiveTiles.First().Data;
            Assert.Equal("64%", tile.Title);
            Assert.Equal("/Images/0/60.png", tile.BackgroundImage.OriginalString);
            Assert.Contains("3950", tile.BackContent);

            Settings["keepHistory"] = true;
            ScheduledActionService.RunAgent(task);
            // With history on, one run appends exactly one sample carrying the current voltage.
            Assert.Equal(3950, HistoryHelper.readHistoryFile().Single().Voltage);
        }

        [Fact]
        public void CustomHeaderedContentControlShowsItsMessage()
        {
            Start();
            var control = new CustomHeaderedContentControl { Message = "charged" };
            // The Message property is shown in the control's TextBlock named "message".
            Assert.Equal("charged", ((TextBlock)control.FindName("message")).Text);
        }
    }
}
