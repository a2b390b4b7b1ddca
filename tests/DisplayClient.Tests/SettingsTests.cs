/*
 * Checks the config that XmlHandlerWrite saves and XmlHandlerRead reads back, and the registration
 * of a display against DisplayServer.Server on a free loopback port. The config counts as complete
 * only with a display key, and saving just the url and card clears the key.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace TelneRex.Tests
{
    public class SettingsTests : WorkingFolder
    {
        [Fact]
        public void SaveStoresUrlCardAndKeyAndRegisteringAgainDropsTheKey()
        {
            XmlHandlerWrite write = new XmlHandlerWrite();
            XmlHandlerRead read = new XmlHandlerRead();
            string key = Guid.NewGuid().ToString();

            write.WriteConfigXmlSaveFull("http://display.example/", Card, key);

            // The trailing slash of the saved url is dropped.
            Assert.Equal("http://display.example", read.ReadConfigXml("url"));
            Assert.Equal(Card, read.ReadConfigXml("networkcard"));
            Assert.Equal(key, read.ReadConfigXml("displayId"));
            Assert.True(read.CheckConfigXml());

            write.WriteConfigXmlUrlNetworkcard("http://display.example", Card);

            Assert.Equal("", read.ReadConfigXml("displayId"));
            Assert.False(read.CheckConfigXml());
        }

        [Fact]
        public void RegisterStoresTheKeyFromTheServerAndTheSameMacIsRefusedAfter()
        {
            // Port 0 lets the system choose a free port. The probe is stopped so the server can
            // bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            DisplayServer.Server server = new DisplayServer.Server(url + "/", "salt of this server");
            server.Start();
            try
            {
                XmlHandlerWrite write = new XmlHandlerWrite();
                XmlHandlerRead read = new XmlHandlerRead();
                GetDisplayId getDisplayId = new GetDisplayId();

                // The client's salt must match the server's, or the server answers 403 to the
                // register token.
                write.WriteMpssettingsXml("SRegisterTokenSalt", "salt of this server");
                write.WriteConfigXmlUrlNetworkcard(url, Card);
                string displayId = getDisplayId.GetDisplayIdServer();
                write.WriteConfigXmlSaveFull(url, Card, displayId);

                Assert.True(Guid.TryParse(displayId, out _));
                Assert.Equal(displayId, read.ReadConfigXml("displayId"));
                Assert.True(read.CheckConfigXml());
                // Registering the same MAC again gets 409 from the server, and GetDisplayIdServer
                // is expected to give an empty string.
                Assert.Equal("", getDisplayId.GetDisplayIdServer());
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
