using System;
using System.IO;
using Evtaria.Common.Messaging;
using Evtaria.Common.SplitterSettings;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.Core
{
    public class SplittingCalculatorTests
    {
        private static SplittingCalculator Configured(string strEscapeCharacters = "0")
        {
            // Active, with no methods or lengths set: the defaults apply.
            string strFile = Path.GetTempFileName();
            File.WriteAllText(strFile, "<mm_message><mm_config group=\"Splitter\">"
                + "<param name=\"Active\"><value>1</value></param>"
                + "<param name=\"EscapeCharacters\"><value>" + strEscapeCharacters + "</value></param>"
                + "</mm_config></mm_message>");
            try
            {
                var calculator = new SplittingCalculator();
                calculator.Init(strFile);
                return calculator;
            }
            finally
            {
                File.Delete(strFile);
            }
        }

        private static int Parts(string strText, string strMethod = null, int nMaxLen = 0, XMLMessageOptions options = XMLMessageOptions.NONE, string strEscape = "0")
        {
            var calculator = Configured(strEscape);
            SplitterSettings settings = strMethod == null && nMaxLen == 0 ? null : new SplitterSettings() { SplittingMethod = strMethod, MessagesMaxCharacters = nMaxLen };
            return calculator.GetNumberOfParts(strText, options, settings);
        }

        [Fact]
        public void MessageSettingsDecideThePartCount()
        {
            var message = CXMLMessage.CreateUserMessage();
            message.PutNode("mm_message/mm_header/@service_to", "/Routing/Sms");
            message.PutNode("mm_message/mm_body", new string('a', 120));
            message.PutDataItem("SplittingMethod", "Plain");
            message.PutDataItem("MaxTextLength", "50");

            Assert.Equal(3, Configured().GetNumberOfParts(message));
        }

        [Theory]
        [InlineData(160, 1)]
        [InlineData(161, 2)]
        [InlineData(296, 2)]
        [InlineData(297, 3)]
        public void PlainTextUsesConcatenatedDefaults(int nLength, int nParts)
        {
            // 160 characters fit one SMS; a concatenated part keeps 148.
            Assert.Equal(nParts, Parts(new string('a', nLength)));
        }

        [Fact]
        public void EscapeCharactersCountTwice()
        {
            // "1" stands for the GSM set, any other text for its own characters.
            Assert.Equal(1, Parts(new string('{', 80), strEscape: "1"));
            Assert.Equal(2, Parts(new string('{', 81), strEscape: "1"));
            Assert.Equal(2, Parts(new string('#', 81), strEscape: "#"));
            Assert.Equal(1, Parts(new string('{', 81)));
        }

        [Fact]
        public void NonLatinTextIsCountedAsUnicodeHexAgainstTheBinaryLimit()
        {
            // 4 hex digits a character against 280 digits, 268 a concatenated part.
            Assert.Equal(1, Parts(new string('Ω', 70)));
            Assert.Equal(2, Parts(new string('Ω', 71)));
            // Already flagged Unicode bodies are counted as they are.
            Assert.Equal(1, Parts(new string('a', 280), options: XMLMessageOptions.UCS2));
        }

        [Fact]
        public void WordWrapKeepsWordsWhole()
        {
            Assert.Equal(2, Parts("aaaaaa bbbbbb cccccc", "Plain", 10));
            Assert.Equal(3, Parts("aaaaaa bbbbbb cccccc", "WordWrap", 10));
        }

        [Fact]
        public void TooLongTextIsCutOrRefused()
        {
            Assert.Equal(1, Parts(new string('a', 500), "Cut", 100));
            Assert.Throws<ApplicationException>(() => Parts(new string('a', 500), "No", 100));
            Assert.Equal(1, Parts(new string('a', 100), "No", 100));
        }

        [Fact]
        public void WapPushIsCountedFromTheBuiltPayload()
        {
            var message = CXMLMessage.CreateUserMessage();
            message.PutNode("mm_message/mm_header/@service_to", "/Multimedia Converter");
            message.PutDataItem("Method", "SendWAPPush");
            message.PutDataItem("URL", "http://www.example.com/" + new string('p', 20));
            message.PutDataItem("Name", "Portal");

            Assert.Equal(1, Configured().GetNumberOfParts(message));
        }

        [Fact]
        public void UnsupportedMultimediaFormatsAreReported()
        {
            var message = CXMLMessage.CreateUserMessage();
            message.PutNode("mm_message/mm_header/@service_to", "/Multimedia Converter");
            message.PutDataItem("Method", "SendLogo");
            message.PutDataItem("Device", "Nokia");

            var ex = Assert.Throws<NotImplementedException>(() => Configured().GetNumberOfParts(message));
            Assert.Contains("SendLogo", ex.Message);
        }
    }
}
