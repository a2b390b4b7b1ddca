/*
 * Runs BrowserControl and DailyTokenRestart against scripts and copies of sleep named like
 * browsers, each set as SDesiredBrowser. The tests check the processes that result: which
 * arguments a started browser gets, that closing ends a running one, and that the daily restart
 * acts only inside its end time. The script that writes its arguments turns a browser start into a
 * file the test can read back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace TelneRex.Tests
{
    public class BrowserTests : WorkingFolder
    {
        private readonly XmlHandlerWrite write = new XmlHandlerWrite();
        private readonly string key = Guid.NewGuid().ToString();

        /// <summary>Sets a script as the browser that writes its arguments to the returned file.</summary>
        private string ArgumentWritingBrowser()
        {
            string argsFile = Path.Combine(Folder, "args.txt");
            // Each argument goes on its own line, so the file's lines are the argument list in
            // order.
            write.WriteMpssettingsXml("SDesiredBrowser", Script("chrome", "printf '%s\\n' \"$@\" > '" + argsFile + "'"));
            return argsFile;
        }

        private static string[] WaitForLines(string file)
        {
            // Polls up to 100 times at 100 ms, about ten seconds. If the file never appears,
            // ReadAllLines throws and the test fails.
            for (int i = 0; i < 100 && !File.Exists(file); i++)
            {
                Thread.Sleep(100);
            }
            // The file can exist before printf has finished writing, so the extra pause lets it
            // complete.
            Thread.Sleep(100);
            return File.ReadAllLines(file);
        }

        [Fact]
        public void StartOpensTheDisplayPageInKioskModeOnlyWithACompleteConfig()
        {
            string argsFile = ArgumentWritingBrowser();
            write.WriteConfigXmlUrlNetworkcard("http://display.example", Card);

            new BrowserControl().StartBrowserOnlyWithConfig();
            // Only a url and card are saved, with no display key, so half a second later no
            // browser should have written its arguments.
            Thread.Sleep(500);
            Assert.False(File.Exists(argsFile));

            write.WriteConfigXmlSaveFull("http://display.example", Card, key);
            new BrowserControl().StartBrowserOnlyWithConfig();

            // The expected URL joins the url, the key, the card's MAC in lower case without
            // separators, and the display token.
            string url = "http://display.example/#Display/" + key + "/0a1b2c3d4e5f/" + new GenerateToken().GenDisplayToken();
            Assert.Equal(new[] { "--kiosk", url }, WaitForLines(argsFile));
        }

        [Fact]
        public void CloseEndsTheProcessesNamedLikeTheBrowser()
        {
            string firefox = Sleeper("firefox");
            write.WriteMpssettingsXml("SDesiredBrowser", firefox);
            // The process sleeps 30 seconds, so an exit within 5 seconds shows that CloseBrowser
            // ended it.
            Process running = Process.Start(firefox, "30");

            new BrowserControl().CloseBrowser();

            Assert.True(running.WaitForExit(5000));
        }

        [Fact]
        public void DailyRestartRestartsTheBrowserOnlyInsideItsWindow()
        {
            string argsFile = ArgumentWritingBrowser();
            write.WriteConfigXmlSaveFull("http://display.example", Card, key);
            Process running = Process.Start(Sleeper("chrome"), "30");
            // The timer of the restart must not fire while the tests run; the window is left empty.
            write.WriteMpssettingsXml("STimerInterval", "86400000");
            write.WriteMpssettingsXml("STimeEndMinutes", "0");
            DailyTokenRestart restart = new DailyTokenRestart();

            // Called directly with null sender and arguments. Outside the window, the running
            // chrome must survive and no browser may start.
            restart.RestartDoWork(null, null);
            Thread.Sleep(500);
            Assert.False(running.HasExited);
            Assert.False(File.Exists(argsFile));

            // An end of 23:59:59 puts the current time inside the window. The restart should then
            // end the sleeper named chrome and start the script in kiosk mode.
            write.WriteMpssettingsXml("STimeEndHours", "23");
            write.WriteMpssettingsXml("STimeEndMinutes", "59");
            write.WriteMpssettingsXml("STimeEndSeconds", "59");
            restart.RestartDoWork(null, null);

            Assert.True(running.WaitForExit(5000));
            Assert.Equal("--kiosk", WaitForLines(argsFile)[0]);
        }
    }
}
