/*
 * Lists active IPv4 network adapters, and reads the IP and MAC address of the adapter chosen in
 * the config. Entries take the form ip | name | mac: GetNetworkcard produces them, and GetMac and
 * GetIp split the configured networkcard value at the pipes to take the third and first field.
 * Parse failures are logged and yield empty strings.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Collections.Generic;

namespace TelneRex
{
    class NetworkInformation
    {
        // NetzwerkKarten ermitteln
        public List<string> GetNetworkcard()
        {
            List<string> networkCard = new List<string>();
            string physAdress;

            foreach (NetworkInterface item in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Only interfaces that are up are listed, and only their IPv4 addresses; an
                // adapter with two IPv4 addresses gives two entries.
                if (item.OperationalStatus == OperationalStatus.Up)
                {
                    // PhysicalAddress.ToString gives uppercase hex digits without separators.
                    physAdress = item.GetPhysicalAddress().ToString();
                    foreach (var ip in item.GetIPProperties().UnicastAddresses)
                    {
                        if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            networkCard.Add(ip.Address.ToString() + " | " + item.Name + " | " + physAdress);
                        }
                    }
                }
            }

            return networkCard;
        }

        // Mac ermitteln
        public string GetMac()
        {
            XmlHandlerRead readXml = new XmlHandlerRead();
            ErrorHandler error = new ErrorHandler();
            string macAdress = "";
            string netwerkCardFromXml = readXml.ReadConfigXml("networkcard");

            try
            {
                // Takes the third field of ip | name | mac. A missing config value, or one with
                // fewer than three fields, throws; the exception is logged and the result stays
                // empty. A field such as 00AABB becomes 00aabb after trimming and lowercasing.
                macAdress = netwerkCardFromXml.Split('|')[2];
                macAdress = macAdress.Trim();
                macAdress = macAdress.ToLower();
            }
            catch (Exception ex)
            {
                error.ErrorInEventLogRelease("NetworkInformation", ex);
            }

            return macAdress;
        }

        // Mac mit Doppelpunkte ermitteln
        public string MacWithColons()
        {
            ErrorHandler error = new ErrorHandler();
            string macAdress = GetMac();
            string macAdressWithColons = "";

            try
            {
                // Joins pairs of hex digits with colons: aabbcc becomes aa:bb:cc:, and the
                // trailing colon is then cut. An empty MAC makes Substring(0, -1) throw, so the
                // logged result stays empty.
                for (int i = 0; i < macAdress.Length; i += 2)
                {
                    macAdressWithColons = macAdressWithColons + macAdress.Substring(i, 2) + ":";
                }

                macAdressWithColons = macAdressWithColons.Substring(0, macAdressWithColons.Length - 1);
            }
            catch (Exception ex)
            {
                error.ErrorInEventLogRelease("NetworkInformation", ex);
            }

            return macAdressWithColons;
        }

        // Ip ermitteln
        public string GetIp()
        {
            XmlHandlerRead readXml = new XmlHandlerRead();
            ErrorHandler error = new ErrorHandler();
            string ipAdress = "";
            string netwerkCardFromXml = readXml.ReadConfigXml("networkcard");

            try
            {
                // Takes the first field, trimmed, with the same failure handling as GetMac.
                ipAdress = netwerkCardFromXml.Split('|')[0];
                ipAdress = ipAdress.Trim();
            }
            catch (Exception ex)
            {
                error.ErrorInEventLogRelease("NetworkInformation", ex);
            }

            return ipAdress;
        }
    }
}
