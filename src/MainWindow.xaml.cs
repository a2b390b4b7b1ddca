/*
 * Hosts the settings window, whose frame switches between the main and advanced settings pages.
 * Constructing the window also starts the periodic browser restart, sets the taskbar to auto-hide
 * and launches the browser when the config is complete. Minimizing hides the window instead of
 * closing it, so the tray menu can bring it back.
 */
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TelneRex
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            BrowserControl bc = new BrowserControl();
            // Its constructor starts the restart timer when a positive interval is configured.
            DailyTokenRestart dailyTokenRestart = new DailyTokenRestart();

            TaskbarHandler taskbarHandler = new TaskbarHandler();

            InitializeComponent();

            taskbarHandler.SetTaskbarState(TaskbarHandler.AppBarStates.AutoHide);

            this.Main.Content = new GUI.MainPage();

            // Runs while App.OnStartup is still building the tray, so a complete config launches
            // the browser at startup.
            bc.StartBrowserOnlyWithConfig();
        }

        private void Titlebar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                System.Windows.Application.Current.MainWindow.DragMove();
            }
        }

        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
            // Removing the window from the taskbar and hiding it leaves the tray icon as the only
            // way back, through SettingsClicked.
            this.ShowInTaskbar = false;
            this.Hide();
        }

        private void AdvancedSettings_Checked(object sender, RoutedEventArgs e)
        {
            // A new page instance is created on each toggle, so page state is not kept when
            // switching back and forth.
            this.Main.Content = new GUI.AdvancedSettings();
        }

        private void AdvancedSettings_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Main.Content = new GUI.MainPage();
        }
    }
}
