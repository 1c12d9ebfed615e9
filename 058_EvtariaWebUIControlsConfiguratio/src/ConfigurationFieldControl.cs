/*
 * Wraps one configuration value's input control in a span and validates that value on the server.
 * Setting ConfigItem derives the Readonly and Mandatory flags from the item's show-format bits,
 * and AddMainControl places the input in the span. AddGeneralValidator hooks a CustomValidator
 * whose ServerValidate runs CheckValidityOfValue against ConfigItem.Value. That check tests
 * characters, then picks one rule by value type, and for empty values it consults dependencies
 * between items of the owning Column. IsNewMember has to be set before ConfigItem, and both before
 * AddGeneralValidator, since each of these reads state set earlier. OnInit registers two embedded
 * client scripts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evtaria.Common.Text;
using Evtaria.Configuration.Items;
using Evtaria.Web.UI.Controls.ConfigurationControl.GridViewColumns;
using System.Web.UI.HtmlControls;
using Evtaria.Common.Unicode;
using Evtaria.Xml;
using System.Globalization;
using System.Collections.Specialized;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
    [ToolboxData("<{0}:ConfigurationFieldControl runat=server></{0}:ConfigurationFieldControl>")]
    [DefaultProperty("Text")]
    public class ConfigurationFieldControl : PlaceHolder
    {
        /// <summary>
        /// GET requests read Request.Params, which also includes cookies and server variables,
        /// while other request types read only posted form fields; a missing name gives null.
        /// </summary>
        protected string GetRequestParameter(string strParamName)
        {
            if (HttpContext.Current.Request.RequestType == "GET")
            {
                return HttpContext.Current.Request.Params[strParamName];
            }
            else
            {
                return HttpContext.Current.Request.Form[strParamName];
            }
        }
        /// <summary>
        /// Returns 0 whenever the value can't be converted: a missing parameter (null converts to
        /// 0), non-numeric text, or a number outside the int range.
        /// </summary>
        protected int GetRequestParameterInt(string strParamName)
        {
            try
            {
                return Convert.ToInt32(GetRequestParameter(strParamName));
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// Returns the first key, in the collection's order, that starts with the prefix, or null
        /// when none does. For example, prefix "cfg_" finds "cfg_Timeout" among the keys "page" and
        /// "cfg_Timeout".
        /// </summary>
        protected string GetFullParamNameFromRequest(string strParamPraefix)
        {
            NameValueCollection nvc = null;
            if (HttpContext.Current.Request.RequestType == "GET")
            {
                nvc = HttpContext.Current.Request.Params;
            }
            else
            {
                nvc = HttpContext.Current.Request.Form;
            }
            foreach (string strKeyName in nvc.AllKeys)
            {
                if (strKeyName.StartsWith(strParamPraefix))
                {
                    return strKeyName;
                }
            }
            return null;
        }

        #region Properties
        /// <summary>
        /// Defaults to true; when false, CheckValidityOfValue rejects character codes above 255 for
        /// the text, list and integer types.
        /// </summary>
        private bool m_bUnicodeSupported = true;
        public bool UnicodeSupported
        {
            get { return m_bUnicodeSupported; }
            set { m_bUnicodeSupported = value; }
        }
        private bool m_bMandatory;
        public bool Mandatory
        {
            get { return m_bMandatory; }
            set { m_bMandatory = value; }
        }

        private bool m_bReadonly;
        public bool Readonly
        {
            get { return m_bReadonly; }
            set { m_bReadonly = value; }
        }
        private bool m_bIsNewMember;
        public bool IsNewMember
        {
            get { return m_bIsNewMember; }
            set { m_bIsNewMember = value; }
        }
        /// <summary>
        /// Read once, when Span is first created; later changes don't reach the span's class
        /// attribute.
        /// </summary>
        private string m_strCssClass = string.Empty;
        public string CssClass
        {
            get { return m_strCssClass; }
            set { m_strCssClass = value; }
        }

        private GridViewColumns.ConfigurationFIeldDisplayTypeEnum m_displayType;
        public GridViewColumns.ConfigurationFIeldDisplayTypeEnum DisplayType
        {
            get { return m_displayType; }
            set
            {
                m_displayType = value;
                // Choosing ReadonlyControl forces Readonly on but never turns it off; setting
                // ConfigItem afterwards recomputes Readonly from the item, so whichever setter
                // runs later decides.
                if (m_displayType == GridViewColumns.ConfigurationFIeldDisplayTypeEnum.ReadonlyControl)
                {
                    m_bReadonly = true;
                }
            }
        }

        private ConfigItemGlobal m_configItem = null;
        public ConfigItemGlobal ConfigItem
        {
            get
            {
                return m_configItem;
            }
            set
            {
                m_configItem = value;
                if (m_configItem != null)
                {
                    // Readonly when the item is always read-only, or read-only on modify while
                    // this field edits an existing member; IsNewMember therefore has to be set
                    // before ConfigItem.
                    bool bReadOnly = (m_configItem.ShowFormat & WebShowFormat.ShowFormats.ReadOnly) == WebShowFormat.ShowFormats.ReadOnly ||
                        ((m_configItem.ShowFormat & WebShowFormat.ShowFormats.ReadOnlyOnModify) == WebShowFormat.ShowFormats.ReadOnlyOnModify &&
                        !IsNewMember);

                    m_bReadonly = bReadOnly;

                    // A value list or the button type counts as a choice from a fixed set, and
                    // such an item is only mandatory when it has no default value. For example,
                    // Values {"0 - Off","1 - On"} with default "1" leaves Mandatory false even
                    // with the Mandatory bit set.
                    bool bValueByCombobox = (m_configItem.Values.Length > 0) ||
                        (m_configItem.ValueType == ConfigItemBase.ValueTypes.Button);
                    bool bIsInShowFormat = (m_configItem.ShowFormat & WebShowFormat.ShowFormats.Mandatory) == WebShowFormat.ShowFormats.Mandatory &&
                        ((!bValueByCombobox) || (m_configItem.DefaultValue.Length == 0));
                    m_bMandatory = bIsInShowFormat;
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
        /// Filled by AddValidator and AddGeneralValidator; ContainsRequiredFieldValidator scans it,
        /// so replacing the list through the setter changes what CheckValidityOfValue sees.
        /// </summary>
        private List<BaseValidator> m_validators = new List<BaseValidator>();
        public List<BaseValidator> Validators
        {
            get { return m_validators; }
            set { m_validators = value; }
        }

        /// <summary>
        /// Separate from UnicodeSupported: when false, the string-type branch of
        /// CheckValidityOfValue asks UnicodeHelper for characters outside the code page.
        /// </summary>
        protected bool m_bUnicodeService = true;
        public bool UnicodeService
        {
            get { return m_bUnicodeService; }
            set { m_bUnicodeService = value; }
        }

        public bool ContainsRequiredFieldValidator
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

        #endregion
        /// <summary>
        /// Set only by the constructor; CheckValidityOfValue reads Column.ConfigItems for its
        /// dependency checks, while OnInit also accepts a null Column.
        /// </summary>
        public ConfigurationField Column { get; private set; }
        public ConfigurationFieldControl(ConfigurationField column)
        {
            Column = column;
        }

        private HtmlGenericControl m_span;
        /// <summary>
        /// Created on first use with the CssClass of that moment. It only becomes a child of this
        /// control through AddMainControl, so controls added with AddControl appear once
        /// AddMainControl has put the span in place.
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

        public void AddControl(Control control)
        {
            Span.Controls.Add(control);
        }
        /// <summary>
        /// Records the control as MainControl, then puts the shared span, holding every control
        /// added so far, into this placeholder.
        /// </summary>
        public void AddMainControl(Control control)
        {
            MainControl = control;
            Span.Controls.Add(control);
            Controls.Add(Span);
        }

        /// <summary>
        /// CheckValidityOfValue rejects double quotes and ampersands in free-text values, except
        /// for XML items and password show formats.
        /// </summary>
        protected readonly char[] UNSUPPORTED_CONFIG_VALUE_CHARACTERS = new char[] { '\"', '&' };

        public void AddValidator(BaseValidator validator)
        {
            m_validators.Add(validator);
        }

        /// <summary>
        /// A read-only field keeps the validator in the list but attaches no ServerValidate
        /// handler, so this control adds no server check; Readonly has to be final before this
        /// call.
        /// </summary>
        public void AddGeneralValidator(CustomValidator validator)
        {

            if (m_bReadonly == false)
            {
                validator.ServerValidate += new ServerValidateEventHandler(validator_ServerValidate);
            }
            m_validators.Add(validator);
        }

        /// <summary>
        /// Checks the bound ConfigItem's current value, not the text the validator passes in args.
        /// On success args.IsValid keeps its default of true; on failure the message goes to both
        /// ErrorMessage and ToolTip.
        /// </summary>
        void validator_ServerValidate(object source, ServerValidateEventArgs args)
        {
            string strValidityResult;
            if (!CheckValidityOfValue(ConfigItem, ConfigItem.Value, out strValidityResult))
            {
                args.IsValid = false;
                CustomValidator vali = (CustomValidator)source;
                vali.ErrorMessage = strValidityResult;
                vali.ToolTip = strValidityResult;
            }
        }

        /// <summary>
        /// Returns true with VALIDITY_OK, or false with a message in strResultText, and a null
        /// value counts as empty. After the optional character check one branch applies: Flags
        /// first, then the empty value for every other type, then a branch by value type; types
        /// without a branch pass.
        /// </summary>
        protected bool CheckValidityOfValue(ConfigItemBase itemMeta, string strValue, out string strResultText)
        {
            if (strValue == null)
            {
                strValue = "";
            }

            strResultText = StringTable.VALIDITY_OK;

            // check unicode support only if legacy servicve and unicode configuration
            if (UnicodeSupported == false)
            {

                if (itemMeta.ValueType == ConfigItemBase.ValueTypes.LargeBusinessText ||
                    itemMeta.ValueType == ConfigItemBase.ValueTypes.Email ||
                    itemMeta.ValueType == ConfigItemBase.ValueTypes.List ||
                    itemMeta.ValueType == ConfigItemBase.ValueTypes.Integer ||
                    itemMeta.ValueType == ConfigItemBase.ValueTypes.String ||
                    itemMeta.ValueType == ConfigItemBase.ValueTypes.Password)
                {
                    bool bUnsupportedUnicodeChars = false;
                    // Any character code above 255 fails. For example, "Müller" passes (ü is 252)
                    // while "10 €" fails (€ is 8364). The message names the item through
                    // ConfigItem.Display.
                    for (int i = 0; i < strValue.Length; i++)
                    {
                        int nCharCode = Char.ConvertToUtf32(strValue, i);
                        if (nCharCode > 255 || nCharCode < 0)
                        {
                            bUnsupportedUnicodeChars = true;
                            break;
                        }
                    }
                    if (bUnsupportedUnicodeChars)
                    {
                        strResultText = String.Format(StringTable.VALIDITY_UNICODE_NOT_SUPPORTED, ConfigItem.Display.Trim());
                        return false;
                    }
                }
            }
            // Flags accept only "0" or "1"; because this test comes before the empty check, an
            // empty flag value fails as out of range.
            if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Flags)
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
            else if (strValue == "")
            {
                // Set when a show-format dependency group makes this empty value required.
                bool bDependentOnSelectionOfAnItemValue = false;
                List<ConfigItemGlobal> items = Column.ConfigItems;

                // A field that is optional by itself is still required when its first web show
                // format marks it NotNull and every dependency of one of its groups is met.
                if ((itemMeta.ShowFormat & WebShowFormat.ShowFormats.Mandatory) != WebShowFormat.ShowFormats.Mandatory &&
                itemMeta.WebShowFormats.Length > 0 &&
                (itemMeta.WebShowFormats[0].Visibility & WebShowFormat.ShowFormats.Mandatory) == WebShowFormat.ShowFormats.Mandatory)
                {
                    foreach (WebShowFormat showFormat in itemMeta.WebShowFormats)
                    {
                        foreach (WebShowDependency[] webShowDependencyGroup in showFormat.WebShowDependencyGroups)
                        {
                            // check if parameter is depending on another parameter's value 
                            List<ConfigItemGlobal> dependingItems = new List<ConfigItemGlobal>();
                            List<ConfigItemGlobal> dependingItemsWithRequiredValue = new List<ConfigItemGlobal>();

                            foreach (WebShowDependency webShowDependency in webShowDependencyGroup)
                            {
                                if (webShowDependency is WebShowDependencyParamValue)
                                {
                                    WebShowDependencyParamValue showDepencency = (WebShowDependencyParamValue)webShowDependency;
                                    // Matches the dependency to the column's other items by name,
                                    // and dependencies that name no item are ignored. A mismatch
                                    // is still recorded in dependingItems but stops the scan, so
                                    // the two counts differ. For example, group [A=1, B=2] with A
                                    // "1" and B "2" is met; with B "3", dependingItems holds A and
                                    // B but only A has the required value.
                                    foreach (ConfigItemGlobal item in items)
                                    {
                                        if (item != itemMeta &&                                            
                                            showDepencency.DependOnParamName == item.Name)
                                        {
                                            dependingItems.Add(item);
                                            if (item.Value.Equals(showDepencency.DependOnParamValue) == false)
                                            {
                                                break;
                                            }
                                            else
                                            {
                                                dependingItemsWithRequiredValue.Add(item);
                                            }
                                        }
                                    }
                                }
                            }

                            // One group whose dependencies are all met is enough, and the breaks
                            // below leave all loops at once.
                            if (dependingItems.Count > 0 &&
                                dependingItems.Count == dependingItemsWithRequiredValue.Count)
                            {
                                bDependentOnSelectionOfAnItemValue = true;
                            }
                            if (bDependentOnSelectionOfAnItemValue)
                            {
                                break;
                            }
                        }
                        if (bDependentOnSelectionOfAnItemValue)
                        {
                            break;
                        }
                    }
                }

                // check if item is mandatory
                if (bDependentOnSelectionOfAnItemValue ||
                    (((itemMeta.ShowFormat & WebShowFormat.ShowFormats.Mandatory) == WebShowFormat.ShowFormats.Mandatory) &&
                    (!ContainsRequiredFieldValidator)))
                {
                    // Fails when a dependency group requires the value, or when the item itself is
                    // Mandatory and no RequiredFieldValidator was added; with such a validator
                    // present, the plain mandatory case passes here.
                    strResultText = String.Format(StringTable.VALIDITY_REQUIRED, ConfigItem.Display.Trim());
                    return false;
                }
                // Every other empty value passes, so the type checks below never see an empty
                // string.
                return true;
            }
            else if (itemMeta.ValueType == ConfigItemBase.ValueTypes.DateTime)
            {
                DateTime dt;
                // Parsed by the current culture's rules; the message only shows the expected
                // pattern.
                if (!DateTime.TryParse(strValue, out dt))
                {
                    strResultText = String.Format(StringTable.VALIDITY_NOT_A_DATE_TIME, "yyyy-MM-dd HH:mm:ss");
                    return false;
                }
                return true;
            }
            else if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Double ||
                itemMeta.ValueType == ConfigItemBase.ValueTypes.Double)
            {
                double dValue;
                // A dot is swapped for the current culture's currency decimal separator before
                // parsing. For example, under a culture that uses a comma, "2.5" becomes "2,5" and
                // parses as 2.5.
                if (!double.TryParse(strValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator), out dValue))
                {
                    strResultText = StringTable.VALIDITY_NOT_A_NUMBER;
                    return false;
                }
                // Both bounds are inclusive; the lower-bound message names only MinValue, and the
                // upper-bound message names both limits.
                if (dValue < itemMeta.MinValue)
                {
                    strResultText = String.Format(StringTable.VALIDITY_OUT_OF_RANGE_MIN, itemMeta.MinValue);
                    return false;
                }
                if (dValue > itemMeta.MaxValue)
                {
                    strResultText = String.Format(StringTable.VALIDITY_OUT_OF_RANGE_MINMAX, itemMeta.MinValue, itemMeta.MaxValue);
                    return false;
                }
                return true;
            }
            else if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Integer &&
                (itemMeta.ShowFormat & WebShowFormat.ShowFormats.Telephone) == WebShowFormat.ShowFormats.Telephone)
            {
                // if ShowFormat Is "Telephone" do NOT check that String is limited to integers 
                return true;
            }
            else if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Integer &&
                (itemMeta.ShowFormat & WebShowFormat.ShowFormats.Telephone) != WebShowFormat.ShowFormats.Telephone)
            {
                try
                {
                    // get digits count of max value 
                    // e.g. maxValue = 9223372036854775807
                    // max digits count of max BigInt	18446744073709551615
                    int digits = long.MaxValue.ToString().Length - 1;

                    // first check value with long (because of performance)
                    if (strValue.Length > digits)
                    {
                        // Values longer than 18 characters (long.MaxValue has 19 digits) fail when
                        // either bound is narrower than the full long range; otherwise only the
                        // chunk parsing below checks them.
                        if (itemMeta.MaxValue < long.MaxValue || itemMeta.MinValue > long.MinValue)
                        {
                            strResultText = String.Format(StringTable.VALIDITY_OUT_OF_RANGE_MINMAX, itemMeta.MinValue, itemMeta.MaxValue);
                            return false;
                        }

                        while (strValue.Length > digits)
                        {
                            // Each 18-character chunk is parsed only so that long.Parse throws on
                            // anything but digits, and the result is dropped. For example, a
                            // 40-character value is parsed as characters 0–17 and then 18–35
                            // before the loop ends.
                            long.Parse(strValue.Substring(0, digits));
                            strValue = strValue.Substring(digits);
                        }
                    }
                    else
                    {
                        // Up to 18 characters always fit in a long, so Parse fails here only on
                        // non-numeric text such as "12a", which the catch reports as not a number.
                        long longValue = long.Parse(strValue);

                        if (longValue < itemMeta.MinValue)
                        {
                            strResultText = String.Format(StringTable.VALIDITY_OUT_OF_RANGE_MIN, itemMeta.MinValue);
                            return false;
                        }

                        if (longValue > itemMeta.MaxValue)
                        {
                            strResultText = String.Format(StringTable.VALIDITY_OUT_OF_RANGE_MINMAX, itemMeta.MinValue, itemMeta.MaxValue);
                            return false;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any parse exception, including one from the chunk loop, becomes this single
                    // not-a-number message.
                    strResultText = StringTable.VALIDITY_NOT_A_NUMBER;
                    return false;
                }
                return true;
            }
            else if (itemMeta.ValueType == ConfigItemBase.ValueTypes.String ||
                itemMeta.ValueType == ConfigItemBase.ValueTypes.Email ||
                itemMeta.ValueType == ConfigItemBase.ValueTypes.XML ||
                itemMeta.ValueType == ConfigItemBase.ValueTypes.LargeBusinessText ||
                itemMeta.ValueType == ConfigItemBase.ValueTypes.Password)
            {
                if (strValue == "")
                {
                    return true;
                }
                // Free text without a predefined value list is checked for the unsupported
                // characters; the message lists them space-separated, as " &.
                if (itemMeta.Values == null || itemMeta.Values.Length == 0)
                {
                    if (itemMeta.ValueType != ConfigItemBase.ValueTypes.XML &&
                    (itemMeta.ApplicableShowFormat & WebShowFormat.ShowFormats.Password) != WebShowFormat.ShowFormats.Password &&
                    strValue.IndexOfAny(UNSUPPORTED_CONFIG_VALUE_CHARACTERS) >= 0)
                    {
                        // get unsupported chars
                        string unsupportedChars = "";
                        foreach (char unsupportedChar in UNSUPPORTED_CONFIG_VALUE_CHARACTERS)
                        {
                            if (unsupportedChars.Length > 0)
                            {
                                unsupportedChars += " ";
                            }
                            unsupportedChars += unsupportedChar;
                        }

                        strResultText = String.Format(StringTable.VALIDITY_UNSUPPORTED_CHARACTERS,
                            unsupportedChars);
                        return false;
                    }
                }

                // UnicodeHelper decides which characters fall outside the code page; this check
                // also covers XML and password values.
                if (UnicodeService == false)
                {
                    if (new UnicodeHelper().ContainsStringNonCodepageChars(strValue))
                    {
                        strResultText = StringTable.VALIDITY_UNSUPPORTED_UNICODE_CHARACTERS;
                        return false;
                    }
                }

                if (itemMeta.ValueType == ConfigItemBase.ValueTypes.String ||
                    itemMeta.ValueType == ConfigItemBase.ValueTypes.LargeBusinessText)
                {
                    // A Maxlength of 0 or less means no limit, and the length counts UTF-16
                    // characters.
                    if (itemMeta.Maxlength > 0 && strValue.Length > itemMeta.Maxlength)
                    {
                        strResultText = String.Format(StringTable.VALIDITY_LENGTH_EXCITED, itemMeta.Maxlength);
                        return false;
                    }

                    return true;
                }
                else if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Email)
                {
                    if (strValue.IndexOf('@') > 0 && strValue.IndexOf('.') > 2) // xxx@xxx.xx minimal form
                    {
                        return true;
                    }
                    else
                    {
                        strResultText = StringTable.VALIDITY_EMAIL_FORMAT_INCORRECT;
                        return false;
                    }
                }
                else if (itemMeta.ValueType == ConfigItemBase.ValueTypes.XML)
                {
                    // The value is valid exactly when CXMLMessage.SetXml accepts the text.
                    CXMLMessage msg = new CXMLMessage();
                    if (!msg.SetXml(strValue))
                    {
                        strResultText = StringTable.VALIDITY_XML_FORMAT_INCORRECT;
                        return false;
                    }
                    return true;
                }
            }
            else if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Other)
            {
                return true;
            }

            else if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Boolean)
            {
                return true;
            }
            // Password values that pass the earlier checks end here, as do types with no branch of
            // their own.
            return true;
        }

        protected override void OnInit(EventArgs e)
        {
            // The tooltip script is included when there is no Column or its tooltip overlay is on,
            // and the XML-decoding script is always included. Both are embedded resources keyed by
            // name, so many field controls on one page register each include only once.
            if ((Column == null) || (Column != null && Column.ToolTipOverlayEnabled))
            {
                Page.ClientScript.RegisterClientScriptInclude(
                        "Evtaria.Web.UI.Controls.ConfigurationControl.scripts.Nicetitle.js",
                        Page.ClientScript.GetWebResourceUrl(GetType(), "Evtaria.Web.UI.Controls.ConfigurationControl.scripts.Nicetitle.js"));                                        
            }
            Page.ClientScript.RegisterClientScriptInclude(
                        "Evtaria.Web.UI.Controls.ConfigurationControl.scripts.DecodeXMLString.js",
                        Page.ClientScript.GetWebResourceUrl(GetType(), "Evtaria.Web.UI.Controls.ConfigurationControl.scripts.DecodeXMLString.js"));

            base.OnInit(e);
        }                
    }
}
