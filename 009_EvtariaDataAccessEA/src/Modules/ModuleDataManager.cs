using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Modules;
using Evtaria.Modules;
using Evtaria.DataAccess.EA.AccessControl;
using System.Data.Linq;
using Evtaria.Models.AccessControl;
using Evtaria.DataAccess.EA.Kernel;
using Evtaria.DataAccess.EA.Text;
using ModuleConfiguration = Evtaria.DataAccess.EA.Database.ModuleConfiguration;

namespace Evtaria.DataAccess.EA.Modules
{
    /// <summary>
    /// Provides database access methods for modules and their configurations.
    /// </summary>
    public partial class ModuleDataManager : BaseDataManager 
    {
        /// <summary>
        /// Five minutes thirty seconds, i.e. 330 seconds. This class only declares the value and
        /// never reads it. The field is public, static and not readonly, so any caller can change
        /// it for the whole process.
        /// </summary>
        public static TimeSpan LAST_STATUS_UPDATE_FAULT_THRESHOLD = new TimeSpan(0, 5, 30);

        /// <summary>
        /// Resolves a display name for a service ID. The configuration item's own Name is
        /// preferred. If no item exists, or its name is null or empty, the name comes from the
        /// generic Entities table row of type ModuleConfigurationItem with the same reference ID.
        /// Returns null when neither source has a row.
        /// </summary>
        internal static string GetModuleConfigurationItemName(MMEADataContext context, string strServiceId)
        {
            // The match is on ServiceID alone, not on module or server. When several items share
            // the service ID, FirstOrDefault takes one of them in whatever order the database
            // returns.
            string result = context.ModuleConfigurationItems.Where(m => m.ServiceID == strServiceId).Select(m => m.Name).FirstOrDefault();
            if (!string.IsNullOrEmpty(result))
            { return result; }
            return context.Entities.Where(e => e.EntityType == (int) Common.Definitions.EnterpriseAlert.EntityTypes.ModuleService && e.ReferenceID == strServiceId)
                .Select(e => e.Name).FirstOrDefault();
        }

        /// <summary>
        /// Deletes a ModuleConfigurationItem item.
        /// </summary>
        /// <param name="nId"></param>
        public static void DeleteModuleConfigurationItem(int nId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // An unknown ID is a silent no-op. No exception is raised and nothing is
                // submitted.
                ModuleConfigurationItem item = context.ModuleConfigurationItems.FirstOrDefault( c => c.ID == nId);
                if (item != null)
                {
                    context.ModuleConfigurationItems.DeleteOnSubmit(item);
                    context.SubmitChanges();
                }
            }
        }


        /// <summary>
        /// Deletes a ModuleConfigurationItem item.
        /// </summary>
        /// <param name="strQueueName">Queue name the module belongs to.</param>
        /// <param name="strModuleName">Module name.</param>
        /// <param name="strServiceID">Service ID of the module configuration item.</param>
        /// <param name="strServerName">Server name the module belongs to</param>
        [Obsolete("DeleteModuleConfigurationItem(int moduleId, int serverId, string serviceId)", true)]
        public static void DeleteModuleConfigurationItem(string strServiceID, string strQueueName, string strModuleName, string strServerName)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // The server instance is looked up before the module check and is dereferenced
                // further down without a null test. How an unknown server name behaves depends on
                // GetServerInstance.
                Instance ServerInDB = KernelInstanceDataManager.GetServerInstance(context, strServerName);

                Module moduleInDB = GetModule(context, strQueueName, strModuleName);
                if (moduleInDB == null)
                { throw new ApplicationException(string.Format("No Module with Name='{0}', Queue='{1}' in database found.", strModuleName, strQueueName)); }

