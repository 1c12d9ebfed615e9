/*
 * Reads the event filter's matching-field definitions from a configuration section and offers
 * lookups over the resulting list. The configuration system calls Create for the section. It puts
 * an untyped placeholder field first and then adds one field per child element that reads without
 * error and whose module, if any, is licensed. Names come from the StringTable resources, with the
 * raw attribute as fallback, and the list is sorted by display name. The static helpers search or
 * project that list, and UpdateMatchFieldDisplayNames re-reads each name from its stored resource
 * key under the current thread culture.
 */
using System;
using System.Reflection;
using System.Xml;
using System.Configuration;
using System.Collections.Generic;

using Resources;
using Evtaria.Xml;
using Evtaria.Xml.Xsl;
using Evtaria.Common;
using Evtaria.Web.UI.Modules;

namespace Evtaria.Web.UI.EnterpriseAlert.EventFilter
{
    /// <summary>
    /// Each instance describes one field an event filter can match on; the same class also acts as
    /// the section handler that builds the list of instances.
    /// </summary>
    public class MatchingField : IConfigurationSectionHandler
    {

        #region Members
        /// <summary>
        /// Attribute names read from each child element. Every one except
        /// duplicatesuppressionenabled has to be present, because Create reads Value on them
        /// directly and a missing one makes it drop that element.
        /// </summary>
        private const string WEBCONFIG_XML_PARAM_ID = "id";
        private const string WEBCONFIG_XML_PARAM_NAME = "name";
        private const string WEBCONFIG_XML_PARAM_XPATH = "xpath";
        private const string WEBCONFIG_XML_PARAM_SHOW = "show";
        private const string WEBCONFIG_XML_PARAM_TYPE = "type";
        private const string WEBCONFIG_XML_PARAM_MODULE = "requiredmodule";
        private const string WEBCONFIG_XML_PARAM_EVALTYPECAUSINGINVISIBLE = "evaluationTypeCausingInvisibility";
        private const string WEBCONFIG_XML_PARAM_FORBIDDENEVALUATIONS = "forbiddenEvaluations";
        private const string WEBCONFIG_XML_PARAM_DUPLICATE_DUPPRESSION = "duplicatesuppressionenabled";


        /// <summary>
        /// Defines the id of the matching field
        /// </summary>
        private int m_nID = 0;
        /// <summary>
        /// These are the defaults of the parameterless constructor, which Create uses for the
        /// placeholder: display name and XPath both hold MATCHFIELD_NONE, FieldType stays null, and
        /// duplicate suppression is true, whereas parsed fields default it to false.
        /// </summary>
        private string m_strDisplayName = StringTable.MATCHFIELD_NONE;
        /// <summary>
        /// Resource key taken from the name attribute, kept so UpdateMatchFieldDisplayNames can
        /// localize DisplayName again; empty for the placeholder.
        /// </summary>
        private string m_strDisplayNameKey = "";
        private string m_strXPath = StringTable.MATCHFIELD_NONE;
        /// <summary>
        /// Null for the placeholder and for any element whose type attribute is not STRING; such
        /// fields are left out of ToDisplayNameStringArray and can be returned by
        /// GetEmptyMatchingField.
        /// </summary>
        private Type m_Type = null;
        private bool m_bIsVisible = false;
        /// <summary>
        /// Holds the resolved module name rather than the resource key, so an exclusion array
        /// passed to ToDisplayNameStringArray must contain resolved names.
        /// </summary>
        private string m_strRequiredModule = "";
        private string m_strEvaluationTypeCausingInvisibility = "";
        /// <summary>
        /// Numeric value of the forbiddenEvaluations attribute cast to the enum; None when the
        /// attribute is empty or not an integer.
        /// </summary>
        private XslCondition.ConditionType m_ForbiddenEvaluations = XslCondition.ConditionType.None;
        private bool m_bUseableForDuplicateSuppression = true;

        /// <summary>
        /// Returns the ID of the matching field
        /// </summary>
        public int ID
        {
            get { return m_nID; }

        }//end property ID

        /// <summary>
        /// Gets or sets the FieldType
        /// </summary>
        public Type FieldType
        {
            get { return m_Type; }
            set { m_Type = value; }

        }//end property FieldType

        /// <summary>
        /// Gets or sets the DisplayName
        /// </summary>
        public string DisplayName
        {
            get { return m_strDisplayName; }
            set { m_strDisplayName = value; }
        }//end property DisplayName

        public string DisplayNameKey {
            get { return m_strDisplayNameKey; }
        }//end property DisplayNameKey

