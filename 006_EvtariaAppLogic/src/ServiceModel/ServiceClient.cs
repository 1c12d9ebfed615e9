/*
 * Abstract base that supplies a service client of type T built from the endpoints registered for
 * one module, named by the subclass's QueueName and ComponentName. Every read of Client re-reads
 * the endpoint list under a lock. It rebuilds the client when none exists or the list differs from
 * the one the client was built from. GetEndpoints caches the module record for ten seconds and
 * moves the current server instance's endpoint to the front of the list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ServiceModel;
using System.Data.Linq;
using Evtaria.Common.Collections;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models;
using Evtaria.DataAccess.EA.Modules;
using Evtaria.DataAccess.EA.Kernel;
using Evtaria.ServiceModel;
using Evtaria.Xml;

namespace Evtaria.AppLogic.ServiceModel
{
    public abstract class ServiceClient<T, I> where T : MultiClientBase<I> where I : class
    {
        private T m_client = null;
        public List<RemoteEndpointAddress> Endpoints { get; set; }

        /// <summary>
        /// T needs a public constructor taking a RemoteEndpointAddress array, which is the
        /// constructor Activator.CreateInstance calls here. The lock keeps concurrent readers from
        /// building two clients at once.
        /// </summary>
        public T Client
        {
            get
            {
                lock(m_clientLock)
                {
                    // This runs on every get, so each access looks up the module (cached for ten
                    // seconds) and the current server instance.
                    List<RemoteEndpointAddress> listCurrentEndpoints = GetEndpoints(QueueName, ComponentName);

                    if(m_client == null || HaveEndpointsChanged(Endpoints, listCurrentEndpoints))
                    {
                        // Endpoints is set to the list the client is built from, so the comparison
                        // above checks against it on later gets.
                        m_client = (T)Activator.CreateInstance(typeof(T), new object[] { listCurrentEndpoints.ToArray() });
                        Endpoints = listCurrentEndpoints;
                    }

                    return m_client;
                }                
            }
        }

        public abstract string ComponentName { get; }
        public abstract string QueueName { get; }

        /// <summary>
        /// Module records expire ten seconds after being stored, which bounds how long endpoint
        /// changes take to reach Client.
        /// </summary>
        private KeyValueCache<string, Module> m_cacheModuleInfos = new KeyValueCache<string, Module>(TimeSpan.FromSeconds(10));
        private Object m_clientLock = new object();

        protected ServiceClient()
        {
        }

        /// <summary>
        /// The comparison is positional, so the same endpoints in another order count as a change.
        /// A null stored list, as on the first build, always counts as changed.
        /// </summary>
        private bool HaveEndpointsChanged(List<RemoteEndpointAddress> listStoredEndpoints, List<RemoteEndpointAddress> listCurrentEndpoints)
        {
            if(listStoredEndpoints == null)
                return true;

            if(listStoredEndpoints.Count != listCurrentEndpoints.Count)
                return true;

            for(int i = 0; i < listStoredEndpoints.Count; ++i)
            {
                RemoteEndpointAddress storedEndpoint = listStoredEndpoints[i];
                RemoteEndpointAddress currentEndpoint = listCurrentEndpoints[i];
                if(storedEndpoint.Address != currentEndpoint.Address)
                    return true;

                // Together these three checks treat the security item as unchanged only when both
                // are null or the stored one Equals the current one.
                if(storedEndpoint.SecurityItem != null && !storedEndpoint.SecurityItem.Equals(currentEndpoint.SecurityItem))
                    return true;

                if(storedEndpoint.SecurityItem == null && currentEndpoint.SecurityItem != null)
                    return true;

                if(storedEndpoint.SecurityItem != null && currentEndpoint.SecurityItem == null)
                    return true;
            }

            return false;
        }

        public List<RemoteEndpointAddress> GetEndpoints(string strQueueName, string strComponentName)
        {
            string moduleAddress = CXMLMessage.CreateModuleAddress(strQueueName, strComponentName);
            Module module = null;

            // Only cache reads and writes are locked. The database load below runs outside the
            // lock, so concurrent misses may each load the module.
            lock(m_cacheModuleInfos)
                module = m_cacheModuleInfos[moduleAddress];

            if(module == null)
            {
                // A module that is not found is not cached, so it is looked up again on every call
                // and yields an empty endpoint list.
                module = ModuleDataManager.GetModule(strQueueName, strComponentName, true);
                if(module != null)
                {
                    lock(m_cacheModuleInfos)
                        m_cacheModuleInfos[moduleAddress] = module;
                }
            }

            List<RemoteEndpointAddress> endpointItems = new List<RemoteEndpointAddress>();
            if(module != null)
            {
                Instance serverInstance = KernelInstanceDataManager.GetCurrentServerInstance();
                EntitySet<ModuleWCFEndpoint> endpointInfos = module.ModuleWCFEndpoints;
                if(serverInstance != null)
                {
                    // Only the first endpoint of this server is moved to the front. The reordering
                    // happens in the cached module's own collection.
                    var localEndpoints = endpointInfos.FirstOrDefault(e => e.ServerID == serverInstance.ID);
                    if(localEndpoints != null)
                    {
                        endpointInfos.Remove(localEndpoints);
                        endpointInfos.Insert(0, localEndpoints);
                    }
                }

                endpointItems = endpointInfos.Select(ep => new RemoteEndpointAddress() { Address = ep.WCFEndpoint, SecurityItem = ep.SecurityItem }).ToList();
            }

            return endpointItems;
        }

        protected delegate T2 CallMethodDelegate<T2>();
    }
}
