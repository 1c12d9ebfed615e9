/*
 * Builds the web form model for module configuration. NewField turns a ConfigField into a
 * FieldConfig, using GetControlOptions to pick control options from the field's value type and
 * read-only flag. ConvertPostedValue turns the string posted back for such a control into the
 * value the configuration item expects. List fields make a round trip: GetControlOptions
 * serializes the sub-list members as JSON rows keyed by member ID, and ConvertPostedValue
 * deserializes those rows, updates or adds members and drops rows that were not posted back.
 * Checkbox arrays are semicolon-separated bit values on the client and one OR-ed number in the
 * configuration. The remaining classes carry visibility rules, name/value pairs, change results
 * and the abstract Form that holds fields and actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Configuration.Items;

namespace Evtaria.Web.UI.Modules
{
    [Serializable]
    public class FieldConfig : Field
    {
        public override string Value
        {
            get { return base.Value; }
            set
            {
                // Null is rejected, so NewField passes an empty string when the control options
                // have no Value.
                if (value == null) throw new ArgumentNullException("Value");
                base.Value = value;
            }
        }

        /// <summary>
        /// ScriptIgnore keeps IsStaticField and the source ConfigField out of JavaScriptSerializer
        /// output, so only the other members are serialized with the field.
        /// </summary>
        [System.Web.Script.Serialization.ScriptIgnore]
        public bool IsStaticField { get; set; }

        [System.Web.Script.Serialization.ScriptIgnore]
        public ConfigField ConfigField { get; set; }

        /// <summary>
        /// Control is copied from options.TypeName, so the control type and the options object
        /// agree; a null options throws here.
        /// </summary>
        public FieldConfig(string strName, string strLabel, ControlOptions options)
        {
            this.Name = strName;
            this.Control = options.TypeName;
            this.Label = strLabel;
            this.Options = options;
        }

        /// <summary>
        /// Returns false as soon as any entry of the form "a - b" has b equal to the trimmed
        /// default, meaning entries carry their value second. Example: entries "Low - 1" and "High
        /// - 2" with default "2" give false; with default "High" they give true. The part after the
        /// separator is compared untrimmed, and a null default throws on Trim.
        /// </summary>
        private static bool IsValueOnFirstPosition(string[] astrValuesAndInfos, string strDefaultValue) {
            strDefaultValue = strDefaultValue.Trim();
            foreach (string s in astrValuesAndInfos) {
                if(s.IndexOf(" - ") >= 0 && s.Split(new string[] { " - " }, StringSplitOptions.None)[1] == strDefaultValue) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Picks the value part of one Values entry: the whole entry when formatting is suppressed,
        /// otherwise the first or second " - " segment depending on where IsValueOnFirstPosition
        /// finds the default. Example: "High - 2" yields "2" when defaults match second segments,
        /// "High" otherwise.
        /// </summary>
        private static string GetQualifiedConfigValue(ConfigField configField, string strValueAndInfo)
        {
            if (configField.IsValueInfoFormattingSuppressed) { return strValueAndInfo; }

            string strValue;

            bool isValueOnFirstPosition = IsValueOnFirstPosition(configField.Values, configField.DefaultValue);
            string[] astrValueAndInfo = strValueAndInfo.Split(new string[] { " - " }, StringSplitOptions.None);
            // An entry without the separator splits into one part, so it is used whole even when
            // values are expected second; with more than two parts only index 1 is taken.
            if (isValueOnFirstPosition || astrValueAndInfo.Length < 2) {
                strValue = astrValueAndInfo[0];
            }
            else {
                strValue = astrValueAndInfo[1];
            }

            return strValue;
        }

        /// <summary>
        /// Converts the posted value of a configuration field to the required format of the corresponding configuration item
        /// </summary>
        public static object ConvertPostedValue(ConfigField configField, string strPostedValue)
        {
            // List values: reuses the field's existing sub-list when it has one, so posted row Ids
            // can be matched against its members; otherwise a new list sharing the item's
            // ListDescriptor is filled from the posted rows.
            if (configField.ValueType == ConfigItemBase.ValueTypes.List)
            {
                ConfigItemBase cib = configField.ConfigItem;
                ConfigItemListMember.ListMemberValueSubList listValue = null;
                if (configField.ListMemberValue != null && configField.ListMemberValue is ConfigItemListMember.ListMemberValueSubList)
                {
                    listValue = configField.ListMemberValue as ConfigItemListMember.ListMemberValueSubList;
                }
                else
                {
                    listValue = new ConfigItemListMember.ListMemberValueSubList();
                    listValue.SubList = new ConfigItemList(true);
                    ((ConfigItemBase)listValue.SubList).ListDescriptor = cib.ListDescriptor;
                }
                // New members get keys -1, -2 and so on, so they never collide with the positive
                // keys of existing members and are not removed by the cleanup loop below.
                int nTmpKeyIndex = -1; // to be used for new entries
                // The posted text is the JSON row array that GetControlOptions wrote into the
                // table's Value: Id is the member ID, empty for rows added on the client, and
                // Values follow ListDescriptor order.
                ControlTableRowOptions[] posted = new System.Web.Script.Serialization.JavaScriptSerializer().Deserialize<ControlTableRowOptions[]>(strPostedValue);
                foreach (ControlTableRowOptions rop in posted)
                {
                    if (cib.ListDescriptor != null)
                    {
                        ConfigItemListMember member = null;
                        if (!string.IsNullOrEmpty(rop.Id))
                        {
                            // A non-numeric Id makes int.Parse throw; a numeric Id with no
                            // matching member is skipped, so that row is neither updated nor
                            // added.
                            int nRowId = int.Parse(rop.Id);
                            member = listValue.SubList.Members.Values.FirstOrDefault(m => m.ID == nRowId);
                            if (member == null)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            member = new ConfigItemListMember(listValue.SubList);
                            listValue.SubList.Members.Add(nTmpKeyIndex, member);
                            nTmpKeyIndex--;
                        }

                        // Values are assigned by position against ListDescriptor order; surplus
                        // posted values are ignored and, when fewer are posted, the remaining
                        // member values keep what they had.
                        int idx = 0;
                        foreach (ConfigItemBase listMemberConfig in cib.ListDescriptor.Values)
                        {
                            if (idx < rop.Values.Count)
                            {
                                member.SetValue(listMemberConfig.Name, rop.Values[idx]);
                            }
                            idx++;
                        }
                    }
                }

                // The keys are copied with ToList so Remove can run while iterating. A positive
                // key whose text matches no posted Id is removed; for example keys 3 and 5 with
                // rows posted for "3" and "" leave 3, drop 5 and keep the new member under -1.
                foreach (int nKey in listValue.SubList.Members.Keys.ToList())
                {
                    if (nKey > 0)
                    {
                        if (posted.FirstOrDefault(r => r.Id == nKey.ToString()) == null)
                        {
                            listValue.SubList.Members.Remove(nKey); // Member has been deleted on the client side
                        }
                    }
                }

                return listValue;
            }
            else if (configField.ValueType == ConfigItemBase.ValueTypes.Checkboxarray)
            {
                // Only an empty post or a semicolon list whose parts all parse as long is
                // converted. "1;;4" fails on the empty part, and a single value such as "4"
                // contains no ';', so both are returned as posted.
                if (string.IsNullOrWhiteSpace(strPostedValue)
                    || (strPostedValue.Contains(';') && strPostedValue.Split(';').All(f => long.TryParse(f, out long _))))
                {
                    // Conversion also needs a numeric DefaultValue; otherwise the posted text is
                    // returned unchanged.
                    if (long.TryParse(configField.DefaultValue, out long _))
                    {
                        long lBitValueSum = 0;
                        // The selected bits are OR-ed into one number: "1;4;8" gives 13, and an
                        // empty post gives "0".
                        if (!string.IsNullOrWhiteSpace(strPostedValue))
                        {
                            string[] astrValues = strPostedValue.Split(';');
                            foreach (long lBitValue in astrValues.Select(f => long.Parse(f)))
                            {
                                lBitValueSum |= lBitValue;
                            }
                        }
                        strPostedValue = lBitValueSum.ToString();
                    }
                }
            }
            // Value types other than List and Checkboxarray are returned exactly as posted.
            return strPostedValue;
        }

        /// <summary>
        /// Returns the control type and related data for a config field
        /// </summary>
        public static ControlOptions GetControlOptions(ConfigField configField, bool bIsInSubList = false)
        {
            // Each branch below either assigns options or throws, so the method never returns null
            // for a handled type.
            ControlOptions options = null;
            if (configField.IsReadonly)
            {
                if (configField.ValueType == ConfigItemBase.ValueTypes.DetailsLink)
                {
                    // The link target is the field's DefaultValue; the text is the item's LinkName
                    // attribute when it is non-empty, otherwise the display name.
                    string strLinkName = configField.ConfigItem.Attributes["LinkName"];
                    options = new ControlLinkOptions { HRef = configField.DefaultValue, Text = string.IsNullOrEmpty(strLinkName) ? configField.Display : strLinkName };
                }
                else
                {
                    // the field is readonly, so we create a label
                    options = new ControlLabelOptions { Value = configField.Value};
                    // A QueueStatus of "-1" is shown as an empty label; any other value is shown
                    // as is.
                    if (configField.Name.Equals("QueueStatus", StringComparison.InvariantCultureIgnoreCase) && configField.Value == "-1")
                    {
                        ((ControlLabelOptions)options).Value = "";
                    }
                }
            }
            else
            {
                switch (configField.ValueType)
                {
                    
                    // Inside a table row the checkbox gets no label and the ControlCheckBoxInTable
                    // class, because the column header already carries the display name.
                    case ConfigItemBase.ValueTypes.Boolean:
                        options = new ControlCheckBoxOptions {
                            Value = configField.Value,
                            Label = bIsInSubList ? string.Empty : configField.Display,
                            ValueType = configField.ValueType,
                            CssClass = bIsInSubList ? "ControlCheckBoxInTable" : string.Empty,
                            Tooltip = configField.Description };
                        // When bit 0x200 of the item's ShowFormat is set in a sub-list, every
                        // row's checkbox gets the field name as RadioButtonGroup, so the rows
                        // share one group.
                        if (bIsInSubList && ((int)configField.ConfigItem.ShowFormat & 0x200) > 0) {
                            ((ControlCheckBoxOptions)options).RadioButtonGroup = configField.Name;
                        }
                        break;
                    case ConfigItemBase.ValueTypes.DateTime:
                    case ConfigItemBase.ValueTypes.Integer:
                    case ConfigItemBase.ValueTypes.Checkboxarray:
                    case ConfigItemBase.ValueTypes.Enum:
                    case ConfigItemBase.ValueTypes.String:
                    case ConfigItemBase.ValueTypes.UInt:
                    case ConfigItemBase.ValueTypes.ULong:
                        // A field with a Values list becomes a drop-down; one without becomes a
                        // text box carrying length, range and password settings.
                        if (configField.Values != null && configField.Values.Any())
                        {
                            // Checkboxarray and ULong fields allow several selections; every other
                            // type in this group is single-select.
                            bool bMultiSelect = configField.ValueType == ConfigItemBase.ValueTypes.Checkboxarray
                                || configField.ValueType == ConfigItemBase.ValueTypes.ULong;
                            var oDdlo = new ControlDropDownOptions { Value = configField.Value, ValueType = configField.ValueType, MultiSelect = bMultiSelect};
                            options = oDdlo;
                            oDdlo.IsEditable = false;
                            // Optional single-select lists start with an empty entry so no value
                            // can be chosen; multi-select lists never get it.
                            if (!configField.IsMandatory && !bMultiSelect) {
                                oDdlo.Values.Add(new ListValue { Value = string.Empty, Text = string.Empty });
                            }
                            List<string> liValues = new List<string>();
                            foreach (string strValueAndInfo in configField.Values)
                            {
                                // The option's Value is the trimmed value part and its Text is the
                                // full entry; entries whose value part trims to empty are dropped
                                // and not added to liValues.
                                string strValue = GetQualifiedConfigValue(configField, strValueAndInfo);
                                strValue = strValue.Trim();
                                if (strValue != string.Empty)
                                {
                                    oDdlo.Values.Add(new ListValue { Value = strValue, Text = strValueAndInfo });
                                    liValues.Add(strValue);
                                }
                            }
                            if (bMultiSelect)
                            {
                                // Numeric checkbox arrays are shown as a set of selected bits, but
                                // only when the default, the current value and every option value
                                // parse as long.
                                if(configField.ValueType == ConfigItemBase.ValueTypes.Checkboxarray
                                    && long.TryParse(configField.DefaultValue, out long lXor)
                                    && long.TryParse(configField.Value, out long lValue)
                                    && liValues.All(v => long.TryParse(v, out long _)))
                                {
                                    // Each positive option value whose bits are all set in the
                                    // current value is selected. Example: value 13 with options 0,
                                    // 1, 4, 8, 16 gives "1;4;8"; 16 is not contained and 0 is
                                    // skipped.
                                    oDdlo.Value = string.Empty;
                                    foreach (long lBitValue in liValues.Select(v => long.Parse(v)))
                                    {
                                        if (lBitValue > 0 && (lValue & lBitValue) == lBitValue)
                                        {
                                            if (oDdlo.Value.Length > 0) oDdlo.Value += ";";
                                            oDdlo.Value += lBitValue.ToString();
                                        }
                                    }
                                    // An option with value "0" is taken out of the list and its
                                    // text becomes the watermark shown when nothing is selected;
                                    // without such an option an empty selection is sent as "0".
                                    ListValue oListValue = oDdlo.Values.FirstOrDefault(i => i.Value == "0");
                                    if (oListValue != null)
                                    {
                                        oDdlo.Values.Remove(oListValue);
                                        oDdlo.WatermarkText = oListValue.Text;
                                    }
                                    else if (oDdlo.Value.Length == 0)
                                    {
                                        oDdlo.Value = "0";
                                    }
                                }
                            }
                            // When other values are allowed the drop-down becomes editable, so
                            // free text can be entered besides the listed values.
                            if (configField.IsOtherValueAllowed)
                            {
                                oDdlo.IsEditable = true;
                            }
                        }
                        else
                        {
                            options = new ControlTextBoxOptions { Value = configField.Value, ValueType = configField.ValueType };
                            if (configField.Maxlength > 0)
                            {
                                ((ControlTextBoxOptions)options).MaxLength = configField.Maxlength;
                            }
                            ((ControlTextBoxOptions)options).MinValue = configField.MinValue;
                            ((ControlTextBoxOptions)options).MaxValue = configField.MaxValue;
                            ((ControlTextBoxOptions)options).IsPassword = configField.IsPassword;
                            if (((ControlTextBoxOptions)options).IsPassword) { ((ControlTextBoxOptions)options).Value = "B45A534B"; }
                        }
                        break;
                    case ConfigItemBase.ValueTypes.TimeZone:

                        // Offers the system time zones, limited to the Ids listed in Values when
                        // such a list is given.
                        List<TimeZoneInfo> allTimeZones = TimeZoneInfo.GetSystemTimeZones().ToList();
                        List<TimeZoneInfo> validTimeZones = allTimeZones;
                        List<string> timeZoneValues = configField.Values != null ? configField.Values.ToList() : null;
                        if (timeZoneValues != null && timeZoneValues.Any())
                        {
                            validTimeZones = allTimeZones.Where(tz => timeZoneValues.Contains(tz.Id)).ToList();
                        }

                        // If no listed Id matches a system time zone, the full list is offered
                        // rather than an empty drop-down.
                        if (!validTimeZones.Any())
                        {
                            validTimeZones = allTimeZones;
                        }

                        // A stored Id that is not among the offered zones gives a null Value, so
                        // the control starts without a selection; NewField then stores an empty
                        // string.
                        var oDdlo2 = new ControlDropDownOptions { Value = validTimeZones.Any(tz => tz.Id == configField.Value) ? configField.Value : null
                            , ValueType = configField.ValueType };
                        options = oDdlo2;
                        oDdlo2.IsEditable = false;
                        if (!configField.IsMandatory)
                        {
                            oDdlo2.Values.Add(new ListValue { Value = string.Empty, Text = string.Empty });
                        }

                        foreach (TimeZoneInfo tzi in validTimeZones)
                        {
                            oDdlo2.Values.Add(new ListValue { Value = tzi.Id, Text = tzi.DisplayName });
                        }
                        break;
                    case ConfigItemBase.ValueTypes.List:
                        // List fields become a table whose columns come from the ListDescriptor
                        // and whose rows are the current sub-list members.
                        ControlTableOptions oCto = new ControlTableOptions();
                        options = oCto;
                        {
                            string strNoItemsText = Resources.StringTable.CONFIG_LIST_NO_ITEMS;
                            // A few module and field name pairs get their own empty-table text;
                            // all others use the generic one.
                            if (configField.Config.Module.ModuleName == "VOIPModule" && configField.Name == "NumberTransforms")
                            {
                                strNoItemsText = Resources.StringTable.CONFIG_LIST_NO_NUMBER_FORMAT_RULES;
                            }
                            else if (configField.Config.Module.ModuleName == "OPCConnector" && configField.Name == "SubscriptionParameter")
                            {
                                strNoItemsText = Resources.StringTable.CONFIG_LIST_NO_OPC_SUBSCRIPTIONS;
                            }
                            else if (configField.Config.Module.ModuleName == "OMSConnector" && configField.Name == "Queries")
                            {
                                strNoItemsText = Resources.StringTable.CONFIG_OMS_NO_QUERIES;
                            }
                            else if (configField.Config.Module.ModuleName == "BMCBPPMConnector" && configField.Name == "EventManager")
                            {
                                strNoItemsText = Resources.StringTable.CONFIG_BMCBPPM_NO_EM;
                            }
                            // The OMS queries and BMC event manager lists add rows through a
                            // drop-down with their own watermark texts; all other lists use the
                            // default add type.
                            oCto.AddType = ControlTableAddTypes.Default;
                            if (configField.Config.Module.ModuleName == "OMSConnector" && configField.Name == "Queries")
                            {
                                oCto.AddType = ControlTableAddTypes.DropDown;
                                oCto.AddControlWatermarkText = Resources.StringTable.CONFIG_OMS_SELECT_SEARCH;
                                oCto.AddControlNoValuesWatermarkText = Resources.StringTable.CONFIG_OMS_NO_MORE_SEARCHES_AVAILABLE;
                            }
                            if (configField.Config.Module.ModuleName == "BMCBPPMConnector" && configField.Name == "EventManager")
                            {
                                oCto.AddType = ControlTableAddTypes.DropDown;
                                oCto.AddControlWatermarkText = Resources.StringTable.CONFIG_BMCBPPM_SELECT_EM;
                                oCto.AddControlNoValuesWatermarkText = Resources.StringTable.CONFIG_BMCBPPM_NO_MORE_EM_AVAILABLE;
                            }
                            var lCtco = new List<ControlTableColumnOptions>();
                            ConfigItemBase oListConfigItem = configField.ConfigItem;
                            if (oListConfigItem.ListDescriptor != null)
                            {
                                foreach (ConfigItemBase oCib in oListConfigItem.ListDescriptor.Values)
                                {
                                    // Each column's input control comes from a recursive call with
                                    // bIsInSubList set, built from a ConfigField that wraps only
                                    // the descriptor item.
                                    ControlOptions co = GetControlOptions(new ConfigField(oCib, null, null, null, null, null), true);
                                    var oFct = new FieldConfigTableColumnOptions { InputControlOptions = co, Value = oCib.Display, ValueType = configField.ValueType, ShowFormat = oCib.ShowFormat, Tooltip = oCib.Description };
                                    if (oCib.WebShowFormats != null) {
                                        oFct.ShowFormats = oCib.WebShowFormats.Select(w => new FieldShowFormat(w)).ToArray();
                                    }
                                    oFct.Tag = oCib;
                                    lCtco.Add(oFct);
                                }

                                // The default column width splits 355 - 30 evenly: five columns
                                // give 325 / 5 = 65 each, with integer division.
                                int nMaxWidth = (355 - 30) / lCtco.Count;
                                for (int n = 0; n < lCtco.Count; n++)
                                {
                                    ControlTableColumnOptions colOptions = lCtco[n];
                                    // For the named module lists SetWidth is called with several
                                    // column names, but it only acts on the matching column, so
                                    // each column gets at most one width; a column whose name is
                                    // not listed keeps the width it already has.
                                    if (configField.Config.Module.ModuleName == "VOIPModule" && configField.Name == "NumberTransforms")
                                    {
                                        SetWidth(colOptions, "Name", 120);
                                        SetWidth(colOptions, "RegEx", 140);
                                        SetWidth(colOptions, "Replacement", 120);
                                    }
                                    else if (configField.Config.Module.ModuleName == "OPCConnector" && configField.Name == "SubscriptionParameter")
                                    {
                                        SetWidth(colOptions, "NameSpace", 150);
                                        SetWidth(colOptions, "NodeID", 150);
                                        SetWidth(colOptions, "NodeDisplayName", 150);
                                        SetWidth(colOptions, "DeadBand", 70);
                                    }
                                    else if (configField.Config.Module.ModuleName == "OMSConnector" && configField.Name == "Queries")
                                    {
                                        SetWidth(colOptions, "QueryId", 0);
                                        SetWidth(colOptions, "QueryDisplayName", 342);
                                        SetWidth(colOptions, "Query", 0);
                                    }
                                    else
                                    {
                                        // Any other list gives every column the even default
                                        // width, unless the item's Size or width attribute
                                        // overrides it in SetWidth.
                                        SetWidth(colOptions, (((ControlTableColumnOptions)colOptions).Tag as ConfigItemBase).Name, nMaxWidth);
                                    }
                                }
                            }

                            var lCtro = new List<ControlTableRowOptions>();
                            // Each member becomes one row whose Id is the member ID and whose
                            // values follow the column order; ConvertPostedValue relies on that
                            // order and on the Id when the table is posted back.
                            if (configField.ListMemberValue != null && configField.ListMemberValue is ConfigItemListMember.ListMemberValueSubList)
                            {
                                // create row options from model items
                                foreach (ConfigItemListMember listMember in (configField.ListMemberValue as ConfigItemListMember.ListMemberValueSubList).SubList.Members.Values)
                                {
                                    var rowOptions = new ControlTableRowOptions();
                                    rowOptions.Id = listMember.ID.ToString();
                                    foreach (ControlTableColumnOptions columnOptions in lCtco)
                                    {
                                        string strMemberName = (columnOptions.Tag as ConfigItemBase).Name;
                                        string strMemberValue = listMember.MemberValues[strMemberName].Value;
                                        rowOptions.Values.Add(strMemberValue);
                                    }
                                    lCtro.Add(rowOptions);
                                }
                            }

                            oCto.RowsRequired = false;
                            oCto.Actions = ControlTableOptionsActions.Delete | ControlTableOptionsActions.Select;
                            oCto.NoItemsText = strNoItemsText;
                            oCto.Columns = lCtco;
                            // The rows travel to the client as a JSON string in the table's Value,
                            // which is what ConvertPostedValue deserializes.
                            oCto.Value = new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(lCtro);
                        }
                        break;
                    case ConfigItemBase.ValueTypes.ApiKey:
                        var opts = new ControlApiKeyGeneratorOptions { Value = configField.Value, ValueType = configField.ValueType };
                        options = opts;
                        opts.KeyLength = 32;
                        if (configField.Maxlength > 0)
                        {
                            opts.KeyLength = configField.Maxlength;
                        }
                        opts.GenerateButtonText = Resources.StringTable.API_KEY_GENERATE_NEW;
                        opts.CopyButtonText = Resources.StringTable.API_KEY_COPY;
                        opts.KeyLength = 32;
                        break;
                    default:
                        // Any value type not handled above throws, so an unsupported editable
                        // field stops the whole form from being built.
                        throw new NotSupportedException(string.Format("Config type ({0}) is not supported", configField.ValueType.ToString()));
                }
            }

            return options;
        }

        /// <summary>
        /// Sets the width only on the column whose item name equals strName. The item's Size wins
        /// over the default when positive, and an integer "width" attribute wins over both: Size 0,
        /// default 65 and width "90" give 90.
        /// </summary>
        private static void SetWidth(ControlTableColumnOptions columnOptions, string strName, int nDefaultValue)
        {
            ConfigItemBase oConfigItem = columnOptions.Tag as ConfigItemBase;
            if (oConfigItem.Name != strName)
            {
                return;
            }

            int nWidth = oConfigItem.Size > 0 ? oConfigItem.Size : nDefaultValue;

            int nValue;
            if (oConfigItem.Attributes["width"] != null && int.TryParse(oConfigItem.Attributes["width"], out nValue))
            {
                nWidth = nValue;
            }

            columnOptions.Width = nWidth;
        }

        /// <summary>
        /// Builds the complete field: control options first, then label, value, tooltip and
        /// visibility rules copied from the ConfigField.
        /// </summary>
        public static FieldConfig NewField(ConfigField configField)
        {
            ControlOptions oControlOptions = GetControlOptions(configField, false);
            string strLabel = configField.Display;
            // The VOIPModule NumberTransforms label has its "<br/>" removed; other labels are used
            // as they are.
            if (configField.Config.Module.ModuleName == "VOIPModule" && configField.Name == "NumberTransforms")
            {
                strLabel = strLabel.Replace("<br/>", "");
            }
            var oField = new FieldConfig(configField.Name, strLabel, oControlOptions);
            oField.ShowFormat = configField.ShowFormat;
            oField.ConfigField = configField;
            oField.Value = oControlOptions.Value ?? string.Empty;
            oField.Tooltip = configField.Description;
            if (configField.WebShowFormats != null) {
                oField.ShowFormats = configField.WebShowFormats.Select(w => new FieldShowFormat(w)).ToArray();
            }
            // A field that is neither invisible nor flagged Normal, and has no conditional show
            // formats, gets the Normal flag added so that it is still displayed.
            if (oField.ShowFormat != WebShowFormat.ShowFormats.Unvisible && (oField.ShowFormat & WebShowFormat.ShowFormats.Normal) != WebShowFormat.ShowFormats.Normal) {
                if (oField.ShowFormats == null || oField.ShowFormats.Length == 0) {
                    oField.ShowFormat |= WebShowFormat.ShowFormats.Normal;
                }
            }
            return oField;
        }
    }

    [Serializable]
    public class FieldConfigTableColumnOptions : ControlTableColumnOptions
    {
        /// <summary>
        /// Nullable so that a column whose format was never set reports Normal instead of the
        /// enum's default value.
        /// </summary>
        private WebShowFormat.ShowFormats? m_showFormat;

        public WebShowFormat.ShowFormats ShowFormat
        {
            get
            {
                if (!m_showFormat.HasValue)
                {
                    return WebShowFormat.ShowFormats.Normal;
                }

                return m_showFormat.Value;
            }

            set
            {
                m_showFormat = value;
            }
        }

        public FieldShowFormat[] ShowFormats { get; set; }
    }

    [Serializable]
    public class FieldNameValue
    {
        public string Name { get; set; }

        public virtual string Value { get; set; }

        /// <summary>
        /// Formats as "Name - Value" and writes the word null for a missing value, for example
        /// "Port - null".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} - {1}", Name, Value == null ? "null" : Value);
        }
    }

    [Serializable]
    public class FieldShowDependencyParamValue
    {
        public string DependOnParamName { get; set; }

        public string DependOnParamValue { get; set; }

        public FieldShowDependencyParamValue() { }

        /// <summary>
        /// A null dependency throws, which also happens when FieldShowFormat passes an element that
        /// is not a WebShowDependencyParamValue, because the as-cast gives null.
        /// </summary>
        public FieldShowDependencyParamValue(WebShowDependencyParamValue dependency) {
            if (dependency == null) { throw new Exception("Arg may not be null"); }
            this.DependOnParamName = dependency.DependOnParamName;
            this.DependOnParamValue = dependency.DependOnParamValue;
        }
    }

    [Serializable]
    public class FieldShowFormat
    {
        public WebShowFormat.ShowFormats Visibility { get; set; }

        public FieldShowDependencyParamValue[] WebShowDependencies { get; set; }

        public List<FieldShowDependencyParamValue[]> WebShowDependencyGroups { get; set; }

        public FieldShowFormat() { }

        /// <summary>
        /// Copies visibility and converts each dependency and each dependency group element-wise;
        /// both source collections must be non-null, since Select throws on a null source.
        /// </summary>
        public FieldShowFormat(WebShowFormat showFormat) {
            Visibility = showFormat.Visibility;
            WebShowDependencies = showFormat.WebShowDependencies.Select(w => new FieldShowDependencyParamValue(w as WebShowDependencyParamValue)).ToArray();
            List<FieldShowDependencyParamValue[]> all = new List<FieldShowDependencyParamValue[]>();
            foreach(var group in showFormat.WebShowDependencyGroups) {
                all.Add(group.Select(w => new FieldShowDependencyParamValue(w as WebShowDependencyParamValue)).ToArray());
            }
            WebShowDependencyGroups = all;
        }
    }

    [Serializable]
    public class FieldValueChanged : FieldNameValue
    {
        public string OldValue { get; set; }
    }

    /// <summary>
    /// Holds what the client must refresh after a field change; both lists are created with the
    /// object and have no setter, so callers add to them and never see null.
    /// </summary>
    public class FieldValueChangeResult
    {
        public string FormType { get; set; }
        public string CssClassConfigFields { get; set; }
        public string CssClassConfigFieldsReadOnly { get; set; }

        private List<Field> m_listFieldsToUpdate = new List<Field>();
        public List<Field> FieldsToUpdate
        {
            get { return m_listFieldsToUpdate; }
        }

        private List<FormAction> m_listActionsToUpdate = new List<FormAction>();
        public List<FormAction> ActionsToUpdate
        {
            get { return m_listActionsToUpdate; }
        }
    }

    /// <summary>
    /// Base for serializable forms: keeps the status, title and actions, plus two field lists that
    /// must be changed only through AddField and InsertField.
    /// </summary>
    [Serializable]
    public abstract class Form : FormId
    {
        public FormStatuses Status { get; set; }
        public string StatusDescription { get; set; }

        public virtual string CssClassConfigFields { get { return "ConfigFields"; } }
        public virtual string CssClassConfigFieldsReadOnly { get { return "ConfigReadonlyFields"; } }

        private List<FormAction> m_listActions = new List<FormAction>();
        public List<FormAction> Actions
        {
            get { return m_listActions; }
        }
        public virtual bool UseCustomActions { get { return false; } }

        private List<Field> m_listFields = new List<Field>();
        public List<Field> Fields
        {
            get { return m_listFields; }
        }

        /// <summary>
        /// Holds every field, including non-transmittable ones; ScriptIgnore keeps it out of the
        /// serialized form, so the client sees only Fields.
        /// </summary>
        private List<Field> m_listAllFields = new List<Field>();
        [System.Web.Script.Serialization.ScriptIgnore]
        public List<Field> AllFields
        {
            get { return m_listAllFields; }
        }

        public string Title { get; set; }

        public virtual bool SupportsUnicode
        {
            get { return true; }
        }

        protected Form()
            : base()
        {
        }

        public Form(int? nParentId, int? nId)
            : base()
        {
            this.ParentId = nParentId;
            this.Id = nId;
        }

        public Form(int? nParentId, Guid? serviceId)
            : base()
        {
            this.ParentId = nParentId;
            this.ServiceId = serviceId;
        }

        /// <summary>
        /// Every field goes into AllFields; only fields not marked NonTransmittable also go into
        /// Fields.
        /// </summary>
        public void AddField(Field field)
        {
            m_listAllFields.Add(field);
            if (!field.NonTransmittable)
            {
                m_listFields.Add(field);
            }
        }

        /// <summary>
        /// The same index is used for both lists; an index larger than the count of Fields throws
        /// when a transmittable field is inserted.
        /// </summary>
        public void InsertField(int nIndex, Field field)
        {
            m_listAllFields.Insert(nIndex, field);
            if (!field.NonTransmittable)
            {
                m_listFields.Insert(nIndex, field);
            }
        }

        public void SetError(FormStatuses status, string strError)
        {
            this.Status = status;
            this.StatusDescription = strError;
        }

        /// <summary>
        /// Does nothing here; derived forms override it to take the posted values.
        /// </summary>
        public virtual void UpdateValues(FieldNameValue[] formValues)
        {
        }

        /// <summary>
        /// Returns the value of the first pair whose name matches exactly, case-sensitive, or null
        /// when no pair has that name.
        /// </summary>
        public string GetValue(string strFieldName, FieldNameValue[] formValues)
        {
            FieldNameValue oNameValue = formValues.FirstOrDefault(f => f.Name == strFieldName);
            if (oNameValue == null)
            {
                return null;
            }
            return oNameValue.Value;
        }
    }
}
