/*
 * Writes the same two files XmlHandlerRead reads. config.xml is either rebuilt from scratch with
 * only the elements passed in, or edited one element at a time. mpssettings.xml is edited in place
 * by matching appSettings keys. WriteConfigXmlSaveFull checks the display ID and URL through
 * ErrorHandler and falls back to the stored values, so it reads the old file before overwriting
 * it. Errors are passed to ErrorHandler.ErrorInEventLogRelease rather than thrown.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace TelneRex
{
    class XmlHandlerWrite
    {
        public void WriteConfigXmlUrlNetworkcard(string url, string networkcard)
        {
            ErrorHandler error = new ErrorHandler();

            // Drops a single trailing slash, so U/ becomes U and U// becomes U/. This keeps a
            // stored U/ from giving U//#Display in FullUrlBuilder.
            if (url.EndsWith("/"))
            {
                url = url.Remove(url.Length - 1);
            }

            try
            {
                XDocument xml = new XDocument(new XDeclaration("1.0", "utf-8", "true"),
                   new XElement("mpconfig",
                       new XElement("url", url),
                       new XElement("networkcard", networkcard)));

                // Replaces the whole file, so any displayId stored before is gone until
                // WriteConfigXmlSaveFull writes it again.
                xml.Save("Config\\config.xml");
            }
            catch (Exception e)
            {
                error.ErrorInEventLogRelease("XmlHandlerWrite", e);
            }
        }

        public void WriteConfigXmlSaveFull(string url, string networkcard, string displayId)
        {
            ErrorHandler error = new ErrorHandler();
            XmlHandlerRead xmlRead = new XmlHandlerRead();
            string displayIdValid = "";
            string displayIdExist = "";
            if (xmlRead.ReadConfigXml("displayId") != null || xmlRead.ReadConfigXml("displayId") != "")
            {
                displayIdExist = xmlRead.ReadConfigXml("displayId");
            }
            string urlValid = "";
            // Stored values are read before the file is rewritten so they can stand in for invalid
            // input.
            string urlExist = xmlRead.ReadConfigXml("url");

            if (url.EndsWith("/"))
            {
                url = url.Remove(url.Length - 1);
            }

            // An invalid display ID falls back to the stored one. With nothing stored,
            // displayIdValid stays empty and an empty displayId element is written.
            if (error.IsGuid(displayId) == true)
            {
                displayIdValid = displayId;
            }
            else
            {
                if(displayIdExist != "")
                {
                    displayIdValid = displayIdExist;
                    string title = "Eingabefehler";
                    error.CustomErrorMessage("Kein gültiges Schema für den Display-Schlüssel.\nVorheriger Display-Schlüssel wird geladen.", title);
                }
                else
                {
                    string title = "Eingabefehler";
                    error.CustomErrorMessage("Bitte überprüfen Sie Ihre Angaben.\nMöglicherweise ist bereits ein Display mit diesen Daten registriert.", title);
                }

            }

            // The URL is checked after its trailing slash was removed. It falls back to the stored
            // URL, or to an empty value, the same way as the display ID.
            if (error.IsUrl(url) == true)
            {
                urlValid = url;
            }
            else
            {
                if(urlExist != "")
                {
                    urlValid = urlExist;
                    string title = "Eingabefehler";
                    error.CustomErrorMessage("Kein gültiges URL-Schema!\nVorherige URL wird geladen.", title);
                }
                else
                {
                    string title = "Eingabefehler";
                    error.CustomErrorMessage("Kein gültiges URL-Schema!", title);
                }
                
            }

            try
            {
                // The networkcard value is written as given, without any check.
                XDocument xml = new XDocument(new XDeclaration("1.0", "utf-8", "true"),
                    new XElement("mpconfig",
                        new XElement("url", urlValid),
                        new XElement("networkcard", networkcard),
                        new XElement("displayId", displayIdValid)));

                xml.Save("Config\\config.xml");
            }
            catch (Exception e)
            {
                error.ErrorInEventLogRelease("XmlHandlerWrite", e);
            }
        }

        public void WriteConfigXml(string key, string value)
        {
            ErrorHandler error = new ErrorHandler();
                try
                {
                    XmlDocument xmld = new XmlDocument();
                    xmld.Load("Config\\config.xml");
                    // Sets the text of the key element under mpconfig. If that element is absent,
                    // SelectSingleNode returns null, the assignment throws, and the file is not
                    // saved.
                    xmld.SelectSingleNode("descendant::mpconfig/" + key).InnerText = value;
                    
                    xmld.Save("Config\\config.xml");
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                catch (Exception e)
                {
                    error.ErrorInEventLogRelease("XmlHandlerWrite", e);
                }
        }

        public void WriteMpssettingsXml(string key, string value)
        {
            ErrorHandler error = new ErrorHandler();
            XmlDocument doc = new XmlDocument();
            string filepath = "Config\\mpssettings.xml";

            try
            {
                doc.Load(filepath);
                // Every add element whose key attribute equals key gets the new value. With no
                // match the file is saved unchanged, and an add element without a key attribute
                // throws before the save.
                var nodes = doc.SelectNodes("/configuration/appSettings/add");
                foreach (XmlNode node in nodes)
                {
                    if (node.Attributes["key"].Value == key)
                    {
                        node.Attributes["value"].Value = value;
                    }
                }
                doc.Save(filepath);
            }
            catch (Exception e)
            {
                error.ErrorInEventLogRelease("XmlHandlerWrite", e);
            }
        }
    }
}