                // SingleOrDefault throws if more than one row has this server, module and service
                // ID. Callers rely on that triple being unique.
                ModuleConfigurationItem item = context.ModuleConfigurationItems.Where(c => c.ServerID == ServerInDB.ID &&
                                                                                          c.ModuleID == moduleInDB.ID &&
                                                                                          c.ServiceID == strServiceID).SingleOrDefault();
                if (item != null)
                {
                    context.ModuleConfigurationItems.DeleteOnSubmit(item);
                    context.SubmitChanges();
                }
            }
        }


        /// <summary>
        /// Deletes a ModuleConfigurationItem item.
        /// </summary>
        /// <param name="moduleId">Module ID.</param>
        /// <param name="serverId">Server ID</param>
        public static void DeleteModuleConfigurationItem(int moduleId, int serverId, string serviceId)
        {
            // IDs below 1 are rejected before a context is opened, so no query ever runs with 0 or
            // a negative key.
            if (moduleId < 1) 
            {                
                throw new ArgumentNullException("moduleId", "Module ID must be positive."); 
            }

            if (serverId < 1) 
            {                
                throw new ArgumentNullException("serverId", "Server ID must be positive."); 
            }

            // An empty service ID is rejected as well, because it would otherwise match rows
            // stored with an empty ServiceID.
            if (string.IsNullOrEmpty(serviceId))
            {                
                throw new ArgumentNullException("serviceId", "Service ID must not be null or empty."); 
            }

            using (MMEADataContext context = GetDataContext())
            {
                // The lookup is by the full (server, module, service) triple. SingleOrDefault
                // throws if that triple is ever duplicated, and a missing row is a silent no-op.
                var item = context.ModuleConfigurationItems.SingleOrDefault(c => c.ServerID == serverId &&
                                                                                 c.ModuleID == moduleId &&
                                                                                 c.ServiceID == serviceId);
                if (item != null)
                {
                    context.ModuleConfigurationItems.DeleteOnSubmit(item);
                    context.SubmitChanges();
                }
            }
        }


        /// <summary>
        /// Gets a module configuration item.
        /// </summary>
        /// <param name="nId">ID of the module configuration item.</param>
        /// <returns>Instance of the module configuration item.</returns>
        public static ModuleConfigurationItem GetModuleConfigurationItem(int nId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // The entity is returned after the context is disposed. Lazy associations such as
                // Module or files are not available unless already loaded.
                return context.ModuleConfigurationItems.FirstOrDefault(c => c.ID == nId);
            }
        }

        /// <summary>
        /// Gets a module configuration item.
        /// </summary>
        /// <param name="moduleId">ID of the module.</param>
        /// <param name="name">Name of the module configuration item.</param>
        /// <returns>Instance of the module configuration item.</returns>
        public static ModuleConfigurationItem GetModuleConfigurationItem(int moduleId, string name)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return context.ModuleConfigurationItems.FirstOrDefault(c => c.ModuleID == moduleId && c.Name == name);
            }
        }

        /// <summary>
        /// Gets a module configuration item.
        /// </summary>
        /// <param name="moduleId">ID of the module.</param>
        /// <param name="serviceId">Service ID of the module configuration item.</param>
        /// <returns>Instance of the module configuration item.</returns>
        public static ModuleConfigurationItem GetModuleConfigurationItem(int moduleId, Guid serviceId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // The Guid is compared through ToString(), which gives the lowercase hyphenated
                // "D" form. Service IDs stored in another case or format will not match.
                return context.ModuleConfigurationItems.FirstOrDefault(c => c.ModuleID == moduleId && c.ServiceID == serviceId.ToString());
            }
        }

        /// <summary>
        /// Gets all module configuration items of a config type.
        /// </summary>
        /// <param name="configType">Configuration type.</param>
        /// <param name="bActive">Flag if only active items shall be returned.</param>
        /// <returns>All rows of the ModuleConfigurationItem table
        /// where the ConfigType column equals the given argument.</returns>
        public static List<ModuleConfigurationItem> GetModuleConfigurationItems(ConfigurationTypes configType, bool? bActive)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // The list is materialised inside the helper before this using block disposes the
                // context.
                return GetModuleConfigurationItems(dataContext, configType, bActive);
            }
        }


        /// <summary>
        /// The configuration items whose module has the configuration type and whose active flag
        /// matches; a null type or flag filters nothing.
        /// </summary>
        private static List<ModuleConfigurationItem> GetModuleConfigurationItems(MMEADataContext context, ConfigurationTypes? configType, bool? bActive)
        {
            IQueryable<ModuleConfigurationItem> items = context.ModuleConfigurationItems;
            if (configType.HasValue)
                items = items.Where(mci => mci.Module.ConfigurationType == (int)configType.Value);
            if (bActive.HasValue)
                items = items.Where(mci => mci.IsActive == bActive.Value);
            return items.ToList();
        }

        /// <summary>
        /// Gets all module configuration items.
        /// </summary>
        /// <param name="bLoadModule">Flag if the modules shall be loaded.</param>
        /// <returns>All module configuration items.</returns>
        public static List<ModuleConfigurationItem> GetModuleConfigurationItems(bool bLoadModule)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Without this LoadWith the Module association could not be read after the context
                // is disposed. With it, each item arrives with its module already joined.
                if (bLoadModule)
                {
                    DataLoadOptions dlo = new DataLoadOptions();
                    dlo.LoadWith<ModuleConfigurationItem>(mci => mci.Module);
                    // LoadOptions must be assigned before the first query on this context. LINQ to
                    // SQL rejects changes once a query has run.
                    context.LoadOptions = dlo;
                }

                // Null for both the type and the active flag means no filtering. Every
                // configuration item is returned.
                return GetModuleConfigurationItems(context, null, null);
            }
        }


        /// <summary>
        /// Gets all unavailable module configuration items.
        /// </summary>
        /// <param name="nInstanceId">ID of the instance of the module configuration items owning module</param>
        /// <returns>All unavailable module configuration items.</returns>
        public static List<ModuleConfigurationItem> GetUnavailableModuleConfigurationItems(int? nInstanceId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Only active items count. Inactive items are never reported as unavailable,
                // whatever their status code.
                IQueryable<ModuleConfigurationItem> configItems =
                   context.ModuleConfigurationItems.Where(q => q.IsActive == true && q.StatusCode != (int)Evtaria.Modules.ServiceHealths.OK);

                // A null instance ID searches across all servers. A value restricts the search to
                // items bound to that server.
                if (nInstanceId.HasValue)
                {
                    configItems = configItems.Where(q => q.ServerID == nInstanceId);
                }

                return configItems.ToList();
            }
        }


        /// <summary>
        /// Update the saved states of a module configuration items.
        /// </summary>
        /// <param name="listModuleConfigurationItems">Non-database objects of the saved module configuration items.</param>
        /// <param name="strQueueName">Module configuration items queue name.</param>
        /// <param name="strModuleName">Module configuration items module name.</param>
        /// <param name="strServerName">Module configuration items instance name.</param>
        [Obsolete("Use UpdateModuleConfigurationItems(List<ModuleConfigurationItem> listModuleConfigurationItems, int moduleId, int serverId)", true)]
        public static void UpdateModuleConfigurationItems(List<ModuleConfigurationItem> listModuleConfigurationItems, string strQueueName, string strModuleName, string strServerName)
        {
            using (MMEADataContext context = GetDataContext())
            {
                Instance server = KernelInstanceDataManager.GetServerInstance(context, strServerName);

                Module moduleInDB = GetModule(context, strQueueName, strModuleName);
                if (moduleInDB == null)
                { throw new ApplicationException(string.Format("No Module with Name='{0}', Queue='{1}' in database found.", strModuleName, strQueueName)); }

                // Items are matched by the host name of the linked instance, not by server ID.
                IEnumerable<ModuleConfigurationItem> configItemsInDB = context.ModuleConfigurationItems.Where(c => c.ModuleID == moduleInDB.ID && c.Instance.HostName == strServerName);

                // Constructing the list runs the query once and snapshots every stored item for
                // this module and server. Each item that gets matched below is taken out of the
                // list, and whatever remains is deleted. An empty input list therefore deletes all
                // items of the module on that server.
                List<ModuleConfigurationItem> removalList = new List<ModuleConfigurationItem>(configItemsInDB);
                List<ModuleConfigurationItem> createdItems = new List<ModuleConfigurationItem>();

                // The submitted objects are used directly. New ones are attached to the context,
                // while matched ones only donate their values to the tracked row.
                foreach (ModuleConfigurationItem configItem in listModuleConfigurationItems)
                {
                    // find the same module configuration item in the database
                    ModuleConfigurationItem configItemInDB = configItemsInDB.FirstOrDefault(c => c.ServiceID == configItem.ServiceID);
                    if (configItemInDB == null)
                    {
                        // The caller's server and module IDs on a new item are overwritten with
                        // the resolved ones, so only ServiceID and payload fields come from the
                        // caller.
                        configItem.ServerID = server.ID;
                        configItem.ModuleID = moduleInDB.ID;

                        context.ModuleConfigurationItems.InsertOnSubmit(configItem);

                        createdItems.Add(configItem);
                    }
                    else
                    {
                        // Every field except ServiceID, ModuleID and ServerID is copied from the
                        // submission. A null in the submission overwrites the stored value.
                        configItemInDB.IsActive = configItem.IsActive;
                        configItemInDB.Name = configItem.Name;
                        configItemInDB.LastStatusUpdate = configItem.LastStatusUpdate;
                        configItemInDB.Status = configItem.Status;
                        configItemInDB.StatusCode = configItem.StatusCode;
                        configItemInDB.ErrorCode = configItem.ErrorCode;
                        configItemInDB.StatusDescription = configItem.StatusDescription;
                        configItemInDB.StatusDescription_DE = configItem.StatusDescription_DE;
                        configItemInDB.QueueStatus = configItem.QueueStatus;
                        configItemInDB.Options = configItem.Options;

                        // Files are synchronised only when the submission asks for it. Otherwise
                        // the stored files stay untouched even if the submitted collection is
                        // empty.
                        if (configItem.UpdateFiles)
                        {
                            // Snapshot of the stored files. Every file matched by the submission
                            // is crossed off, and what is left at the end is removed.
                            List<ModuleConfigurationItemFile> inDBWOSubmittedList = new List<ModuleConfigurationItemFile>(configItemInDB.ModuleConfigurationItemFiles);
                            // ToArray copies the submitted files first. Adding a file to the
                            // stored item's collection re-parents it, which would otherwise change
                            // the collection while it is being enumerated.
                            foreach (ModuleConfigurationItemFile configItemFile in configItem.ModuleConfigurationItemFiles.ToArray())
                            {
                                // Files are identified by Name plus Path. A file whose path
                                // changed counts as new, and the old entry is dropped as left
                                // over.
                                ModuleConfigurationItemFile configItemFileDB = configItemInDB.ModuleConfigurationItemFiles.Where(f => f.FileContent.Name == configItemFile.FileContent.Name &&
                                                                                                                             f.FileContent.Path == configItemFile.FileContent.Path).FirstOrDefault();
                                if (configItemFileDB == null)
                                {
                                    configItemInDB.ModuleConfigurationItemFiles.Add(configItemFile);
                                }
                                else
                                {
                                    configItemFileDB.FileContent.Encoding = configItemFile.FileContent.Encoding;
                                    // Path is part of the match key, so this assignment writes
                                    // back the value it already has.
                                    configItemFileDB.FileContent.Path = configItemFile.FileContent.Path;
                                    configItemFileDB.FileContent.Content = configItemFile.FileContent.Content;
                                    configItemFileDB.FileContent.Type = configItemFile.FileContent.Type;
                                    configItemFileDB.FileContent.MimeType = configItemFile.FileContent.MimeType;
                                    configItemFileDB.FileContent.Timestamp = configItemFile.FileContent.Timestamp;
                                    configItemFileDB.FileContent.Options = configItemFile.FileContent.Options;

                                    inDBWOSubmittedList.Remove(configItemFileDB);
                                }
                            }
                            // remove all left over configurations files from the database
                            foreach (ModuleConfigurationItemFile leftOverFile in inDBWOSubmittedList)
                            {
                                configItemInDB.ModuleConfigurationItemFiles.Remove(leftOverFile);
                            }
                        }

                        // LINQ to SQL's identity cache hands back the same object that the
                        // snapshot holds. Removal by reference therefore works here.
                        removalList.Remove(configItemInDB); // do not delete this Module Config Item from the DB
                    }
                }

                // remove all module configuration items that were not included in the submission
                if (removalList.Count > 0)
                {
                    // Deletions are only queued. They are sent together with the inserts and
                    // updates in the single SubmitChanges below.
                    context.ModuleConfigurationItems.DeleteAllOnSubmit(removalList);
                }

                // Submit module configuration item changes to the DB
                context.SubmitChanges();

                // submit the scopes for the inserted configuration items
                if (createdItems.Count > 0)
                {
                    // If no default site exists, new items are stored without any site scope.
                    // Existing items never get their scopes changed here.
                    int? defaultSiteId = RoleDataManager.GetDefaultSiteID(context, false);
                    if (defaultSiteId.HasValue)
                    {
                        foreach (ModuleConfigurationItem createdItem in createdItems)
                        {
                            EntityScopeDataManager.AddScope<ModuleConfigurationItemScope>(context, new EntityScope(createdItem.ID, ScopeTypes.Site, defaultSiteId.Value));
                        }
                        // A second round trip writes only the scope rows. If it fails, the items
                        // from the first submit remain without scopes.
                        context.SubmitChanges();
                    }
                }
            }
        }


        /// <summary>
        /// Sets the specified module configuration items for the specified module and instance in the database.
        /// Existing module configuration items will be updated or replaced by the given ones.
        /// Module configuration items that are not included in the list will be deleted.
        /// </summary>
        /// <param name="listModuleConfigurationItems">Module configuration items to save.</param>
        /// <param name="moduleId">ID of the module to save the configuration items of.</param>
        /// <param name="serverId">ID of the instance to save the configuration items of.</param>
        public static void UpdateModuleConfigurationItems(List<ModuleConfigurationItem> listModuleConfigurationItems, int moduleId, int serverId)
        {
            // Same upsert-and-prune logic as the name-based overload, but keyed directly by module
            // and server ID. No lookups are needed.
            if (moduleId < 1)
            {
                throw new ArgumentNullException("moduleId", "Module ID must be positive.");
            }

            if (serverId < 1)
            {
                throw new ArgumentNullException("serverId", "Server ID must be positive.");
            }

            using (MMEADataContext context = GetDataContext())
            {
                // This is a deferred query. The list below executes it once, and FirstOrDefault in
                // the loop executes it again per submitted item.
                var configItemsInDB = context.ModuleConfigurationItems.Where(c => c.ModuleID == moduleId && c.ServerID == serverId);

                // Snapshot of all stored items for this module and server. Items left in it after
                // the loop are deleted, so passing an empty list removes every item of this pair.
                List<ModuleConfigurationItem> removalList = new List<ModuleConfigurationItem>(configItemsInDB);
                List<ModuleConfigurationItem> createdItems = new List<ModuleConfigurationItem>();

                foreach (ModuleConfigurationItem configItem in listModuleConfigurationItems)
                {
                    // find the same module configuration item in the database
                    ModuleConfigurationItem configItemInDB = configItemsInDB.FirstOrDefault(c => c.ServiceID == configItem.ServiceID);
                    if (configItemInDB == null)
                    {
                        // IDs on a new item are forced to the target module and server, whatever
                        // the caller set.
                        configItem.ServerID = serverId;
                        configItem.ModuleID = moduleId;

                        context.ModuleConfigurationItems.InsertOnSubmit(configItem);

                        createdItems.Add(configItem);
                    }
                    else
                    {
                        // All payload fields are overwritten. The key fields ServiceID, ModuleID
                        // and ServerID stay as stored.
                        configItemInDB.IsActive = configItem.IsActive;
                        configItemInDB.Name = configItem.Name;
                        configItemInDB.LastStatusUpdate = configItem.LastStatusUpdate;
                        configItemInDB.Status = configItem.Status;
                        configItemInDB.StatusCode = configItem.StatusCode;
                        configItemInDB.ErrorCode = configItem.ErrorCode;
                        configItemInDB.StatusDescription = configItem.StatusDescription;
                        configItemInDB.StatusDescription_DE = configItem.StatusDescription_DE;
                        configItemInDB.QueueStatus = configItem.QueueStatus;
                        configItemInDB.Options = configItem.Options;

                        // Files are only synchronised when the submitted item requests it.
                        if (configItem.UpdateFiles)
                        {
                            // Stored files not matched by Name and Path below are removed after
                            // the loop.
                            List<ModuleConfigurationItemFile> inDBWOSubmittedList = new List<ModuleConfigurationItemFile>(configItemInDB.ModuleConfigurationItemFiles);
                            // The files are copied to an array because adding a file to another
                            // item's collection moves it out of the collection being iterated.
                            foreach (ModuleConfigurationItemFile configItemFile in configItem.ModuleConfigurationItemFiles.ToArray())
                            {
                                // Matching uses Name and Path together, so the Path copy below
                                // never changes a matched file.
                                ModuleConfigurationItemFile configItemFileDB = configItemInDB.ModuleConfigurationItemFiles.Where(f => f.FileContent.Name == configItemFile.FileContent.Name &&
                                                                                                                             f.FileContent.Path == configItemFile.FileContent.Path).FirstOrDefault();
                                if (configItemFileDB == null)
                                {
                                    configItemInDB.ModuleConfigurationItemFiles.Add(configItemFile);
                                }
                                else
                                {
                                    configItemFileDB.FileContent.Encoding = configItemFile.FileContent.Encoding;
                                    configItemFileDB.FileContent.Path = configItemFile.FileContent.Path;
                                    configItemFileDB.FileContent.Content = configItemFile.FileContent.Content;
                                    configItemFileDB.FileContent.Type = configItemFile.FileContent.Type;
                                    configItemFileDB.FileContent.MimeType = configItemFile.FileContent.MimeType;
                                    configItemFileDB.FileContent.Timestamp = configItemFile.FileContent.Timestamp;
                                    configItemFileDB.FileContent.Options = configItemFile.FileContent.Options;

                                    inDBWOSubmittedList.Remove(configItemFileDB);
                                }
                            }
                            // remove all left over configurations files from the database
                            foreach (ModuleConfigurationItemFile leftOverFile in inDBWOSubmittedList)
                            {
                                configItemInDB.ModuleConfigurationItemFiles.Remove(leftOverFile);
                            }
                        }

                        // This is the tracked instance held in removalList, so it is kept rather
                        // than deleted.
                        removalList.Remove(configItemInDB); // do not delete this Module Config Item from the DB
                    }
                }

                // remove all module configuration items that were not included in the submission
                if (removalList.Count > 0)
                {
                    context.ModuleConfigurationItems.DeleteAllOnSubmit(removalList);
                }

                // Submit module configuration item changes to the DB
                context.SubmitChanges();

                // submit the scopes for the inserted configuration items
                if (createdItems.Count > 0)
                {
                    // Scopes are added only for rows created in this call, and only when a default
                    // site exists.
                    int? defaultSiteId = RoleDataManager.GetDefaultSiteID(context, false);
                    if (defaultSiteId.HasValue)
                    {
                        foreach (ModuleConfigurationItem createdItem in createdItems)
                        {
                            EntityScopeDataManager.AddScope<ModuleConfigurationItemScope>(context, new EntityScope(createdItem.ID, ScopeTypes.Site, defaultSiteId.Value));
                        }
                        // Scopes go in a separate submit because they need the item IDs generated
                        // by the previous one.
                        context.SubmitChanges();
                    }
                }
            }
        }


        /// <summary>
        /// Deletes the module configuration items of the specified module and instance
        /// whose service IDs are not included in the given list.
        /// </summary>
        /// <param name="moduleId">ID of the module to delete the configuration items of.</param>
        /// <param name="serverId">ID of the instance to delete the configuration items of.</param>
        /// <param name="serviceIds">Service IDs of the module configuration items to keep.</param>
        public static void DeleteModuleConfigurationItemsExcept(int moduleId, int serverId, List<string> serviceIds)
        {
            // IDs must be 1 or greater before the delete query runs.
            if (moduleId < 1)
            {
                throw new ArgumentNullException("moduleId", "Module ID must be positive.");
            }

            if (serverId < 1)
            {
                throw new ArgumentNullException("serverId", "Server ID must be positive.");
            }

            using (MMEADataContext context = GetDataContext())
            {
                // Contains becomes a SQL IN over the given service IDs. An empty list deletes
                // every item of this module and server. The list itself must not be null.
                var configItemsToDelete = context.ModuleConfigurationItems.Where(c => c.ModuleID == moduleId &&
                                                                                      c.ServerID == serverId &&
                                                                                      !serviceIds.Contains(c.ServiceID)).ToList();

                // Nothing is submitted when there is nothing to delete.
                if (configItemsToDelete.Count > 0)
                {
                    context.ModuleConfigurationItems.DeleteAllOnSubmit(configItemsToDelete);

                    // Submit module configuration item changes to the DB
                    context.SubmitChanges();
                }
            }
        }


        /// <summary>
        /// Deletes all submodules of the given queue except those with the specified names.
        /// </summary>
        /// <param name="queue"></param>
        /// <param name="moduleNames"></param>
        public static void DeleteSubModulesExcept(string queue, List<string> moduleNames)
        {
            // A null or empty queue is rejected. Because of that, modules with no queue are never
            // touched here.
            if (string.IsNullOrEmpty(queue))
            {
                throw new ArgumentNullException("queue", "Queue must not be null or empty.");
            }
            
            using (MMEADataContext context = GetDataContext())
            {
                // Only modules with the CanBeSubmodule bit set are candidates. Other modules in
                // the queue survive even when their names are absent from the list. An empty name
                // list deletes all submodules of the queue.
                var modulesToDelete = context.Modules.Where(m => m.QueueName == queue &&
                                                                 (m.Options & (int)Evtaria.Modules.ModuleOptionsDB.IsSubModule) > 0 &&
                                                                 !moduleNames.Contains(m.ModuleName)).ToList();

                if (modulesToDelete.Count > 0)
                {
                    context.Modules.DeleteAllOnSubmit(modulesToDelete);

                    // Submit module changes to the DB
                    context.SubmitChanges();
                }
            }
        }

        /// <summary>
        /// Updates or inserts a module configuration item.
        /// </summary>
        /// <param name="configItem">Module configuration item to update.</param>
        [Obsolete("Use UpdateModuleConfigurationItem(ModuleConfigurationItem configItem)", true)]
        public static void UpdateModuleConfigurationItem(ModuleConfigurationItem configItem, string strQueueName, string strModuleName, string strServerName)
        {
            using (MMEADataContext context = GetDataContext())
            {
                Instance server = KernelInstanceDataManager.GetServerInstance(context, strServerName);

                Module moduleInDB = GetModule(context, strQueueName, strModuleName);
                if (moduleInDB == null)
                { throw new ApplicationException(string.Format("No Module with Name='{0}', Queue='{1}' in database found.", strModuleName, strQueueName)); }

                // Matches by the instance's host name plus module and service. SingleOrDefault
                // throws on duplicates.
                ModuleConfigurationItem configItemInDB = context.ModuleConfigurationItems
                    .Where(c => c.ModuleID == moduleInDB.ID && c.Instance.HostName == strServerName && c.ServiceID == configItem.ServiceID).SingleOrDefault();

                // A missing row means insert. Server and module IDs are taken from the lookups,
                // not from the caller's object.
                if (configItemInDB == null)
                {
                    configItem.ServerID = server.ID;
                    configItem.ModuleID = moduleInDB.ID;

                    context.ModuleConfigurationItems.InsertOnSubmit(configItem);
                }
                else
                {
                    // Payload fields are copied onto the stored row. Keys are left unchanged.
                    configItemInDB.IsActive = configItem.IsActive;
                    configItemInDB.Name = configItem.Name;
                    configItemInDB.LastStatusUpdate = configItem.LastStatusUpdate;
                    configItemInDB.Status = configItem.Status;
                    configItemInDB.StatusCode = configItem.StatusCode;
                    configItemInDB.ErrorCode = configItem.ErrorCode;
                    configItemInDB.StatusDescription = configItem.StatusDescription;
                    configItemInDB.StatusDescription_DE = configItem.StatusDescription_DE;
                    configItemInDB.QueueStatus = configItem.QueueStatus;
                    configItemInDB.Options = configItem.Options;

                    // Here the flag is read from the stored row, not from the submitted item.
                    if (configItemInDB.UpdateFiles)
                    {
                        List<ModuleConfigurationItemFile> inDBWOSubmittedList = new List<ModuleConfigurationItemFile>(configItemInDB.ModuleConfigurationItemFiles);
                        foreach (ModuleConfigurationItemFile configItemFile in configItem.ModuleConfigurationItemFiles.ToArray())
                        {
                            // Files are matched by Name and Path. Unmatched stored files are
                            // removed after the loop.
                            ModuleConfigurationItemFile configItemFileDB = configItemInDB.ModuleConfigurationItemFiles.Where(f => f.FileContent.Name == configItemFile.FileContent.Name &&
                                                                                                                         f.FileContent.Path == configItemFile.FileContent.Path).FirstOrDefault();
                            if (configItemFileDB == null)
                            {
                                configItemInDB.ModuleConfigurationItemFiles.Add(configItemFile);
                            }
                            else
                            {
                                configItemFileDB.FileContent.Encoding = configItemFile.FileContent.Encoding;
                                configItemFileDB.FileContent.Path = configItemFile.FileContent.Path;
                                configItemFileDB.FileContent.Content = configItemFile.FileContent.Content;
                                configItemFileDB.FileContent.Type = configItemFile.FileContent.Type;
                                configItemFileDB.FileContent.MimeType = configItemFile.FileContent.MimeType;
                                configItemFileDB.FileContent.Timestamp = configItemFile.FileContent.Timestamp;
                                configItemFileDB.FileContent.Options = configItemFile.FileContent.Options;

                                inDBWOSubmittedList.Remove(configItemFileDB);
                            }
                        }
                        // remove all left over configurations files from the database
                        foreach (ModuleConfigurationItemFile leftOverFile in inDBWOSubmittedList)
                        {
                            configItemInDB.ModuleConfigurationItemFiles.Remove(leftOverFile);
                        }
                    }
                }
                // Submit module configuration item changes to the DB
                context.SubmitChanges();

                // submit scope for inserted module configuration items
                if (configItemInDB == null)
                {
                    int? defaultSiteId = RoleDataManager.GetDefaultSiteID(context, false);
                    if (defaultSiteId.HasValue)
                    {
                        // configItem.ID holds the generated key only after the previous
                        // SubmitChanges has run.
                        EntityScopeDataManager.AddScope<ModuleConfigurationItemScope>(context, new EntityScope(configItem.ID, ScopeTypes.Site, defaultSiteId.Value));
                        context.SubmitChanges();
                    }
                }
            }
        }


        /// <summary>
        /// Updates or inserts a module configuration item in the database.
        /// </summary>
        /// <param name="configItem">Module configuration items to update.</param>
        public static void UpdateModuleConfigurationItem(ModuleConfigurationItem configItem)
        {
            // The server ID must be present and at least 1. Together with the module ID and
            // service ID it forms the lookup key.
            if (!configItem.ServerID.HasValue || configItem.ServerID.Value < 1)
            {
                throw new ArgumentNullException("ServerID", "Server ID must not be null and positive.");
            }

            if (configItem.ModuleID < 1)
            {
                throw new ArgumentNullException("ModuleID", "Module ID must be positive.");
            }

            using (MMEADataContext context = GetDataContext())
            {
                // SingleOrDefault throws if the (module, server, service) triple is stored more
                // than once.
                var configItemInDB = context.ModuleConfigurationItems.Where(c => c.ModuleID == configItem.ModuleID && c.ServerID == configItem.ServerID && c.ServiceID == configItem.ServiceID).SingleOrDefault();

                if (configItemInDB == null)
                {
                    // The caller's object is inserted as it is, so its module and server IDs must
                    // already be correct.
                    context.ModuleConfigurationItems.InsertOnSubmit(configItem);
                }
                else
                {
                    // Payload fields are overwritten from the submission. Keys remain.
                    configItemInDB.IsActive = configItem.IsActive;
                    configItemInDB.Name = configItem.Name;
                    configItemInDB.LastStatusUpdate = configItem.LastStatusUpdate;
                    configItemInDB.Status = configItem.Status;
                    configItemInDB.StatusCode = configItem.StatusCode;
                    configItemInDB.ErrorCode = configItem.ErrorCode;
                    configItemInDB.StatusDescription = configItem.StatusDescription;
                    configItemInDB.StatusDescription_DE = configItem.StatusDescription_DE;
                    configItemInDB.QueueStatus = configItem.QueueStatus;
                    configItemInDB.Options = configItem.Options;

                    // The flag is taken from the submitted item here.
                    if (configItem.UpdateFiles)
                    {
                        // Stored files not present in the submission, by Name and Path, are
                        // removed below.
                        List<ModuleConfigurationItemFile> inDBWOSubmittedList = new List<ModuleConfigurationItemFile>(configItemInDB.ModuleConfigurationItemFiles);
                        // The copy protects the loop against files being moved into the stored
                        // item's collection.
                        foreach (ModuleConfigurationItemFile configItemFile in configItem.ModuleConfigurationItemFiles.ToArray())
                        {
                            ModuleConfigurationItemFile configItemFileDB = configItemInDB.ModuleConfigurationItemFiles.Where(f => f.FileContent.Name == configItemFile.FileContent.Name &&
                                                                                                                         f.FileContent.Path == configItemFile.FileContent.Path).FirstOrDefault();
                            if (configItemFileDB == null)
                            {
                                configItemInDB.ModuleConfigurationItemFiles.Add(configItemFile);
                            }
                            else
                            {
                                configItemFileDB.FileContent.Encoding = configItemFile.FileContent.Encoding;
                                configItemFileDB.FileContent.Path = configItemFile.FileContent.Path;
                                configItemFileDB.FileContent.Content = configItemFile.FileContent.Content;
                                configItemFileDB.FileContent.Type = configItemFile.FileContent.Type;
                                configItemFileDB.FileContent.MimeType = configItemFile.FileContent.MimeType;
                                configItemFileDB.FileContent.Timestamp = configItemFile.FileContent.Timestamp;
                                configItemFileDB.FileContent.Options = configItemFile.FileContent.Options;

                                inDBWOSubmittedList.Remove(configItemFileDB);
                            }
                        }
                        // remove all left over configurations files from the database
                        foreach (ModuleConfigurationItemFile leftOverFile in inDBWOSubmittedList)
                        {
                            configItemInDB.ModuleConfigurationItemFiles.Remove(leftOverFile);
                        }
                    }
                }
                // Submit module configuration item changes to the DB
                context.SubmitChanges();

                // submit scope for inserted module configuration items
                if (configItemInDB == null)
                {
                    int? defaultSiteId = RoleDataManager.GetDefaultSiteID(context, false);
                    if (defaultSiteId.HasValue)
                    {
                        EntityScopeDataManager.AddScope<ModuleConfigurationItemScope>(context, new EntityScope(configItem.ID, ScopeTypes.Site, defaultSiteId.Value));
                        context.SubmitChanges();
                    }
                }
            }
        }


        /// <summary>
        /// Updates a module configuration item in database. Updates only the status fields.
        /// </summary>
        /// <param name="configItem"></param>
        /// <returns>True if any item was found in database that was updated. False, if no item was found.</returns>
        public static bool UpdateModuleConfigurationItemStatus(ModuleConfigurationItem configItem)
        {
            // Only the module ID is validated. A null server ID is allowed here and selects items
            // that have no server.
            if (configItem.ModuleID < 1)
            {
                throw new ArgumentNullException("ModuleID", "Module ID must be positive.");
            }

            using (MMEADataContext context = GetDataContext())
            {
                // A plain == would translate a null server ID to SQL "= NULL", which is never
                // true. The extra branch lets items without a server be matched when the
                // submission's server ID is null too.
                var configItemInDB = context.ModuleConfigurationItems.Where(c => c.ModuleID == configItem.ModuleID && (c.ServerID == null && configItem.ServerID == null || c.ServerID == configItem.ServerID) && c.ServiceID == configItem.ServiceID).SingleOrDefault();

                // A missing row is reported by returning false. No row is inserted.
                if (configItemInDB == null)
                {
                    return false;
                }

                // Only status fields change. IsActive, Name, Options and files are left as stored.
                configItemInDB.LastStatusUpdate = configItem.LastStatusUpdate;
                configItemInDB.Status = configItem.Status;
                configItemInDB.StatusCode = configItem.StatusCode;
                configItemInDB.ErrorCode = configItem.ErrorCode;
                configItemInDB.StatusDescription = configItem.StatusDescription;
                configItemInDB.StatusDescription_DE = configItem.StatusDescription_DE;
                configItemInDB.QueueStatus = configItem.QueueStatus;
                
                context.SubmitChanges();
            }

            return true;
        }
        

        /// <summary>
        /// Gets the configuration files of a module configuration item.
        /// </summary>
        /// <param name="strQueueName">Queue the module belongs to.</param>
        /// <param name="strModuleName">Name of the module.</param>
        /// <param name="strServiceID">ID of the module configuration item.</param>
        /// <param name="strServerName">Machine the instance is installed on</param>
        /// <returns>Configuration files of the module configuration item.</returns>
        [Obsolete("Use GetModuleConfigurationItemFiles(int moduleID, string strServiceID, int? serverID)", true)]
        public static List<FileContent> GetModuleConfigurationItemFiles(string strQueueName, string strModuleName, string strServiceID, string strServerName)
        {
            using (MMEADataContext context = GetDataContext())
            {
                Module moduleInDB = GetModule(context, strQueueName, strModuleName);
                if (moduleInDB == null)
                { throw new ApplicationException(string.Format("No Module with Name='{0}', Queue='{1}' in database found.", strModuleName, strQueueName)); }

                // A null or empty server name matches any instance. SingleOrDefault then throws if
                // the item exists on more than one server.
                var configItemInDB = context.ModuleConfigurationItems.Where(c => c.ModuleID == moduleInDB.ID && (String.IsNullOrEmpty(strServerName) || c.Instance.HostName == strServerName) && c.ServiceID == strServiceID).SingleOrDefault();

                // Returns null when no item matches. It returns an empty list when the item exists
                // but has no files.
                return configItemInDB == null ? null : configItemInDB.ModuleConfigurationItemFiles.Select(f => f.FileContent).ToList();
            }
        }

        /// <summary>
        /// Gets the configuration files of a module configuration item.
        /// </summary>
        /// <param name="moduleID">ID of the module.</param>
        /// <param name="strServiceID">ID of the module configuration item.</param>
        /// <param name="serverID">ID of the instance or null if not special instance is addressed</param>
        /// <returns>Configuration files of the module configuration item.</returns>
        public static List<FileContent> GetModuleConfigurationItemFiles(int moduleID, string strServiceID, int? serverID)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // A null or 0 server ID means any server. In that case SingleOrDefault throws if
                // the module has this service ID on several servers.
                var configItemInDB = context.ModuleConfigurationItems.Where(c => c.ModuleID == moduleID && (serverID == null || serverID == 0 || c.ServerID == serverID) && c.ServiceID == strServiceID).SingleOrDefault();

                // A null result means the item was not found, and an empty list means it has no
                // files. The files are read before the context is disposed.
                return configItemInDB == null ? null : configItemInDB.ModuleConfigurationItemFiles.Select(f => f.FileContent).ToList();
            }
        }

        /// <summary>
        /// Gets all modules.
        /// </summary>
        /// <returns>All rows of the Module table.</returns>
        public static List<Module> GetModules()
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                return GetModules(dataContext, null);
            }
        }

        /// <summary>
        /// Gets all modules of a certain configuration type.
        /// </summary>
        /// <param name="configType">Configuration type.</param>
        /// <returns>All rows of the Module table
        /// where the ConfigType column equals the given argument.</returns>
        public static List<Module> GetModules(ConfigurationTypes? configType)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                return GetModules(dataContext, configType);
            }    
        }

        /// <summary>
        /// Gets all modules of a certain configuration type in the order defined by the ConfigOrder property.
        /// </summary>
        /// <param name="context">DataContext instance used to query the data.</param>
        /// <param name="configType">Configuration type.</param>
        /// <returns>All rows of the Module table
        /// where the ConfigType column equals the given argument.</returns>
        internal static List<Module> GetModules(MMEADataContext context, ConfigurationTypes? configType)
        {
            // Starts from all modules. The optional type filter and the ConfigOrder sort are added
            // before the single query runs.
            var retModules = context.Modules.Select(m => m);

            Common.Definitions.TextLanguages language
                = TextDataManager.CurrentLanguage;

            if (configType.HasValue)
            {
                // ConfigurationType is stored as an int, so the enum is cast for comparison.
                retModules = retModules.Where(m => m.ConfigurationType == (int)configType);
            }

            // Rows are sorted by ConfigOrder ascending, whether or not a type filter is used.
            retModules = retModules.OrderBy(m => m.ConfigOrder);

            return retModules.ToList();
        }


        /// <summary>
        /// Gets all submodules of a certain queue.
        /// </summary>
        /// <param name="queue">Queue</param>
        /// <returns>All module rows that are submodules of the given queue.</returns>
        public static List<Module> GetSubModules(string queue)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // Submodules are modules with the CanBeSubmodule bit set in Options. A null queue
                // never matches here, because the SQL comparison with NULL is not true.
                return (from module in dataContext.Modules
                        where (module.Options & (int)Evtaria.Modules.ModuleOptionsDB.IsSubModule) > 0 && module.QueueName == queue
                        orderby module.ConfigOrder
                        select module).ToList();
            }
        }

        /// <summary>
        /// Update a module properties of a module 
        /// </summary>
        /// <param name="moduleInfo">moduleInfo Object with the informations to update.</param>
        public static void UpdateModule(ModuleInfo moduleInfo)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // The queue comparison is null-aware, so modules without a queue can be found. The
                // lookup key is the queue plus the module name.
                Module moduleInDB = (from m in context.Modules
                                     where (moduleInfo.QueueName == null && m.QueueName == null ||
                                      moduleInfo.QueueName == m.QueueName) &&
                                      m.ModuleName == moduleInfo.ModuleName
                                     select m).FirstOrDefault();

                // Unknown modules are created. This method therefore both inserts and updates.
                if (moduleInDB == null)
                {
                    moduleInDB = new Module();
                    context.Modules.InsertOnSubmit(moduleInDB);
                }

                // FromModuleInfo fills the fields before the submit, for both new and existing
                // rows.
                moduleInDB.FromModuleInfo(moduleInfo);
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Gets a module by ID.
        /// </summary>
        /// <param name="nModuleId">Module ID.</param>
        /// <returns>The module with the given ID.</returns>
        public static Module GetModule(int nModuleId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Returns null for an unknown ID.
                return context.Modules.Where(m => m.ID == nModuleId).FirstOrDefault();
            }
        }        

        /// <summary>
        /// Gets a module by queue and module name.
        /// </summary>
        /// <param name="strQueueName">Queue name.</param>
        /// <param name="strModuleName">Module name.</param>
        /// <param name="loadWcfEndpoints">If true, ModuleWCFEndpoints will be loaded.</param>
        /// <returns>The module with the given queue and module name.</returns>
        public static Module GetModule(string strQueueName, string strModuleName, bool loadWcfEndpoints = false)
        {
            using (MMEADataContext context = GetDataContext())
            {                
                // Endpoints are eager-loaded on request so that the returned module can still read
                // them after the context is disposed.
                if (loadWcfEndpoints)
                {
                    DataLoadOptions dlo = new DataLoadOptions();
                    dlo.LoadWith<Module>(m => m.ModuleWCFEndpoints);
                    context.LoadOptions = dlo;
                }

                return GetModule(context, strQueueName, strModuleName);
            }
        }

        /// <summary>
        /// Gets a module by queue and module name.
        /// </summary>
        /// <param name="context">MMEADataContext instance used to query the data.</param>
        /// <param name="strQueueName">Queue name.</param>
        /// <param name="strModuleName">Module name.</param>
        /// <returns>The module with the given queue and module name.</returns>
        public static Module GetModule(MMEADataContext context, string strQueueName, string strModuleName)
        {
            // A null queue name matches modules whose queue is null. A plain == would never match
            // those in SQL. When several rows match, FirstOrDefault returns one of them.
            return context.Modules.Where(m => (strQueueName == null && m.QueueName == null || strQueueName == m.QueueName) && m.ModuleName == strModuleName).FirstOrDefault();
        }

        /// <summary>
        /// Gets all WCF endpoits of a Module
        /// </summary>
        /// <param name="strQueueName">Queue name.</param>
        /// <param name="strModuleName">Module name.</param>
        /// <returns></returns>
        [Obsolete("Use GetModuleWCFEndpoints(int moduleId)", true)]
        public static string[] GetModuleWCFEndpoints(string strQueueName, string strModuleName)
        {
            // The loadWcfEndpoints argument is true because the endpoints are read after that
            // call's context is closed.
            Module moduleInDB = GetModule(strQueueName, strModuleName, true);
            if (moduleInDB == null)
            {
                // An unknown module yields null, not an empty array.
                return null;
            }

            return moduleInDB.ModuleWCFEndpoints.Select(ep => ep.WCFEndpoint).ToArray();
        }

        /// <summary>
        /// Get all WCF Endpoits of a Module
        /// </summary>
        /// <param name="moduleId"></param>
        /// <returns></returns>
        public static string[] GetModuleWCFEndpoints(int moduleId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Endpoints from every server and service of the module are returned, not only the
                // module-level ones.
                return context.ModuleWCFEndpoints.Where(ep => ep.ModuleID == moduleId).Select(ep => ep.WCFEndpoint).ToArray();
            }
        }

        /// <summary>
        /// Update a EndPoint of a Module
        /// </summary>
        /// <param name="nModuleID"></param>
        /// <param name="strEndpoint"></param>
        /// <param name="strSecurityItem"></param>
        public static void UpdateModuleWCFLocalEndpoint(int nModuleID, string strEndpoint, string strSecurityItem)
        {
            // The endpoint is stored for the server this process is running on.
            int nLocalInstanceId = KernelInstanceDataManager.GetCurrentServerInstance().ID;
            UpdateModuleWCFEndpoint(nModuleID, nLocalInstanceId, strEndpoint, strSecurityItem);
        }

        /// <summary>
        /// Update a EndPoint of a Module
        /// </summary>
        /// <param name="nModuleID"></param>
        /// <param name="nServerID"></param>
        /// <param name="strEndpoint"></param>
        /// <param name="strSecurityItem"></param>
        public static void UpdateModuleWCFEndpoint(int nModuleID, int nServerID, string strEndpoint, string strSecurityItem)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Only the module-level endpoint is handled, the one where ModuleServiceID is
                // null. There is at most one per module and server, and service-specific endpoints
                // are not touched.
                var moduleWCFEndpoint = context.ModuleWCFEndpoints.Where(m => m.ModuleID == nModuleID && m.ModuleServiceID == null && m.ServerID == nServerID).FirstOrDefault();

                if (moduleWCFEndpoint == null)
                {
                    // A new endpoint starts with Options 0.
                    ModuleWCFEndpoint newendpoint = new ModuleWCFEndpoint()
                    {
                        ModuleID = nModuleID,
                        ModuleServiceID = null,
                        ServerID = nServerID,
                        Options = 0,
                        WCFEndpoint = strEndpoint,
                        SecurityItem = strSecurityItem
                    };

                    context.ModuleWCFEndpoints.InsertOnSubmit(newendpoint);
                }
                else
                {
                    // An existing endpoint keeps its Options. Only the address and security item
                    // are replaced.
                    moduleWCFEndpoint.WCFEndpoint = strEndpoint;
                    moduleWCFEndpoint.SecurityItem = strSecurityItem;
                }
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Insert or updates a module configuration update row in the database.
        /// </summary>
        /// <param name="configUpdate">Module configuration update.</param>
        /// <param name="bDeleteOlderForInstance">Flag if the older module configuration updates shall be deleted</param>
        public static void InsertConfigurationUpdate(ModuleConfigurationUpdate configUpdate, bool bDeleteOlderForInstance)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Every existing update for the same module and server is deleted, regardless of
                // its timestamp. The delete and the insert are written in one submit.
                if (bDeleteOlderForInstance)
                {
                    IQueryable<ModuleConfigurationUpdate> configUpdatesToDelete =
                        context.ModuleConfigurationUpdates.Where(c => c.ModuleID == configUpdate.ModuleID &&
                                                                      c.ServerID == configUpdate.ServerID);

                    // The delete is only queued and is sent together with the insert below.
                    context.ModuleConfigurationUpdates.DeleteAllOnSubmit(configUpdatesToDelete);
                }

                context.ModuleConfigurationUpdates.InsertOnSubmit(configUpdate);
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Get all module configuration updates that exist for an instance.
        /// </summary>
        /// <param name="strQueueName">Queue name.</param>
        /// <param name="strModuleName">Module name.</param>
        /// <param name="strServerName">Instance name.</param>
        /// <returns>All module configuration updates of the instance.</returns>
        [Obsolete("Use GetConfigurationUpdates(int moduleId, int serverId)", true)]
        public static List<ModuleConfigurationUpdate> GetConfigurationUpdates(string strQueueName, string strModuleName, string strServerName)
        {
            return ExecuteNonTableLocking(delegate(MMEADataContext context)
            {
                // Updates are matched by the module's queue and name and the instance's host name,
                // with the queue compared null-aware. The newest come first.
                return context.ModuleConfigurationUpdates.Where(c => (strQueueName == null && c.Module.QueueName == null || strQueueName == c.Module.QueueName) &&
                                                                     c.Module.ModuleName == strModuleName && c.Instance.HostName == strServerName)
                                                         .OrderByDescending(c => c.TimeStamp).ToList();
            }, 180);
        }


        /// <summary>
        /// Get all module configuration updates that exist for an instance of a module.
        /// </summary>
        /// <param name="moduleId">ID of the module.</param>
        /// <param name="serverId">ID of the instance.</param>
        /// <returns>All module configuration updates of the instance.</returns>
        public static List<ModuleConfigurationUpdate> GetConfigurationUpdates(int moduleId, int serverId)
        {
            return ExecuteNonTableLocking(delegate(MMEADataContext context)
            {
                // Results are ordered newest first by TimeStamp.
                return context.ModuleConfigurationUpdates.Where(c => c.ModuleID == moduleId && c.ServerID == serverId)
                                                         .OrderByDescending(c => c.TimeStamp).ToList();
            }, 180);
        }

        /// <summary>
        /// Updates a list of of <see cref="ModuleConfigurationUpdate"/>s in the database.
        /// The match is done by the ID of the update.
        /// </summary>
        /// <param name="configUpdates">List of <see cref="ModuleConfigurationUpdate"/>s</param>
        public static void UpdateConfigurationUpdates(IEnumerable<ModuleConfigurationUpdate> configUpdates)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Each update is looked up by its ID, which costs one query per element.
                foreach (ModuleConfigurationUpdate configUpdate in configUpdates)
                {
                    // SingleOrDefault returns null for an unknown ID, and the next line
                    // dereferences it.
                    ModuleConfigurationUpdate configUpdateInDB =
                        context.ModuleConfigurationUpdates.Where(c => c.ID == configUpdate.ID).SingleOrDefault();

                    // All fields except the ID are overwritten, including server and module, so an
                    // update can be moved to another pair.
                    configUpdateInDB.Configuration = configUpdate.Configuration;
                    configUpdateInDB.ServerID = configUpdate.ServerID;
                    configUpdateInDB.ModuleID = configUpdate.ModuleID;
                    configUpdateInDB.Options = configUpdate.Options;
                    configUpdateInDB.Status = configUpdate.Status;
                    configUpdateInDB.StatusCode = configUpdate.StatusCode;
                    configUpdateInDB.TimeStamp = configUpdate.TimeStamp;
                }

                // A single submit writes every changed update.
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Deletes a list of <see cref="ModuleConfigurationUpdate"/>s from the database
        /// by its ID's
        /// </summary>
        /// <param name="enumIDs"></param>
        public static void DeleteConfigurationUpdates(IEnumerable<int> enumIDs)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Contains becomes a SQL IN over the IDs. An empty sequence deletes nothing.
                IQueryable<ModuleConfigurationUpdate> deleteFromDB =
                    context.ModuleConfigurationUpdates.Where(c => enumIDs.Contains(c.ID));

                context.ModuleConfigurationUpdates.DeleteAllOnSubmit(deleteFromDB);

                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Get the config files of a module configuration update.
        /// </summary>
        /// <param name="nModuleConfigUpdateID">Module configuration update ID</param>
        /// <param name="strServiceID">Service ID of the module configuration item</param>
        /// <returns>List of <see cref="FileContent"/> objects</returns>
        public static List<FileContent> GetModuleConfigurationUpdateFiles(int nModuleConfigUpdateID, string strServiceID)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Files are selected by both the update ID and the service ID. An unknown
                // combination gives an empty list.
                return context.ModuleConfigurationUpdateFiles.Where(c => c.ConfigurationUpdateID == nModuleConfigUpdateID &&
                                                                               c.ServiceID == strServiceID).Select(c => c.FileContent).ToList();
            }
        }

        /// <summary>
        /// Gets all module configurations.
        /// </summary>
        /// <returns>All module configurations</returns>
        public static List<ModuleConfiguration> GetModuleConfigurations()
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                return dataContext.ModuleConfigurations.ToList();
            }
        }

        /// <summary>
        /// Gets the module configurations of the given module instance.
        /// </summary>
        /// <param name="strQueueName">Queue name.</param>
        /// <param name="strModuleName">Name of the module.</param>
        /// <param name="strServerName">Machine the instance is installed on</param>
        /// <returns>The module configuration of the given module instance.</returns>
        [Obsolete("Use GetModuleConfiguration(int moduleId, int serverId)", true)]
        public static ModuleConfiguration GetModuleConfiguration(string strQueueName, string strModuleName, string strServerName)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Matching uses the null-aware queue, the module name and the host name.
                // FirstOrDefault assumes one configuration per module instance.
                return context.ModuleConfigurations.Where(c => 
                (strQueueName == null && c.Module.QueueName == null || strQueueName == c.Module.QueueName) &&
                c.Module.ModuleName == strModuleName && c.Instance.HostName == strServerName).FirstOrDefault();
            }
        }


        /// <summary>
        /// Gets the module configurations of the given module instance.
        /// </summary>
        /// <param name="moduleId">ID of the module.</param>
        /// <param name="serverId">ID of the instance.</param>
        /// <returns>The module configuration of the given module instance.</returns>
        public static ModuleConfiguration GetModuleConfiguration(int moduleId, int serverId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // At most one configuration is expected per module and server. It returns null if
                // none is stored.
                return context.ModuleConfigurations
                              .Where(c => c.ModuleID == moduleId && c.ServerID == serverId)
                              .FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets all module configurations of the given module.
        /// </summary>
        /// <param name="strQueueName">Queue name.</param>
        /// <param name="strModuleName">Name of the module.</param>
        /// <returns>All module configurations of the given module.</returns>
        [Obsolete("Use GetConfigurationUpdates(int moduleId)", true)]
        public static List<ModuleConfiguration> GetModuleConfigurations(string strQueueName, string strModuleName)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // The instance is eager-loaded so that callers can read the host after disposal.
                DataLoadOptions dlo = new DataLoadOptions();
                dlo.LoadWith<ModuleConfiguration>(mc => mc.Instance);

                context.LoadOptions = dlo;

                return context.ModuleConfigurations.Where(c =>
                (strQueueName == null && c.Module.QueueName == null || strQueueName == c.Module.QueueName) &&
                c.Module.ModuleName == strModuleName).OrderByDescending(c => c.Timestamp).ToList();
            }
        }



        /// <summary>
        /// Gets all module configurations of the given module.
        /// </summary>
        /// <param name="moduleId">ID of the module</param>
        /// <returns>All module configurations of the given module.</returns>
        public static List<ModuleConfiguration> GetModuleConfigurations(int moduleId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // LoadWith must be set before querying, so that each configuration carries its
                // Instance.
                DataLoadOptions dlo = new DataLoadOptions();
                dlo.LoadWith<ModuleConfiguration>(mc => mc.Instance);

                context.LoadOptions = dlo;

                // Newest first by Timestamp.
                return context.ModuleConfigurations
                              .Where(c => c.ModuleID == moduleId)
                              .OrderByDescending(c => c.Timestamp)
                              .ToList();
            }
        }

        /// <summary>
        /// Gets all module configurations of a module that have the given options set.
        /// Uses "bitwise AND"
        /// </summary>
        /// <param name="nModuleID">Module ID</param>
        /// <param name="options">Options to compare. Note: Only flags with int values allowed.
        /// Enum values like 'All' or 'None' will fail.</param>
        /// <returns></returns>
        public static List<ModuleConfiguration> GetModuleConfigurationsWithOptions(int nModuleID, ModuleConfigurationOptions options)
        {
            // The flags are compared as an int inside the SQL expression.
            int nOptions = (int)options;
            using (MMEADataContext context = GetDataContext())
            {
                DataLoadOptions dlo = new DataLoadOptions();
                dlo.LoadWith<ModuleConfiguration>(mc => mc.Instance);

                context.LoadOptions = dlo;

                // Every requested bit must be set. For example, nOptions 5 (binary 101) matches
                // Options 7 (111) but not 4 (100). A value of 0 matches every row.
                return context.ModuleConfigurations.Where(c => c.Module.ID == nModuleID && (c.Options & nOptions) == nOptions)
                              .OrderByDescending(c => c.Timestamp).ToList();
            }
        }

        /// <summary>
        /// Updates a module configuration.
        /// </summary>
        /// <param name="moduleConfiguration">Module configuration to update.</param>
        /// <param name="strQueueName">Queue name of the module.</param>
        /// <param name="strModuleName">Module name of the module.</param>
        /// <param name="strServerName">Instance name of the module instance.</param>
        /// <param name="editModeConfigOptions">Specifies the behavior how the configuration options should be set.
        /// The enum value <see cref="FlagsEditMode.None"/> has the same affect as <see cref="FlagsEditMode.Override"/>.</param>
        [Obsolete("Use UpdateModuleConfiguration(ModuleConfiguration moduleConfiguration, FlagsEditMode editModeConfigOptions)", true)]
        public static void UpdateModuleConfiguration(ModuleConfiguration moduleConfiguration, string strQueueName, string strModuleName, string strServerName, FlagsEditMode editModeConfigOptions)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Matches by the null-aware queue, the module name and the host name.
                var moduleConfigInDB = context.ModuleConfigurations.Where(c => 
                (strQueueName == null && c.Module.QueueName == null || strQueueName == c.Module.QueueName) &&
                c.Module.ModuleName == strModuleName && c.Instance.HostName == strServerName).FirstOrDefault();
                
                // A missing configuration is created, with server and module resolved from the
                // names.
                if (moduleConfigInDB == null)
                {                    
                    Instance serverInDB = KernelInstanceDataManager.GetServerInstance(context, strServerName);

                    Module moduleInDB = GetModule(context, strQueueName, strModuleName);
                    if(moduleInDB == null)
                    { throw new ApplicationException(string.Format("No Module with Name='{0}', Queue='{1}' in database found.", strModuleName, strQueueName)); }

                    moduleConfiguration.ServerID = serverInDB.ID;
                    moduleConfiguration.ModuleID = moduleInDB.ID;

                    // A new configuration starts at 0 for Default and Subtract. Combine and
                    // Override keep the caller's options.
                    if (editModeConfigOptions == FlagsEditMode.None || editModeConfigOptions == FlagsEditMode.Subtract) // substract not possible with a new config -> set to 0
                    {
                        moduleConfiguration.Options = 0;
                    }

                    context.ModuleConfigurations.InsertOnSubmit(moduleConfiguration);
                }
                else
                {
                    // Configuration and Timestamp are replaced in every mode.
                    moduleConfigInDB.Configuration = moduleConfiguration.Configuration;
                    moduleConfigInDB.Timestamp = moduleConfiguration.Timestamp;

                    if (editModeConfigOptions == FlagsEditMode.Combine)
                    {
                        // For example, old 0011 combined with new 0110 gives 0111.
                        moduleConfigInDB.Options |= moduleConfiguration.Options; // combine old options with new options
                    }
                    else if (editModeConfigOptions == FlagsEditMode.Subtract)
                    {
                        // For example, old 0111 minus new 0110 leaves 0001.
                        moduleConfigInDB.Options &= ~moduleConfiguration.Options; // subtract new options from old options
                    }
                    else if (editModeConfigOptions == FlagsEditMode.Override)
                    {
                        // On an existing row, only Combine, Subtract and Override change Options.
                        // Any other mode leaves them as they are.
                        moduleConfigInDB.Options = moduleConfiguration.Options; // use only the new options
                    }
                }

                context.SubmitChanges();
            }
        }


        /// <summary>
        /// Updates a module configuration in the database.
        /// </summary>
        /// <param name="moduleConfiguration">Module configuration to update.</param>
        public static void UpdateModuleConfiguration(ModuleConfiguration moduleConfiguration, FlagsEditMode editModeConfigOptions)
        {
            // The server ID must be set and at least 1, because it is part of the lookup key.
            if (!moduleConfiguration.ServerID.HasValue || moduleConfiguration.ServerID.Value < 1)
            {
                throw new ArgumentNullException("ServerID", "Server ID must not be null and positive.");
            }

            if (moduleConfiguration.ModuleID < 1)
            {
                throw new ArgumentNullException("ModuleID", "Module ID must be positive.");
            }

            using (MMEADataContext context = GetDataContext())
            {
                // Each module and server pair is expected to have one configuration.
                // FirstOrDefault picks one if there are more.
                var moduleConfigInDB = context.ModuleConfigurations.Where(c => c.ModuleID == moduleConfiguration.ModuleID && c.ServerID == moduleConfiguration.ServerID).FirstOrDefault();

                if (moduleConfigInDB == null)
                {
                    // Default and Subtract store 0 on a new row, because there are no previous
                    // flags to subtract from.
                    if (editModeConfigOptions == FlagsEditMode.None || editModeConfigOptions == FlagsEditMode.Subtract) // substract not possible with a new config -> set to 0
                    {
                        moduleConfiguration.Options = 0;
                    }

                    // The caller's object is inserted with its own module and server IDs.
                    context.ModuleConfigurations.InsertOnSubmit(moduleConfiguration);
                }
                else
                {
                    // Configuration and Timestamp are always replaced on an existing row.
                    moduleConfigInDB.Configuration = moduleConfiguration.Configuration;
                    moduleConfigInDB.Timestamp = moduleConfiguration.Timestamp;

                    if (editModeConfigOptions == FlagsEditMode.Combine)
                    {
                        // For example, 0011 | 0110 = 0111.
                        moduleConfigInDB.Options |= moduleConfiguration.Options; // combine old options with new options
                    }
                    else if (editModeConfigOptions == FlagsEditMode.Subtract)
                    {
                        // For example, 0111 & ~0110 = 0001.
                        moduleConfigInDB.Options &= ~moduleConfiguration.Options; // subtract new options from old options
                    }
                    else if (editModeConfigOptions == FlagsEditMode.Override)
                    {
                        // On existing rows, Default matches none of these branches, so Options
                        // stays unchanged.
                        moduleConfigInDB.Options = moduleConfiguration.Options; // use only the new options
                    }
                }

                context.SubmitChanges();
            }
        }
    }
}
