using System;
using Torbelix.Automation.Mobile.Client.Data;
using Torbelix.Automation.Mobile.Client.Models;
using Torbelix.Automation.Mobile.Client.Views;
using Xamarin.Forms;

namespace Torbelix.Automation.Client
{
    /// <summary>
    /// The shared Forms application. It shows Splash until it starts, then the hub list; the
    /// static members hold the state that the pages and services share.
    /// </summary>
    public class App : Application
    {
        #region Fields

        private static bool _useCloudComm;
        private static bool _isAlertServiceRunning;
        private static TorbelixSqliteManager _database;

        #endregion

        #region Properties

        /// <summary>
        /// The hub the user tapped in the hub list; null while none is selected.
        /// </summary>
        public static HubModel SelecedHub { get; set; }

        /// <summary>
        /// True when the hub is reached through the cloud broker, false over the local Wi-Fi.
        /// Each set raises CommModeChanged.
        /// </summary>
        public static bool UseCloudComm
        {
            get { return _useCloudComm; }
            set
            {
                _useCloudComm = value;
                CommModeChanged?.Invoke(null, new CommModeChangedArgs(value));
            }
        }

        public static ConnectionStatus ConnectionStatus { get; set; }

        /// <summary>
        /// Made on first use, so the platform's ISqlite must be registered by then.
        /// </summary>
        public static TorbelixSqliteManager Database
        {
            get { return _database ?? (_database = new TorbelixSqliteManager()); }
        }

        /// <summary>
        /// Set by the alert service as it starts and stops. Each set raises
        /// AlertServiceStatusChanged.
        /// </summary>
        public static bool IsAlertServiceRunning
        {
            get { return _isAlertServiceRunning; }
            set
            {
                _isAlertServiceRunning = value;
                AlertServiceStatusChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        #endregion

        #region Events

        public static event EventHandler<CommModeChangedArgs> CommModeChanged;

        public static event EventHandler AlertServiceStatusChanged;

        #endregion

        public App()
        {
            MainPage = new Splash();
        }

        /// <summary>
        /// Shows the hub list in a NavigationPage, the same page ExitPage returns to.
        /// </summary>
        protected override void OnStart()
        {
            MainPage = new NavigationPage(new HubListPage());
        }

        public static void StopAlertService()
        {
            DependencyService.Get<IAlertServiceManager>()?.StopAlertService();
        }
    }
}
