using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Localization;

using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Text;

using Evtaria.Models.Texts;

using Evtaria.Configuration.Components;

using Evtaria.Web.UI.Modules;
using Evtaria.Web.UI.Policies;
using Evtaria.Web.Http;


namespace Evtaria.Web.UI
{
    /// <summary>
    /// The State class offers an interface to access "session" and "viewstate" information in the variables Initial Values and Values.
    /// Both classes derive from a Dictionary where the key is a string. The calling page or control has access to the information via different functions that compare the information
    /// in each of these dictionaries in an order depending on whether the last information access was prior or after the ViewState was loaded.
    /// </summary>
    public class State
    {
        #region Public Properties

        /// <summary>
        /// The page that this State is associated with.
        /// </summary>
        protected Page ParentPage { get; private set; }

        /// <summary>
        /// The control that this State is associated with or null if it is associated with a Page.
        /// </summary>
        protected Control ParentControl { get; private set; }

        /// <summary>
        /// Indicates whether the page is loading for the first access.
        /// </summary>
        protected bool FirstAccess { get; private set; }

        /// <summary>
        /// Gets a boolean that indicates whether the ViewState has already loaded.
        /// </summary>
        public bool ViewStateLoaded { get; private set; }

        /// <summary>
        /// The StateBag object that the State is associated with.
        /// </summary>
        protected StateBag ViewState { get; private set; }

        /// <summary>
        /// Gets the key which identifies this state in the Session.
        /// </summary>
        /// <remarks>
        /// Only to be used if at an earlier call this State has already been stored to the Session. From within a parent Page or control, always use the SessionKey property of that parent instead.
        /// </remarks>
        public string SessionKey
        {
            get
            {
                // The key is computed once and cached; later changes to the request or the control
                // tree do not alter it.
                if (m_strSessionKey == null)
                {
                    string sessionKey;

                    // A control gets a key made of page type, control type and UniqueID, so two
                    // instances of one control on a page keep separate session entries; a page
                    // uses its type name alone.
                    if (ParentPage != null && ParentControl != null)
                        sessionKey = ParentPage.GetType().Name + "." + ParentControl.GetType().Name + "." + ParentControl.UniqueID;
                    else
                        sessionKey = ParentPage.GetType().Name;

                    // The query string is appended so the same page opened with different
                    // parameters does not share state, e.g. "Edit.id=5" and "Edit.id=6" are two
                    // separate session entries.
                    if (HttpContext.Current.Request.QueryString != null)
                        sessionKey += "." + HttpContext.Current.Request.QueryString;

                    m_strSessionKey = sessionKey;
                }
                return m_strSessionKey;
            }
        }

        /// <summary>
        /// This is the public entry into the InitialValue and Value dictionaries.
        /// The calling code does not need to care about the ViewState's state (whether it is loaded already or not)
        /// Get Function: Get Function: gives back the type specific object which it finds in the InitialValue or Value dictionary.
        /// This depends on the state of the ViewState already has been loaded into the dictionary and if there is a dictionary value
        /// Set Function: sets value to the passed object	
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public object this[string strKey]
        {
            get
            {
                bool bHasValue;
                // Before InitComplete only the initial values exist, so reads never reach the
                // session.
                if (!ViewStateLoaded)
                    return GetDictionaryValue(m_dictInitialValues, strKey, m_objInitAccess, out bHasValue);

                // After loading, a key held in the session wins over its initial value; the
                // initial value is only a fallback when the session has no entry for the key.
                object objValue = GetDictionaryValue(m_dictStateValues, strKey, m_objViewStateAccess, out bHasValue);
                if (!bHasValue)
                    return GetDictionaryValue(m_dictInitialValues, strKey, m_objInitAccess, out bHasValue);

                return objValue;
            }
            set
            {
                // Writes made before the ViewState is loaded go to the initial values only and are
                // never copied into the session.
                if (ViewStateLoaded)
                    m_dictStateValues[strKey] = value;
                else
                    m_dictInitialValues[strKey] = value;
            }
        }

        #endregion


        #region Private variables / Constructors

        private Dictionary<string, object> m_dictInitialValues = new Dictionary<string, object>();
        /// <summary>
        /// Both locks are static, so every State instance in the process shares them even though
        /// each owns its own dictionaries.
        /// </summary>
        private static object m_objInitAccess = new object();

