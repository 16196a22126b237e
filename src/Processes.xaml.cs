/*
 * Loads the list of running processes on a background worker each time the page is navigated to,
 * then binds it to the list box. The global loading flag stays on while the worker runs. On
 * failure, a message box appears, and confirming it navigates back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Helpers;

namespace BatteryStatus
{
    public partial class Processes
    {
        /// <summary>
        /// Backing field for Tasklist: the worker thread writes it, and the completion handler
        /// binds it to the list.
        /// </summary>
        private List<Task> tasklist;

        public Processes()
        {
            InitializeComponent();
            // Telerik animation for PageTitle
            SetValue(Telerik.Windows.Controls.RadContinuumAnimation.ContinuumElementProperty, PageTitle);
        }

        private void processViewerError()
        {
            MessageBoxResult res = MessageBox.Show(Localization.AppResources.taskViewerError, Localization.AppResources.sorry, MessageBoxButton.OK);
            // OK is the only button offered, so confirming the dialog always returns to the
            // previous page.
            if (res == MessageBoxResult.OK) NavigationService.GoBack();
        }

        public void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The process query runs off the UI thread; exceptions are caught here and sent to
                // the error dialog.
                Tasklist =  ProcessHelper.getProcesses();
            }
            catch (Exception)
            {
                GlobalLoading.Instance.IsLoading = false;
                processViewerError();
            }
        }

        public void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An error reaching this point takes the same path as the DoWork catch: clear the
            // flag, show the error, and return without binding.
            if(e.Error!=null)
            {
                GlobalLoading.Instance.IsLoading = false;
                processViewerError();
                return;
            }
            listBoxProcesses.ItemsSource = Tasklist;
            GlobalLoading.Instance.IsLoading = false;
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // Raised before the worker starts; both completion branches clear it.
            GlobalLoading.Instance.IsLoading = true;

            // A new worker is made on every navigation, so coming back to the page loads the list
            // again.
            BackgroundWorker worker = new BackgroundWorker();
            // define backgroundworker properies
            worker.WorkerReportsProgress = true;
            worker.WorkerSupportsCancellation = true;

            worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            worker.RunWorkerAsync();

            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
        }

        public List<Task> Tasklist
        {
            get
            {
                return tasklist;
            }
            set
            {
                tasklist = value;
            }
        }
    }
}
