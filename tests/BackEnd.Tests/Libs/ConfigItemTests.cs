using System;
using System.Xml;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Configuration;
using Evtaria.Configuration.Items;
using Xunit;

namespace BackEnd.Tests.Libs
{
    public class ConfigItemTests
    {
        const string HOSTS =
            "<param name=\"Hosts\" type=\"list\">"
            + "<display>Hosts</display>"
            + "<value>"
            + "<list_descriptor>"
            + "<param name=\"Address\"><display>Address *</display></param>"
            + "<param name=\"Port\" type=\"integer\"><display>Port</display></param>"
            + "<param name=\"Enabled\" type=\"boolean\"><display>Enabled</display></param>"
            + "</list_descriptor>"
            + "<list_member id=\"1\" guid=\"8b7a3c1e-2f4d-4a6b-9c0d-1e2f3a4b5c6d\">"
            + "<param name=\"Address\"><value> host01.example </value></param>"
            + "<param name=\"Port\"><value>162</value></param>"
            + "<param name=\"Enabled\"><value>0</value></param>"
            + "</list_member>"
            + "<list_member id=\"4\">"
            + "<param name=\"Address\"><value>host02.example</value></param>"
            + "<param name=\"Port\"><value>none</value></param>"
            + "</list_member>"
            + "</value></param>";

        static XmlElement Element(string strXml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strXml);
            return doc.DocumentElement;
        }

        static ConfigItemGlobal Global(string strXml)
        {
            ConfigItemGlobal item = new ConfigItemGlobal();
            Assert.True(item.Parse(Element(strXml)));
            return item;
        }

        [Fact]
        public void ModuleList_IsReadChangedAndWrittenBack()
        {
            XmlElement element = Element(HOSTS);
            ConfigItemList list = new ConfigItemList();
            Assert.True(list.Parse(element));

            Assert.Equal(ConfigItemBase.ValueTypes.List, list.ValueType);
            Assert.Equal(new[] { 1, 4 }, list.Members.Keys);
            ConfigItemListMember first = list.Members[1];
            Assert.Equal("host01.example", first.GetMemberValue("Address"));
            Assert.Equal(162, first.GetMemberValueInt("Port"));
            Assert.False(first.GetMemberValueBool("Enabled"));
            Assert.Equal(new Guid("8b7a3c1e-2f4d-4a6b-9c0d-1e2f3a4b5c6d"), first.ServiceId);
            Assert.Equal(-1, list.Members[4].GetMemberValueInt("Port"));
            Assert.True(list.Members[4].GetMemberValueBool("Enabled"));
            Assert.Equal(WebShowFormat.ShowFormats.Normal | WebShowFormat.ShowFormats.Mandatory,
                list.ListDescriptor["Address"].ShowFormat);

            first.SetValue("Port", "1162");
            list.Members.Remove(4);
            ConfigItemListMember added = new ConfigItemListMember(list);
            added.SetMemberValue("Address", "host03.example");
            list.Members.Add(9, added);
            Assert.True(list.UpdateXmlElement(element));

            Assert.Equal("1162", element.SelectSingleNode("value/list_member[@id=1]/param[@name='Port']/value").InnerText);
            Assert.Equal("delete", element.SelectSingleNode("value/list_member[@id=4]/@operation").Value);
            XmlElement written = (XmlElement)element.SelectSingleNode("value/list_member[@id=5]");
            Assert.Equal("add", written.GetAttribute("operation"));
            Assert.Equal("host03.example", written.SelectSingleNode("param[@name='Address']/value").InnerText);
        }

        [Fact]
        public void ModuleList_AMissingLastParamIsWrittenOnce()
        {
            XmlElement element = Element(HOSTS);
            ConfigItemList list = new ConfigItemList();
            Assert.True(list.Parse(element));

            list.Members[4].SetValue("Enabled", "1");
            Assert.True(list.UpdateXmlElement(element));
            Assert.True(list.UpdateXmlElement(element));

            XmlNodeList written = element.SelectNodes("value/list_member[@id=4]/param[@name='Enabled']/value");
            Assert.Equal(1, written.Count);
            Assert.Equal("1", written[0].InnerText);
        }

        [Theory]
        [InlineData("integer", ConfigItemBase.ValueTypes.Integer)]
        [InlineData("Boolean", ConfigItemBase.ValueTypes.Boolean)]
        [InlineData("EMAIL", ConfigItemBase.ValueTypes.Email)]
        [InlineData("xml", ConfigItemBase.ValueTypes.XML)]
        [InlineData("timezone", ConfigItemBase.ValueTypes.TimeZone)]
        [InlineData("apikey", ConfigItemBase.ValueTypes.String)]
        [InlineData("", ConfigItemBase.ValueTypes.String)]
        public void ValueType_IsReadFromTypeAttribute(string strType, ConfigItemBase.ValueTypes type)
        {
            Assert.Equal(type, Global("<param name=\"p\" type=\"" + strType + "\"><value>1</value></param>").ValueType);
        }