        private Dictionary<string, object> m_dictStateValues;
        private static object m_objViewStateAccess = new object();
        private string m_strSessionKey = null;

        private bool m_bFirstAccess = true;
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Constructor for State class with ViewState and Control as parameters
        /// </summary>
        /// <param name="viewState"></param>
        /// <param name="control"></param>
        public State(StateBag viewState, Control control)
        {
            ParentPage = control.Page;
            ParentControl = control;
            ViewState = viewState;

            // A control created before it is added to a page has no Page yet, so hooking
            // InitComplete waits until the control's Init event, when Page is set.
            if (control.Page != null)
                ParentPage.InitComplete += new EventHandler(page_InitComplete);
            else
                control.Init += new EventHandler(control_Init);
        }

        /// <summary>
        /// Constructor for State class with Page and Control as parameters
        /// </summary>
        /// <param name="viewState"></param>
        /// <param name="page"></param>
        public State(StateBag viewState, Page page)
        {
            ViewState = viewState;
            ParentPage = page;
            page.InitComplete += new EventHandler(page_InitComplete);
        }
        #endregion


        #region Events
        /// <summary>
        /// Here ParentControl.Page is expected to be set; the handler is only attached when the
        /// control had no page at construction.
        /// </summary>
        void control_Init(object sender, EventArgs e)
        {
            ParentPage = ParentControl.Page;
            ParentPage.InitComplete += new EventHandler(page_InitComplete);
        }

        void page_InitComplete(object sender, EventArgs e)
        {
            // Loading after InitComplete means values set during page and control Init end up in
            // the initial values, not the session.
            LoadViewStateFromSession();
        }
        #endregion


        #region Private Functions
        /// <summary>
        /// In dictionaries as those maintained by this class, access should be locked
        /// This way if the dictionary objects are accessed asynchronously (e.g. populating lists), no data corruption will occur
        /// This function returns an object which is the dictionary's value to the key that was passed to the function.
        /// </summary>
        /// <param name="dictValues"></param>
        /// <param name="strKey"></param>
        /// <param name="objLock"></param>
        /// <param name="bHasValue"></param>
        /// <returns></returns>
        private object GetDictionaryValue(Dictionary<string, object> dictValues, string strKey, object objLock, out bool bHasValue)
        {
            bHasValue = false;
            // A null dictionary, as before the session is loaded, reads as missing rather than
            // failing.
            if (dictValues == null)
                return null;

            lock (objLock)
            {
                if (dictValues.ContainsKey(strKey))
                {
                    bHasValue = true;
                    return dictValues[strKey];
                }
            }
            return null;
        }
        #endregion


        #region Session
        /// <summary>
        /// Loads again the viewState dictionary from the session.
        /// </summary>
        public void LoadViewStateFromSession()
        {
            // Runs once per State; further calls after the first load do nothing.
            if (ViewStateLoaded)
                return;

            // On GET the session entry is replaced by an empty dictionary, so values stored by an
            // earlier postback are discarded and fields are not prefilled when the user comes back
            // with the browser's back button.
            if (HttpContext.Current.Request.HttpMethod.Equals("GET", StringComparison.InvariantCultureIgnoreCase))
            {
                // in GET operations we must never load the view state from session to prevent prefilling fields after browser back button click.
                m_dictStateValues = new Dictionary<string, object>();
                HttpContext.Current.Session[SessionKey] = m_dictStateValues;
            }
            else
            {
                // On postback the dictionary kept in the session is reused as the same object, so
                // later writes through the indexer land in the session without storing it again.
                m_dictStateValues = HttpContext.Current.Session[SessionKey] as Dictionary<string, object>;
                if (m_dictStateValues == null)
                {
                    m_dictStateValues = new Dictionary<string, object>();
                    HttpContext.Current.Session[SessionKey] = m_dictStateValues;
                }
            }

            // From here on reads look in the session dictionary first and writes go to it instead
            // of the initial values.
            ViewStateLoaded = true;
        }
        #endregion

        #region Helper Functions for State

        #region Setting for values of standard types
        /// <summary>
        /// Get for int values
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public int GetInt(string strKey)
        {
            object objValue = this[strKey];
            if (objValue == null)
                return -1;

            // The unboxing cast throws if the key holds a value of another type.
            return (int)objValue;
        }

