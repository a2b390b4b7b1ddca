/*
 * Reads settings from two files under the relative Config folder. config.xml is scanned as plain
 * elements, while mpssettings.xml is read as an appSettings section through ConfigurationManager.
 * Read failures are passed to ErrorHandler and turned into empty strings, which CheckConfigXml
 * treats as missing values.
 */
using System;
using System.IO;
using System.Xml;
using System.Configuration;

namespace TelneRex
{
    class XmlHandlerRead
    {
        /// <summary>
        /// Returns the text of the first element named key anywhere in config.xml. If no such
        /// element exists or the file cannot be read, it returns an empty string. For example, with
        /// a url element containing U, ReadConfigXml("url") returns U.
        /// </summary>
        public string ReadConfigXml(string key)
        {
            ErrorHandler error = new ErrorHandler();
            string readValue = "";
            try
            {
                using (XmlReader reader = XmlReader.Create("Config\\config.xml"))
                {
                    while (reader.Read())
                    {
                        if (reader.IsStartElement())
                        {
                            if (reader.Name == key)
                            {
                                readValue = reader.ReadString();
                                break;
                            }
                        }
                    }

                    reader.Close();
                    return readValue;
                }
            }
            catch (Exception e)
            {
                error.ErrorInEventLogRelease("XmlHandlerRead", e);
                return "";
            }

        }

        /// <summary>
        /// True only when config.xml exists and url, networkcard and displayId all have non-empty
        /// text. Each value is read by opening the file separately.
        /// </summary>
        public bool CheckConfigXml()
        {
            ErrorHandler error = new ErrorHandler();

            string url_exist = ReadConfigXml("url");
            string networkcard_exist = ReadConfigXml("networkcard");
            string displayID_exist = ReadConfigXml("displayId");

            try
            {
                if (File.Exists("Config\\config.xml"))
                {
                    if (url_exist != "" && url_exist != null)
                    {
                        if (networkcard_exist != "" && networkcard_exist != null)
                        {
                            if (displayID_exist != "" && displayID_exist != null)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                error.ErrorInEventLogRelease("XmlHandlerRead", e);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Calls GetMac and GenDisplayToken anew each time, so the result is not cached.
        /// </summary>
        public string FullUrlBuilder()
        {
            NetworkInformation networkInfo = new NetworkInformation();
            GenerateToken generateToken = new GenerateToken();

            string url = ReadConfigXml("url");
            string macAdress = networkInfo.GetMac();
            string displayid = ReadConfigXml("displayId");
            string token = generateToken.GenDisplayToken();


            // Example: url U, display ID D, MAC M and token T give U/#Display/D/M/T. An empty
            // stored value leaves an empty segment between the slashes.
            return url + "/#Display/" + displayid + "/" + macAdress + "/" + token;
        }

        public string ReadMpssettingsXml(string key)
        {
            ErrorHandler error = new ErrorHandler();
            ExeConfigurationFileMap map = new ExeConfigurationFileMap();
            map.ExeConfigFilename = "Config\\mpssettings.xml";
            string readValue = "";
            try
            {
               // A missing appSettings section or key makes this line throw. The exception is
               // logged and the empty default is returned.
               readValue = (ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None).GetSection("appSettings") as AppSettingsSection).Settings[key].Value;                
            }
            catch (Exception e)
            {
                error.ErrorInEventLogRelease("XmlHandlerRead", e);
            }
            return readValue;
        }
    }
}
