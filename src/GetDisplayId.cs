/*
 * Registers this machine with the configured server and returns part of the server's reply.
 * GetDisplayIdServer sends a GET request to the registerDisplayShowRoom endpoint under the config
 * url, passing the hostname, the colon-separated MAC, the IP and the daily register token. It
 * reads the whole response as UTF-8 text, echoes it to the console and returns a fixed slice of
 * it. Any failure is logged and yields an empty string.
 */
using System;
using System.IO;
using System.Windows.Threading;
using System.Net;
using System.Text;
using System.Net.NetworkInformation;

namespace TelneRex
{
    class GetDisplayId
    {
        public string GetDisplayIdServer()
        {
            XmlHandlerRead xmlRead = new XmlHandlerRead();
            NetworkInformation netInfo = new NetworkInformation();
            GenerateToken generateToken = new GenerateToken();
            ErrorHandler error = new ErrorHandler();
            string url = xmlRead.ReadConfigXml("url");
            string hostname = Dns.GetHostName();
            string mac = netInfo.MacWithColons();
            string ip = netInfo.GetIp();
            string token = generateToken.GenRegisterToken();
            // Query values are appended as they are. If the config url is missing, only the
            // relative path remains; HttpWebRequest.Create rejects it, and the catch turns that
            // into an empty result.
            String urlRead = url + "/api/DisplayState/registerDisplayShowRoom?id=" + hostname + "&mac=" + mac + "&ip=" + ip + "&token=" + token;
            String htmlReadString = "";
            HttpWebResponse myResp = null;

            // GetResponse throws a WebException for error status codes or an unreachable host,
            // which the catch logs.
            try
            {
                // Anfrage an die URL erstellen.
                var myReq = (HttpWebRequest)HttpWebRequest.Create(urlRead);

                // Empfangene Antwort an den Anwender zurückgeben.
                myResp = (HttpWebResponse)myReq.GetResponse();

                // Empfangene Antwort in einen Textstring speichern.
                Stream responseStream = myResp.GetResponseStream();
                Encoding encode = Encoding.GetEncoding("utf-8");
                StreamReader readStream = new StreamReader(responseStream, encode);

                Console.WriteLine("\r\nResponse stream received.");
                char[] read = new char[256];
                // Reads in 256-character chunks until Read returns 0, appending each chunk to
                // htmlReadString.
                int count = readStream.Read(read, 0, 256);

                Console.WriteLine("HTML...\r\n");

                while (count > 0)
                {
                    // Daten vom ersten Byte bis zum letzten Byte so lange in das Unicode-String-Format konvertieren, bis keine Daten mehr verfügbar sind.
                    string str = new string(read, 0, count);
                    Console.Write(str);

                    // Schreibvorgang der einzelnen Datenbytes.
                    htmlReadString += str;
                    count = readStream.Read(read, 0, 256);
                }
                Console.WriteLine("");

                // Leser schließen; die Antwort wird im finally geschlossen.
                readStream.Close();

                // Returns the 36 characters starting at index 14, so the reply must be at least 50
                // characters long. A shorter reply throws ArgumentOutOfRangeException and yields
                // an empty string.
                return htmlReadString.Substring(14, 36);
            }
            catch (Exception ex)
            {
                error.ErrorInEventLogRelease("GetDisplayId", ex);

                return "";
            }
            finally
            {
                // Closing the response releases its stream and connection on both the success and
                // the failure path.
                if (myResp != null)
                    myResp.Close();
            }
        }
    }
}
