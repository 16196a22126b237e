using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;

namespace Helpers
{
    /// <summary>
    /// One battery sample: when it was taken, the charge in percent, the voltage in mV and whether
    /// the phone was charging.
    /// </summary>
    public class HistoryStore
    {
        public DateTime Date { get; set; }
        public int Percent { get; set; }
        public int Voltage { get; set; }
        public bool Charging { get; set; }
    }

    /// <summary>
    /// A point of History's chart: Value is the percent or the voltage, whichever is drawn.
    /// </summary>
    public class BatteryChartData
    {
        public BatteryChartData(double value, DateTime date)
        {
            Value = value;
            Date = date;
        }
        public double Value { get; set; }
        public DateTime Date { get; set; }
    }

    /// <summary>
    /// The samples are kept in one file of the app's isolated storage, oldest first.
    /// </summary>
    public static class HistoryHelper
    {
        private const string historyFile = "history.xml";
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(List<HistoryStore>));

        // No file yet reads as an empty history.
        public static List<HistoryStore> readHistoryFile()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(historyFile))
                {
                    return new List<HistoryStore>();
                }
                using (Stream stream = store.OpenFile(historyFile, FileMode.Open))
                {
                    return (List<HistoryStore>)serializer.Deserialize(stream);
                }
            }
        }

        // The list replaces the whole file.
        public static void writeHistoryFile(List<HistoryStore> list)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream stream = store.CreateFile(historyFile))
            {
                serializer.Serialize(stream, list);
            }
        }
    }

    /// <summary>
    /// Time on battery and time on charge over the samples from "from" to the end of "to", the
    /// range that History's chart draws. The time between two samples counts to the state of the
    /// earlier one.
    /// </summary>
    public class ReportHistory
    {
        public ReportHistory(List<HistoryStore> list, DateTime from, DateTime to)
        {
            DateTime toPlusOne = to.AddDays(1);
            HistoryStore previous = null;

            foreach (HistoryStore data in list)
            {
                if ((data.Date < from) || (data.Date >= toPlusOne))
                    continue;
                if (previous != null)
                {
                    if (previous.Charging)
                        TimeOnCharge += data.Date - previous.Date;
                    else
                        TimeOnBattery += data.Date - previous.Date;
                }
                previous = data;
            }
        }

        public TimeSpan TimeOnBattery { get; private set; }
        public TimeSpan TimeOnCharge { get; private set; }
    }
}
