using TAPProtocol;
using Xunit;

namespace BackEnd.Tests.Protocols
{
    public class TapCharacterSetTests
    {
        [Fact]
        public void PagerTextIsTranslatedIntoThePagerCodes()
        {
            string converted = new CCharacterSet().ConvertMessage("Grüße\n");

            Assert.Equal(new[] { 'G', 'r', (char)126, (char)31, 'e', ' ' }, converted.ToCharArray());
        }

        [Theory]
        [InlineData('é', 5)]
        [InlineData('£', 1)]
        [InlineData('Ä', 91)]
        [InlineData('à', 127)]
        [InlineData('\r', 13)]
        public void NationalLettersTakeTheirTableCodes(char ch, int nCode)
        {
            Assert.Equal(((char)nCode).ToString(), new CCharacterSet().ConvertMessage(ch.ToString()));
        }

        [Fact]
        public void CharactersOutsideTheTablePassUnchanged()
        {
            // '[' and '{' share their codes with 'Ä' and 'ä'; characters above 127 stay as they are.
            Assert.Equal("[{€", new CCharacterSet().ConvertMessage("[{€"));
        }
    }
}
