/*
 * Base class for the app tests, which xunit runs one at a time because they share process-wide
 * state. The constructor sets the working directory, sets aside and removes the real history file,
 * resets settings and scheduled actions, and sends console output to Screen. A test writes
 * Settings or the history file first, then calls Start, and only then Open, Named or Bar, which
 * all go through App.RootFrame. Dispose restores the console and puts back the saved history
 * bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using Helpers;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BatteryStatus.Tests
{
    /// <summary>
    /// Starts the app as the console phone does, with fresh settings and tasks. The test answers
    /// the message boxes and reads what the launchers print; the history file is put back as it was.
    /// </summary>
    public abstract class PhoneTest : IDisposable
    {
        private const string historyFile = "history.xml";
        /// <summary>
        /// Stays null when no history file existed, and Dispose then leaves no file behind.
        /// </summary>
        private readonly byte[] history;
        private readonly TextWriter console = Console.Out;
        protected readonly StringWriter Screen = new StringWriter();
        protected App App;

        protected PhoneTest()
        {
            // Relative paths, such as WMAppManifest.xml in the About tests, resolve against the
            // test output folder.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (store.FileExists(historyFile))
                {
                    using (var stream = new MemoryStream())
                    {
                        using (Stream file = store.OpenFile(historyFile, FileMode.Open)) file.CopyTo(stream);
                        history = stream.ToArray();
                    }
                    store.DeleteFile(historyFile);
                }
            }
            // Resets the static settings field so each test starts without the previous test's
            // settings object.
            IsolatedStorageSettings.applicationSettings = null;
            ScheduledActionService.Actions.Clear();
            ScheduledActionService.Disabled = false;
            // Launchers and message boxes write to the console, so their output lands in Screen
            // for the tests to search.
            Console.SetOut(Screen);
        }

        protected IsolatedStorageSettings Settings { get { return IsolatedStorageSettings.ApplicationSettings; } }
        protected PhoneApplicationPage Page { get { return (PhoneApplicationPage)App.RootFrame.Content; } }

        protected void Start() { App = new App(); }
        protected void Open(string page) { App.RootFrame.Navigate(new Uri("/" + page + ".xaml", UriKind.Relative)); }
        protected T Named<T>(string name) { return (T)Page.FindName(name); }
        /// <summary>
        /// Gives the console one line of input, which the next message box that reads the console
        /// takes as its answer. Call it before the action that shows the box.
        /// </summary>
        protected void Answer(string answer) { Console.SetIn(new StringReader(answer + "\n")); }
        protected void Bar(int index) { ((ApplicationBarMenuItem)Page.ApplicationBar.Buttons[index]).OnClick(); }

        // Samples an hour apart from midnight today, charging where the flag says.
        protected static List<HistoryStore> Today(params bool[] charging)
        {
            var list = new List<HistoryStore>();
            for (int i = 0; i < charging.Length; i++)
            {
                // For example, Today(false, true) gives 00:00 at 50% and 3800 not charging, then
                // 01:00 at 51% and 3801 charging.
                list.Add(new HistoryStore { Date = DateTime.Today.AddHours(i), Percent = 50 + i, Voltage = 3800 + i, Charging = charging[i] });
            }
            return list;
        }

        public void Dispose()
        {
            Console.SetOut(console);
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Any file the test wrote is deleted first, so only the saved bytes come back, or
                // no file at all.
                if (store.FileExists(historyFile)) store.DeleteFile(historyFile);
                if (history != null)
                {
                    using (Stream file = store.CreateFile(historyFile)) file.Write(history, 0, history.Length);
                }
            }
        }
    }
}
