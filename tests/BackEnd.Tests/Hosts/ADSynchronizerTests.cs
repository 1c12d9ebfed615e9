using System;
using System.IO;
using Evtaria.Modules;
using Evtaria.Modules.ADSynchronizer;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.Hosts
{
    /// <summary>
    /// The AD synchronizer's configuration as its file holds it reaches the module's settings:
    /// the attribute mappings, the cycle, and the credentials and rewrite rules as lists.
    /// </summary>
    public class ADSynchronizerTests
    {
        private static ModuleConfiguration ConfigurationFile(string strReplace = null, string strBy = null)
        {
            string strXml = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ADSynchronizer.xml"));
            var xmlConfig = new CXMLMessage();
            Assert.True(xmlConfig.SetXml(strReplace == null ? strXml : strXml.Replace(strReplace, strBy)));
            var moduleConfig = new ModuleConfiguration();
            moduleConfig.FromConfigMessage(xmlConfig);
            return moduleConfig;
        }

        [Fact]
        public void TheShippedConfigurationFillsTheMappingsAndAnEmptyCredentialList()
        {
            var module = new ADSynchronizerMain();

            ConfigurationFile().WriteObjectProperties(module);

            Assert.True(module.Active);
            Assert.Equal(60, module.Interval);
            Assert.Equal("mail", module.EmailMapping);
            Assert.Equal("telephoneNumber", module.VoiceWorkMapping);
            Assert.Empty(module.Credentials);
            Assert.Empty(module.RegExRules);
        }

        [Fact]
        public void ARewriteRuleOfTheListArrivesWithItsFieldsAndAMissingSettingIsRefused()
        {
            var module = new ADSynchronizerMain();
            ConfigurationFile("</list_descriptor>\n      </value>\n    </param>\n  </mm_config>",
                "</list_descriptor><list_member id=\"1\"><param name=\"RuleName\"><value>Strip +49</value></param>"
                + "<param name=\"RegularExpression\"><value>^\\+49</value></param><param name=\"Replacement\"><value>0</value></param></list_member>"
                + "\n      </value>\n    </param>\n  </mm_config>").WriteObjectProperties(module);

            var rule = Assert.Single(module.RegExRules);
            Assert.Equal("Strip +49", rule.RuleName);
            Assert.Equal("^\\+49", rule.RegularExpression);
            Assert.Equal("0", rule.Replacement);

            var ex = Assert.Throws<MissingConfigParamException>(() =>
                ConfigurationFile("<param name=\"Interval\" type=\"INTEGER\"><value>60</value></param>", "").WriteObjectProperties(new ADSynchronizerMain()));
            Assert.Contains("Interval", ex.Message);
        }
    }
}
