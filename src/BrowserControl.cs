/*
 * Starts and stops the kiosk browser and works out which browser executable to use. The executable
 * comes from the SDesiredBrowser setting; if that is empty, the code falls back to the user's
 * registered handler for .htm files, read from the registry. StartBrowser opens the URL from the
 * XML reader in kiosk mode, and CloseBrowser kills running processes whose name matches that
 * executable. The path lookups for the three recognized browser names read the machine registry
 * first and fall back to paths stored in the settings file. Most failures are logged to the event
 * log instead of being thrown.
 */
using System;
using System.Windows;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;
using Microsoft.Win32;
using System.IO;

namespace TelneRex
{
    class BrowserControl
    {
        // Start des Browsers
        public void StartBrowser()
        {
            Process browser = new Process();
            XmlHandlerRead xmlRead = new XmlHandlerRead();
            ErrorHandler error = new ErrorHandler();
            string browserPath = xmlRead.ReadMpssettingsXml("SDesiredBrowser");
            string url = xmlRead.FullUrlBuilder();

            // An empty setting means the default browser. If that lookup also fails, the path
            // stays empty, Start throws, and the catch logs it.
            if (browserPath == "")
            {
                browserPath = GetSystemDefaultBrowser();
            }

            try
            {
                browser.StartInfo.FileName = browserPath;
                // The URL is wrapped in quotes, with any embedded quote percent-encoded, so it
                // stays a single argument. For example, a"b becomes --kiosk "a%22b". A null URL
                // becomes an empty quoted argument.
                browser.StartInfo.Arguments = "--kiosk \"" + (url ?? "").Replace("\"", "%22") + "\"";
                browser.Start();
            }
            catch (Exception ex)
            {
                error.ErrorInEventLogRelease("BrowserControl", ex);
            }
        }
        public void StartBrowserOnlyWithConfig()
        {
            XmlHandlerRead xmlRead = new XmlHandlerRead();
            ErrorHandler error = new ErrorHandler();
            string url = xmlRead.ReadConfigXml("url");
            string networkcard = xmlRead.ReadConfigXml("networkcard");
            string displayId = xmlRead.ReadConfigXml("displayId");

            try
            {
                // Nothing starts unless the config file exists and url, networkcard and displayId
                // are all non-empty. The file check uses the same relative location the App
                // watcher observes.
                if (File.Exists("Config\\config.xml") && url != "" && url != null && networkcard != "" && networkcard != null && displayId != "" && displayId != null)
                {
                    StartBrowser();
                }
            }
            catch (Exception ex)
            {
                error.ErrorInEventLogRelease("BrowserControl", ex);
            }
        }

        // Schließe Browser
        public void CloseBrowser()
        {
            ErrorHandler error = new ErrorHandler();
            XmlHandlerRead xmlRead = new XmlHandlerRead();
            Process[] processlist = Process.GetProcesses();
            string browserPath = xmlRead.ReadMpssettingsXml("SDesiredBrowser");
            string browserName = "";

            if (browserPath == "")
            {
                browserPath = GetSystemDefaultBrowser();
                browserName = System.IO.Path.GetFileNameWithoutExtension(browserPath).ToLower();
            }
            else
            {
                browserName = System.IO.Path.GetFileNameWithoutExtension(browserPath).ToLower();
            }

            foreach (Process process in processlist)
            {
                try
                {
                    // Only processes with a main window title are killed, so windowless processes
                    // with the same name are left alone. Each process gets its own try, so a
                    // failure to read or kill one is logged and the loop moves on.
                    if (!String.IsNullOrEmpty(process.MainWindowTitle))
                    {
                        // Names are compared lowercased and without extension, so a configured
                        // path ending in app.exe matches the process name app.
                        if (process.ProcessName.ToLower() == browserName)
                        {
                            process.Kill();
                        }
                    }
                }
                catch (Exception ex)
                {
                    error.ErrorInEventLogRelease("BrowserControl", ex);
                }
            }
        }

