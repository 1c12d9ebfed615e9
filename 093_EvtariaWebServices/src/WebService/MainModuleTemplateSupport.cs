/*
 * Keeps a registry of web handlers for the main module, rebuilds it from the module's XML
 * configuration message and writes it back there, and loads each handler's type from plugin
 * assemblies found under the WebHandler directory. A settings load walks the Services list members
 * and, following each member's operation attribute, adds, replaces or removes handlers in the
 * shared list. Every method that touches that list locks on the list itself. Plugin files are
 * copied to and restored from the database as base64 file contents keyed by module, server and the
 * handler's service GUID. Assemblies are inspected in temporary AppDomains. The chosen plugin is
 * then staged through a temp folder into a per-handler execution folder and loaded from there,
 * while license checks and status changes are reported through the message proxy and the module
 * configuration tables.
 */
using System;
using System.IO;
using System.Xml;
using System.Linq;
using System.Text;
using System.Web;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Resources;
using System.Reflection;
using System.IO.Compression;
using System.Security.Principal;
using System.Globalization;

using System.Xml.XPath;
using System.Security.Policy;
using System.Security.Cryptography;

using Evtaria.Xml;
using Evtaria.Messaging;
using Evtaria.Common;
using Evtaria.Common.Helper;
using Evtaria.Common.IO;
using Evtaria.Common.CommLinks;
using Evtaria.Common.ModuleSettings;
using Evtaria.Common.Licensing;
using Evtaria.Common.Reflection;
using Evtaria.Common.Security;

using Evtaria.Modules;
using Evtaria.Modules.Configuration;

using Evtaria.DataAccess.EA.Kernel;
using Evtaria.DataAccess.EA.Modules;
using Evtaria.DataAccess.EA.Database;

using Evtaria.Web.WebRequestHandler;

namespace Evtaria.Web.Services.WebService
{
    /// <summary>
    /// Main module that owns the web handler list. The virtual hooks EnsureWebHandlerServiceID,
    /// OnWebHandlerAdd, OnWebHandlerEdit and OnWebHandlerRemove are called at fixed points of the
    /// settings load, and a derived module can override them to react to each change.
    /// </summary>
    public class MainModuleTemplateSupport : MainModule
    {
        /// <summary>
        /// Backing field for AllowNoneSerializableTypesInTemplateAssemblies; it starts as false and
        /// is only read and written through that property.
        /// </summary>
        private bool m_AllowNoneSerializableTypesInTemplateAssemblies = false;

        /// <summary>
        /// Passes every argument on to the base module unchanged. The only setup added here is the
        /// default handler interface.
        /// </summary>
        public MainModuleTemplateSupport(string strMMServiceName, string strConfigFile, string strMessageQueueName, string strApplicationKeyProxy, string strOppositeServiceAddress, string strLogFolderName)
            : base(strMMServiceName, strConfigFile, strMessageQueueName, strApplicationKeyProxy, strOppositeServiceAddress, strLogFolderName)
        {
            // The default contract that scanned plugin classes must implement. Because the
            // property has a public setter, it can be replaced, but the replacement must happen
            // before the first scan or load for it to take effect there.
            WebRequestHandlerType = typeof(IWebRequestHandler);
        }

        /// <summary>
        /// Interface type that plugins are tested against in three places: FindTypesInAssembly when
        /// listing types, IsTypeInAssembly when searching for a handler's DLL, and IsAssignableFrom
        /// on the created instance.
        /// </summary>
        public Type WebRequestHandlerType
        {
            get;
            set;
        }

        /// <summary>
        /// Root folder that is scanned for plugin DLLs and XSL files, and into which files from the
        /// database are restored. Inside an ASP.NET request it maps the app-relative path
        /// ~/WebHandler/. Without an HttpContext, for example on a background thread, it falls back
        /// to a path relative to the process's current directory. The value is computed on every
        /// call, so code running in and out of a request can see different roots.
        /// </summary>
        public string GenericWebHandlerDir
        {
            get
            {
                if (HttpContext.Current != null && HttpContext.Current.Server != null)
                {
                    return HttpContext.Current.Server.MapPath("~/WebHandler/");
                }
                else
                {
                    return ".\\WebHandler\\\\";
                }
            }
        }

        #region webhandler management

        /// <summary>
        /// Shared handler registry; every read and write locks on this list instance. Its order
        /// matters: SaveSettingsInXMLMessage numbers IDs from 1 in list order, and request routing
        /// returns the first handler that accepts a request.
        /// </summary>
        private List<MMWebHandler> m_listWebHandler = new List<MMWebHandler>();

        /// <summary>
        /// Creates a handler bound to this module. The settings load builds a new one for every
        /// list member, including modify and delete members, where it carries the ID, GUID and
        /// properties read from the message.
        /// </summary>
        protected MMWebHandler GetNewWebHandler()
        {
            return new MMWebHandler(this);
        }

        public bool AllowNoneSerializableTypesInTemplateAssemblies
        {
            get
            {
                return m_AllowNoneSerializableTypesInTemplateAssemblies;
            }
            set
            {
                m_AllowNoneSerializableTypesInTemplateAssemblies = value;
            }
        }

        /// <summary>
        /// Appends without checking for an existing ID or name. If a duplicate gets in, the lookups
        /// below return the first matching entry.
        /// </summary>
        protected void AddWebHandler(MMWebHandler webHandler)
        {
            lock (this.m_listWebHandler)
            {
                this.m_listWebHandler.Add(webHandler);
            }
        }

        /// <summary>
        /// The lookup and the removal each take the lock separately. If no handler has the ID,
        /// nothing happens.
        /// </summary>
        protected void DeleteWebHandler(int nID)
        {
            MMWebHandler webHandler = this.GetWebHandler(nID);
            if (webHandler != null)
            {
                lock (this.m_listWebHandler)
                {
                    this.m_listWebHandler.Remove(webHandler);
                }
            }
        }

        /// <summary>
        /// Same as the ID overload, but matches on Name. If several handlers share a name, only the
        /// first is removed.
        /// </summary>
        protected void DeleteWebHandler(string strName)
        {
            MMWebHandler webHandler = this.GetWebHandler(strName);
            if (webHandler != null)
            {
                lock (this.m_listWebHandler)
                {
                    this.m_listWebHandler.Remove(webHandler);
                }
            }
        }

