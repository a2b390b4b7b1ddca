/*
 * Restarts the browser periodically within a configured time of day. The constructor reads the
 * interval from STimerInterval and starts a timer whose ticks run RestartDoWork on a
 * BackgroundWorker. Each run reads the start and end times from the settings. If the current time
 * lies strictly between them, the run closes and relaunches the browser.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.ComponentModel;
using System.Timers;

namespace TelneRex
{
    class DailyTokenRestart
    {
        /// <summary>
        /// Shared by every timer tick; its IsBusy flag keeps runs from overlapping.
        /// </summary>
        private System.ComponentModel.BackgroundWorker worker;

        public DailyTokenRestart()
        {
            XmlHandlerRead xmlRead = new XmlHandlerRead();
            ConvertHandler convert = new ConvertHandler();
            int interval = convert.StringIntoInt(xmlRead.ReadMpssettingsXml("STimerInterval"));

            worker = new BackgroundWorker();
            worker.DoWork += RestartDoWork;

            // A missing, unparsable or non-positive interval ends up as 0 or less, so no timer
            // starts and the worker never runs.
            if (interval <= 0)
                return;

            // System.Timers.Timer takes milliseconds, so 3600000 fires hourly. It repeats by
            // default and raises Elapsed on thread-pool threads.
            System.Timers.Timer timer = new System.Timers.Timer(interval);
            timer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);
            timer.Start();
        }

        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // A tick that arrives while a restart is still running is dropped, not queued.
            if (!worker.IsBusy)
                worker.RunWorkerAsync();
        }

        public void RestartDoWork(object sender, DoWorkEventArgs e)
        {
            GenerateToken generateToken = new GenerateToken();
            XmlHandlerWrite writeXml = new XmlHandlerWrite();
            XmlHandlerRead xmlRead = new XmlHandlerRead();
            BrowserControl bc = new BrowserControl();
            ConvertHandler convert = new ConvertHandler();
            ErrorHandler error = new ErrorHandler();
            int startHours = convert.StringIntoInt(xmlRead.ReadMpssettingsXml("STimeStartHours"));
            int startMinutes = convert.StringIntoInt(xmlRead.ReadMpssettingsXml("STimeStartMinutes"));
            int startSeconds = convert.StringIntoInt(xmlRead.ReadMpssettingsXml("STimeStartSeconds"));
            int endHours = convert.StringIntoInt(xmlRead.ReadMpssettingsXml("STimeEndHours"));
            int endMinutes = convert.StringIntoInt(xmlRead.ReadMpssettingsXml("STimeEndMinutes"));
            int endSeconds = convert.StringIntoInt(xmlRead.ReadMpssettingsXml("STimeEndSeconds"));
            try
            {
                TimeSpan now = DateTime.Now.TimeOfDay;

                // Both bounds are exclusive, and any unparsable part becomes 0. A window whose end
                // is earlier than its start, such as 22:00 to 06:00, never matches, because both
                // comparisons must hold.
                if (now > new TimeSpan(startHours, startMinutes, startSeconds) && now < new TimeSpan(endHours, endMinutes, endSeconds))
                {
                    bc.CloseBrowser();
                    bc.StartBrowserOnlyWithConfig();
                }
            }
            catch (Exception ex)
            {
                error.ErrorInEventLogRelease("DailyTokenRestart", ex);
            }
        }
    }
}
