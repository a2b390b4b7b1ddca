/*
 * Lets the user choose which browser is stored under the SDesiredBrowser key of the mpssettings
 * file, either by picking one of three radio buttons or by taking the system default browser.
 * Every write goes through XmlHandlerWrite.WriteMpssettingsXml. After each write, SelectBrowserRB
 * reads the setting again through BrowserControl, so the radio buttons follow what was stored. The
 * close button asks for confirmation before BrowserControl closes the browser's windows.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace TelneRex.GUI
{
    public partial class AdvancedSettings : Page
    {
        public AdvancedSettings()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it sets radio buttons that
            // InitializeComponent creates from the XAML.
            SelectBrowserRB();
        }

        /// <summary>
        /// Checks the radio button matching the name GetDesiredBrowser returns. For any other value
        /// no button is changed, so a button checked earlier stays checked.
        /// </summary>
        public void SelectBrowserRB()
        {
            BrowserControl browserControl = new BrowserControl();
            string currBrowser = browserControl.GetDesiredBrowser();

            if (currBrowser == "chrome")
            {
                RBChrome.IsChecked = true;
            }
            else
            {
                if (currBrowser == "msedge")
                {
                    RBEdge.IsChecked = true;
                }
                else
                {
                    if (currBrowser == "firefox")
                    {
                        RBFirefox.IsChecked = true;
                    }
                }
            }
        }
        private void DefaultBrowserBtn_Click(object sender, RoutedEventArgs e)
        {
            BrowserControl browserControl = new BrowserControl();
            XmlHandlerWrite xmlWrite = new XmlHandlerWrite();
            ErrorHandler error = new ErrorHandler();

            string errMsg = "Der Standardbrowser konnte nicht gefunden werden.";
            string title = "Fehler!";

            // The default browser is saved only when its path exists as a file. Otherwise an error
            // dialog is shown and the setting is left as it was.
            if (File.Exists(browserControl.GetSystemDefaultBrowser()))
            {
                string sysBrowser = browserControl.GetSystemDefaultBrowser();
                xmlWrite.WriteMpssettingsXml("SDesiredBrowser", sysBrowser);
            }
            else
            {
                error.CustomErrorMessage(errMsg, title);
            }

            // Refreshes the radio buttons on both paths so they reflect the stored value.
            SelectBrowserRB();
        }

        private void SaveConfigBtn_Click(object sender, RoutedEventArgs e)
        {
            BrowserControl browserControl = new BrowserControl();
            XmlHandlerWrite xmlWrite = new XmlHandlerWrite();

            // Checks the buttons in the order Chrome, Edge, Firefox. If none is checked, a prompt
            // is shown and nothing is written.
            if (RBChrome.IsChecked == true)
            {
                string chromePath = browserControl.GetBrowserPath("chrome");
                xmlWrite.WriteMpssettingsXml("SDesiredBrowser", chromePath);
            }
            else
            {
                if (RBEdge.IsChecked == true)
                {
                    string edgePath = browserControl.GetBrowserPath("edge");
                    xmlWrite.WriteMpssettingsXml("SDesiredBrowser", edgePath);
                }
                else
                {
                    if (RBFirefox.IsChecked == true)
                    {
                        string firefoxPath = browserControl.GetBrowserPath("firefox");
                        xmlWrite.WriteMpssettingsXml("SDesiredBrowser", firefoxPath);
                    }
                    else
                    {
                        MessageBox.Show("Bitte wählen Sie einen Browser aus.");
                    }
                }
            }

            SelectBrowserRB();
        }

        private void BrowserCloseBtn_Click(object sender, RoutedEventArgs e)
        {
            BrowserControl browserControl = new BrowserControl();
            MessageBoxResult result = MessageBox.Show("Wollen Sie alle Fenster vom verwendeten Browser schließen?", "Standardbrowser schließen", MessageBoxButton.YesNo, MessageBoxImage.Warning);
            // Closes the browser unless the user picks No.
            if (result != MessageBoxResult.No)
            {
                browserControl.CloseBrowser();
            }
        }
    }
}
