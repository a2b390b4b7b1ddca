// Stand-in for the display server, which can't be had here: it registers displays and serves a
// plain page in place of the page that the server shows on a display. Displays are kept in memory.
// Start: mono DisplayServer.exe http://127.0.0.1:8080/ <register token salt>
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace DisplayServer
{
    public class Server
    {
        private readonly HttpListener listener = new HttpListener();
        // Registered displays by MAC: host name, ip and display key.
        private readonly Dictionary<string, string[]> displays = new Dictionary<string, string[]>();
        // The server's secret, the same as the clients' SRegisterTokenSalt.
        private readonly string salt;

        public Server(string prefix, string salt)
        {
            listener.Prefixes.Add(prefix);
            this.salt = salt;
        }

        public static void Main(string[] args)
        {
            new Server(args[0], args[1]).Start();
            Console.WriteLine("Display server stand-in listening on " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            int status = 200;
            string type = "text/html";
            string body = "<!DOCTYPE html><html><head><title>Display</title></head><body><h1>Display</h1></body></html>";

            if (request.Url.AbsolutePath == "/api/DisplayState/registerDisplayShowRoom")
            {
                string mac = request.QueryString["mac"] ?? "";
                type = "application/json";
                lock (displays)
                {
                    if (request.QueryString["token"] != RegisterToken(DateTime.Now))
                    {
                        status = 403;
                        body = "{\"error\":\"invalid token\"}";
                    }
                    else if (displays.ContainsKey(mac))
                    {
                        status = 409;
                        body = "{\"error\":\"display already registered\"}";
                    }
                    else
                    {
                        string displayId = Guid.NewGuid().ToString();
                        displays[mac] = new[] { request.QueryString["id"], request.QueryString["ip"], displayId };
                        body = "{\"displayId\":\"" + displayId + "\"}";
                    }
                }
            }

            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = type + "; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// The day's register token: the digits of the date (ddMMyyyy) weighted 43 and 71 in turn
        /// and summed, followed by the salt, as MD5 in lower-case hex.
        /// </summary>
        private string RegisterToken(DateTime day)
        {
            string digits = day.ToString("ddMMyyyy");
            int sum = 0;
            for (int i = 0; i < digits.Length; i++)
            {
                sum += (digits[i] - '0') * (i % 2 == 0 ? 43 : 71);
            }

            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.ASCII.GetBytes(sum + salt));
                return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}
