using System.Collections.Generic;
using System.Xml;
using Evtaria.Telephony.VoiceXml;
using Xunit;

namespace BackEnd.Tests.Protocols
{
    public class VoiceXmlTests
    {
        private const string DOCUMENT =
            "<vxml version=\"2.1\" xml:lang=\"en-US\">" +
            "<form id=\"start\"><prompt>Hello</prompt><goto next=\"#menu\"/></form>" +
            "<menu id=\"menu\" dtmf=\"true\">" +
            "<prompt>Press 1 to accept or 2 to reject</prompt>" +
            "<choice dtmf=\"1\" next=\"#accepted\"/>" +
            "<choice dtmf=\"2\" next=\"#rejected\"/>" +
            "<noinput><prompt>Nothing pressed</prompt><disconnect/></noinput>" +
            "</menu>" +
            "<form id=\"accepted\"><prompt>Accepted</prompt><disconnect/></form>" +
            "<form id=\"rejected\"><prompt>Rejected</prompt><disconnect/></form>" +
            "</vxml>";

        private static List<string> Run(string strKeys, out bool bDisconnected)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(DOCUMENT);
            VoiceXmlParserInterpreter interpreter = new VoiceXmlParserInterpreter();
            interpreter.Parse(document);

            List<string> said = new List<string>();
            bool bDisconnectCalled = false;
            interpreter.Actions.OnActionPrompt = (strText, language, argument) => said.Add(strText);
            // No keys stand for a caller who pressed nothing before the timeout.
            interpreter.Actions.OnActionPromptWithDTMF = (options, language, argument) =>
            {
                said.Add(options.Text);
                if (strKeys == null)
                    throw new VoiceXmlInputTimeoutException();
                return strKeys;
            };
            interpreter.Actions.OnActionDisconnect = argument => bDisconnectCalled = true;

            interpreter.Interpret();
            bDisconnected = bDisconnectCalled;
            return said;
        }

        [Fact]
        public void DialogIsSteppedByTheKeysPressed()
        {
            List<string> said = Run("2", out bool bDisconnected);

            Assert.Equal(new[] { "Hello", "Press 1 to accept or 2 to reject", "Rejected" }, said);
            Assert.True(bDisconnected);
        }

        [Fact]
        public void NoKeyPressedTakesTheNoInputBranch()
        {
            List<string> said = Run(null, out bool bDisconnected);

            Assert.Equal(new[] { "Hello", "Press 1 to accept or 2 to reject", "Nothing pressed" }, said);
            Assert.True(bDisconnected);
        }

        [Fact]
        public void MenuChoicesOfDifferentLengthsAreRefused()
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(DOCUMENT.Replace("<choice dtmf=\"2\"", "<choice dtmf=\"22\""));

            Assert.Throws<VoiceXmlParseException>(() => new VoiceXmlParserInterpreter().Parse(document));
        }

        [Fact]
        public void AVariableWithoutValueParsesAndAGosubToAnIdRunsTheSubdialog()
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml("<vxml version=\"2.1\" xml:lang=\"en-US\"><form id=\"start\"><var name=\"answer\"/><prompt>Hello</prompt>"
                + "<gosub to=\"#news\"/><prompt>Bye</prompt><disconnect/></form><form id=\"news\"><prompt>No news</prompt><return/></form></vxml>");
            VoiceXmlParserInterpreter interpreter = new VoiceXmlParserInterpreter();
            interpreter.Parse(document);
            List<string> said = new List<string>();
            interpreter.Actions.OnActionPrompt = (strText, language, argument) => said.Add(strText);
            interpreter.Actions.OnActionDisconnect = argument => { };

            interpreter.Interpret();

            Assert.Equal(new[] { "Hello", "No news", "Bye" }, said);
        }

        [Fact]
        public void InterpretBeforeParseIsRefused()
        {
            Assert.Throws<VoiceXmlNotParsedException>(() => new VoiceXmlParserInterpreter().Interpret());
        }
    }
}