        /// <summary>
        /// Gets or sets the xpath of the field
        /// </summary>
        public string XPath
        {
            get { return m_strXPath; }
            set { m_strXPath = value; }
        }//end property xpath

        /// <summary>
        /// Gets or sets the condition property 'visible'
        /// </summary>
        public bool IsVisible
        {
            get { return m_bIsVisible; }
            set { m_bIsVisible = value; }
        }//end property IsVisible

        /// <summary>
        /// Gets or sets the required module
        /// </summary>
        public string RequiredModule
        {
            get { return m_strRequiredModule; }
            set { m_strRequiredModule = value; }
        }

        public string EvaluationTypeCausingInvisibility
        {
            get { return m_strEvaluationTypeCausingInvisibility; }
        }//end property EvaluationTypeCausingInvisibility

        public XslCondition.ConditionType ForbiddenEvaluations
        {
            get { return m_ForbiddenEvaluations; }
        }//end property ForbiddenEvaluations

        public bool UseableForDuplicateSuppression
        {
            get { return m_bUseableForDuplicateSuppression; }
        }//end property UseableForDuplicateSuppression

        #endregion

        #region Constructor

        public MatchingField()
        {

        }//end constructor

        public MatchingField(int nID, string strDisplayName, string strXPath, Type type, bool bIsVisible, string strRequiredModule, string strDisplayNameKey, string strEvaluationTypeCausingInvisibility, XslCondition.ConditionType forbiddenEvaluations, bool bUseableForDuplicateSuppression)
        {
            m_nID = nID;
            m_strDisplayName = strDisplayName;
            m_strXPath = strXPath;
            m_Type = type;
            m_bIsVisible = bIsVisible;
            m_strRequiredModule = strRequiredModule;
            m_strDisplayNameKey = strDisplayNameKey;
            m_strEvaluationTypeCausingInvisibility = strEvaluationTypeCausingInvisibility;
            m_ForbiddenEvaluations = forbiddenEvaluations;
            m_bUseableForDuplicateSuppression = bUseableForDuplicateSuppression;

        }//end constructor

        #endregion

        #region Methoden

        /// <summary>
        /// Substring match, not equality: returns the first field whose XPath contains strXPath, so
        /// "Name" would also match "/Event/SourceName". List order, the sorted order from Create,
        /// decides between several hits; null when none match.
        /// </summary>
        public static MatchingField GetMatchingFieldByXPath(List<MatchingField> list, string strXPath)
        {
            foreach (MatchingField item in list)
            {
                if (item.XPath.Contains(strXPath))
                {
                    return item;
                }
            }
            return null;

        }//end method 'GetMatchingFieldByXPath'

        /// <summary>
        /// Returns the first null-typed field in list order; after Create's sort this need not be
        /// the placeholder, since untyped parsed fields can sort before it.
        /// </summary>
        public static MatchingField GetEmptyMatchingField(List<MatchingField> list)
        {
            foreach (MatchingField item in list)
            {
                if (item.FieldType == null)
                {
                    return item;
                }
            }
            return null;

        }//end method 'GetEmptyMatchingField'

        /// <summary>
        /// Exact, case-sensitive ordinal comparison with the current DisplayName, so callers must
        /// pass the localized text, which changes after UpdateMatchFieldDisplayNames runs.
        /// </summary>
        public static MatchingField GetMatchingFieldByDisplayName(List<MatchingField> list, string strDisplayName)
        {
            foreach (MatchingField item in list)
            {
                if (item.DisplayName == strDisplayName)
                {
                    return item;
                }
            }
            return null;

        }//end method 'GetMatchingFieldByDisplayName'

        public static string[] ToDisplayNameStringArray(List<MatchingField> list)
        {
            // Same projection with no module excluded.
            return ToDisplayNameStringArray(list, new string[0]);

        }//end method 'ToDisplayNameStringArray'


        public static string[] ToDisplayNameStringArray(List<MatchingField> list, string[] arrayRequiredModulesToExclude)
        {
            List<string> list_tmp = new List<string>();

            foreach (MatchingField item in list)
            {
                // Keeps typed, visible fields whose RequiredModule is not in the exclusion array,
                // preserving list order; the placeholder always drops out because its FieldType is
                // null.
                if (item.FieldType != null && item.IsVisible && Array.IndexOf(arrayRequiredModulesToExclude, item.RequiredModule) == -1)
                {
                    list_tmp.Add(item.DisplayName);
                }
            }

            return list_tmp.ToArray();

        }//end method 'ToDisplayNameStringArray'

        #endregion

