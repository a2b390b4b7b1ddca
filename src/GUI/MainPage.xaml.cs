/*
 * Main configuration page: it lists the machine's network cards, shows the URL, network card and
 * display ID stored in config.xml, and lets the user save them, register for a display ID, start
 * the browser or close it. Every write goes through XmlHandlerWrite and is followed by UiPreset,
 * which loads the stored values back into the controls.
 */
using System.Windows;
using System.Windows.Controls;

namespace TelneRex.GUI
{
    public partial class MainPage : Page
    {

        public MainPage()
        {
            InitializeComponent();

            NetworkInformation networkInfo = new NetworkInformation();
            var networkcards = networkInfo.GetNetworkcard();
            foreach (var networkcard in networkcards)
            {
                Interfaces.Items.Add(networkcard);
            }

            // Must follow the loop so the stored network card can be selected among the entries
            // just added.
            UiPreset();
        }

        private void UiPreset()
        {
            XmlHandlerRead xmlRead = new XmlHandlerRead();

            string urlExist = xmlRead.ReadConfigXml("url");
            string networkcardExist = xmlRead.ReadConfigXml("networkcard");
            string displayIdExist = xmlRead.ReadConfigXml("displayId");

            // An empty stored value leaves the control's current content untouched.
            if (urlExist != "")
            {
                UrlBox.Text = urlExist;
            }

            if (networkcardExist != "")
            {
                Interfaces.SelectedItem = networkcardExist;
            }

            if (displayIdExist != "")
            {
                // Setting the text raises DisplayBox_TextChanged, which hides RegBtn once a
                // display ID is stored.
                DisplayBox.Text = displayIdExist;
            }
        }

        private void DisplayBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The register button is offered only while the display ID box is empty.
            if (string.IsNullOrEmpty(DisplayBox.Text))
            {
                RegBtn.Visibility = Visibility.Visible;
            }
            else
            {
                RegBtn.Visibility = Visibility.Hidden;
            }
        }

        private void RegBtn_Click(object sender, RoutedEventArgs e)
        {
            GetDisplayId getDisplayId = new GetDisplayId();
            XmlHandlerWrite xmlWrite = new XmlHandlerWrite();

            string url = UrlBox.Text;
            string networkcard = Interfaces.Text;

            // Stores url and networkcard first, without displayId. It then asks GetDisplayIdServer
            // for an ID and writes all three values through the validating save.
            xmlWrite.WriteConfigXmlUrlNetworkcard(url, networkcard);
            string displayId = getDisplayId.GetDisplayIdServer();
            xmlWrite.WriteConfigXmlSaveFull(url, networkcard, displayId);
            UiPreset();
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            XmlHandlerWrite xmlWrite = new XmlHandlerWrite();
            string url = UrlBox.Text;
            string networkcard = Interfaces.Text;
            string displayId = DisplayBox.Text;

            xmlWrite.WriteConfigXmlSaveFull(url, networkcard, displayId);
            UiPreset();
        }

        private void ConnectBtn_Click(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            BrowserControl browserControl = new BrowserControl();
            browserControl.StartBrowserOnlyWithConfig();
            // The window is hidden rather than closed once the browser has been started.
            window.Hide();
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
