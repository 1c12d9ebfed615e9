using System.Reflection;
using System.Xml;
using System.Web.UI.WebControls;
using Evtaria.Configuration.Items;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Web.UI.Controls.ConfigurationControl.GridViewColumns;
using Evtaria.Web.UI.Modules;
using Xunit;

namespace BackEnd.Tests.Web
{
    /// <summary>
    /// A configuration value typed into the grid is checked by the field's validator before it is
    /// saved: the item's type and web show format, read from its param element, decide the rule.
    /// </summary>
    public class ConfigFieldValidationTests
    {
        private static ConfigItemGlobal Item(string strParam, string strValue)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strParam);
            ConfigItemGlobal item = new ConfigItemGlobal();
            Assert.True(item.Parse(doc.DocumentElement));
            item.Value = strValue;
            return item;
        }

        /// <summary>
        /// Gives null for a valid value, else the validator's message; the column holds the items
        /// that the value's dependencies name.
        /// </summary>
        private static string Validate(string strParam, string strValue, params ConfigItemGlobal[] columnItems)
        {
            ConfigurationField column = new ConfigurationField();
            column.ConfigItems.AddRange(columnItems);
            ConfigurationFieldControl field = new ConfigurationFieldControl(column);
            field.ConfigItem = Item(strParam, strValue);
            return Check(field.AddGeneralValidator);
        }

        private static string Check(System.Action<CustomValidator> addGeneralValidator)
        {
            CustomValidator validator = new CustomValidator();
            addGeneralValidator(validator);
            validator.Validate();
            return validator.IsValid ? null : validator.ErrorMessage;
        }

        [Fact]
        public void Integer_MustBeANumberWithinItsRange()
        {
            const string PORT = "<param name=\"Port\" type=\"integer\" minValue=\"1\" maxValue=\"65535\"><display>Port</display></param>";

            Assert.Null(Validate(PORT, "162"));
            Assert.Equal("The value is no number.", Validate(PORT, "16x"));
            Assert.Equal("The value must be between 1 and 65535.", Validate(PORT, "70000"));
            Assert.Equal("The value must be at least 1.", Validate(PORT, "0"));
        }

        [Fact]
        public void TelephoneFormat_AcceptsAnyCharacters()
        {
            Assert.Null(Validate("<param name=\"Phone\" type=\"integer\" webshow=\"Telephone\"><display>Phone</display></param>", "+49 (171) 555-01"));
        }

        [Fact]
        public void Text_RejectsQuoteAndAmpersandAndOverlongValues_PasswordsMayHoldThem()
        {
            const string NAME = "<param name=\"Name\" maxlength=\"8\"><display>Name</display></param>";

            Assert.Null(Validate(NAME, "Traps"));
            Assert.Equal("The characters \" & are not allowed.", Validate(NAME, "A&B"));
            Assert.Equal("The value is longer than 8 characters.", Validate(NAME, "SNMP Traps"));
            Assert.Null(Validate("<param name=\"Secret\" webshow=\"Password\"><display>Secret</display></param>", "p&\"w"));
        }

        [Fact]
        public void DatabaseSettingsPassword_IsMaskedForThePageAndTakenBackOnSave()
        {
            const string DSN = "Server=db;User ID=mmea;Password=Secret12";
            MethodInfo mask = typeof(ConfigGeneralManager).GetMethod("MaskConnectionString", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(string) }, null);

            string strShown = (string)mask.Invoke(null, new object[] { DSN });
            Assert.Equal("Server=db;User ID=*****;Password=*****", strShown);
            Assert.Equal(DSN, ConfigGeneralManager.UpdateAndUnmaskConnectionString(DSN, strShown));
        }

        [Fact]
        public void Email_NeedsAnAtAndADot()
        {
            const string MAIL = "<param name=\"From\" type=\"email\"><display>From</display></param>";

            Assert.Null(Validate(MAIL, "ops@example.org"));
            Assert.Equal("The e-mail address is not valid.", Validate(MAIL, "ops.example.org"));
        }

        [Fact]
        public void EmptyValue_IsRefusedOnlyForMandatoryItems()
        {
            Assert.Equal("Host is required.", Validate("<param name=\"Host\"><display>Host *</display></param>", ""));
            Assert.Null(Validate("<param name=\"Host\"><display>Host</display></param>", ""));
        }

        [Fact]
        public void EmptyValue_IsRequiredByADependencyGroupOnlyWhenAllOfItMatches()
        {
            const string KEY = "<param name=\"Key\"><webshow visibility=\"Mandatory\"><dependencies_and>"
                + "<dependency type=\"ParameterValue\"><param>Mode</param><value>1</value></dependency>"
                + "<dependency type=\"ParameterValue\"><param>Auth</param><value>1</value></dependency>"
                + "</dependencies_and></webshow><display>Key</display></param>";
            ConfigItemGlobal[] items = { Item("<param name=\"Mode\"/>", "1"), Item("<param name=\"Auth\"/>", "0") };
            ConfigColumnControl column = new ConfigColumnControl();
            column.ConfigItems.AddRange(items);
            ConfigFieldControl field = new ConfigFieldControl(column) { ConfigItem = Item(KEY, "") };

            Assert.Null(Validate(KEY, "", items));
            Assert.Null(Check(field.AddGeneralValidator));
            items[1].Value = "1";
            Assert.Equal("Key is required.", Validate(KEY, "", items));
            Assert.Equal("Key is required.", Check(field.AddGeneralValidator));
        }

        [Fact]
        public void Flag_TakesOnlyZeroOrOne()
        {
            const string FLAG = "<param name=\"Active\" type=\"flags\"><display>Active</display></param>";

            Assert.Null(Validate(FLAG, "1"));
            Assert.Equal("The value is out of range.", Validate(FLAG, "2"));
        }

        [Fact]
        public void ServerConfigurableItem_IsReadonlyEvenWhenNew()
        {
            ConfigFieldControl field = new ConfigFieldControl(new ConfigColumnControl());
            field.IsNewMember = true;
            field.ConfigItem = Item("<param name=\"Host\" webshow=\"ServerConfigurable\"><display>Host</display></param>", "");
            Assert.True(field.Readonly);

            field.ConfigItem = Item("<param name=\"Host\" webshow=\"ReadOnly\"><display>Host</display></param>", "");
            Assert.False(field.Readonly);
        }
    }
}
