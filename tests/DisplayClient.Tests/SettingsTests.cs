using System;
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

            Assert.Equal("http://display.example", read.ReadConfigXml("url"));
            Assert.Equal(Card, read.ReadConfigXml("networkcard"));
            Assert.Equal(key, read.ReadConfigXml("displayId"));
            Assert.True(read.CheckConfigXml());

            write.WriteConfigXmlUrlNetworkcard("http://display.example", Card);

            Assert.Equal("", read.ReadConfigXml("displayId"));
            Assert.False(read.CheckConfigXml());
        }
    }
}