        [Fact]
        public void Value_PlainTextXmlAndTrimming()
        {
            ConfigItemGlobal item = Global("<param name=\"Text\"><value> a b </value></param>");
            Assert.Equal(" a b ", item.Value);
            Assert.False(item.Modified);
            item.Value = "c";
            Assert.True(item.Modified);

            ConfigItemGlobal xml = Global("<param name=\"Body\" type=\"xml\"><value><b>x</b></value></param>");
            Assert.Equal("<b>x</b>", xml.Value);

            ConfigItemGlobal trimmed = new ConfigItemGlobal() { TrimValue = true };
            trimmed.Parse(Element("<param name=\"Text\"><value>\r\n\t a \n</value></param>"));
            Assert.Equal("a", trimmed.Value);

            Assert.Null(Global("<param name=\"Empty\"/>").Value);
        }

        [Fact]
        public void Value_IsWrittenBackOnlyIntoExistingValidNode()
        {
            XmlElement element = Element("<param name=\"Body\" type=\"xml\"><value><b>x</b></value></param>");
            ConfigItemGlobal item = new ConfigItemGlobal();
            item.Parse(element);

            item.Value = "<i>y</i>";
            Assert.True(item.UpdateXmlElement(element));
            Assert.Equal("<i>y</i>", element.SelectSingleNode("value").InnerXml);

            item.Value = "<i>";
            Assert.False(item.UpdateXmlElement(element));

            Assert.False(item.UpdateXmlElement(Element("<param name=\"Body\"/>")));
        }

        [Fact]
        public void Display_MandatoryMarkerAndVisibility()
        {
            ConfigItemGlobal mandatory = Global("<param name=\"Host\"><display> Host * </display></param>");
            Assert.Equal("Host", mandatory.Display);
            Assert.Equal(WebShowFormat.ShowFormats.Normal | WebShowFormat.ShowFormats.Mandatory, mandatory.ShowFormat);

            ConfigItemGlobal hidden = Global("<param name=\"Key\" webshow=\"Unvisible\"><display>Key *</display></param>");
            Assert.Equal(WebShowFormat.ShowFormats.Unvisible, hidden.ShowFormat);
            Assert.Equal(WebShowFormat.ShowFormats.Unvisible, hidden.ApplicableShowFormat);
            Assert.Empty(ConfigItemGlobal.GetVisibleConfigItems(new[] { hidden }));

            ConfigItemGlobal dependent = Global("<param name=\"Key\" webshow=\"Unvisible\"><webshow visibility=\"ReadOnly\">"
                + "<dependency type=\"ParameterValue\"><param>Mode</param><value>1</value></dependency></webshow></param>");
            Assert.Equal(WebShowFormat.ShowFormats.ReadOnly, dependent.ApplicableShowFormat);
            Assert.Equal("Mode", ((WebShowDependencyParamValue)dependent.WebShowFormats[0].WebShowDependencies[0]).DependOnParamName);

            ConfigItemGlobal password = Global("<param name=\"Pwd\" webshow=\"Password\"><webshow visibility=\"ReadOnly\"/></param>");
            Assert.Equal(WebShowFormat.ShowFormats.Password, password.ApplicableShowFormat);

            Assert.Throws<ArgumentException>(() => Global("<param name=\"p\" webshow=\"Shown\"/>"));
        }

        [Fact]
        public void Limits_FallBackOnMissingOrBadNumbers()
        {
            ConfigItemGlobal item = Global("<param name=\"p\" maxlength=\"abc\" size=\"20\" minValue=\"-5\" steps=\"x\"/>");
            Assert.Equal(0, item.Maxlength);
            Assert.Equal(20, item.Size);
            Assert.Equal(-5, item.MinValue);
            Assert.Equal(Int64.MaxValue, item.MaxValue);
        }

        [Fact]
        public void Direction_DefaultsToBothWays()
        {
            MessageProcessingType both = MessageProcessingType.Sending | MessageProcessingType.Receiving;
            Assert.Equal(both, Global("<param name=\"p\"/>").DirectionFilter);
            Assert.Equal(both, Global("<param name=\"p\" directionFilter=\"report\"/>").DirectionFilter);
            Assert.Equal(MessageProcessingType.Receiving, Global("<param name=\"p\" directionFilter=\"Receiving\"/>").DirectionFilter);

            ConfigItemList list = new ConfigItemList();
            Assert.Equal(both, list.MessageProcessing);
            list.Parse(Element("<param name=\"l\" type=\"list\" messageProcessing=\"all\"/>"));
            Assert.Equal(both, list.MessageProcessing);
            list.Parse(Element("<param name=\"l\" type=\"list\" messageProcessing=\"sending\"/>"));
            Assert.Equal(MessageProcessingType.Sending, list.MessageProcessing);
        }
    }
}
