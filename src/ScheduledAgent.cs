using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Info;
using Microsoft.Phone.Scheduler;
using Helpers;

namespace BatteryStatus
{
    /// <summary>
    /// The agent of the periodic task "Battery Status" that Settings schedules: it records a
    /// sample when history is kept and updates the live tile.
    /// </summary>
    public class ScheduledAgent : ScheduledTaskAgent
    {
        protected override void OnInvoke(ScheduledTask task)
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

            if (Convert.ToBoolean(settings["keepHistory"]))
            {
                List<HistoryStore> list = HistoryHelper.readHistoryFile();
                list.Add(new HistoryStore { Date = DateTime.Now, Percent = Battery.RemainingChargePercent, Voltage = Battery.Voltage, Charging = Battery.IsCharging });
                HistoryHelper.writeHistoryFile(list);
            }

            BatteryStatusHelper.updateTile();

            // The 10 minute interval asks for the next run itself, as Settings does on save.
            if (settings["update"].ToString() == "10")
            {
                ScheduledActionService.LaunchForTest(task.Name, TimeSpan.FromMinutes(10));
            }

            NotifyComplete();
        }
    }
}