        /// <summary>
        /// Get for int values
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="iDefaultValue"></param>
        /// <returns></returns>
        public int GetInt(string strKey, int iDefaultValue)
        {
            object objValue = this[strKey];
            if (objValue == null)
                return iDefaultValue;

            return (int)objValue;
        }

        /// <summary>
        /// Get for bool values
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public bool GetBool(string strKey)
        {
            object objValue = this[strKey];
            if (objValue == null)
                return false;

            return (bool)objValue;
        }

        /// <summary>
        /// Get for bool values
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="bDefaultValue"></param>
        /// <returns></returns>
        public bool GetBool(string strKey, bool bDefaultValue)
        {
            object objValue = this[strKey];
            if (objValue == null)
                return bDefaultValue;

            return (bool)objValue;
        }

        /// <summary>
        /// Get for string values
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public string GetString(string strKey)
        {
            object objValue = this[strKey];
            if (objValue == null)
                return string.Empty;

            return (string)objValue;
        }

        /// <summary>
        /// Get for string values
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strDefaultValue"></param>
        /// <returns></returns>
        public string GetString(string strKey, string strDefaultValue)
        {
            object objValue = this[strKey];
            if (objValue == null)
                return strDefaultValue;

            return (string)objValue;
        }

        /// <summary>
        /// An item counts as dirty only when it is stored in the session dictionary; values held
        /// only in the initial values, or any read before loading, report false.
        /// </summary>
        public bool IsItemDirty(string strKey)
        {
            if (!ViewStateLoaded)
                return false;

            lock (m_objViewStateAccess)
            {
                if (m_dictStateValues != null && m_dictStateValues.ContainsKey(strKey) == true)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// A key is removed from both dictionaries, so a later read falls back to the typed
        /// getter's default.
        /// </summary>
        private void ClearValue(string strKey)
        {
            lock (m_objInitAccess)
            {
                if (m_dictInitialValues.ContainsKey(strKey))
                    m_dictInitialValues.Remove(strKey); // remove to reset so we will read data content again..
            }
            lock (m_objViewStateAccess)
            {
                if (m_dictStateValues != null && m_dictStateValues.ContainsKey(strKey))
                    m_dictStateValues.Remove(strKey);
            }
        }

        /// <summary>
        /// Setting for int values
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="iValue"></param>
        public void SetValue(string strKey, int iValue)
        {
            // The value -1 is treated as "no value": it removes the key instead of storing it,
            // matching GetInt returning -1 for a missing key.
            if (iValue == -1)
                ClearValue(strKey);
            else
                this[strKey] = iValue;
        }

        /// <summary>
        /// Setting for int values
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="iValue"></param>
        /// <param name="iDefaultValue"></param>
        public void SetValue(string strKey, int iValue, int iDefaultValue)
        {
            // Storing the default removes the key, so GetInt with the same default returns it
            // again without keeping an entry.
            if (iValue == iDefaultValue)
                ClearValue(strKey);
            else
                this[strKey] = iValue;
        }

        /// <summary>
        /// Setting for bool values
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="bValue"></param>
        public void SetValue(string strKey, bool bValue)
        {
            // False is never stored; the key is removed, and GetBool without a default returns
            // false for it.
            if (bValue == false)
                ClearValue(strKey);
            else
                this[strKey] = bValue;
        }


        /// <summary>
        /// Setting for bool values
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="bValue"></param>
        /// <param name="bDefaultValue"></param>
        public void SetValue(string strKey, bool bValue, bool bDefaultValue)
        {
            if (bValue == bDefaultValue)
                ClearValue(strKey);
            else
                this[strKey] = bValue;
        }

        /// <summary>
        /// Setting for string values
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strValue"></param>
        public void SetValue(string strKey, string strValue)
        {
            // Null and empty strings both remove the key, so GetString returns string.Empty for
            // either.
            if (string.IsNullOrEmpty(strValue))
                ClearValue(strKey);
            else
                this[strKey] = strValue;
        }

        /// <summary>
        /// Setting for string values
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strValue"></param>
        /// <param name="strDefaultValue"></param>
        public void SetValue(string strKey, string strValue, string strDefaultValue)
        {
            if (strValue == strDefaultValue)
                ClearValue(strKey);
            else
                this[strKey] = strValue;
        }

        #endregion
        #endregion
    }



    #region Populate Text Management
    /// <summary>
    /// This Class provides the texts that will be used in the web pages
    /// </summary>
    public static class TextManager
    {
        public static bool ExitKernelWait { get; set; }
        public static bool TextsPopulated { get; set; }
        public static bool TextsShouldBePopulated { get; set; }

        private static object m_objPopulatingTextsLock = new object();

        /// <summary>
        /// Populate parameters
        /// </summary>
        /// <param name="language"></param>
        /// <param name="bRefreshEventProviders"></param>
        public static void PopulateParameters(TextLanguages language, bool bRefreshEventProviders)
        {
            Dictionary<string, string> dictPairs = new Dictionary<string, string>();

            // Populate webportal implicit parameters related to EventProviders
            List<EventParameter> parms = EventParameterManager.GetEventParameters(bRefreshEventProviders);

            // A DisplayName might be used for several providers: 
            // SubmitResponse is event parameter in DistributePortal (COleDistributeSubmitResponse)
            // and also in MeteorPortal and EAPortal (COleResponeSubmitResponse)
            foreach (EventParameter ep in parms)
            {
                // First attempt to find a string with the DisplayName directly
                string strEP = Resources.StringTable.ResourceManager.GetString(ep.DisplayName);
                // A resource string that differs from the DisplayName is a real translation and is
                // stored; the first provider with a given DisplayName wins, later duplicates are
                // skipped.
                if (strEP != null && !strEP.Equals(ep.DisplayName))
                {
                    if (!dictPairs.ContainsKey(ep.DisplayName))
                        dictPairs.Add(ep.DisplayName, strEP);
                    continue;
                }

                // Not found directly, try other common patterns
                if (strEP != null && !dictPairs.ContainsKey(ep.DisplayName))
                    dictPairs.Add(ep.DisplayName, ep.DisplayName);
            }

            // Texts are inserted only when the stored count differs from the number built here;
            // equal counts with different content are not detected.
            if (TextDataManager.GetCount(language, TextTypes.EventProviderParameter) != dictPairs.Count)
                TextDataManager.InsertTexts(dictPairs, language, TextTypes.EventProviderParameter);
        }

        /// <summary>
        /// Populate event providers
        /// </summary>
        /// <param name="language"></param>
        /// <param name="bRefreshProviders"></param>
        public static void PopulateEventProviders(TextLanguages language, bool bRefreshProviders, bool bUpdate)
        {
            Dictionary<string, string> dictPairs = new Dictionary<string, string>();

            List<EventProvider> lstProviders = EventProviderManager.GetEventProviders(bRefreshProviders);
            Dictionary<int, string> dictProviders = new Dictionary<int, string>();
            foreach (EventProvider prov in lstProviders)
            {
                // First attempt to find a string with the DisplayName directly
                string strProv = Resources.StringTable.ResourceManager.GetString(prov.DisplayName);
                if (strProv != null && !strProv.Equals(prov.DisplayName))
                {
                    if (!dictPairs.ContainsKey(prov.DisplayName))
                        dictPairs.Add(prov.DisplayName, strProv);
                    // Only providers with a translation get their display name updated; the last
                    // provider with an ID wins.
                    dictProviders[prov.ID] = strProv;
                    continue;
                }

                // Not found directly, try other common patterns
                if (strProv != null && !dictPairs.ContainsKey(prov.DisplayName))
                    dictPairs.Add(prov.DisplayName, prov.DisplayName);
            }

            // Insert or update
            if (bUpdate)
                TextDataManager.InsertOrUpdateTexts(dictPairs, language, TextTypes.Service);
            else
            {
                // Without bUpdate, texts are written only when the stored count differs, as for
                // parameters.
                if (TextDataManager.GetCount(language, TextTypes.Service) != dictPairs.Count)
                    TextDataManager.InsertTexts(dictPairs, language, TextTypes.Service);
            }

            // update display names in admin Portal (only in English version)
            if (language == TextLanguages.English)
                EntityDataManager.UpdateDisplayNames(dictProviders, EntityTypes.EventProvider);
        }

        /// <summary>
        /// Populate modules
        /// </summary>
        /// <param name="language"></param>
        /// <param name="bRefreshModules"></param>
        public static void PopulateModules(TextLanguages language, bool bRefreshModules, bool bUpdate)
        {
            Dictionary<string, string> dictPairs = new Dictionary<string, string>();

            List<ModuleUIInfo> lstModules = ModuleManager.GetModules(bRefreshModules);
            Dictionary<int, string> dictModules = new Dictionary<int, string>();
            foreach (Evtaria.Models.Modules.ModuleInfo module in lstModules)
            {
                // First attempt to find a string with the DisplayName directly
                string strModuleName = StringFormatter.ResolveString(Resources.Modules.ResourceManager, module.DisplayName);
                // Module names are stored under TextTypes.EventProvider, the same text type used
                // for event providers and read back by LoadModuleTexts.
                if (strModuleName != null && !strModuleName.Equals(module.DisplayName))
                {
                    if (!dictPairs.ContainsKey(module.DisplayName))
                        dictPairs.Add(module.DisplayName, strModuleName);
                    dictModules[module.Id] = strModuleName;
                }

                // Description, long description and tags are each stored only when the resource
                // lookup gives something different from the key; the first entry for a key wins.
                string strDescriptionTag = StringFormatter.ResolveString(Resources.Modules.ResourceManager, module.Description);
                if (strDescriptionTag != null && !strDescriptionTag.Equals(module.Description))
                    if (!dictPairs.ContainsKey(module.Description))
                        dictPairs.Add(module.Description, strDescriptionTag);

                string strDescriptionLongTag = StringFormatter.ResolveString(Resources.Modules.ResourceManager, module.DescriptionLong);
                if (strDescriptionLongTag != null && !strDescriptionLongTag.Equals(module.DescriptionLong))
                    if (!dictPairs.ContainsKey(module.DescriptionLong))
                        dictPairs.Add(module.DescriptionLong, strDescriptionLongTag);

                string strTagsTag = StringFormatter.ResolveString(Resources.Modules.ResourceManager, module.Tags);
                if (strTagsTag != null && !strTagsTag.Equals(module.Tags))
                    if (!dictPairs.ContainsKey(module.Tags))
                        dictPairs.Add(module.Tags, strTagsTag);
            }

            // Insert or update
            if (bUpdate)
                TextDataManager.InsertOrUpdateTexts(dictPairs, language, TextTypes.Service);
            else
            {
                if (TextDataManager.GetCount(language, TextTypes.Service) != dictPairs.Count)
                    TextDataManager.InsertTexts(dictPairs, language, TextTypes.Service);
            }

            // update display names in admin Portal (only in English version)
            if (language == TextLanguages.English)
                EntityDataManager.UpdateDisplayNames(dictModules, EntityTypes.EventProvider);
        }

        /// <summary>
        /// Populate queues
        /// </summary>
        /// <returns>Returns the information if the populating of queues was sucessfull or not.</returns>
        public static bool PopulateQueues(TextLanguages language, bool bUpdate)
        {
            Dictionary<string, ComponentInformation> components = ComponentManagerProxy.Instance.GetAllComponents();
            // No components means no queue texts can be built; returning false makes PopulateTexts
            // stop before parameters and providers.
            if (components == null || (components != null && components.Count == 0))
                return false;

            Dictionary<string, string> dictPairs = new Dictionary<string, string>();

            // Tribute to History...
            ModulePathInfo mpin = ModulePathManager.GetModulePathInfo("WebPortal");
            // The WebPortal module is added under a fixed key before the components, so a
            // component yielding the same key is skipped.
            if (mpin.Module != null)
                dictPairs.Add("//q:mmserver-cfg/WebPortal", mpin.ModuleDisplay);

            foreach (string key in components.Keys)
            {
                ComponentInformation component = components[key];
                ModulePathInfo mpi = ModulePathManager.GetModulePathInfo(key);
                if (mpi.Module != null)
                {
                    string moduleName = mpi.ModuleDisplay;
                    if (!string.IsNullOrEmpty(moduleName))
                    {
                        string strKey;
                        // MessageQueues and DevicePortal
                        if (component.ComponentLocation == ComponentInformation.ComponentLocations.MessageQueues || component.ComponentLocation == ComponentInformation.ComponentLocations.DevicePortal)
                            strKey = "/" + component.Name;
                        else
                            strKey = component.ModulePath;
                        if (!string.IsNullOrEmpty(strKey) && !dictPairs.ContainsKey(strKey))
                            dictPairs.Add(strKey, moduleName);
                    }
                }
            }

            // Insert or update
            if (bUpdate)
                TextDataManager.InsertOrUpdateTexts(dictPairs, language, TextTypes.Queue);
            else
            {
                if (TextDataManager.GetCount(language, TextTypes.Queue) != dictPairs.Count)
                    TextDataManager.InsertTexts(dictPairs, language, TextTypes.Queue);
            }

            return true;
        }

        /// <summary>
        /// Set culture for current thread
        /// </summary>
        /// <param name="culture"></param>
        private static void SetCulture(CultureInfo culture)
        {
            // Both the formatting culture and the UI culture are set, since resource lookups
            // follow CurrentUICulture.
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = culture;
        }

        public static void StartPopulateTextsIfRequired()
        {
            // Nothing starts unless a population was requested and has not yet completed.
            if (!TextsShouldBePopulated || TextsPopulated)
                return;

            // Population runs on a thread-pool thread so the request is not held up while waiting
            // for the server to start.
            Task.Run(() => PopulateTexts());
        }

        public static void PopulateTexts()
        {
            // The lock keeps concurrent starts serial; the second one finds TextsPopulated set and
            // returns.
            lock (m_objPopulatingTextsLock)
            {
                try
                {
                    if (HttpContextManager.GetCurrentHttpContext() == null)
                        return;

                    // Checked again inside the lock, because another run may have finished while
                    // this one waited.
                    if (TextsPopulated)
                        return;

                    // Polls every 200 ms while the component manager is starting; ExitKernelWait
                    // ends the wait once and is reset, and an unlicensed state ends it early.
                    while(ComponentManagerProxy.Instance.IsStartingUp)
                    {
                        if (ExitKernelWait)
                        {
                            ExitKernelWait = false;
                            return;
                        }

                        var moduleStatus = ComponentManagerProxy.Instance.GetModuleSettings();
                        if (moduleStatus?.Licensed == false)
                        {
                            return;
                        }

                        Thread.Sleep(200);
                    }

                    

                    var moduleSettings = ComponentManagerProxy.Instance.GetModuleSettings();
                    // Texts are only written when the settings say licensed; a null setting counts
                    // as not licensed.
                    if (moduleSettings?.Licensed != true)
                    {
                        return;
                    }

                    float textsVersion = TextDataManager.GetTextsVersion();
                    // Stored text versions up to 1.2 require existing texts to be updated rather
                    // than only inserted when counts differ.
                    bool bRefreshRequired = textsVersion <= 1.2f;

                    // Safe culture before initializing strings with correct culture
                    CultureInfo tmpCulture = Thread.CurrentThread.CurrentCulture;

                    CultureInfo cultureEnglish = new CultureInfo("en-US");
                    CultureInfo cultureGerman = new CultureInfo("de-DE");

                    // Populate Module Texts
                    SetCulture(cultureEnglish);
                    PopulateModules(TextLanguages.English, false, bRefreshRequired);
                    SetCulture(cultureGerman);
                    PopulateModules(TextLanguages.German, false, bRefreshRequired);

                    // Queues
                    SetCulture(cultureEnglish);
                    if (!PopulateQueues(TextLanguages.English, bRefreshRequired))
                    {
                        WebDiagnostics.Current.Logger.LogError("Unable to populate English queue texts.");
                        // Any return before the end leaves TextsPopulated false, so a later
                        // StartPopulateTextsIfRequired tries again.
                        return;
                    }

                    SetCulture(cultureGerman);
                    if (!PopulateQueues(TextLanguages.German, bRefreshRequired))
                    {
                        WebDiagnostics.Current.Logger.LogError("Unable to populate German queue texts.");
                        return;
                    }

                    // Parameters
                    SetCulture(cultureEnglish);
                    // Only the English pass refreshes the event providers; the German pass reuses
                    // what that refresh loaded.
                    PopulateParameters(TextLanguages.English, true);

                    List<EventProvider> eventProviders = EventProviderManager.GetEventProviders(false);
                    if (eventProviders.Count == 0)
                    {
                        WebDiagnostics.Current.Logger.LogError("No event providers found to populate texts for.");
                    }

                    SetCulture(cultureGerman);
                    PopulateParameters(TextLanguages.German, false);

                    // Event Providers
                    SetCulture(cultureEnglish);
                    PopulateEventProviders(TextLanguages.English, false, bRefreshRequired);
                    SetCulture(cultureGerman);
                    PopulateEventProviders(TextLanguages.German, false, bRefreshRequired);

                    // Delete duplicates
                    TextDataManager.DeleteDuplicates();

                    SetCulture(tmpCulture);

                    // The version is raised only after all passes succeeded, so a failed run
                    // repeats the full update next time.
                    if (textsVersion <= 1.2f)
                    {
                        TextDataManager.UpdateTextsVersion(1.3f); // Newest Text Version used in 11.0.1.11
                    }

                    // Set last, so a failure anywhere above leaves the flags ready for another
                    // attempt.
                    TextsPopulated = true;
                    TextsShouldBePopulated = false;
                }
                catch (Exception e)
                {
                    // Logging failures are swallowed so the background task never ends with an
                    // unhandled exception.
                    try
                    {
                        WebDiagnostics.Current.HandleException(e, WebExceptionLevel.Error, WebExceptionFlags.WriteToLog);
                    }
                    catch 
                    {
                    }
                }
            }
        }

        #region Newly added methods

        private static readonly TimeSpan ModuleTextsExpireTime = TimeSpan.FromSeconds(30);
        private static DateTime _ModuleTextsLoadedAt = DateTime.MinValue;
        private static Dictionary<TextLanguages, LanguageTexts> _ModuleTexts = null;

        /// <summary>
        /// Clear text cache.
        /// </summary>
        public static void ClearCache()
        {
            // Dropping the dictionary makes the next read reload from the data store.
            _ModuleTexts = null;
        }

        #region ModuleTexts

        /// <summary>
        /// Cached module texts per language.
        /// </summary>
        private static Dictionary<TextLanguages, LanguageTexts> ModuleTexts 
        {
            get 
            {
                // The cache is returned regardless of age; expiry is only checked in GetModuleText
                // when a key is missing.
                if (_ModuleTexts != null)
                    return _ModuleTexts;

                return LoadModuleTexts();
            }
        }

        /// <summary>
        /// Returns all module texts. Also refresh text cache.
        /// </summary>
        /// <returns></returns>
        private static Dictionary<TextLanguages, LanguageTexts> LoadModuleTexts()
        {
            // A duplicate language in the stored texts makes ToDictionary throw.
            _ModuleTexts = TextDataManager.GetTexts(TextTypes.Service).ToDictionary(t => t.Language, t => t);
            _ModuleTextsLoadedAt = DateTime.UtcNow;
            return _ModuleTexts;
        }

        /// <summary>
        /// Service (EventProvider) related description string.
        /// </summary>
        /// <param name="key">String key</param>
        /// <param name="defaultValue">The default value, if there are any problems.</param>
        /// <returns>A value if found. Otherwise null.</returns>
        public static string GetModuleText(TextLanguages lang, string key, string defaultValue = null)
        {
            try
            {
                LanguageTexts langText;
                // A key missing from the cache triggers a reload only if the cache is older than
                // 30 seconds, e.g. loaded at 10:00:00, a miss at 10:00:31 reloads, a miss at
                // 10:00:20 does not.
                if (ModuleTexts.TryGetValue(lang, out langText) && langText.Texts.TryGetValue(key, out string svcDescr))
                    return svcDescr;

                // If 'key' not exists in memory, reload and try again, if needed. 
                if ((_ModuleTextsLoadedAt.Add(ModuleTextsExpireTime) < DateTime.UtcNow) && 
                    LoadModuleTexts().TryGetValue(lang, out langText) && langText.Texts.TryGetValue(key, out svcDescr))
                        return svcDescr;

                // If non-default language, retry with the default one.
                if (lang != TextLanguages.English)
                    return GetModuleText(TextLanguages.English, key, defaultValue);
            }
            catch (Exception ex)
            {
                WebDiagnostics.Current.HandleException(ex, WebExceptionLevel.Error, WebExceptionFlags.WriteToLog);
            }

            // Any failure, or a key missing in English too, gives defaultValue.
            return defaultValue;
        }

        /// <summary>
        /// Service (EventProvider) related description string. Read prefered language from browser.
        /// </summary>
        /// <param name="key">String key</param>
        /// <param name="defaultValue">The default value, if there are any problems.</param>
        /// <returns>A value if found. Otherwise null.</returns>
        public static string GetModuleText(string key, string defaultValue = null)
        {
            return GetModuleText(LanguageManager.GetCurrentUILanguage(), key, defaultValue);
        }
        #endregion
        #endregion
    }
    #endregion
}
