using System;
using System.IO.IsolatedStorage;
using System.Linq;
using Microsoft.Phone.Info;
using Microsoft.Phone.Shell;

namespace Helpers
{
    public static class BatteryStatusHelper
    {
        /// <summary>
        /// Shows the battery on the primary tile: the image of the chosen icon set for the charge
        /// level (Images/set/level.png, level in steps of 10), the percent as the title and, as
        /// the settings say, the charging state and the voltage on the back.
        /// </summary>
        public static void updateTile()
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            int percent = Battery.RemainingChargePercent;

            StandardTileData tile = new StandardTileData();
            tile.BackgroundImage = new Uri("/Images/" + Convert.ToInt32(settings["icons"]) + "/" + (percent / 10 * 10) + ".png", UriKind.Relative);
            tile.Title = percent + "%";
            tile.BackContent = "";
            if (Convert.ToBoolean(settings["charging"]))
            {
                tile.BackContent += (Battery.IsCharging ? BatteryStatus.Localization.AppResources.charging : BatteryStatus.Localization.AppResources.battery) + "\n";
            }
            if (Convert.ToBoolean(settings["voltage"]))
            {
                tile.BackContent += Battery.Voltage + BatteryStatus.Localization.AppResources.mV;
            }
            ShellTile.ActiveTiles.First().Update(tile);
        }
    }
}
