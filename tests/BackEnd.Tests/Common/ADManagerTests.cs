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
    }
}