        #region IConfigurationSectionHandler Member

        /// <summary>
        /// Returns a List&lt;MatchingField&gt; as the section object. Child elements are processed
        /// in document order, and the finished list is sorted before it is returned.
        /// </summary>
        public virtual object Create(object parent, object configContext, XmlNode sectionNode)
        {
            List<MatchingField> newList = new List<MatchingField>();

            // Insert the empty matchingfield
            MatchingField emptyMatchingField = new MatchingField();
            // The placeholder is shown in the UI but still has no FieldType.
            emptyMatchingField.IsVisible = true;
            newList.Add(emptyMatchingField);

            Type typeXPaths = typeof(XPaths);
            FieldInfo fieldInfo = null;
            BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.Static;
            System.Resources.ResourceManager resMgr = Resources.StringTable.ResourceManager;
            // The culture is captured once, so every name in this call is resolved for the culture
            // of the thread reading the configuration.
            System.Globalization.CultureInfo objCulture = System.Threading.Thread.CurrentThread.CurrentCulture;

            // Abort if none is available
            if (typeXPaths == null || resMgr == null)
            {
                return null;
            }

            foreach (XmlNode node in sectionNode)
            {
                int nID = -1;
                string strDisplayName = "";
                string strXpath = "";
                Type type = null;
                bool bIsVisible = false;
                string strRequiredModule = "";
                string strDisplayNameKey = "";
                string strEvaluationTypeCausingInvisibility = "";
                XslCondition.ConditionType forbiddenEvaluations = XslCondition.ConditionType.None;
                bool bUseableForDuplicateSuppression = false;

                // enclose the import of one macthing field
                try
                {
                    // Each element is read inside its own try, so a malformed one, for example a
                    // non-numeric id or a missing required attribute, is skipped without losing
                    // the rest.
                    nID = int.Parse(node.Attributes[WEBCONFIG_XML_PARAM_ID].Value);
                    // Only the exact text 1 makes the field visible.
                    bIsVisible = (node.Attributes[WEBCONFIG_XML_PARAM_SHOW].Value).Equals("1");

                    if (node.Attributes[WEBCONFIG_XML_PARAM_MODULE].Value.Length > 0)
                    {
                        // The attribute is first treated as a resource key; if no resource exists
                        // or it is empty, the raw text becomes the module name.
                        strRequiredModule = resMgr.GetString(
                            node.Attributes[WEBCONFIG_XML_PARAM_MODULE].Value,
                            objCulture);

                        if (strRequiredModule == null || strRequiredModule.Length == 0)
                        {
                            strRequiredModule = node.Attributes[WEBCONFIG_XML_PARAM_MODULE].Value;
                        }

                        // Fields of unlicensed modules are not added at all rather than added
                        // hidden; an empty module attribute skips the license check.
                        if (strRequiredModule.Length > 0 && !ComponentManagerProxy.Instance.IsComponentLicensed(strRequiredModule))
                        {
                            continue;
                        }
                    }

                    string ResId_strDisplayName = node.Attributes[WEBCONFIG_XML_PARAM_NAME].Value;
                    // Same lookup as for the module: resource text if found and non-empty,
                    // otherwise the attribute value itself.
                    strDisplayName = resMgr.GetString(ResId_strDisplayName, objCulture);
                    if (strDisplayName == null || strDisplayName.Length == 0)
                    {
                        strDisplayName = node.Attributes[WEBCONFIG_XML_PARAM_NAME].Value;
                    }

                    // Replace the XPath from the web.config with the plattform XPath spec
                    fieldInfo = typeXPaths.GetField(node.Attributes[WEBCONFIG_XML_PARAM_XPATH].Value, bindingFlags);
                    // If XPaths declares a public static field named by the attribute, that
                    // field's constant value becomes the XPath; otherwise the attribute text is
                    // used as the XPath directly.
                    if (fieldInfo != null)
                    {
                        strXpath = fieldInfo.GetRawConstantValue().ToString();
                    }
                    else
                    {
                        strXpath = node.Attributes[WEBCONFIG_XML_PARAM_XPATH].Value;
                    }

                    // Any other type text, compared case-insensitively, leaves type null, which
                    // makes the field behave like the placeholder in the lookups.
                    if (node.Attributes[WEBCONFIG_XML_PARAM_TYPE].Value.Equals("STRING", StringComparison.CurrentCultureIgnoreCase))
                    {
                        type = typeof(string);
                    }

                    if (node.Attributes[WEBCONFIG_XML_PARAM_EVALTYPECAUSINGINVISIBLE].Value.Length > 0)
                    {
                        strEvaluationTypeCausingInvisibility = node.Attributes[WEBCONFIG_XML_PARAM_EVALTYPECAUSINGINVISIBLE].Value;
                    }

                    int nTmp = 0;
                    // Example: "3" becomes enum value 3 without being checked against the declared
                    // names, while "x" fails TryParse and keeps None.
                    if (node.Attributes[WEBCONFIG_XML_PARAM_FORBIDDENEVALUATIONS].Value.Length > 0
                        && int.TryParse(node.Attributes[WEBCONFIG_XML_PARAM_FORBIDDENEVALUATIONS].Value, out nTmp)
                    )
                    {
                        forbiddenEvaluations = (XslCondition.ConditionType)Enum.ToObject(typeof(XslCondition.ConditionType), nTmp);
                    }

                    // The only optional attribute; when it is absent the field is not usable for
                    // duplicate suppression.
                    if (node.Attributes[WEBCONFIG_XML_PARAM_DUPLICATE_DUPPRESSION] != null)
                    {
                        bUseableForDuplicateSuppression = node.Attributes[WEBCONFIG_XML_PARAM_DUPLICATE_DUPPRESSION].Value.Equals("1");
                    }

                    newList.Add(new MatchingField(nID, strDisplayName, strXpath, type, bIsVisible, strRequiredModule, ResId_strDisplayName, strEvaluationTypeCausingInvisibility, forbiddenEvaluations, bUseableForDuplicateSuppression));

                }
                catch (Exception)
                {
                    // ignore malformed matching field element
                }//end try/catch
            }//end foreach

            // The placeholder is sorted with the rest, so its position depends on its display
            // name.
            newList.Sort(CompareMatchingFieldsByDisplayName);
            return newList;

        }//end method 'Create'

