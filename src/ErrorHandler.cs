/*
 * Writes error, warning and information entries to the Windows event log, and offers small
 * validation and message-box helpers. Each log method creates the event source if it is missing,
 * sets it on a fresh EventLog and writes one entry made of labelled sections. The Debug variants
 * include the stack trace and the Release variants omit it. The overloads that take info add an
 * Information section. Every log method swallows its own exceptions, so logging never throws to
 * the caller.
 */
using System;
using System.Windows;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Drawing;
using Image = System.Drawing.Image;

namespace TelneRex
{
    class ErrorHandler
    {
        // Fehlermeldung der Eventlogdatei (Debug)
        public void ErrorInEventLogDebug(string category, Exception ex)
        {
            EventLog eventLog = new EventLog();
            try
            {
                // Registering a new source typically requires administrative rights. Without them,
                // the empty catch drops the entry silently.
                if (!EventLog.SourceExists("Media Present Showroom"))
                {
                    EventLog.CreateEventSource("Media Present Showroom", "PrivaBex TelneRex");
                }

                eventLog.Source = "Media Present Showroom";
                eventLog.WriteEntry("Kategorie:\n" + category + "\n\n\n" + "Typ:\n" + ex.GetType().FullName + "\n\n" + "Nachricht:\n" + ex.Message + "\n\n" + "StackTrace:\n" + ex.StackTrace, EventLogEntryType.Error);
            }
            catch { }
            finally { eventLog.Dispose(); }
        }

        // Fehlermeldung der Eventlogdatei (Debug) mit Zusatzinfo
        public void ErrorInEventLogDebug(string category, string info, Exception ex)
        {
            EventLog eventLog = new EventLog();
            try
            {
                if (!EventLog.SourceExists("Media Present Showroom"))
                {
                    EventLog.CreateEventSource("Media Present Showroom", "PrivaBex TelneRex");
                }

                eventLog.Source = "Media Present Showroom";
                eventLog.WriteEntry("Kategorie:\n" + category + "\n\n\n" + "Information:\n" + info + "\n\n" + "Typ:\n" + ex.GetType().FullName + "\n\n" + "Nachricht:\n" + ex.Message + "\n\n" + "StackTrace:\n" + ex.StackTrace, EventLogEntryType.Error);
            }
            catch { }
            finally { eventLog.Dispose(); }
        }

        // Fehlermeldung der Eventlogdatei (Release)
        public void ErrorInEventLogRelease(string category, Exception ex)
        {
            EventLog eventLog = new EventLog();
            try
            {
                if (!EventLog.SourceExists("Media Present Showroom"))
                {
                    EventLog.CreateEventSource("Media Present Showroom", "PrivaBex TelneRex");
                }
                eventLog.Source = "Media Present Showroom";
                // Same layout as the Debug entry, without the stack trace.
                eventLog.WriteEntry("Kategorie:\n" + category + "\n\n\n" + "Typ:\n" + ex.GetType().FullName + "\n\n" + "Nachricht:\n" + ex.Message, EventLogEntryType.Error);
            }
            catch { }
            finally { eventLog.Dispose(); }
        }

        // Fehlermeldung der Eventlogdatei (Release) mit Zusatzinfo
        public void ErrorInEventLogRelease(string category, string info, Exception ex)
        {
            EventLog eventLog = new EventLog();
            try
            {
                if (!EventLog.SourceExists("Media Present Showroom"))
                {
                    EventLog.CreateEventSource("Media Present Showroom", "PrivaBex TelneRex");
                }
                eventLog.Source = "Media Present Showroom";
                eventLog.WriteEntry("Kategorie:\n" + category + "\n\n\n" + "Information:\n" + info + "\n\n" + "Typ:\n" + ex.GetType().FullName + "\n\n" + "Nachricht:\n" + ex.Message, EventLogEntryType.Error);
            }
            catch { }
            finally { eventLog.Dispose(); }
        }

        // Warnung an den Benutzer
        public void WarningInEventLog(string category, string warning)
        {
            EventLog eventLog = new EventLog();
            try
            {
                if (!EventLog.SourceExists("Media Present Showroom"))
                {
                    EventLog.CreateEventSource("Media Present Showroom", "PrivaBex TelneRex");
                }

                eventLog.Source = "Media Present Showroom";
                // Written with the Warning entry type. GetBrowserPath uses it for unknown browser
                // names.
                eventLog.WriteEntry("Kategorie:\n" + category + "\n\n\n" + "Nachricht:\n" + warning, EventLogEntryType.Warning);
            }
            catch { }
            finally { eventLog.Dispose(); }
        }
        // Information an den Benutzer
        public void InfoInEventLog(string category, string info)
        {
            EventLog eventLog = new EventLog();
            try
            {
                if (!EventLog.SourceExists("Media Present Showroom"))
                {
                    EventLog.CreateEventSource("Media Present Showroom", "PrivaBex TelneRex");
                }

                eventLog.Source = "Media Present Showroom";
                eventLog.WriteEntry("Kategorie:\n" + category + "\n\n\n" + "Nachricht:\n" + info, EventLogEntryType.Information);
            }
            catch { }
            finally { eventLog.Dispose(); }
        }

        /// <summary>
        /// True only for text that Guid.TryParse accepts; null or empty text gives false.
        /// </summary>
        public bool IsGuid(string displayId)
        {
            Guid guid_out;
            return Guid.TryParse(displayId, out guid_out);
        }

        public bool IsUrl(string url)
        {
            Uri uri_out;
            // Requires an absolute URI with the http or https scheme; relative paths and other
            // schemes such as file or ftp fail.
            return Uri.TryCreate(url, UriKind.Absolute, out uri_out) && (uri_out.Scheme == Uri.UriSchemeHttp || uri_out.Scheme == Uri.UriSchemeHttps);
        }

        public void CustomErrorMessage(string err, string topic)
        {
            // The box is modal, so the calling thread waits until it is dismissed before the
            // caller can return.
            System.Windows.MessageBox.Show(err, topic, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }
    }
}
