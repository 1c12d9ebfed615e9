/*
 * Wraps the editor for one configuration item in a span, keeps that field's validators, and checks
 * the item's value on the server. Assigning ConfigItem sets Readonly and Mandatory from the item's
 * ShowFormat flags. AddMainControl puts the span into the control tree. AddGeneralValidator
 * connects a CustomValidator to CheckValidityOfValue, but only when the field is not read-only.
 * CheckValidityOfValue checks the value according to its type and compares empty values against
 * mandatory flags and the dependency groups of the sibling items in Column.ConfigItems.
 * IsNewMember must be set before ConfigItem, and Readonly must be settled before
 * AddGeneralValidator, because both read these flags at the time they run.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Specialized;
using System.Collections.Generic;

using Evtaria.Xml;
using Evtaria.Common.Unicode;
using Evtaria.Common.CommLinks;
using Evtaria.Common.Definitions;
using Evtaria.Configuration.Items;
using Evtaria.Database;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
    [ToolboxData("<{0}:ConfigFieldControl runat=server></{0}:ConfigFieldControl>"), DefaultProperty("Text")]
    public class ConfigFieldControl : PlaceHolder
    {
        #region Properties

        /// <summary>
        /// These characters make a plain string value fail when the item has no fixed Values list
        /// and is neither a URL nor a text area; the error message lists them separated by spaces.
        /// </summary>
        protected readonly char[] UNSUPPORTED_CONFIG_VALUE_CHARACTERS = new char[] { '\"', '&' };

        /// <summary>
        /// For GET the combined Request.Params collection is read (query string, form, cookies and
        /// server variables); for any other request type only the posted form fields are read.
        /// </summary>
        protected String GetRequestParameter(String strParamName)
        {
            if (HttpContext.Current.Request.RequestType == "GET")
            {
                return HttpContext.Current.Request.Params[strParamName];
            }
            return HttpContext.Current.Request.Form[strParamName];   
        }

        /// <summary>
        /// Yields 0 when the parameter is missing; Convert.ToInt32 on a null string gives 0. Text
        /// that is not numeric or too large throws, and the exception is swallowed, so "abc" also
        /// yields 0.
        /// </summary>
        protected Int32 GetRequestParameterInt(String strParamName)
        {
            try
            {
                return Convert.ToInt32(GetRequestParameter(strParamName)); 
            }
            catch (Exception)
            {
            }
            return 0;
        }

        /// <summary>
        /// Returns the first key, in AllKeys order, that begins with the prefix, or null if no key
        /// does; it uses the same GET/form choice as GetRequestParameter.
        /// </summary>
        protected String GetFullParamNameFromRequest(String strParamPraefix)
        {
            NameValueCollection nameValues = null;
            if (HttpContext.Current.Request.RequestType == "GET")
            {
                nameValues = HttpContext.Current.Request.Params;
            }
            else
            {
                nameValues = HttpContext.Current.Request.Form;
            }

            foreach (String strName in nameValues.AllKeys)
            {
                if (strName.StartsWith(strParamPraefix))
                {
                    return strName;
                }
            }
            return null;
        }

        /// <summary>
        /// When false, CheckValidityOfValue requires every character of a string-like value to lie
        /// in the range 0 to 255.
        /// </summary>
        private Boolean m_bUnicodeSupported = true;
        public Boolean UnicodeSupported
        {
            get { return m_bUnicodeSupported; }
            set { m_bUnicodeSupported = value; }
        }

        private Boolean m_bMandatory = false;
        public Boolean Mandatory
        {
            get { return m_bMandatory; }
            set { m_bMandatory = value; }
        }

        private Boolean m_bReadonly = false;
        public Boolean Readonly
        {
            get { return m_bReadonly; }
            set { m_bReadonly = value; }
        }

        /// <summary>
        /// The ConfigItem setter reads this flag, so it must be set first; otherwise the item's
        /// ReadOnly format is applied as for an existing member.
        /// </summary>
        private Boolean m_bIsNewMember;
        public Boolean IsNewMember
        {
            get { return m_bIsNewMember; }
            set { m_bIsNewMember = value; }
        }

        private String m_strCssClass = String.Empty;
        public String CssClass
        {
            get { return m_strCssClass; }
            set { m_strCssClass = value; }
        }

        /// <summary>
        /// Provides the sibling items used to evaluate dependency groups for empty values; OnInit
        /// treats a null Column as if the tooltip overlay were enabled.
        /// </summary>
        public Evtaria.Web.UI.Controls.ConfigurationControl.GridViewColumns.ConfigColumnControl Column { get; private set; }

        private GridViewColumns.ConfigurationFIeldDisplayTypeEnum m_displayType;
        public GridViewColumns.ConfigurationFIeldDisplayTypeEnum DisplayType
        {
            get { return m_displayType; }
            // ReadonlyControl forces Readonly to true, but choosing any other display type does
            // not clear it; a later ConfigItem assignment overwrites Readonly in either case.
            set 
            {
                m_displayType = value;
                if(m_displayType == Evtaria.Web.UI.Controls.ConfigurationControl.GridViewColumns.ConfigurationFIeldDisplayTypeEnum.ReadonlyControl)
                {
                    m_bReadonly= true;
                }
            }
        }


        private ConfigItemGlobal m_configItem;
        public ConfigItemGlobal ConfigItem
        {
            get { return m_configItem; }
            set 
            { 
                m_configItem = value;
                if (m_configItem != null)
                {
                    // ServerConfigurable always makes the field read-only; the ReadOnly flag only
                    // does so for members that are not new.
                    Boolean isServerConfigurable = ( (m_configItem.ShowFormat & WebShowFormat.ShowFormats.ServerConfigurable) 
                                                 == WebShowFormat.ShowFormats.ServerConfigurable);

                    Boolean isReadOnly = isServerConfigurable || 
                        (((m_configItem.ShowFormat & WebShowFormat.ShowFormats.ReadOnly) == WebShowFormat.ShowFormats.ReadOnly) &&
                         !IsNewMember);

                    Readonly = isReadOnly;

                    // Mandatory stays true only when the Mandatory flag is set and the item either
                    // has no Values (and is not a Button) or has an empty DefaultValue. For
                    // example, Values of length 3 with DefaultValue "5" gives false, while an
                    // empty Values array gives true.
                    Boolean isValid = m_configItem.Values.Length != 0 || m_configItem.ValueType == ConfigItemBase.ValueTypes.Button;
                    Boolean bIsRequiredFIeld = (m_configItem.ShowFormat & WebShowFormat.ShowFormats.Mandatory) ==  WebShowFormat.ShowFormats.Mandatory;
                    bIsRequiredFIeld = bIsRequiredFIeld && (!isValid || m_configItem.DefaultValue.Length == 0);
                    Mandatory = bIsRequiredFIeld;
                }
            }
        }

        private Control m_containerControl;
        public Control ContainerControl
        {
            get { return m_containerControl; }
            set { m_containerControl = value; }
        }

        private Control m_mainControl;
        public Control MainControl
        {
            get { return m_mainControl; }
            set { m_mainControl = value; }
        }

        /// <summary>
        /// Validators are only collected here; this control does not add them to its own Controls.
        /// </summary>
        private List<BaseValidator> m_validators = new List<BaseValidator>();
        public List<BaseValidator> Validators
        {
            get { return m_validators; }
            set { m_validators = value; }
        }


        /// <summary>
        /// When false, any string-like value containing characters outside the code page fails in
        /// CheckValidityOfValue.
        /// </summary>
        protected Boolean m_bUnicodeService = true;
        public Boolean UnicodeService
        {
            get { return m_bUnicodeService; }
            set { m_bUnicodeService = value; }
        }

        /// <summary>
        /// The empty-value check uses this so that a statically mandatory item does not produce a
        /// second "required" error next to an existing RequiredFieldValidator.
        /// </summary>
        public Boolean ContainsRequiredFieldValidator
        {
            get 
            {
                foreach (BaseValidator validator in m_validators)
                {
                    if (validator is RequiredFieldValidator)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        private HtmlGenericControl m_span;
        /// <summary>
        /// The span is created on first access, and its class attribute is taken from CssClass at
        /// that moment, so setting CssClass afterwards does not change it.
        /// </summary>
        private HtmlGenericControl Span
        {
            get
            {
                if (m_span == null)
                {
                    m_span = new HtmlGenericControl("span");
                    m_span.Attributes.Add("class", m_strCssClass);
                }
                return m_span;
            }
        }

        #endregion

        public ConfigFieldControl(GridViewColumns.ConfigColumnControl column)
        {
            Column = column;
        }
        

        /// <summary>
        /// Controls go into the shared span; they only appear on the page once AddMainControl has
        /// placed the span in this control's Controls.
        /// </summary>
        public void AddControl(Control control)
        {
            Span.Controls.Add(control);
        }

        /// <summary>
        /// Records the editor as MainControl and attaches the span to the control tree. Controls
        /// added earlier through AddControl come before the main control inside the span.
        /// </summary>
        public void AddMainControl(Control control)
        {
            MainControl = control;
            Span.Controls.Add(control);
            Controls.Add(Span);
        }

        public void AddValidator(BaseValidator validator)
        {
            m_validators.Add(validator);
        }

        /// <summary>
        /// Readonly is checked when this runs. A read-only field keeps the validator in the list
        /// without a server handler, so that validator never reports the field invalid.
        /// </summary>
        public void AddGeneralValidator(CustomValidator validator)
        {
            if (!m_bReadonly)
            {
                validator.ServerValidate += new ServerValidateEventHandler(validator_ServerValidate);
            }
            m_validators.Add(validator);
        }

        /// <summary>
        /// Checks ConfigItem.Value, the value held by the item when validation runs, and requires
        /// ConfigItem to be set. On failure the message is copied to both ErrorMessage and ToolTip.
        /// </summary>
        private void validator_ServerValidate(object source, ServerValidateEventArgs args)
        {
            String resultText;
            if (!CheckValidityOfValue(ConfigItem, ConfigItem.Value, out resultText))
            {
                args.IsValid = false;
                CustomValidator validator = (CustomValidator)source;
                validator.ErrorMessage = resultText;
                validator.ToolTip = resultText;
            }
        }
        
        /// <summary>
        /// Applies the checks in order and returns false at the first one that fails. strResultText
        /// stays VALIDITY_OK when the value passes, and a null value is treated as empty.
        /// </summary>
        protected Boolean CheckValidityOfValue(ConfigItemBase itemMeta, String strValue, out String strResultText)
        {
            if (strValue == null)
            {
                strValue = "";
            }
            strResultText = StringTable.VALIDITY_OK;
            // For string-like types, any code point above 255 fails. For example, "café" passes
            // because é is 233, while "€" (8364) fails. A surrogate pair fails at its high
            // surrogate. The message uses ConfigItem.Display rather than itemMeta.
            if (!UnicodeSupported)
            {
                if (itemMeta.ValueType == ConfigItemBase.ValueTypes.String
                   || itemMeta.ValueType == ConfigItemBase.ValueTypes.Email
                   || itemMeta.ValueType == ConfigItemBase.ValueTypes.Password
                   || itemMeta.ValueType == ConfigItemBase.ValueTypes.PathName
                   || itemMeta.ValueType == ConfigItemBase.ValueTypes.SelectListItems
                   || itemMeta.ValueType == ConfigItemBase.ValueTypes.SelectListItemsLocaleSupport
                   )
                {
                    Boolean containsUnicodeString = true;
                    for (Int32 i = 0; i < strValue.Length; i++)
                    {
                        Int32 nCodePoint = char.ConvertToUtf32(strValue, i);
                        if (nCodePoint < 0 || nCodePoint > 255)
                        {
                            containsUnicodeString = false;
                            break;
                        }
                    }
                    if (!containsUnicodeString)
                    {
                        strResultText = String.Format(StringTable.VALIDITY_UNICODE_NOT_SUPPORTED, ConfigItem.Display.Trim());
                        return false;
                    }
                }
            }
            // Booleans accept only "0" or "1". This runs before the empty check, so an empty
            // boolean fails as out of range.
            if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Boolean)
            {
                if (strValue == "0" || strValue == "1")
                {
                    return true;
                }
                else
                {
                    strResultText = StringTable.VALIDITY_OUT_OF_RANGE;
                    return false;
                }
            }

            // An empty value is required when the item's own ShowFormat is Mandatory, or when its
            // first WebShowFormat marks Mandatory visibility and at least one dependency group is
            // fully met. A group is met when every sibling named by its param-value dependencies
            // (never the item itself) holds the expected value. For example, with dependencies
            // Mode=2 and Enabled=1 and siblings "2" and "1", the required and given counts are
            // both 2, so the field is required; with Enabled "0" the counts are 2 and 1, so it is
            // not.
            if (strValue == "")
            {
                Boolean bRequired = false;
                List<ConfigItemGlobal> configItemGlobals = Column.ConfigItems;
                if (!((itemMeta.ShowFormat & WebShowFormat.ShowFormats.Mandatory) == WebShowFormat.ShowFormats.Mandatory) && 
                    itemMeta.WebShowFormats.Length > 0 &&
                    ((itemMeta.WebShowFormats[0].Visibility & WebShowFormat.ShowFormats.Mandatory)
                        == WebShowFormat.ShowFormats.Mandatory))
                {

                    foreach (WebShowFormat webShowFormat in itemMeta.WebShowFormats)
                    {
                        foreach (WebShowDependency[] webShowDependencyGroup in webShowFormat.WebShowDependencyGroups)
                        {
                            List<ConfigItemGlobal> requiredConfigItemGlobals = new List<ConfigItemGlobal>();
                            List<ConfigItemGlobal> givenConfigItemGlobals = new List<ConfigItemGlobal>();
                            foreach (WebShowDependency webShowDependency in webShowDependencyGroup)
                            {
                                if (webShowDependency is WebShowDependencyParamValue)
                                {
                                    WebShowDependencyParamValue wSDPVDependency = (WebShowDependencyParamValue)webShowDependency;
                                    foreach (ConfigItemGlobal configItemGlobal_i in configItemGlobals)
                                    {
                                        if (configItemGlobal_i != itemMeta &&  // niemals konkret sich selber abfragen
                                            wSDPVDependency.DependOnParamName == configItemGlobal_i.Name)
                                        {
                                            requiredConfigItemGlobals.Add(configItemGlobal_i);
                                            if (configItemGlobal_i.Value.Equals(wSDPVDependency.DependOnParamValue))
                                            {
                                                givenConfigItemGlobals.Add(configItemGlobal_i);
                                            }
                                            else
                                            {
                                                // A mismatch only ends the search over siblings for
                                                // this dependency; the count difference then marks
                                                // the group as not met.
                                                break;
                                            }                                            
                                        }                                        
                                    }
                                }
                            }

                            // A group with no matching param-value dependency leaves both lists
                            // empty and never makes the field required.
                            if (requiredConfigItemGlobals.Count > 0 && // ansonsten keine Abhaengigkeiten definiert
                                requiredConfigItemGlobals.Count == givenConfigItemGlobals.Count)
                            {
                                bRequired = true;
                            }
                            if (bRequired)
                            {
                                break;
                            }
                        }
                        if (bRequired)
                        {
                            break;
                        }
                    }
                }
                // Because && binds tighter than ||, a requirement that comes from a dependency
                // always fails here, while the static Mandatory flag fails only when no
                // RequiredFieldValidator is present. An empty value that passes returns true, so
                // the type checks below never see an empty string.
                if (bRequired || ((itemMeta.ShowFormat & WebShowFormat.ShowFormats.Mandatory) == WebShowFormat.ShowFormats.Mandatory)
                    && !ContainsRequiredFieldValidator) // prevent double requiredfield validators
                {
                    strResultText = String.Format(StringTable.VALIDITY_REQUIRED, ConfigItem.Display.Trim());
                    return false;
                }
                else
                {
                    return true;
                }
            }
            // TryParse uses the current culture; the error message shows the yyyy-MM-dd HH:mm:ss
            // pattern as guidance.
            if (itemMeta.ValueType == ConfigItemBase.ValueTypes.DateTime)
            {
                DateTime dateTime;
                if (!DateTime.TryParse(strValue, out dateTime))
                {
                    strResultText = String.Format(
                        StringTable.VALIDITY_NOT_A_DATE_TIME, 
                        "yyyy-MM-dd HH:mm:ss");
                    return false;
                }
                return true;
            }
            // Each '.' is replaced with the culture's currency decimal separator before parsing as
            // Double. In a culture using ',' as that separator, "2.5" becomes "2,5" and parses as
            // 2.5, which is then compared with MinValue and MaxValue.
            if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Integer || itemMeta.ValueType == ConfigItemBase.ValueTypes.Integer)
            {
                Double dValue;
                if(!Double.TryParse(strValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator), out dValue))
                {
                    strResultText = StringTable.VALIDITY_NOT_A_NUMBER;
                    return false;
                }
                if (dValue < itemMeta.MinValue)
                {
                    strResultText = String.Format(StringTable.VALIDITY_OUT_OF_RANGE_MIN, itemMeta.MinValue);
                    return false;
                }
                if (dValue > itemMeta.MaxValue)
                {
                    strResultText = String.Format(StringTable.VALIDITY_OUT_OF_RANGE_MINMAX, 
                        itemMeta.MinValue, itemMeta.MaxValue);
                    return false;
                }
                return true;
            }
            if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Integer && 
                (itemMeta.ShowFormat & WebShowFormat.ShowFormats.Telephone) == WebShowFormat.ShowFormats.Telephone)
            {
                return true;
            }
            if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Integer && 
                (itemMeta.ShowFormat & WebShowFormat.ShowFormats.Telephone) != WebShowFormat.ShowFormats.Telephone)
            {
                try
                {
                    // The digit count of Int64.MaxValue (19) minus one gives 18, so any string of
                    // 18 digits or fewer fits in an Int64.
                    Int32 nMaxTestPartLength = Int64.MaxValue.ToString().Length - 1;
                    if (strValue.Length > nMaxTestPartLength)
                    {
                        // Longer strings fail as out of range unless both limits are the full
                        // Int64 extremes.
                        if (itemMeta.MaxValue < Int64.MaxValue || itemMeta.MinValue > Int64.MinValue)
                        {
                            strResultText = 
                                String.Format(StringTable.VALIDITY_OUT_OF_RANGE_MINMAX, itemMeta.MinValue, itemMeta.MaxValue);
                            return false;
                        }
                        // Leading 18-character chunks are parsed one after another; a chunk that
                        // is not digits throws and is reported below as not a number.
                        while (strValue.Length > nMaxTestPartLength) // checking if number is in the range
                        {
                            Int64 nTestPart;
                            nTestPart = Int64.Parse(strValue.Substring(0, nMaxTestPartLength));
                            strValue = strValue.Substring(nMaxTestPartLength);
                        }
                    }
                    else
                    {
                        // Values of 18 characters or fewer are parsed directly and checked against
                        // MinValue and MaxValue.
                        Int64 tmp = Int64.Parse(strValue);
                        if (tmp < itemMeta.MinValue)
                        {
                            strResultText = String.Format(StringTable.VALIDITY_OUT_OF_RANGE_MIN, itemMeta.MinValue);
                            return false;
                        }
                        if (tmp > itemMeta.MaxValue)
                        {
                            strResultText = String.Format(StringTable.VALIDITY_OUT_OF_RANGE_MINMAX, 
                                itemMeta.MinValue, itemMeta.MaxValue);
                            return false;
                        }
                    }
                }
                 catch (Exception)
                {
                    strResultText = StringTable.VALIDITY_NOT_A_NUMBER;
                    return false;
                }
                return true;
            }

            if (itemMeta.ValueType == ConfigItemBase.ValueTypes.String || itemMeta.ValueType == ConfigItemBase.ValueTypes.Password ||
                itemMeta.ValueType == ConfigItemBase.ValueTypes.URL || itemMeta.ValueType == ConfigItemBase.ValueTypes.Email ||
                itemMeta.ValueType == ConfigItemBase.ValueTypes.SelectListItemsLocaleSupport)
            {
                if (strValue == "")
                {
                    return true;
                }
                // The check for forbidden characters applies only when there is no fixed Values
                // list. For example, "a&b" fails with the message listing `" &`.
                if (itemMeta.Values == null || itemMeta.Values.Length == 0)
                {
                    if (itemMeta.ValueType != ConfigItemBase.ValueTypes.URL &&
                        !((itemMeta.ApplicableShowFormat & WebShowFormat.ShowFormats.TextArea) == WebShowFormat.ShowFormats.TextArea) &&
                        strValue.IndexOfAny(UNSUPPORTED_CONFIG_VALUE_CHARACTERS) >= 0)
                    {
                        String strChars = "";
                        foreach (char cUnsupported in UNSUPPORTED_CONFIG_VALUE_CHARACTERS)
                        {
                            if (strChars.Length > 0)
                            {
                                strChars += " ";
                            }
                            strChars += cUnsupported;
                        }
                        strResultText =  
                            String.Format(StringTable.VALIDITY_UNSUPPORTED_CHARACTERS, strChars);
                        return false;
                    }
                }

                // When UnicodeService is off, characters outside the code page fail before the
                // length, email and XML checks run.
                UnicodeHelper unicodeHelper = new UnicodeHelper();
                if (!UnicodeService && unicodeHelper.ContainsStringNonCodepageChars(strValue))
                {
                    strResultText = StringTable.VALIDITY_UNSUPPORTED_UNICODE_CHARACTERS;
                    return false;
                }
                else if (itemMeta.ValueType == ConfigItemBase.ValueTypes.String || itemMeta.ValueType == ConfigItemBase.ValueTypes.Password)
                {
                    // A Maxlength of 0 or less means no limit; with Maxlength 10, an 11-character
                    // value fails.
                    if (itemMeta.Maxlength > 0 && strValue.Length > itemMeta.Maxlength)
                    {
                        strResultText = String.Format(StringTable.VALIDITY_LENGTH_EXCITED, itemMeta.Maxlength);
                        return false;
                    }
                    return true;
                }
                else if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Email)
                {
                    if (strValue.IndexOf('@') > 0 && strValue.IndexOf('.') > 2)
                    {
                        return true;
                    }
                    else
                    {
                        strResultText = StringTable.VALIDITY_EMAIL_FORMAT_INCORRECT;
                        return false;
                    }
                }
                else if (itemMeta.ValueType == ConfigItemBase.ValueTypes.URL)
                {
                    // Values of the URL type are accepted only if CXMLMessage.SetXml accepts them
                    // as XML.
                    CXMLMessage xmltester = new CXMLMessage();
                    if (!xmltester.SetXml(strValue))
                    {
                        strResultText = StringTable.VALIDITY_XML_FORMAT_INCORRECT;
                        return false;
                    }
                    return true;
                }
            }

            // Hex, StatusInfo and any type not handled above pass without further checks.
            if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Hex)
            {
                return true;
            }
            
            if (itemMeta.ValueType == ConfigItemBase.ValueTypes.StatusInfo)
            {
                return true;
            }

            return true;
        }

        /// <summary>
        /// The tooltip script is registered when Column is null or its overlay is enabled;
        /// DecodeXMLString is always registered. The resource name serves as the key, so many
        /// fields on one page register each script only once. base.OnInit runs after these
        /// registrations.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (Column == null || (Column != null && Column.ToolTipOverlayEnabled == true))
            {
                Page.ClientScript.RegisterClientScriptInclude(
                    "Evtaria.Web.UI.Controls.ConfigurationControl.scripts.Nicetitle.js",
                    Page.ClientScript.GetWebResourceUrl(this.GetType(), "Evtaria.Web.UI.Controls.ConfigurationControl.scripts.Nicetitle.js"));
            }
            Page.ClientScript.RegisterClientScriptInclude(
                "Evtaria.Web.UI.Controls.ConfigurationControl.scripts.DecodeXMLString.js",
                Page.ClientScript.GetWebResourceUrl(this.GetType(), "Evtaria.Web.UI.Controls.ConfigurationControl.scripts.DecodeXMLString.js"));

            base.OnInit(e);
        }
    }
}