        private int CompareMatchingFieldsByDisplayName(MatchingField matchField1, MatchingField matchField2)
        {
            // Tokens come from a semicolon-separated resource string, split again on every
            // comparison, with empty pieces dropped.
            string[] arrayAppendixTokens = StringTable.MATCHFIELD_SPECIAL_CATEGORY_APPENDIXES.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            // Comparing an element with itself skips the token scan and yields 0 through
            // CompareTo.
            if (matchField1 != matchField2)
            {
                bool bContains = false;
                bool bContains2 = false;
                foreach (string strAppendixToken in arrayAppendixTokens)
                {
                    if (matchField1.DisplayName.Contains(strAppendixToken))
                    {
                        bContains = true;
                    }
                    if (matchField2.DisplayName.Contains(strAppendixToken))
                    {
                        bContains2 = true;
                    }
                }
                // A name containing any token sorts after one containing none; with token "*",
                // "Zeta" precedes "Alpha*". When both or neither contain tokens, culture-sensitive
                // string.CompareTo decides.
                if (bContains != bContains2)
                {
                    return bContains ? 1 : -1;
                }
            }
            return matchField1.DisplayName.CompareTo(matchField2.DisplayName);

        }//end method 'CompareMatchingFieldsByDisplayName'

        /// <summary>
        /// Localizes names in place again for the current thread culture; the list itself is not
        /// re-sorted.
        /// </summary>
        public static void UpdateMatchFieldDisplayNames(List<MatchingField> listMatchingFields)
        {
            System.Resources.ResourceManager resMgr = Resources.StringTable.ResourceManager;
            System.Globalization.CultureInfo objCulture = System.Threading.Thread.CurrentThread.CurrentCulture;

            foreach (MatchingField matchingField in listMatchingFields)
            {
                // Must run before DisplayName is overwritten: a field whose name equals its XPath,
                // as the placeholder's MATCHFIELD_NONE values do, gets its XPath reset to the
                // current MATCHFIELD_NONE text.
                if (matchingField.DisplayName == matchingField.XPath) matchingField.XPath = Resources.StringTable.MATCHFIELD_NONE;
                // GetString returns null for a missing resource, so the key itself then becomes
                // the name; fields without a key get MATCHFIELD_NONE.
                if (!String.IsNullOrEmpty(matchingField.DisplayNameKey))
                    matchingField.DisplayName = resMgr.GetString(matchingField.DisplayNameKey, objCulture) ?? matchingField.DisplayNameKey;
                else
                    matchingField.DisplayName = Resources.StringTable.MATCHFIELD_NONE; // Filter On Empty Text
            }
        }

        #endregion
    }//end class 'MatchingField'
}//end namespace 'Evtaria.Web.UI.EnterpriseAlert.EventFilter'
