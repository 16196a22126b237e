using Microsoft.Phone.Shell;

namespace Helpers
{
    /// <summary>
    /// The one loading state of the app: while it is on, the system tray shows its progress
    /// indicator.
    /// </summary>
    public class GlobalLoading
    {
        private static GlobalLoading instance;
        private bool isLoading;

        public static GlobalLoading Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GlobalLoading();
                }
                return instance;
            }
        }

        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                isLoading = value;
                if (SystemTray.ProgressIndicator == null)
                {
                    SystemTray.ProgressIndicator = new ProgressIndicator();
                }
                SystemTray.ProgressIndicator.IsIndeterminate = value;
                SystemTray.ProgressIndicator.IsVisible = value;
            }
        }
    }
}