        /// <summary>
        /// Linear search under the lock; returns the first handler whose ID matches, or null when
        /// none does.
        /// </summary>
        public MMWebHandler GetWebHandler(int nID)
        {
            lock (this.m_listWebHandler)
            {
                foreach (MMWebHandler webHandler in this.m_listWebHandler)
                {
                    if (webHandler.ID == nID)
                    {
                        return webHandler;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The name comparison uses string equality, so it is ordinal and case-sensitive: "Orders"
        /// does not match "orders".
        /// </summary>
        public MMWebHandler GetWebHandler(string strName)
        {
            lock (this.m_listWebHandler)
            {
                foreach (MMWebHandler webHandler in this.m_listWebHandler)
                {
                    if (webHandler.Name == strName)
                    {
                        return webHandler;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Routes an incoming request. Each handler is asked in list order whether it can handle
        /// the context, and the first one that answers yes is returned; null means no handler
        /// accepts the request. CanHandleRequest runs while the list lock is held, so all other
        /// registry access waits until the search is done.
        /// </summary>
        public MMWebHandler GetWebHandler(HttpContext httpContext)
        {
            lock (this.m_listWebHandler)
            {
                foreach (MMWebHandler webHandler in this.m_listWebHandler)
                {
                    if (webHandler.CanHandleRequest(httpContext))
                    {
                        return webHandler;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Returns a snapshot array copied under the lock. Callers can iterate it without holding
        /// the lock, but the handler objects in it are the same live instances that stay in the
        /// list.
        /// </summary>
        public MMWebHandler[] GetAllWebHandler()
        {
            lock (m_listWebHandler)
            {
                MMWebHandler[] arrWebHandler = new MMWebHandler[this.m_listWebHandler.Count];
                this.m_listWebHandler.CopyTo(arrWebHandler);
                return arrWebHandler;
            }
        }

        /// <summary>
        /// Replaces the handler that has the given ID at the same position, so it keeps its place
        /// in routing order and its number on the next save. Only the first match is replaced, and
        /// if nothing matches the list is left unchanged.
        /// </summary>
        protected void EditWebHandler(int nID, MMWebHandler newWebHandler)
        {
            lock (this.m_listWebHandler)
            {
                for (int i = 0; i < this.m_listWebHandler.Count; i++)
                {
                    if (this.m_listWebHandler[i].ID == nID)
                    {
                        this.m_listWebHandler.RemoveAt(i);
                        this.m_listWebHandler.Insert(i, newWebHandler);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same in-place replacement as above, but the match is an ordinal, case-sensitive
        /// comparison on Name.
        /// </summary>
        protected void EditWebHandler(string strName, MMWebHandler newWebHandler)
        {
            lock (this.m_listWebHandler)
            {
                for (int i = 0; i < this.m_listWebHandler.Count; i++)
                {
                    if (this.m_listWebHandler[i].Name == strName)
                    {
                        this.m_listWebHandler.RemoveAt(i);
                        this.m_listWebHandler.Insert(i, newWebHandler);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Empties the registry only. The removed handlers are not exited and no hooks are called.
        /// </summary>
        protected void ClearWebHandlers()
        {
            lock (this.m_listWebHandler)
            {
                this.m_listWebHandler.Clear();
            }
        }

        /// <summary>
        /// Count read under the lock. The license check compares it against the MaxServices limit.
        /// </summary>
        protected int GetNumberOfWebHandlers()
        {
            lock (this.m_listWebHandler)
            {
                return this.m_listWebHandler.Count;
            }
        }

        /// <summary>
        /// Called during the settings load when a member has no usable GUID, or when it is added at
        /// runtime. The load marks the config file as changed right after this call, so whatever
        /// ServiceID an override assigns is saved. The base version does nothing, and the handler
        /// keeps Guid.Empty.
        /// </summary>
        protected virtual void EnsureWebHandlerServiceID(MMWebHandler webHandler)
        {
        }

        /// <summary>
        /// Called after the new handler's Init and before it is put into the list, so lookups and
        /// request routing cannot reach it yet. bLoadFromFile receives the load's bLoadConfig flag.
        /// </summary>
        protected virtual void OnWebHandlerAdd(MMWebHandler webHandler, bool bLoadFromFile)
        {
        }

        /// <summary>
        /// Called before a deleted handler is exited. An exception thrown here is logged as a
        /// warning, and the exit and removal still go ahead.
        /// </summary>
        protected virtual void OnWebHandlerRemove(MMWebHandler webHandler)
        {
        }

        /// <summary>
        /// Called after the replacement has been initialised and the old handler has been exited,
        /// but before the list entry is swapped.
        /// </summary>
        protected virtual void OnWebHandlerEdit(MMWebHandler webHandlerOld, MMWebHandler webHandlerNew)
        {
        }

        #endregion webhandler management

        #region web MM settings migration

        /// <summary>
        /// Applies the Services list of a config message to the live registry. When bLoadConfig is
        /// true, the registry is cleared and every member is tagged operation="add", so the whole
        /// list is rebuilt. Otherwise only members that already carry an add, modify or delete
        /// operation change anything. The method returns false only when the base load fails, and
        /// in that case nothing here has run.
        /// </summary>
        public override bool LoadSettingsFromXMLMessage(CXMLMessage xmlMessage, bool bLoadConfig, Evtaria.DataAccess.EA.Database.ModuleConfigurationUpdate configUpdate)
        {
            if (!base.LoadSettingsFromXMLMessage(xmlMessage, bLoadConfig, configUpdate))
            {
                return false;
            }

            // delete 'new' web handler list
            xmlMessage.RemoveConfigParam(this.MMServiceName, "WebHandlers");

            // Becomes true when any handler's GUID had to be assigned. It triggers a rewrite of
            // the config file at the end of the load.
            bool bFileChanged = false;

            //
            // read web handler from configuration/database
            //
            if (bLoadConfig)
            {
                // A full load starts from an empty registry before the members are re-added one by
                // one.
                lock (this.m_listWebHandler)
                {
                    this.m_listWebHandler.Clear();
                }

                // XPath positions start at 1. AddAttribute returning false means list_member[i]
                // does not exist, which ends the tagging. At most 999 members are visited.
                for (int i = 1; i < 1000; i++)
                {
                    string strXmlPath = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"Services\"]/value/list_member[{1}]";
                    if (!xmlMessage.AddAttribute(string.Format(strXmlPath, this.MMServiceName, i), "operation", "add"))
                    {
                        break;
                    }
                }
            }
            // Walks the members by position and stops at the first one whose id reads as -1. The
            // same limit of 999 members applies as above.
            for (int i = 1; i < 1000; i++)
            {
                int nID = 0;
                string strXmlPath = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"Services\"]/value/list_member[{1}]/@id";
                nID = xmlMessage.GetNodeIntValue(string.Format(strXmlPath, this.MMServiceName, i));
                if (nID == -1)
                {
                    break;
                }
                string strOperation = xmlMessage.GetNodeValue(string.Format("mm_message/mm_config[@group=\"{0}\"]/param[@name=\"Services\"]/value/list_member[{1}]/@operation", this.MMServiceName, i));

                // A new handler object is built for every member whatever its operation. For add
                // it is registered, for modify it becomes the replacement, and for delete only its
                // ID and GUID are used.
                MMWebHandler webHandler = GetNewWebHandler();
                webHandler.ID = nID;
                webHandler.Name = xmlMessage.GetConfigListItemString(this.MMServiceName, "Services", i, "Name");
                // IsActive is true only when the Active value is exactly 1; 0, a missing value or
                // any other number gives false.
                webHandler.IsActive = (xmlMessage.GetConfigListItemInt(this.MMServiceName, "Services", i, "Active") .Equals(1));

                // If the guid attribute does not parse, TryParse leaves guid as Guid.Empty. The
                // check below then treats it the same as a missing GUID.
                string strGuid = xmlMessage.GetNodeValue(string.Format("mm_message/mm_config[@group=\"{0}\"]/param[@name=\"Services\"]/value/list_member[{1}]/@guid", this.MMServiceName, i));
                if (!string.IsNullOrEmpty(strGuid))
                {
                    Guid guid;
                    Guid.TryParse(strGuid, out guid);
                    webHandler.ServiceID = guid;
                }

                // Example: a member without a guid attribute, or one added at runtime (operation
                // add while bLoadConfig is false), goes through EnsureWebHandlerServiceID and
                // forces the file to be saved. During a full load, a member with a valid guid does
                // neither.
                if (webHandler.ServiceID.Equals(Guid.Empty) || (strOperation == "add" && bLoadConfig == false))
                {
                    // missing or new service id, save config
                    EnsureWebHandlerServiceID(webHandler);
                    bFileChanged = true;
                }

                // read all additional properties of the list member
                NameValueCollection pc = webHandler.GetProperties();
                // The property names come from the handler itself, not from the XML. Each value is
                // looked up by the handler's Name rather than by the index i. A missing value is
                // stored as an empty string, never null.
                foreach (string strName in pc.AllKeys)
                {
                    string strValue = xmlMessage.GetConfigListItemString(MMServiceName, "Services", "Name", webHandler.Name, strName);
                    pc[strName] = strValue == null ? "" : strValue;
                }

                // Add: apply the properties, restore plugin files when the message comes with a
                // stored configuration update, then initialise. The Init argument is true only for
                // a runtime add that has no configUpdate.
                if (strOperation == "add")
                {
                    webHandler.SetProperties(pc);

                    if (configUpdate != null)
                    {
                        // This runs before Init, so the files from the update are already under
                        // GenericWebHandlerDir when Init executes.
                        this.RestoreWebHandlerFilesFromDatabase(configUpdate, webHandler);
                    }

                    webHandler.Init(!bLoadConfig && configUpdate == null);

                    // The hook runs before AddWebHandler, so while it runs the handler is not in
                    // the list yet.
                    OnWebHandlerAdd(webHandler, bLoadConfig);

                    AddWebHandler(webHandler);
                    OnNewServiceStatus(webHandler, webHandler.Status, webHandler.StatusDescription);
                }
                else if (strOperation == "modify")
                {
                    // Modify: the current handler is looked up by ID, and its service GUID is
                    // carried over to the replacement. That keeps the database rows keyed by that
                    // GUID attached to the handler.
                    MMWebHandler oldWebHandler = GetWebHandler(webHandler.ID);
                    webHandler.SetProperties(pc);
                    webHandler.ServiceID = oldWebHandler.ServiceID;

                    if (configUpdate != null)
                    {
                        this.RestoreWebHandlerFilesFromDatabase(configUpdate, webHandler);
                    }

                    // The replacement is initialised before the old handler is exited, so for a
                    // short time both instances exist.
                    webHandler.Init(configUpdate == null);

                    oldWebHandler.Exit(false);
                    OnWebHandlerEdit(oldWebHandler, webHandler);

                    // Puts the replacement at the old handler's list position.
                    EditWebHandler(webHandler.ID, webHandler);
                    OnNewServiceStatus(webHandler, webHandler.Status, webHandler.StatusDescription);
                }
                else if (strOperation == "delete")
                {
                    // Delete: if a handler with this ID is registered, it is run through the hook
                    // and exited. It is then removed from the list, and its status row is deleted
                    // using the GUID carried by the message member.
                    MMWebHandler webHandlerRemove = GetWebHandler(webHandler.ID);
                    if (webHandlerRemove != null)
                    {
                        try
                        {
                            OnWebHandlerRemove(webHandlerRemove);
                        }
                        catch (Exception e)
                        {
                            Logger.LogWarn(this, "OnWebHandlerRemove", "", Logger.FormatExceptionLogString(e));
                        }
                        webHandlerRemove.Exit(false);
                    }

                    DeleteWebHandler(webHandler.ID);
                    RemoveServiceStatus(webHandler);
                }
            }

            // Saves the whole message to the module's config file. That includes the operation
            // attributes set above and the removal of the WebHandlers param.
            if (bFileChanged)
            {
                xmlMessage.SaveToFile(ConfigFilePath);
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the Services list from the live registry. All existing list_member elements are
        /// removed, then one element is appended per handler with its id, its guid and a
        /// param/value pair for each property. IDs are renumbered 1..n in list order on every save,
        /// so a handler's ID can change. Example: handlers with IDs 1, 3 and 4 are saved as 1, 2
        /// and 3.
        /// </summary>
        public override bool SaveSettingsInXMLMessage(CXMLMessage xmlMessage)
        {
            if (!base.SaveSettingsInXMLMessage(xmlMessage))
            {
                return false;
            }

            string strXPath = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"Services\"]/value";
            // The empty loop repeats until RemoveElement reports false, which clears every
            // list_member under the Services value node.
            while (xmlMessage.RemoveElement(string.Format(strXPath, this.MMServiceName), "list_member")) { }

            lock (this.m_listWebHandler)
            {
                XmlDocument xmlDocument = xmlMessage.GetXmlDocument();
                int i = 1;
                foreach (MMWebHandler webHandler in this.m_listWebHandler)
                {
                    // reassign ids
                    webHandler.ID = i++;

                    XmlElement xmlListMember = xmlDocument.CreateElement("list_member");
                    xmlListMember.SetAttribute("id", webHandler.ID.ToString());
                    xmlListMember.SetAttribute("guid", webHandler.ServiceID.ToString());

                    //
                    // add all 'real' properties
                    //
                    NameValueCollection pc = new NameValueCollection();
                    // Active and Name are added first and the handler's own properties after them.
                    // NameValueCollection.Add merges values for a repeated key, so a handler
                    // property also called Name would come out as "a,b".
                    pc.Add("Active", webHandler.IsActive == true ? "1" : "0");
                    pc.Add("Name", webHandler.Name);
                    pc.Add(webHandler.GetProperties());

                    // write all properties
                    foreach (string strName in pc.AllKeys)
                    {
                        XmlElement xmlParam = xmlDocument.CreateElement("param");
                        XmlElement xmlParamValue = xmlDocument.CreateElement("value");
                        xmlParam.SetAttribute("name", strName);
                        xmlParamValue.InnerText = pc[strName];
                        xmlParam.AppendChild(xmlParamValue);
                        xmlListMember.AppendChild(xmlParam);
                    }

                    strXPath = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"Services\"]/value";
                    // The path begins with mm_message, which is the document element itself, so it
                    // is evaluated with a self:: axis from there.
                    xmlDocument.DocumentElement.SelectSingleNode("self::" + string.Format(strXPath, this.MMServiceName), xmlMessage.XmlNamespaceManager).AppendChild(xmlListMember);
                }
            }

            // delete 'new' web handler list
            xmlMessage.RemoveConfigParam(this.MMServiceName, "WebHandlers");

            return true;
        }

        /// <summary>
        /// Override this method to add special config informations to the saved xmlMessage
        /// </summary>
        /// <param name="xmlMessage"></param>
        protected override void AddSpecialConfigInformation(CXMLMessage xmlMessage)
        {
            // Adds data that exists only at runtime on top of the base: the resolved handler
            // directory, the selectable handler types, each handler's dynamic properties and,
            // where a handler provides it, its CommLink metadata. At the end it removes the
            // WebHandlers param, as the load and the save do.
            base.AddSpecialConfigInformation(xmlMessage);

            xmlMessage.SetConfigParamString("WebHandlerDirectory", GenericWebHandlerDir);

            string strXmlPath = "mm_message/mm_config/param[@name=\"Services\"]/value/list_descriptor/param[@name=\"HttpRequestHandler\"]";
            string[] arrGenericWebHandlers = GetAllGenericWebHandlers();
            // The list descriptor's values attribute receives every discovered handler type and
            // XSL file name joined with ';', for example "A.Handler;B.Handler;report.xsl".
            // Building that list scans the directory tree and creates temporary AppDomains on
            // every call.
            xmlMessage.PutAttribute(strXmlPath, "values", string.Join(";", arrGenericWebHandlers));

            // Keyed by GenericWebHandlerDefinition. The first handler of a definition wins, later
            // ones are skipped by ContainsKey, and a null metadata value can be stored.
            Dictionary<string, CommLinkMetaData> listCommLinkMetaData = new Dictionary<string, CommLinkMetaData>();

            lock (this.m_listWebHandler)
            {
                string strXPath;
                // Members are addressed by their id attribute, so the handler IDs must match the
                // ids that are in the message.
                const string strXPathFormat = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"Services\"]/value/list_member[@id=\"{1}\"]/param[@name=\"{2}\"]/value";
                foreach (MMWebHandler webHandler in this.m_listWebHandler)
                {
                    //
                    // add all dynamic informations
                    //
                    NameValueCollection properties = webHandler.GetDynamicProperties();
                    foreach (string name in properties.Keys)
                    {
                        string value = properties[name];

                        strXPath = string.Format(strXPathFormat, this.MMServiceName, webHandler.ID, name);
                        // If the node does not exist yet, SetNodeValue fails, and AddNodeRecursive
                        // then creates the whole path together with the value.
                        if(!xmlMessage.SetNodeValue(strXPath, value))
                        {
                            xmlMessage.AddNodeRecursive(strXPath, value);
                        }
                    }

                    //
                    // add CommLinkMetaData if exists in MMWebHandler
                    //
                    if (webHandler is ICommLinkMetaProvider)
                    {
                        // Any exception from getting the metadata or inserting it is swallowed, so
                        // one handler failing here does not stop the remaining handlers from being
                        // written.
                        try
                        {
                            CommLinkMetaData metaDataWebHandler = ((ICommLinkMetaProvider)webHandler).GetCommLinkMetaData();
                            if (metaDataWebHandler != null)
                            {
                                string strMetaData = metaDataWebHandler.ToXML();

                                if (!string.IsNullOrEmpty(strMetaData))
                                {
                                    strXPath = string.Format(strXPathFormat, this.MMServiceName, webHandler.ID, "CommLinkMetaData");
                                    // The same create-then-write pattern for raw XML: if the node
                                    // is missing, it is created empty and the XML is inserted
                                    // again.
                                    if (!xmlMessage.PutRawXml(strXPath, strMetaData))
                                    {
                                        xmlMessage.AddNodeRecursive(strXPath);
                                        xmlMessage.PutRawXml(strXPath, strMetaData);
                                    }
                                }
                            }

                            if (!listCommLinkMetaData.ContainsKey(webHandler.GenericWebHandlerDefinition))
                            {
                                listCommLinkMetaData.Add(webHandler.GenericWebHandlerDefinition, metaDataWebHandler);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }

            // delete all web handler information from this xml message
            xmlMessage.RemoveConfigParam(this.MMServiceName, "WebHandlers");
        }

        

        #endregion web MM settings migration

        #region module configuration item methods

        /// <summary>
        /// Builds one configuration item per registered handler, all under the list lock. For
        /// handlers with OK health this includes reading their plugin files from disk while the
        /// lock is held.
        /// </summary>
        protected override List<ModuleConfigurationItem> GetModuleConfigurationItems()
        {
            List<ModuleConfigurationItem> items = new List<ModuleConfigurationItem>();
            lock (this.m_listWebHandler)
            {
                foreach (MMWebHandler webHandler in this.m_listWebHandler)
                {
                    ModuleConfigurationItem item = this.GetModuleConfigurationItem(webHandler);
                    items.Add(item);
                }
            }
            return items;
        }

        /// <summary>
        /// Maps a handler onto a database row. QueueStatus is 0 for OK, Starting and Warning health
        /// and -1 for any other. The status text is rendered in both the en-US and de-DE cultures.
        /// The timestamp is UTC with the milliseconds removed.
        /// </summary>
        private ModuleConfigurationItem GetModuleConfigurationItem(MMWebHandler webHandler)
        {
            int queueStatus = -1;
            if (webHandler.ServiceHealth == ServiceHealths.OK || webHandler.ServiceHealth == ServiceHealths.Starting || webHandler.ServiceHealth == ServiceHealths.Warning)
            {
                queueStatus = 0;
            }

            ModuleConfigurationItem configItem = new ModuleConfigurationItem()
            {
                ModuleID = this.ModuleID,
                ServerID = KernelInstanceDataManager.GetCurrentServerInstance().ID,
                ServiceID = webHandler.ServiceID.ToString(),

                Name = webHandler.Name,
                IsActive = webHandler.IsActive,

                Status = webHandler.ServiceHealth.ToString(),
                StatusCode = (int)webHandler.ServiceHealth,
                StatusDescription = webHandler.GetStatusAsString(CultureInfo.GetCultureInfo("en-US")),
                StatusDescription_DE = webHandler.GetStatusAsString(CultureInfo.GetCultureInfo("de-DE")),
                ErrorCode = (int)webHandler.Status,

                QueueStatus = queueStatus,

                LastStatusUpdate = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow),

                Options = 0
            };

            // Only a handler with OK health carries its plugin files. For any other health,
            // UpdateFiles is false and the file list stays empty.
            configItem.UpdateFiles = webHandler.ServiceHealth == ServiceHealths.OK;
            if (configItem.UpdateFiles)
            {
                configItem.ModuleConfigurationItemFiles.AddRange(this.GetModuleConfigurationItemFiles(webHandler).Select(f => new ModuleConfigurationItemFile() { FileContent = f, Options = 0 }));
            }

            return configItem;
        }

        /// <summary>
        /// Override to store update files for module configuration in database.
        /// And add these files to received module configuration 
        /// </summary>
        /// <param name="xmlConfigMessage"></param>
        /// <returns></returns>
        protected override IEnumerable<ModuleConfigurationUpdateFile> GetModuleConfigurationUpdateFiles(CXMLMessage xmlConfigMessage)
        {
            // Parses the incoming message to find Services members marked add or modify, then
            // attaches the current plugin files of each registered handler with that ID. An ID
            // that has no registered handler contributes no files.
            List<ModuleConfigurationUpdateFile> listContent = new List<ModuleConfigurationUpdateFile>();

            Evtaria.Modules.ModuleConfiguration moduleConfiguration = new Evtaria.Modules.ModuleConfiguration();
            moduleConfiguration.FromConfigMessage(xmlConfigMessage);

            List<int> modifyIDList = moduleConfiguration.GetListMemberIDsToModify("Services", ModifyOperation.Modify | ModifyOperation.Add);
            foreach (int nID in modifyIDList)
            {
                // The lookup uses the live registry, and the files are read from that handler's
                // current GenericWebHandlerDir.
                MMWebHandler webHandler = this.GetWebHandler(nID);
                if (webHandler != null)
                {
                    listContent.AddRange(this.GetModuleConfigurationItemFiles(webHandler).Select(f => new ModuleConfigurationUpdateFile() { FileContent = f, ServiceID = webHandler.ServiceID.ToString(), Options = 0 }));
                }
            }

            return listContent;
        }
        
        /// <summary>
        /// Collects a handler's plugin files as base64 FileContent objects. A handler in a
        /// subfolder of the module root contributes every file at the top level of that folder,
        /// with Path set to "folder\file". A handler in the root itself contributes only its main
        /// file, with an empty Path. Read errors are logged, and whatever was gathered so far is
        /// returned.
        /// </summary>
        private List<FileContent> GetModuleConfigurationItemFiles(MMWebHandler webHandler)
        {
            List<FileContent> content = new List<FileContent>();

            // default main web handler plugin file
            string strMainWebHandlerFilePath = webHandler.GenericWebHandlerDir + webHandler.GenericWebHandlerFileName;
            // Joining two strings gives an empty result only when both the directory and the file
            // name are empty or null.
            if (string.IsNullOrEmpty(strMainWebHandlerFilePath))
            {
                return content;
            }

            try
            {
                // Example: with root <root>\ and handler folder <root>\Sub\, the folder branch is
                // taken; a handler folder equal to the root takes the single-file branch. Both
                // comparisons are case-sensitive.
                if (webHandler.GenericWebHandlerDir != this.GenericWebHandlerDir && webHandler.GenericWebHandlerDir.StartsWith(this.GenericWebHandlerDir))
                {
                    // assembly in sub folder, add all files except folder structure
                    DirectoryInfo directory = new DirectoryInfo(webHandler.GenericWebHandlerDir);
                    if (!directory.Exists)
                    {
                        webHandler.Logger.LogError(webHandler, "GetModuleConfigurationContentObjects", webHandler.Name, "Could not read required files for generic web handler {0} to save in database. Directory not found.", webHandler.Name);
                        return content;
                    }

                    // GetFiles without a SearchOption covers only the top level of the folder.
                    // directory.Name is just the last folder name, so a restore recreates
                    // "Sub\file" directly under the root.
                    foreach (FileInfo file in directory.GetFiles("*.*"))
                    {
                        FileContent fileContent = new FileContent()
                        {
                            Name = file.Name,
                            Path = Path.Combine(directory.Name, file.Name),
                            Timestamp = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow),
                            Encoding = 1,
                            Type = 0,
                            Options = 0,
                            Content = Convert.ToBase64String(File.ReadAllBytes(file.FullName))
                        };
                        content.Add(fileContent);
                    }
                }
                else
                {
                    // main web handler plugin file
                    FileInfo file = new FileInfo(strMainWebHandlerFilePath);

                    // save binary file
                    FileContent fileContent = new FileContent()
                    {
                        Name = file.Name,
                        Path = "",
                        Timestamp = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow),
                        Encoding = 1,
                        Type = 0,
                        Options = 0,
                        Content = Convert.ToBase64String(File.ReadAllBytes(file.FullName))
                    };
                    content.Add(fileContent);
                }
            }
            catch (Exception ex)
            {
                webHandler.Logger.LogError(webHandler, "GetModuleConfigurationContentObjects", webHandler.Name, "Could not read required files for generic web handler {0} to save in database {1}", webHandler.Name, webHandler.Logger.FormatExceptionLogString(ex));
            }

            return content;
        }

        /// <summary>
        /// Restore web handler config files from database.
        /// </summary>
        /// <param name="webHandler"></param>
        internal void RestoreWebHandlerFilesFromDatabase(MMWebHandler webHandler)
        {
            // Reads the stored item files for this module, the handler's service GUID and the
            // current server, and writes each one under GenericWebHandlerDir. An empty Path means
            // a root file placed by its Name; otherwise Path is used as the relative location, so
            // "Sub\Handler.dll" becomes <root>\Sub\Handler.dll. Existing files are overwritten and
            // missing folders are created.
            int nServerID = KernelInstanceDataManager.GetCurrentServerInstance().ID;
            List<FileContent> content = ModuleDataManager.GetModuleConfigurationItemFiles(this.ModuleID, webHandler.ServiceID.ToString(), nServerID);

            if (content != null && content.Count > 0)
            {
                foreach (FileContent file in content)
                {
                    string path = string.IsNullOrEmpty(file.Path) ? Path.Combine(this.GenericWebHandlerDir, file.Name) : Path.Combine(this.GenericWebHandlerDir, file.Path);

                    string directory = Path.GetDirectoryName(path);
                    if (!Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    webHandler.Logger.LogDebug(this, "RestoreWebHandlerFilesFromDatabase", webHandler.Name, "Saving web handler file from database to '{0}'...", path);

                    File.WriteAllBytes(path, Convert.FromBase64String(file.Content));
                }

                webHandler.Logger.LogInfo(this, "RestoreWebHandlerFilesFromDatabase", webHandler.Name, "{0} files for web handler {1} from database restored.", content.Count, webHandler.Name);
            }
        }

        /// <summary>
        /// Same write-back as the overload above, except that the files come from a pending
        /// configuration update (configUpdate.ID) and the messages go to the module's logger. The
        /// settings load calls it before the handler's Init.
        /// </summary>
        internal void RestoreWebHandlerFilesFromDatabase(ModuleConfigurationUpdate configUpdate, MMWebHandler webHandler)
        {
            List<FileContent> content = ModuleDataManager.GetModuleConfigurationUpdateFiles(configUpdate.ID, webHandler.ServiceID.ToString());
            if (content != null && content.Count > 0)
            {
                foreach (FileContent file in content)
                {
                    string path = string.IsNullOrEmpty(file.Path) ? Path.Combine(this.GenericWebHandlerDir, file.Name) : Path.Combine(this.GenericWebHandlerDir, file.Path);

                    string directory = Path.GetDirectoryName(path);
                    if (!Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    Logger.LogDebug(this, "RestoreWebHandlerFilesFromDatabase", webHandler.Name, "Saving web handler file from database to '{0}'...", path);

                    File.WriteAllBytes(path, Convert.FromBase64String(file.Content));
                }

                Logger.LogInfo(this, "RestoreWebHandlerFilesFromDatabase", webHandler.Name, "{0} files for web handler {1} from database restored.", content.Count, webHandler.Name);
            }
        }

        #endregion module configuration item methods

        #region helper methods

        /// <summary>
        /// Recursively searches a folder tree for the DLL that contains the handler's
        /// GenericWebHandlerDefinition type implementing WebRequestHandlerType. The ref arguments
        /// carry the best candidate so far across the recursion. A candidate replaces the best when
        /// it is the first find, has a higher version, or has the same version with a newer write
        /// time. Returns null when neither this folder nor its subfolders produced a new best.
        /// </summary>
        private string FindAssemblyPathOfGenericHandler(string strWebHandlerDir, MMWebHandler webHandler, ref AssemblyName assemblyName, ref DateTime dtAssemblyLastWriteTime)
        {
            DirectoryInfo directory = new DirectoryInfo(strWebHandlerDir);
            if (!directory.Exists)
            {
                return null;
            }

            // Types are inspected inside a temporary AppDomain with shadow copying off, so the
            // scanned DLLs can be unloaded together with that domain.
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ShadowCopyFiles = bool.FalseString;
            AppDomain domain = AppDomain.CreateDomain("FindAssemblyPathOfGenericHandler", null, setup);

            string strAssemblyPath = null;
            foreach (FileInfo assemblyFile in directory.GetFiles("*.dll"))
            {
                // A path relative to the module root, used only in log messages: <root>\Sub\X.dll
                // gives "Sub\X.dll".
                string strRelativeAssemblyPath = assemblyFile.FullName.Substring(GenericWebHandlerDir.Length);
                try
                {
                    // A new helper proxy is created in the temporary domain for every DLL.
                    IAssemblyHelper assemblyHelper = (IAssemblyHelper)domain.CreateInstanceAndUnwrap(typeof(AssemblyHelper).Assembly.FullName, typeof(AssemblyHelper).FullName);
                    if (assemblyHelper.IsTypeInAssembly(assemblyFile.FullName, this.WebRequestHandlerType, webHandler.GenericWebHandlerDefinition))
                    {
                        var assemblyNameCurrent = assemblyHelper.GetAssemblyName(assemblyFile.FullName);
                        if (assemblyName != null)
                        {
                            // already found a version of this web handler
                            if (assemblyNameCurrent == null)
                            {
                                webHandler.Logger.LogWarn(webHandler, "FindAssemblyPathOfGenericHandler", webHandler.Name, "Type {0} in assembly \"{1}\" found, but could not determine assembly version.", webHandler.GenericWebHandlerDefinition, strRelativeAssemblyPath);
                                continue;
                            }
                            else if (assemblyName.Version.CompareTo(assemblyNameCurrent.Version) > 0)
                            {
                                // compare assembly version
                                webHandler.Logger.LogWarn(webHandler, "FindAssemblyPathOfGenericHandler", webHandler.Name, "Type {0} in additional assembly \"{1}\" found. Assembly version is older (v{2}), continue searching.", webHandler.GenericWebHandlerDefinition, strRelativeAssemblyPath, assemblyNameCurrent.Version.ToString(4));
                                continue;
                            }
                            else if (assemblyName.Version.CompareTo(assemblyNameCurrent.Version) == 0 && dtAssemblyLastWriteTime.CompareTo(assemblyFile.LastWriteTime) >= 0)
                            {
                                if (dtAssemblyLastWriteTime.CompareTo(assemblyFile.LastWriteTime) > 0)
                                {
                                    // compare last write time
                                    webHandler.Logger.LogWarn(webHandler, "FindAssemblyPathOfGenericHandler", webHandler.Name, "Type {0} in additional assembly \"{1}\" found. Assembly version is equal but last modify time is older ({2} {3}), continue searching.", webHandler.GenericWebHandlerDefinition, strRelativeAssemblyPath, assemblyFile.LastWriteTime.ToShortDateString(), assemblyFile.LastWriteTime.ToShortTimeString());
                                }
                                continue;
                            }
                            else
                            {
                                webHandler.Logger.LogWarn(webHandler, "FindAssemblyPathOfGenericHandler", webHandler.Name, "Type {0} in additional assembly \"{1}\" found. Assembly version is newer (v{2}). Load type from this assembly.", webHandler.GenericWebHandlerDefinition, strRelativeAssemblyPath, assemblyNameCurrent.Version.ToString(4));
                            }
                        }
                        else
                        {
                            // first time load
                            if (assemblyNameCurrent != null)
                            {
                                webHandler.Logger.LogInfo(webHandler, "FindAssemblyPathOfGenericHandler", webHandler.Name, "Type {0} in assembly \"{1}\" (v{2}, {3} {4}) found. Load type from this assembly.", webHandler.GenericWebHandlerDefinition, strRelativeAssemblyPath, assemblyNameCurrent.Version.ToString(4), assemblyFile.LastWriteTime.ToShortDateString(), assemblyFile.LastWriteTime.ToShortTimeString());
                            }
                            else
                            {
                                webHandler.Logger.LogWarn(webHandler, "FindAssemblyPathOfGenericHandler", webHandler.Name, "Type {0} in assembly \"{1}\" ({2} {3}) found, but could not determine assembly version. Load type from this assembly.", webHandler.GenericWebHandlerDefinition, strRelativeAssemblyPath, assemblyFile.LastWriteTime.ToShortDateString(), assemblyFile.LastWriteTime.ToShortTimeString());
                            }
                        }

                        // remember version / path for compare
                        assemblyName = assemblyNameCurrent;
                        // The path and write time are kept for the rest of this loop and, through
                        // the ref arguments, for the callers further up the recursion.
                        strAssemblyPath = assemblyFile.FullName;
                        dtAssemblyLastWriteTime = assemblyFile.LastWriteTime;
                    }
                }
                catch (ReflectionTypeLoadException ex)
                {
                    // A DLL that fails to load is logged as a warning, together with each of its
                    // loader exceptions, and the scan moves on to the next file.
                    string logMsg = MessageMasterProxy.Logger.FormatExceptionLogString(ex, false, -1);
                    MessageMasterProxy.Logger.LogWarn(this, "FindAssemblyPathOfGenericHandler", "", logMsg);
                    foreach (Exception loadException in ex.LoaderExceptions)
                    {
                        logMsg = MessageMasterProxy.Logger.FormatExceptionLogString(loadException, true, -1);
                        MessageMasterProxy.Logger.LogWarn(this, "FindAssemblyPathOfGenericHandler", "", logMsg);
                    }
                }
                catch (FileNotFoundException ex)
                {
                    string strLogMsg = MessageMasterProxy.Logger.FormatExceptionLogString(ex, false, -1);
                    MessageMasterProxy.Logger.LogWarn(this, "FindAssemblyPathOfGenericHandler", "", strLogMsg);
                }
                catch (Exception ex)
                {
                    string logMsg = MessageMasterProxy.Logger.FormatExceptionLogString(ex, true, -1);
                    MessageMasterProxy.Logger.LogWarn(this, "FindAssemblyPathOfGenericHandler", "", logMsg);
                }
            }
            // The domain is unloaded before recursing, so each folder level uses its own temporary
            // domain.
            AppDomain.Unload(domain);

            // search sub directories
            domain = null;
            foreach (DirectoryInfo subdirectory in directory.GetDirectories())
            {
                // The recursion shares the ref best values, so a subfolder returns a path only
                // when it found something better than everything seen before. That path then
                // overrides the one from this level.
                string strAssemblyPathSub = FindAssemblyPathOfGenericHandler(subdirectory.FullName, webHandler, ref assemblyName, ref dtAssemblyLastWriteTime);
                if (strAssemblyPathSub != null)
                {
                    // return the path of the assembly with the highest version
                    strAssemblyPath = strAssemblyPathSub;
                }
            }
            return strAssemblyPath;
        }

        /// <summary>
        /// Entry point: there is no best version yet and the write time is DateTime.MinValue, so
        /// the first match is always taken. The search starts at the module root.
        /// </summary>
        internal string FindAssemblyPathOfGenericHandler(MMWebHandler webHandler)
        {
            AssemblyName assemblyName = null;
            DateTime dtLastWriteTime = DateTime.MinValue;
            return FindAssemblyPathOfGenericHandler(GenericWebHandlerDir, webHandler, ref assemblyName, ref dtLastWriteTime);
        }

        /// <summary>
        /// Lists every selectable handler type under a folder tree: the full names of
        /// WebRequestHandlerType implementations found in DLLs, plus the names of .xsl files.
        /// Duplicates from other DLLs and from subfolders are skipped. A missing folder gives an
        /// empty array, and DLLs that cannot be read are skipped without logging.
        /// </summary>
        protected string[] GetAllGenericWebHandlers(string strWebHandlerDir)
        {
            List<string> types = new List<string>();

            DirectoryInfo directory = new DirectoryInfo(strWebHandlerDir);
            if (!directory.Exists)
            {
                return new string[0];
            }

            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ShadowCopyFiles = bool.FalseString;
            AppDomain domain = AppDomain.CreateDomain("GetAllGenericWebHandlers", null, setup);

            foreach (FileInfo assemblyFile in directory.GetFiles("*.dll"))
            {
                try
                {
                    IAssemblyHelper assemblyHelper = (IAssemblyHelper)domain.CreateInstanceAndUnwrap(typeof(AssemblyHelper).Assembly.FullName, typeof(AssemblyHelper).FullName);

                    foreach (string str in assemblyHelper.FindTypesInAssembly(assemblyFile.FullName, this.WebRequestHandlerType))
                    {
                        if (!types.Contains(str))
                        {
                            types.Add(str);
                        }
                    }
                }
                catch
                {
                    // nothing to do
                }
            }
            AppDomain.Unload(domain);

            domain = null;
            // XSL files are listed by file name only, so <root>\Sub\report.xsl appears as
            // "report.xsl".
            foreach (FileInfo xsltFile in directory.GetFiles("*.xsl"))
            {
                types.Add(xsltFile.Name);
            }

            foreach (DirectoryInfo subdirectory in directory.GetDirectories())
            {
                string[] arrDir = GetAllGenericWebHandlers(subdirectory.FullName);
                if (arrDir != null)
                {
                    foreach (string str in arrDir)
                    {
                        if (!types.Contains(str))
                        {
                            types.Add(str);
                        }
                    }
                }
            }
            return types.ToArray();
        }

        protected string[] GetAllGenericWebHandlers()
        {
            return GetAllGenericWebHandlers(this.GenericWebHandlerDir);
        }

        /// <summary>
        /// Loads the plugin type for a handler in six steps. (1) Find its referenced assemblies in
        /// a temporary domain. (2) Stage the plugin in a unique temp folder: its whole folder if it
        /// sits in a subfolder, otherwise only the DLL, plus any referenced DLL not already
        /// present. (3) Unload the previous instance. (4) Copy the staged files to
        /// &lt;bin&gt;\WebHandler\&lt;Name&gt;. (5) Delete the temp folder. (6) Load the assembly
        /// from the execution folder and create the type. A failure while staging, copying or
        /// loading cleans up the folders and throws ModuleException.
        /// </summary>
        internal void LoadGenericWebHandlerFromAssembly(MMWebHandler webHandler)
        {
            // Full path of the main plugin DLL, for example <root>\Sub\ + Handler.dll.
            string strAssemblyPath = webHandler.GenericWebHandlerDir + webHandler.GenericWebHandlerFileName;
            string strWebHandlerType = webHandler.GenericWebHandlerDefinition;

            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ShadowCopyFiles = bool.FalseString;
            AppDomain domain = AppDomain.CreateDomain("LoadGenericWebHandlerFromAssembly", null, setup);

            string[] assemblies = null;
            try
            {
                IAssemblyHelper assemblyHelper = (IAssemblyHelper)domain.CreateInstanceAndUnwrap(typeof(AssemblyHelper).Assembly.FullName, typeof(AssemblyHelper).FullName);
                // Finding the references runs in a separate domain, so this step does not load the
                // plugin into the current domain.
                assemblies = assemblyHelper.GetReferencedAssemblies(strAssemblyPath);
            }
            catch (Exception ex)
            {
                ModuleException mEx = new ModuleException("Could not determine referenced assemblies of generic web handler", ex);
                HandleException(mEx, ExceptionLevel.Error, ExceptionFlags.None, webHandler);
            }
            finally
            {
                AppDomain.Unload(domain);
                domain = null;
            }

            webHandler.Logger.LogDebug(webHandler, "LoadGenericWebHandlerFromAssembly", webHandler.Name, "{0} referenced assemblies for generic web handler {1} detected.", assemblies.Length, strWebHandlerType);
            webHandler.Logger.LogDebug(webHandler, "LoadGenericWebHandlerFromAssembly", webHandler.Name, "Copy all required files for generic web handler {0} to temporary directory.", strWebHandlerType);

            // Staging root under the user's temp folder. The new GUID subfolder created below it
            // keeps separate loads apart.
            string strSourceDir = Path.GetTempPath() + "WebHandler";
            // PrivateBinPath must be set, because EndsWith is called on it. It is normalised to
            // end with a separator so that file names can be appended to it.
            string strBinPath = AppDomain.CurrentDomain.SetupInformation.PrivateBinPath;
            if (!strBinPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                strBinPath += Path.DirectorySeparatorChar.ToString();
            }

            string strAssemblyName = "";

            // copy all needed files to a temporary directory
            try
            {
                if (!Directory.Exists(strSourceDir))
                {
                    Directory.CreateDirectory(strSourceDir);
                }

                strSourceDir += Path.DirectorySeparatorChar;
                strSourceDir += Guid.NewGuid().ToString();
                if (Directory.Exists(strSourceDir))
                {
                    Directory.Delete(strSourceDir, true);
                }
                Directory.CreateDirectory(strSourceDir);
                strSourceDir += Path.DirectorySeparatorChar;

                // copy assembly with template class
                FileInfo templateAssembly = new FileInfo(strAssemblyPath);
                strAssemblyName = templateAssembly.Name;

                // copy all files in this directory if the assembly is located not in the root web handler directory
                // this is the case, if the web handler is located in a subdirectory
                if (webHandler.GenericWebHandlerDir != this.GenericWebHandlerDir && webHandler.GenericWebHandlerDir.StartsWith(this.GenericWebHandlerDir))
                {
                    IOHelper.CopyDirectory(webHandler.GenericWebHandlerDir, strSourceDir, CopyDirectoryFlags.Recursive | CopyDirectoryFlags.OverwriteAllFiles);
                }
                else
                {
                    templateAssembly.CopyTo(strSourceDir + templateAssembly.Name);
                }

                // copy referenced assemblies
                foreach (string assemblyReferenced in assemblies)
                {
                    FileInfo dllExisting = new FileInfo(assemblyReferenced);
                    // A referenced DLL is staged only when neither the application's bin folder
                    // nor the staging folder already has a file of that name. DLLs shipped in bin
                    // are therefore never copied.
                    if (!File.Exists(strBinPath + dllExisting.Name) && !File.Exists(strSourceDir + dllExisting.Name))
                    {
                        dllExisting.CopyTo(strSourceDir + dllExisting.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                // On a staging failure, the half-filled temp folder is removed before the
                // ModuleException is thrown.
                try
                {
                    Directory.Delete(strSourceDir, true);
                }
                catch 
                {
                    // nothing to do here
                }
                throw new ModuleException(string.Format("Could not copy required files for generic web handler {0} to temporary directory {1}.", strWebHandlerType, strSourceDir), ex );
            }

            // unload old web handler assembly
            UnloadGenericWebHandlerAssembly(webHandler);

            // copy all needed files to the execution directory
            string strTargetDir = strBinPath + "WebHandler" + Path.DirectorySeparatorChar;
            // At this point the old instance and its execution folder are already released, so any
            // failure from here on leaves the handler without an instance.
            webHandler.Logger.LogDebug(webHandler, "LoadGenericWebHandlerFromAssembly", webHandler.Name, "Copy all required files for generic web handler {0} to execution directory {1}.", strWebHandlerType, strTargetDir);
            try
            {
                if (!Directory.Exists(strTargetDir))
                {
                    Directory.CreateDirectory(strTargetDir);
                }
                // Handler names become folder names, so two handlers with the same name share one
                // execution folder.
                strTargetDir += webHandler.Name;

                // OverwriteOlderFiles keeps any newer file that is already in the target folder.
                CopyDirectoryFlags copyFlags = CopyDirectoryFlags.Recursive | CopyDirectoryFlags.OverwriteOlderFiles;
                IOHelper.CopyDirectory(strSourceDir, strTargetDir, copyFlags);
            }
            catch (Exception ex)
            {
                // If the copy fails, both the partly filled execution folder and the temp folder
                // are removed before throwing.
                try
                {
                    Directory.Delete(strTargetDir, true);
                }
                catch 
                {
                    // nothing to do here
                }

                try
                {
                    Directory.Delete(strSourceDir, true);
                }
                catch
                {
                    // nothing to do here
                }
                throw new ModuleException(string.Format("Could not copy required files for web handler {0} to execution directory {1}.", strWebHandlerType, strTargetDir), ex);
            }

            // create instance of web handler
            strTargetDir += Path.DirectorySeparatorChar;
            // The temp copy is no longer needed. If it cannot be deleted, the error goes to
            // HandleException and the load still continues.
            try
            {
                Directory.Delete(strSourceDir, true);
            }
            catch (Exception ex)
            {
                webHandler.Logger.LogWarn(webHandler, "LoadGenericWebHandlerFromAssembly", webHandler.Name, "Copy all required files for generic web handler {0} to executing directory {1}.", strWebHandlerType, strTargetDir);
                ModuleException e = new ModuleException(string.Format("Could not delete temporary directory {0}.", strSourceDir), ex);
                HandleException(e, ExceptionLevel.Error, ExceptionFlags.None, webHandler);
            }

            IWebRequestHandlerBase webRequestHandler = null;
            try
            {
                // The assembly is loaded from the execution copy, not from GenericWebHandlerDir.
                // CreateInstance returns null for an unknown type name, and the GetType call below
                // then ends in the catch block.
                Assembly assemblyWebRequestHandler = Assembly.LoadFrom(strTargetDir + strAssemblyName);
                webRequestHandler = assemblyWebRequestHandler.CreateInstance(strWebHandlerType) as IWebRequestHandlerBase;

                // check interface implementation
                if (!this.WebRequestHandlerType.IsAssignableFrom(webRequestHandler.GetType()))
                {
                    // Example: with the default WebRequestHandlerType, a class implementing only
                    // IWebRequestHandlerBase but not IWebRequestHandler is rejected here.
                    throw new InvalidOperationException(string.Format("Generic web handler {0} does not implement {1}", strWebHandlerType, this.WebRequestHandlerType.FullName));
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Directory.Delete(strTargetDir, true);
                }
                catch
                {
                }

                try
                {
                    Directory.Delete(strTargetDir, true);
                }
                catch
                {
                    // nothing to do here
                }
                throw new ModuleException("Could not load generic web handler " + strWebHandlerType, ex);
            }

            // The execution folder and the instance are recorded only after a fully successful
            // load. UnloadGenericWebHandlerAssembly deletes this folder the next time the handler
            // is unloaded.
            webHandler.GenericWebHandlerExecutionDir = strTargetDir;
            webHandler.GenericWebHandlerInstance = webRequestHandler;
        }

        /// <summary>
        /// Deletion errors are ignored, so a folder whose files are still in use can remain on
        /// disk. The instance and folder fields are cleared either way.
        /// </summary>
        internal void UnloadGenericWebHandlerAssembly(MMWebHandler webHandler)
        {
            if (!string.IsNullOrEmpty(webHandler.GenericWebHandlerExecutionDir))
            {
                try
                {
                    Directory.Delete(webHandler.GenericWebHandlerExecutionDir, true);
                }
                catch
                {
                    // nothing to do here
                }
            }

            webHandler.GenericWebHandlerInstance = null;
            webHandler.GenericWebHandlerExecutionDir = "";
        }

        /// <summary>
        /// Throws LicenseRestrictionException when the handler may not run. A handler whose
        /// instance names a license (an ILicensed or XSL handler) is checked against the kernel's
        /// license answer, including a signature check in signature mode. Any other handler only
        /// counts against the MaxServices limit.
        /// </summary>
        public void VerifyLicenseOfWebHandler(MMWebHandler webHandler)
        {
            string strLicensedProvider = null;

            // check for web request with license verfiy interface
            if(webHandler.GenericWebHandlerInstance is ILicensed)
            {
                strLicensedProvider = (webHandler.GenericWebHandlerInstance as ILicensed).LicenseName;
            }

            // check for XSL web request, which represents all transformed WebRequestHandler
            if (webHandler.GenericWebHandlerInstance is WebRequestHandlerXSL)
            {
                // If an instance is both ILicensed and an XSL handler, the XSL handler's
                // LicenseName wins because it is read second.
                strLicensedProvider = (webHandler.GenericWebHandlerInstance as WebRequestHandlerXSL).LicenseName;                
            }

            if (!string.IsNullOrEmpty(strLicensedProvider))
            {
                // verify that the license allows this handler (license name) and license file is valid (signature)
                string strRequestName = "mmhttpsvr_" + strLicensedProvider;
                CXMLMessage xmlMessage = CXMLMessage.CreateCommandMessage();
                xmlMessage.PutNode("mm_message/mm_header/@service_from", MessageMasterProxy.GetServiceFrom(strLicensedProvider));
                xmlMessage.PutNode("mm_message/mm_header/@subtype", "outbound");
                xmlMessage.PutNode("mm_message/mm_header/@service_to", "/Internal MQ Manager");
                xmlMessage.PutNode("mm_message/mm_command/@name", "GetSubModuleSettings");
                
                // Any transport failure, including a timeout, is reported as a license restriction
                // rather than as a communication error.
                CXMLMessage xmlMessageAnswer;
                try
                {
                    MessageMasterProxy.SendAndReceiveMessage(xmlMessage, out xmlMessageAnswer);
                }
                catch (TimeoutException exc)
                {
                    throw new LicenseRestrictionException(exc.Message);
                }
                catch (Exception exc)
                {
                    throw new LicenseRestrictionException(exc.Message);                    
                }
                // The lookup key is the provider's license name with the "mmhttpsvr_" prefix:
                // license name X gives "mmhttpsvr_X", and that key must be present and marked
                // licensed in the parsed answer.
                string strKeyNameLicenseServiceRestrictions = strRequestName;

                LicenseInfo licenseInfo = new LicenseInfo();
                if (licenseInfo.FromXMLMessage(xmlMessageAnswer, "mmhttpsvr", strKeyNameLicenseServiceRestrictions) != LicenseInfo.ParsingResult.Parsed)
                {
                    throw new LicenseRestrictionException("Invalid response for license check from kernel received.");
                }

                // Signature mode is on only when the first SecurityMode value is exactly
                // "Signature". In that mode the first PublicKey value, if there is one, becomes
                // the verification key.
                bool bUseSignedForm = false;
                string strInputKey = null;

                if (licenseInfo.ModuleLicenses.ContainsKey(strKeyNameLicenseServiceRestrictions) && licenseInfo.ModuleLicenses[strKeyNameLicenseServiceRestrictions].Licensed == true)
                {
                    // check for restrictions
                    ModuleLicense license = licenseInfo.ModuleLicenses[strKeyNameLicenseServiceRestrictions];
                    if(license.Licensed == false)
                    {
                        throw new LicenseRestrictionException(string.Format("Provider with license name {0} is not licensed!", strLicensedProvider));
                    }

                    if (license.ModuleRestrictions.ContainsKey("SecurityMode"))
                    {
                        if (license.ModuleRestrictions["SecurityMode"].Length > 0)
                        {
                            bUseSignedForm = (license.ModuleRestrictions["SecurityMode"][0] == "Signature");
                        }
                    }

                    if (bUseSignedForm)
                    {
                        if (license.ModuleRestrictions.ContainsKey("PublicKey"))
                        {
                            if (license.ModuleRestrictions["PublicKey"].Length > 0)
                            {
                                strInputKey = license.ModuleRestrictions["PublicKey"][0];
                            }
                        }
                    }

                    // handler template can verify license name and restrictions
                    if (webHandler.GenericWebHandlerInstance is ILicensed)
                    {
                        // An ILicensed handler receives the parsed license: clients, recipients,
                        // throughput, its own restrictions and the raw answer. If
                        // VerifyAndHandleLicenseInfo returns false, the check throws.
                        EALicensedProviderLicenseInfo eaLicensedProviderLicenseInfo = new EALicensedProviderLicenseInfo()
                        {
                            LicenseName = strLicensedProvider,                            
                            Licensed = license.Licensed,
                            LicenseRestrictions = license.ModuleRestrictions
                        };

                        EALicenseInfo eaLicenseInfo = new EALicenseInfo()
                        {
                            AllowedClients = licenseInfo.Clients,
                            AllowedRecipients = licenseInfo.Recipients,
                            AllowedThroughput = licenseInfo.Throughput,
                            EALicensedProvider = eaLicensedProviderLicenseInfo,
                            IsLicenseInfoValid = true,
                            RawLicenseInfoMessage = xmlMessageAnswer
                        };

                        if (!(webHandler.GenericWebHandlerInstance as ILicensed).VerifyAndHandleLicenseInfo(eaLicenseInfo))
                        {
                            throw new LicenseRestrictionException(string.Format("Provider template {0} verifies the evtaria license info message with invalid response!", strLicensedProvider));
                        }
                    }
                }
                else
                {
                    throw new LicenseRestrictionException(string.Format("Provider with license name {0} is not licensed!", strLicensedProvider));
                }

                // The signature check runs only after an ILicensed handler has accepted the
                // license info. strInputKey can still be null here if the license gave no
                // PublicKey.
                if (bUseSignedForm)
                {
                    if (!IsValidEvtariaSignature(webHandler, strInputKey))
                    {
                        throw new LicenseRestrictionException("Invalid signature!");
                    }
                }
            }
            else
            {
                // check for max services
                long nMaxWebHandlers = -1;
                // MaxServices is summed over the license; -1 means there is no limit. -1 is also
                // used when there is no module license info or the restriction cannot be read.
                if (MessageMasterProxy.LicenseInfoModule != null && !MessageMasterProxy.LicenseInfoModule.GetRestrictionValueSum("MaxServices", out nMaxWebHandlers))
                {
                    nMaxWebHandlers = -1;
                }
                // Counts the handlers already registered. Example: with a limit of 3 and three
                // handlers in the list, the check throws.
                if (nMaxWebHandlers != -1 && GetNumberOfWebHandlers() >= nMaxWebHandlers)
                {
                    throw new LicenseRestrictionException("No more custom web handlers allowed by license!");
                }
            }
        }

        /// <summary>
        /// An XSL handler verifies its own signature using the key. An ILicensed handler signs the
        /// current UTC timestamp in yyyy-MM-dd HH:mm:ss format, and CryptHelper checks that
        /// signature against the public key. Any other kind of instance is treated as invalid.
        /// </summary>
        private bool IsValidEvtariaSignature(MMWebHandler webHandler, string strPublicKey)
        {
            // check for XSL Handler with signature
            if (webHandler.GenericWebHandlerInstance is WebRequestHandlerXSL)
            {
                return (webHandler.GenericWebHandlerInstance as WebRequestHandlerXSL).VerifySignature(strPublicKey) == WebRequestHandlerXSL.VerifySignatureResult.Valid;
            }

            if (webHandler.GenericWebHandlerInstance is ILicensed)
            {
                string strTimestamp = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
                string strSign = (webHandler.GenericWebHandlerInstance as ILicensed).GenerateSignature(strTimestamp);
                CryptHelper cryptHelper = new CryptHelper();
                return cryptHelper.VerifySignature(strPublicKey, strTimestamp , strSign);
            }

            return false;
        }

        /// <summary>
        /// Applies the base change first, then lets each handler refresh its own log format and
        /// folder. Only the base result decides whether the file changed.
        /// </summary>
        protected override bool UpdateLogFormatAndLogDirectory(ModuleSettings moduleSettings)
        {
            bool bFileChanged = base.UpdateLogFormatAndLogDirectory(moduleSettings);

            lock (this.m_listWebHandler)
            {
                foreach (MMWebHandler webHandler in this.m_listWebHandler)
                {
                    webHandler.UpdateLogFormatAndLogDirectory();
                }
            }

            return bFileChanged;
        }

        #endregion helper methods

        #region service status methods

        /// <summary>
        /// Deletes the handler's status row, keyed by module, current server and service GUID.
        /// Database errors are logged and swallowed, so a delete operation in the settings load
        /// still completes.
        /// </summary>
        private void RemoveServiceStatus(MMWebHandler webHandler)
        {
            try
            {
                int nServerID = KernelInstanceDataManager.GetCurrentServerInstance().ID;
                ModuleDataManager.DeleteModuleConfigurationItem(this.ModuleID, nServerID, webHandler.ServiceID.ToString());
            }
            catch (Exception ex)
            {
                this.Logger.LogError(this, "RemoveServiceStatus", this.MMServiceName, "Error deleting service status for web handler '{0}' from database: {1}", webHandler.Name, Logger.FormatExceptionLogString(ex));
            }
        }

        /// <summary>
        /// Saves the handler's current state to the database and sends an info message, unless
        /// statusNew equals the handler's current Status, in which case nothing happens.
        /// InvalidWebHandler and NotLicensed are sent as error messages, and every other status as
        /// information.
        /// </summary>
        internal void OnNewServiceStatus(MMWebHandler webHandler, MMWebHandler.ServiceStatus statusNew, string strDescription)
        {
            if (webHandler.Status == statusNew && webHandler.Status == MMWebHandler.ServiceStatus.Inactive)
            {
                return;
            }

            if (webHandler.Status == statusNew)
            {
                return;
            }

            // update status in database
            try
            {
                // The row is built from the handler as it is now, which includes reading its
                // plugin files from disk when its health is OK.
                ModuleDataManager.UpdateModuleConfigurationItem(this.GetModuleConfigurationItem(webHandler));
            }
            catch (Exception ex)
            {
                this.Logger.LogError(this, "UpdateServiceStatus", this.MMServiceName, "Error updating service status for web handler '{0}' in database: {1}", webHandler.Name, Logger.FormatExceptionLogString(ex));
            }

            if (string.IsNullOrEmpty(strDescription))
            {
                // When no description is passed in, a default text is built from the string table
                // using the handler's status text.
                strDescription = string.Format(StringTable.HTTPSERVER_SERVICE_NEW_STATUS, webHandler.StatusAsString);
            }

            string strMessageType = (statusNew == MMWebHandler.ServiceStatus.InvalidWebHandler || statusNew == MMWebHandler.ServiceStatus.NotLicensed) ? "error" : "information";

            this.MessageMasterProxy.SendInfoMessage(webHandler, strMessageType, strDescription, Evtaria.Xml.InfoMessages.ErrorCodes.Modules.ServiceStatusChanged, true);
        }
        #endregion service status methods
    }
}
