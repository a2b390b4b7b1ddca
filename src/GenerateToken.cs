/*
 * Derives daily tokens as lowercase 32-character MD5 hex strings. Both methods format the local
 * date as eight digits (day, month, year) and reduce them to a weighted digit sum. The display
 * token rounds that sum down to a multiple of 21 and appends the MAC address from the config. The
 * register token appends a salt from the settings to the unrounded sum. Because the input depends
 * on the calendar day, each token changes at local midnight.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace TelneRex
{
    class GenerateToken
    {
        public string GenDisplayToken()
        {
            NetworkInformation netInfo = new NetworkInformation();
            string currentDayString = DateTime.Now.ToString("ddMMyyyy");
            string mac = netInfo.GetMac();
            int genByDate = 0;
            int genByMac;
            string hashToken;

            // Digits at odd positions are weighted 71 and digits at even positions 43. For
            // example, if the even-position digits sum to 12 and the odd-position digits to 5, the
            // result is 12*43 + 5*71 = 516 + 355 = 871.
            for (int i = 0; i < currentDayString.Length; i++)
            {
                if ((i & 1) == 1)
                {
                    genByDate += int.Parse(currentDayString.Substring(i, 1)) * 71;
                }
                else
                {
                    genByDate += int.Parse(currentDayString.Substring(i, 1)) * 43;
                }
            }

            // Rounds down to a multiple of 21: 871 % 21 = 10, so 871 becomes 861.
            genByMac = genByDate - (genByDate % 21);

            // If GetMac failed and returned an empty string, the hash covers only the number.
            using (MD5 md5Hash = MD5.Create())
            {
                // Byte-Array der Eingabe erstellen
                byte[] input = Encoding.ASCII.GetBytes(genByMac.ToString() + mac);

                // Hash generieren
                byte[] hash = md5Hash.ComputeHash(input);

                // Erstelle einen neuen StringBuilder um die Hex-Codes zu erstellen
                StringBuilder sb = new StringBuilder();

                // Formatiere den Hash als Hexadezimal-Zahl
                for (int i = 0; i < hash.Length; i++)
                {
                    // The x2 format emits two lowercase hex digits per byte, so the 16-byte hash
                    // gives 32 characters.
                    sb.Append(hash[i].ToString("x2"));
                }

                hashToken = sb.ToString();
            }

            return hashToken;
        }

        public string GenRegisterToken()
        {
            XmlHandlerRead xmlRead = new XmlHandlerRead();
            string currentDayString = DateTime.Now.ToString("ddMMyyyy");
            int genByDate = 0;
            string hashToken;

            for (int i = 0; i < currentDayString.Length; i++)
            {
                if ((i & 1) == 1)
                {
                    genByDate += int.Parse(currentDayString.Substring(i, 1)) * 71;
                }
                else
                {
                    genByDate += int.Parse(currentDayString.Substring(i, 1)) * 43;
                }
            }

            // Unlike the display token, the sum is not rounded; the string read from
            // SRegisterTokenSalt is appended to it directly.
            using (MD5 md5Hash = MD5.Create())
            {
                // Byte-Array der Eingabe erstellen
                byte[] input = Encoding.ASCII.GetBytes(genByDate.ToString() + xmlRead.ReadMpssettingsXml("SRegisterTokenSalt"));

                // Hash generieren
                byte[] hash = md5Hash.ComputeHash(input);

                // Erstelle einen neuen StringBuilder um die Hex-Codes zu erstellen
                StringBuilder sb = new StringBuilder();

                // Formatiere den Hash als Hexadezimal-Zahl
                for (int i = 0; i < hash.Length; i++)
                {
                    sb.Append(hash[i].ToString("x2"));
                }
                hashToken = sb.ToString();
            }

            return hashToken;
        }
    }
}
