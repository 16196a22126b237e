/*
 * Opens the Settings page to check that it loads stored values and saves them back when bar button
 * 0 is pressed. Saving writes the settings, adds or removes the "Battery Status" periodic task,
 * updates the tile image set and returns to MainPage. Message boxes are answered through the
 * console, including the one shown when background agents are disabled and the one that confirms
 * deleting history. Bar button 1 leaves without saving.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Helpers;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using Telerik.Windows.Controls;
using Xunit;

namespace BatteryStatus.Tests
{
    public class SettingsTests : PhoneTest
    {
        private RadToggleSwitch Switch(string name) { return Named<RadToggleSwitch>(name); }

        [Fact]
        public void LoadsTheStoredValues()
        {
            // Values are stored before Start so the page reads them when it opens. The update
            // interval is stored as the string "30", not as a number.
            Settings["icons"] = 3;
            Settings["keepHistory"] = false;
            Settings["voltage"] = true;
            Settings["phoneInfo"] = false;
            Settings["update"] = "30";
            Start();
            Open("Settings");
            Assert.Equal(3, Named<RadListPicker>("listPicker").SelectedIndex);
            Assert.False(Switch("toggleSwitchLog").IsChecked);
            Assert.True(Switch("toggleSwitchVoltage").IsChecked);
            Assert.Equal(Localization.AppResources.on, Switch("toggleSwitchVoltage").Content);
            // A height of 0 collapses panelProcesses.
            Assert.Equal(0, Named<StackPanel>("panelProcesses").Height);
            Assert.True(Named<RadioButton>("radioButton30Min").IsChecked);
            Assert.False(Switch("toggleSwitchLiveTile").IsChecked);
        }

        [Fact]
        public void SavesBackSchedulesTheTileTaskAndGoesBack()
        {
            Start();
            Open("Settings");
            Switch("toggleSwitchLiveTile").IsChecked = true;
            // Turning the live tile on expands panelUpdate to show the interval choices.
            Assert.True(Named<StackPanel>("panelUpdate").Height > 0);
            // Choosing the 10-minute interval shows tenMinMessage in a box that reads this answer.
            Answer("ok");
            Named<RadioButton>("radioButton10Min").OnClick();
            Assert.Contains(Localization.AppResources.tenMinMessage, Screen.ToString());
            Switch("toggleSwitchVoltage").IsChecked = true;
            Named<RadListPicker>("listPicker").SelectedIndex = 5;
            // Saving returns to MainPage and stores the interval as the string "10". It also
            // schedules the task and gives the tile a background from icon set 5.
            Bar(0);

            Assert.IsType<MainPage>(Page);
            Assert.Equal("10", Settings["update"]);
            Assert.Equal(true, Settings["voltage"]);
            Assert.Equal(5, Settings["icons"]);
            Assert.NotNull(ScheduledActionService.Find("Battery Status"));
            Assert.StartsWith("/Images/5/", ((StandardTileData)ShellTile.ActiveTiles.First().Data).BackgroundImage.OriginalString);

            // The reopened page shows the saved state. Turning the tile off and saving again
            // removes the scheduled task.
            Open("Settings");
            Assert.True(Switch("toggleSwitchLiveTile").IsChecked);
            Named<RadioButton>("radioButton30Min").OnClick();
            Assert.False(Named<RadioButton>("radioButton10Min").IsChecked);
            Switch("toggleSwitchLiveTile").IsChecked = false;
            Bar(0);
            Assert.Equal("30", Settings["update"]);
            Assert.Null(ScheduledActionService.Find("Battery Status"));
        }

        [Fact]
        public void SavesWithTheMessageWhenBackgroundAgentsAreOff()
        {
            // With agents disabled, a save without the tile still goes back. A save with the tile
            // on prints the reenable message and also goes back.
            ScheduledActionService.Disabled = true;
            Start();
            Answer("ok");
            Open("Settings");
            Named<RadListPicker>("listPicker").SelectedIndex = 2;
            Bar(0);
            Assert.IsType<MainPage>(Page);
            Assert.Equal(2, Settings["icons"]);

            Open("Settings");
            Switch("toggleSwitchLiveTile").IsChecked = true;
            Answer("ok");
            Bar(0);
            Assert.Contains("Reenable in settings.", Screen.ToString());
            Assert.IsType<MainPage>(Page);
        }

        [Theory]
        [InlineData("cancel", 2)]
        [InlineData("ok", 0)]
        public void HistoryIsDeletedOnSaveOnlyAfterConfirming(string answer, int left)
        {
            HistoryHelper.writeHistoryFile(Today(false, true));
            Start();
            Open("Settings");
            Answer(answer);
            // Turning history off leaves the file untouched until save. At save, "cancel" keeps
            // both samples and "ok" deletes them, but keepHistory is stored as false in both
            // cases.
            Switch("toggleSwitchLog").IsChecked = false;
            Assert.Equal(2, HistoryHelper.readHistoryFile().Count);
            Bar(0);
            Assert.Equal(left, HistoryHelper.readHistoryFile().Count);
            Assert.Equal(false, Settings["keepHistory"]);
        }

        [Fact]
        public void CancelGoesBackWithoutSaving()
        {
            Start();
            Open("Settings");
            Switch("toggleSwitchVoltage").IsChecked = true;
            // Settings start empty in each test, so this stored false was written by the app
            // itself and is left unchanged by cancel.
            Bar(1);
            Assert.IsType<MainPage>(Page);
            Assert.Equal(false, Settings["voltage"]);
        }
    }
}