        // Erhalte Systemstandardbrowser
        internal string GetSystemDefaultBrowser()
        {
            ErrorHandler error = new ErrorHandler();
            string name = string.Empty;
            RegistryKey regKey = null;

            try
            {
                // set the registry key we want to open
                regKey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\FileExts\\.htm\\UserChoice", false);

                // ProgId names the handler class registered for .htm. A missing key or value
                // throws a NullReferenceException, which the catch below turns into an empty
                // result.
                name = regKey.GetValue("ProgId").ToString();
                regKey.Close();

                regKey = Registry.ClassesRoot.OpenSubKey(name + "\\shell\\open\\command", false);

                // get rid of the enclosing quotes
                name = regKey.GetValue(null).ToString().ToLower().Replace("\"", "");

                // Example: the command c:\x\app.exe --arg %1 does not end in exe, so it is cut
                // right after the last .exe, giving c:\x\app.exe.
                if (!name.EndsWith("exe"))
                    // get rid of all command line arguments (after the ".exe")
                    name = name.Substring(0, name.LastIndexOf(".exe") + 4);
            }
            catch (Exception ex)
            {
                error.ErrorInEventLogRelease("BrowserControl", ex);
                name = "";
            }
            finally
            {
                // Closes whichever key is open at this point; on the success path the first key
                // was already closed.
                if (regKey != null)
                    regKey.Close();
            }

            return name;
        }
        public string GetEdgeBrowser()
        {
            // Registry.GetValue returns null when the key is missing, so a browser that is not
            // registered yields null.
            string edgePath = (Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Clients\StartMenuInternet\Microsoft Edge\shell\open\command", null, null) as string);

            if (edgePath != null)
            {
                // get rid of the enclosing quotes
                string[] parts = edgePath.Split('"');
                // A quoted command line splits into an empty part, the path and the remainder, so
                // parts[1] is the path. An unquoted value has no second part and yields null.
                edgePath = parts.Length >= 2 ? parts[1] : null;
            }

            return edgePath;
        }
        public string GetChromeBrowser()
        {
            // Same lookup and quote handling as GetEdgeBrowser, with a different registry key.
            string chromePath = (Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Clients\StartMenuInternet\Google Chrome\shell\open\command", null, null) as string);

            if (chromePath != null)
            {
                // get rid of the enclosing quotes
                string[] parts = chromePath.Split('"');
                chromePath = parts.Length >= 2 ? parts[1] : null;
            }

            return chromePath;
        }
        public string GetFirefoxBrowser()
        {
            // Same lookup and quote handling as GetEdgeBrowser, with a different registry key.
            string firefoxPath = (Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Clients\StartMenuInternet\Firefox-308046B0AF4A39CB\shell\open\command", null, null) as string);

            if (firefoxPath != null)
            {
                // get rid of the enclosing quotes
                string[] parts = firefoxPath.Split('"');
                firefoxPath = parts.Length >= 2 ? parts[1] : null;
            }

            return firefoxPath;
        }

        /// <summary>
        /// Uses the same name derivation as CloseBrowser: the lowercased file name without
        /// extension of the configured or default browser.
        /// </summary>
        public string GetDesiredBrowser()
        {
            XmlHandlerRead xmlRead = new XmlHandlerRead();
            string browserPath = xmlRead.ReadMpssettingsXml("SDesiredBrowser");
            string browserName = "";

            if (browserPath == "")
            {
                browserPath = GetSystemDefaultBrowser();
                browserName = System.IO.Path.GetFileNameWithoutExtension(browserPath).ToLower();
            }
            else
            {
                browserName = System.IO.Path.GetFileNameWithoutExtension(browserPath).ToLower();
            }

            return browserName;
        }

        /// <summary>
        /// For each recognized name the order is: registry path, then the stored settings path if
        /// that file exists, otherwise an error box and an empty string. An unrecognized name logs
        /// a warning and returns an empty string without showing a box. All three registry lookups
        /// run before the name is checked.
        /// </summary>
        public string GetBrowserPath(string browser)
        {
            XmlHandlerRead readXml = new XmlHandlerRead();
            ErrorHandler error = new ErrorHandler();
            string emptyString = "";
            string err = "Der gewünschte Browser ist nicht installiert oder konnte nicht gefunden werden.";
            string topic = "Fehler";
            string edgePath = GetEdgeBrowser();
            string chromePath = GetChromeBrowser();
            string firefoxPath = GetFirefoxBrowser();

            if (browser == "edge")
            {
                if (edgePath != null)
                {
                    return edgePath;
                }
                else if (File.Exists(readXml.ReadMpssettingsXml("SEdgePath")))
                {
                    return readXml.ReadMpssettingsXml("SEdgePath");
                }
                else
                {
                    error.CustomErrorMessage(err, topic);
                    return emptyString;
                }
            }
            else if (browser == "chrome")
            {
                if (chromePath != null)
                {
                    return chromePath;
                }
                else if (File.Exists(readXml.ReadMpssettingsXml("SChromePath")))
                {
                    return readXml.ReadMpssettingsXml("SChromePath");
                }
                else
                {
                    error.CustomErrorMessage(err, topic);
                    return emptyString;
                }
            }
            else if (browser == "firefox")
            {
                if (firefoxPath != null)
                {
                    return firefoxPath;
                }
                else if (File.Exists(readXml.ReadMpssettingsXml("SFirefoxPath")))
                {
                    return readXml.ReadMpssettingsXml("SFirefoxPath");
                }
                else
                {
                    error.CustomErrorMessage(err, topic);
                    return emptyString;
                }
            }
            else
            {
                error.WarningInEventLog("BrowserControl", "Es wurde kein Browser mit dem Namen \"" + browser + "\" gefunden.");
                return emptyString;
            }
        }
    }
}
