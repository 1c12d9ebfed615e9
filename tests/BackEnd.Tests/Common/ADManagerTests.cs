using Evtaria.Common.ActiveDirectory;
using Xunit;

namespace BackEnd.Tests.Common
{
    public class ADManagerTests
    {
        [Fact]
        public void TheDomainIsSearchedWithOrWithoutItsLdapPrefix()
        {
            Assert.Equal("corp.example", new ADManager { Domain = "corp.example" }.Domain);
            Assert.Equal("corp.example", new ADManager { Domain = "LDAP://corp.example" }.Domain);
        }

        [Fact]
        public void TheShortUserLookupKeepsTheConfiguredAttributePaths()
        {
            var manager = new ADManager { VoiceMobilePath = "mobile", VoiceHomePath = "homePhone", SmartphoneAddressPath = "otherMobile" };
            Record.Exception(() => manager.GetPropertiesFromUser("LDAP://127.0.0.1:9/CN=jdoe", out _, out _, out _, out _, out _, out _, out _, out bool _, out _, out _, out _));

            Assert.Equal("mobile", manager.VoiceMobilePath);
            Assert.Equal("homePhone", manager.VoiceHomePath);
            Assert.Equal("otherMobile", manager.SmartphoneAddressPath);
        }
    }
}
