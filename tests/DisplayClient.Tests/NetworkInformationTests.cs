/*
 * Checks that GetNetworkcard gives each card as "ip | name | MAC" with an upper-case hex MAC. The
 * IP and MAC getters read the stored card.
 */
using System.Collections.Generic;
using Xunit;

namespace TelneRex.Tests
{
    public class NetworkInformationTests : WorkingFolder
    {
        [Fact]
        public void CardsReadIpNameMacAndTheStoredCardGivesItsParts()
        {
            NetworkInformation networkInfo = new NetworkInformation();

            List<string> cards = networkInfo.GetNetworkcard();

            Assert.NotEmpty(cards);
            Assert.All(cards, card => Assert.Matches(@"^\d+\.\d+\.\d+\.\d+ \| [^|]+ \| [0-9A-F]*$", card));

            new XmlHandlerWrite().WriteConfigXmlUrlNetworkcard("http://display.example", Card);

            Assert.Equal("192.0.2.7", networkInfo.GetIp());
            Assert.Equal("0a1b2c3d4e5f", networkInfo.GetMac());
            // The stored "0A1B2C3D4E5F" comes back in lower case, in pairs joined by colons.
            Assert.Equal("0a:1b:2c:3d:4e:5f", networkInfo.MacWithColons());
        }
    }
}
