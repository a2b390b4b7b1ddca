/*
 * Runs the application from a tray icon. Startup creates the settings window and hides it, then
 * builds a context menu. The start and browser-restart entries are enabled only while the
 * configuration check passes. A watcher on the config file re-runs that check whenever the file
 * changes. The menu handlers start, restart or close the browser through new BrowserControl
 * instances, reopen the settings window, or shut the app down. On exit the tray icon is disposed.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace TelneRex
{
    /// <summary>
    /// Interaktionslogik für "App.xaml"
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Owned by the app for its whole lifetime: it is created in the constructor so it exists
        /// before OnStartup, and it is disposed in OnExit.
        /// </summary>
        private readonly System.Windows.Forms.NotifyIcon _notifyIcon;

        public App()
        {
            _notifyIcon = new System.Windows.Forms.NotifyIcon();
        }

        protected override void OnStartup(System.Windows.StartupEventArgs e)
        {
            XmlHandlerRead readXml = new XmlHandlerRead();

            MainWindow = new MainWindow();
            // Creating the window runs its constructor, which starts the restart timer, changes
            // the taskbar and may already launch the browser. Hiding it keeps the app tray-only
            // until Settings is chosen.
            MainWindow.Hide();

            // The path is relative, so it resolves against the current working directory. Changed
            // can fire more than once per save, which does no harm because the handler only
            // re-evaluates the menu state.
            var watcher = new FileSystemWatcher
            {
                Path = "Config\\",
                Filter = "config.xml",
                NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.LastAccess
            };

            watcher.Changed += ConfigFileChanged;
            watcher.EnableRaisingEvents = true;

            _notifyIcon.Icon = new System.Drawing.Icon("Pictures/favicon.ico");
            _notifyIcon.Text = "Media Present Showroom";

            _notifyIcon.ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip();

            // The order of the items built below matters: ConfigFileChanged addresses them by
            // index as 0 start, 1 separator, 2 settings, 3 restart.
            if (readXml.CheckConfigXml() == true)
            {
                _notifyIcon.ContextMenuStrip.Items.Add("Starten", System.Drawing.Image.FromFile("Pictures/mp_timeline_play-blue_96.png"), StartClicked).Enabled = true;
            }
            else
            {
                _notifyIcon.ContextMenuStrip.Items.Add("Starten", System.Drawing.Image.FromFile("Pictures/mp_timeline_play-blue_96.png"), StartClicked).Enabled = false;
            }

            _notifyIcon.ContextMenuStrip.Items.Add(new System.Windows.Forms.ToolStripSeparator());
            _notifyIcon.ContextMenuStrip.Items.Add("Einstellungen", System.Drawing.Image.FromFile("Pictures/mp_konfig-black_96.png"), SettingsClicked);

            if (readXml.CheckConfigXml() == true)
            {
                _notifyIcon.ContextMenuStrip.Items.Add("Browser neu starten", System.Drawing.Image.FromFile("Pictures/mp_reload-black_96.png"), ReloadBrowserClicked).Enabled = true;
            }
            else
            {
                _notifyIcon.ContextMenuStrip.Items.Add("Browser neu starten", System.Drawing.Image.FromFile("Pictures/mp_reload-black_96.png"), ReloadBrowserClicked).Enabled = false;
            }

            _notifyIcon.ContextMenuStrip.Items.Add("Browser schließen", System.Drawing.Image.FromFile("Pictures/mp_timecard_red-absent_96.png"), CloseBrowserClicked);
            _notifyIcon.ContextMenuStrip.Items.Add(new System.Windows.Forms.ToolStripSeparator());
            _notifyIcon.ContextMenuStrip.Items.Add("Beenden", System.Drawing.Image.FromFile("Pictures/power_aktiv.png"), ExitClicked);
            _notifyIcon.Visible = true;

            base.OnStartup(e);

            // The first argument is the timeout in milliseconds.
            _notifyIcon.ShowBalloonTip(8000, "Media Present Showroom", "Die Anwendung wird im Hintergrund ausgeführt.", System.Windows.Forms.ToolTipIcon.Info);
        }

        /// <summary>
        /// This runs on a thread-pool thread, so the menu changes are marshalled to the UI thread
        /// with Dispatcher.Invoke. A passing check enables every item, separators included. A
        /// failing check disables only items 0 and 3, the two that need a valid config.
        /// </summary>
        private void ConfigFileChanged(object s, FileSystemEventArgs e)
        {
            XmlHandlerRead readXml = new XmlHandlerRead();

            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                if (readXml.CheckConfigXml() == true)
                {
                    for (int i = 0; i < _notifyIcon.ContextMenuStrip.Items.Count; i++)
                    {
                        _notifyIcon.ContextMenuStrip.Items[i].Enabled = true;
                    }
                }
                else
                {
                    _notifyIcon.ContextMenuStrip.Items[0].Enabled = false;
                    _notifyIcon.ContextMenuStrip.Items[3].Enabled = false;
                }
            }));
        }

        private void StartClicked(object sender, EventArgs e)
        {
            BrowserControl bc = new BrowserControl();
            bc.StartBrowserOnlyWithConfig();
        }

        private void SettingsClicked(object sender, EventArgs e)
        {
            // Restores a minimized window and puts it back in the taskbar, undoing
            // MinButton_Click.
            MainWindow.WindowState = WindowState.Normal;
            MainWindow.Show();
            MainWindow.Focus();
            MainWindow.ShowInTaskbar = true;
        }

        /// <summary>
        /// Closes the running browser windows first, then starts the browser again only if the
        /// config is complete.
        /// </summary>
        private void ReloadBrowserClicked(object sender, EventArgs e)
        {
            BrowserControl bc = new BrowserControl();
            bc.CloseBrowser();
            bc.StartBrowserOnlyWithConfig();
        }

        private void CloseBrowserClicked(object sender, EventArgs e)
        {
            BrowserControl bc = new BrowserControl();

            // Only an explicit No cancels; any other result closes all windows of the configured
            // browser.
            if (System.Windows.MessageBox.Show("Wollen Sie alle Fenster vom verwendeten Browser schließen?", "Standardbrowser schließen", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Warning) != System.Windows.MessageBoxResult.No)
            {
                bc.CloseBrowser();
            }
        }

        private void ExitClicked(object sender, EventArgs e)
        {
            Current.Shutdown();
        }

        protected override void OnExit(System.Windows.ExitEventArgs e)
        {
            // Disposing removes the icon from the notification area, so it does not remain there
            // after exit.
            _notifyIcon.Dispose();
            base.OnExit(e);
        }
    }
}
