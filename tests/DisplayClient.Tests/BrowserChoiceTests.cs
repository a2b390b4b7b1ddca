/*
 * Checks how BrowserControl picks a browser. A Chrome command under LocalMachine wins over the
 * SChromePath setting, and once that key is deleted the setting is used. The system default comes
 * from the .htm UserChoice ProgId, looked up again under ClassesRoot. Keys are made through
 * MakeKey so the base class deletes them after each test.
 */
using Microsoft.Win32;
using Xunit;

namespace TelneRex.Tests
{
    public class BrowserChoiceTests : WorkingFolder
    {
        private const string ChromeCommand = @"SOFTWARE\Clients\StartMenuInternet\Google Chrome\shell\open\command";

        [Fact]
        public void ChosenBrowserComesFromTheRegistryElseFromItsPathSettingAndIsStored()
        {
            BrowserControl browserControl = new BrowserControl();
            XmlHandlerWrite write = new XmlHandlerWrite();
            string chrome = Script("chrome", "");
            write.WriteMpssettingsXml("SChromePath", chrome);
            // The command is the key's default value. The test expects only the quoted program
            // back, without its quotes or the arguments after it.
            MakeKey(Registry.LocalMachine, ChromeCommand).SetValue("", "\"/opt/google/chrome/chrome\" --single-argument %1");

            Assert.Equal("/opt/google/chrome/chrome", browserControl.GetBrowserPath("chrome"));

            // The key is gone before Dispose runs, which is harmless because Dispose deletes with
            // throwOnMissing set to false.
            Registry.LocalMachine.DeleteSubKeyTree(ChromeCommand);
            string path = browserControl.GetBrowserPath("chrome");
            write.WriteMpssettingsXml("SDesiredBrowser", path);

            Assert.Equal(chrome, path);
            Assert.Equal("chrome", browserControl.GetDesiredBrowser());
            // A browser with no entry is expected to give an empty string rather than null.
            Assert.Equal("", browserControl.GetBrowserPath("opera"));
        }

        [Fact]
        public void SystemDefaultBrowserIsTheProgramOfTheHtmProgIdInLowerCase()
        {
            MakeKey(Registry.CurrentUser, @"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.htm\UserChoice").SetValue("ProgId", "DisplayClientTestHTML");
            MakeKey(Registry.ClassesRoot, @"DisplayClientTestHTML\shell\open\command").SetValue("", "\"/Opt/Browser/Chrome.exe\" --single-argument %1");
            BrowserControl browserControl = new BrowserControl();

            // The whole path is lower-cased, so "/Opt/Browser/Chrome.exe" becomes
            // "/opt/browser/chrome.exe", and GetDesiredBrowser then gives "chrome".
            Assert.Equal("/opt/browser/chrome.exe", browserControl.GetSystemDefaultBrowser());
            Assert.Equal("chrome", browserControl.GetDesiredBrowser());
        }
    }
}
