using System.Linq;
using Evtaria.Messaging.EventParsing;
using Evtaria.Messaging.EventParsing.Models;
using Xunit;

namespace BackEnd.Tests.Protocols
{
    public class EventParserTests
    {
        [Fact]
        public void JsonEventGivesTitleTextAndTypedParameters()
        {
            EventParser.ParserMediaTypes mediaType = EventParser.ParserMediaTypes.None;

            JsonEvent jsonEvent = new EventParser().ParseEvent(
                "{\"title\":\"Disk full\",\"description\":\"Volume C: is full\",\"count\":3,\"host\":{\"ip\":\"127.0.0.1\"}}", ref mediaType);

            Assert.Equal(EventParser.ParserMediaTypes.Json, mediaType);
            Assert.Equal("Disk full", jsonEvent.Title);
            Assert.Equal("Volume C: is full", jsonEvent.Text);
            Assert.Equal(new[] { "Count", "Host" }, jsonEvent.Parameters.Select(p => p.Name).ToArray());
            Assert.Equal(JsonEventParameterTypes.Integer, jsonEvent.Parameters[0].Type);
            JsonEventParameter ip = Assert.Single(jsonEvent.Parameters[1].Children);
            Assert.Equal("host.ip", ip.Path);
            Assert.Equal("127.0.0.1", ip.Value);
        }

        [Fact]
        public void ServiceHookEventIsReadBySpecializedReader()
        {
            JsonEvent jsonEvent = new EventParser().EventFromJson(
                "{\"id\":\"7\",\"publisherId\":\"tfs\",\"eventType\":\"build.complete\",\"message\":{\"text\":\"Build 7 failed\"},\"resource\":{},\"resourceVersion\":\"1.0\"}");

            Assert.Equal("build.complete", jsonEvent.Title);
            Assert.Equal("Build 7 failed", jsonEvent.Text);
            Assert.Null(jsonEvent.Category);
        }

        [Fact]
        public void PlainTextGivesKeyValueParametersAndTextAtTheEnd()
        {
            EventParser.ParserMediaTypes mediaType = EventParser.ParserMediaTypes.None;

            JsonEvent jsonEvent = new EventParser().ParseEvent("Host: srv1\r\nhttp://127.0.0.1/x\r\nState = down", ref mediaType);

            Assert.Equal(EventParser.ParserMediaTypes.Plain, mediaType);
            Assert.Equal(new[] { "Host", "State", "Text 01" }, jsonEvent.Parameters.Select(p => p.Name).ToArray());
            Assert.Equal("down", jsonEvent.Parameters[1].Value);
        }

        [Fact]
        public void PlainTextWithBracketedNumbersStaysPlainText()
        {
            EventParser.ParserMediaTypes mediaType = EventParser.ParserMediaTypes.None;

            JsonEvent jsonEvent = new EventParser().ParseEvent("Host: srv1\r\nLoad = [1, 5, 15]", ref mediaType);

            Assert.Equal(EventParser.ParserMediaTypes.Plain, mediaType);
            Assert.Equal("srv1", jsonEvent.Parameters.Single(p => p.Name == "Host").Value);
        }

        [Fact]
        public void JsonAfterABracketedTagIsReadAsJson()
        {
            EventParser.ParserMediaTypes mediaType = EventParser.ParserMediaTypes.None;

            JsonEvent jsonEvent = new EventParser().ParseEvent("[ERROR] {\"title\":\"Disk full\"}", ref mediaType);

            Assert.Equal(EventParser.ParserMediaTypes.Json, mediaType);
            Assert.Equal("Disk full", jsonEvent.Title);
        }

        [Fact]
        public void XmlWithPrefixedRootGivesItsElements()
        {
            JsonEvent jsonEvent = new EventParser().EventFromXml("<ev:alert xmlns:ev=\"urn:example\"><ev:host>srv1</ev:host></ev:alert>");

            Assert.Equal("srv1", jsonEvent.Parameters.Single(p => p.Name == "Ev:Host").Value);
        }
    }
}
