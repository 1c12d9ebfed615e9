using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Evtaria.Configuration.Items;

namespace Evtaria.Web.UI.Modules
{
    /// <summary>
    /// The configuration of one module: its global items and its lists, read with RequestConfig and
    /// written back with Update. A request can also run in the background (StartRequestConfig);
    /// its error is kept until ThrowLastConfigErrorIfAvailable reports it.
    /// </summary>
    public abstract class ModuleConfigurationBase
    {
        protected Dictionary<string, ConfigItemGlobal> m_dictConfigurationItemsGlobal;
        protected Dictionary<string, ConfigItemList> m_dictConfigurationItemsLists;

        private readonly object m_objRequestLock = new object();
        private Thread m_requestThread;
        private Exception m_lastRequestError;

        protected ModuleConfigurationBase(ModuleUIInfo module)
        {
            Module = module;
            ConfigLanguage = Thread.CurrentThread.CurrentCulture;
        }

        public ModuleUIInfo Module { get; private set; }

        /// <summary>
        /// The culture that the configuration was last read in: the texts of the items follow it.
        /// </summary>
        public CultureInfo ConfigLanguage { get; protected set; }

        public DateTime LastConfigRequest { get; protected set; }

        public abstract bool ConfigIsUpToDate { get; }

        public virtual Dictionary<string, ConfigItemGlobal> ConfigurationItemsGlobal
        {
            get
            {
                if (!ConfigIsUpToDate)
                    RequestConfig();
                return m_dictConfigurationItemsGlobal;
            }
        }

        public virtual Dictionary<string, ConfigItemList> ConfigurationItemsLists
        {
            get
            {
                if (!ConfigIsUpToDate)
                    RequestConfig();
                return m_dictConfigurationItemsLists;
            }
        }

        public ConfigItemList GetConfigItemList(string strName)
        {
            Dictionary<string, ConfigItemList> lists = ConfigurationItemsLists;
            ConfigItemList list;
            if (lists != null && lists.TryGetValue(strName, out list))
                return list;
            return null;
        }

        public void RequestConfig()
        {
            RequestConfig(null);
        }

        public abstract void RequestConfig(TimeSpan? tsTimeout);

        public void Update()
        {
            Update(false);
        }

        public abstract void Update(bool bUpdateAndRefresh, TimeSpan? requestTimeout = null, TimeSpan? updateTimeout = null);

        public bool IsConfigRequestRunning
        {
            get
            {
                lock (m_objRequestLock)
                    return m_requestThread != null && m_requestThread.IsAlive;
            }
        }

        /// <summary>
        /// Requests the configuration in the background; a request already running is not started
        /// twice.
        /// </summary>
        public void StartRequestConfig(TimeSpan tsTimeout)
        {
            lock (m_objRequestLock)
            {
                if (m_requestThread != null && m_requestThread.IsAlive)
                    return;

                m_lastRequestError = null;
                LastConfigRequest = DateTime.UtcNow;
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
                m_requestThread = new Thread(() =>
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                    Thread.CurrentThread.CurrentUICulture = uiCulture;
                    try
                    {
                        RequestConfig(tsTimeout);
                    }
                    catch (Exception ex)
                    {
                        lock (m_objRequestLock)
                            m_lastRequestError = ex;
                    }
                });
                m_requestThread.IsBackground = true;
                m_requestThread.Start();
            }
        }

        /// <summary>
        /// Throws, once, the error of the last background request.
        /// </summary>
        public void ThrowLastConfigErrorIfAvailable()
        {
            Exception ex;
            lock (m_objRequestLock)
            {
                ex = m_lastRequestError;
                m_lastRequestError = null;
            }
            if (ex != null)
                throw ex;
        }
    }
}
