// Stands in for the System Center Service Manager SDK's connection to a management server
// (Microsoft.EnterpriseManagement.EnterpriseManagementGroup in Microsoft.EnterpriseManagement.Core).
// No Service Manager server can be had here: the group works on the server stand-in's store
// (ServiceManagerServer), one per server name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Microsoft.EnterpriseManagement.Common;
using Microsoft.EnterpriseManagement.Configuration;
using Microsoft.EnterpriseManagement.Packaging;

namespace Microsoft.EnterpriseManagement.Configuration
{
    public enum SystemManagementPack
    {
        System,
        SystemCenter,
        Windows
    }
}

namespace Microsoft.EnterpriseManagement
{
    public class EnterpriseManagementConnectionSettings
    {
        public EnterpriseManagementConnectionSettings(string strServerName)
        {
            ServerName = strServerName;
        }

        public string ServerName { get; private set; }
        public string ThreeLetterWindowsLanguageName { get; set; }
        public string UserName { get; set; }
        public SecureString Password { get; set; }
        public string Domain { get; set; }
    }

    public class EnterpriseManagementGroup : IDisposable
    {
        public EnterpriseManagementGroup(EnterpriseManagementConnectionSettings connectionSettings)
        {
            ConnectionSettings = connectionSettings;
            Server = ServiceManagerServer.Connect(connectionSettings.ServerName);
            ManagementPacks = new ManagementPackManagement(this);
            EntityTypes = new EntityTypeManagement(this);
            EntityObjects = new EntityObjectsManagement(this);
            Templates = new TemplateManagement(this);
        }

        public EnterpriseManagementGroup(string strServerName)
            : this(new EnterpriseManagementConnectionSettings(strServerName))
        {
        }

        internal ServiceManagerServer Server { get; private set; }

        public EnterpriseManagementConnectionSettings ConnectionSettings { get; private set; }
        public ManagementPackManagement ManagementPacks { get; private set; }
        public EntityTypeManagement EntityTypes { get; private set; }
        public EntityObjectsManagement EntityObjects { get; private set; }
        public TemplateManagement Templates { get; private set; }

        public void Reconnect()
        {
            Server = ServiceManagerServer.Connect(ConnectionSettings.ServerName);
        }

        /// <summary>
        /// Ends the connection to the server's store.
        /// </summary>
        public void Dispose()
        {
            Server = null;
        }

        /// <summary>
        /// The pack of this name and version; with a key token, only a sealed pack of that token.
        /// </summary>
        public ManagementPack GetManagementPack(string strName, string strKeyToken, Version version)
        {
            ManagementPack mp = Server.Packs.FirstOrDefault(p => p.Name == strName && p.Version == version && (strKeyToken == null || p.KeyToken == strKeyToken));
            if (mp == null)
                throw new ObjectNotFoundException(string.Format("The management pack {0} {1} was not found.", strName, version));
            return mp;
        }
    }

    public class ManagementPackManagement
    {
        private readonly EnterpriseManagementGroup m_Group;

        internal ManagementPackManagement(EnterpriseManagementGroup group)
        {
            m_Group = group;
        }

        public ManagementPack GetManagementPack(SystemManagementPack systemManagementPack)
        {
            string strName = systemManagementPack == SystemManagementPack.System ? "System.Library"
                : systemManagementPack == SystemManagementPack.SystemCenter ? "Microsoft.SystemCenter.Library" : "Microsoft.Windows.Library";
            return m_Group.Server.Packs.First(p => p.Name == strName);
        }

        public ManagementPack GetManagementPack(string strName, string strKeyToken, Version version)
        {
            return m_Group.GetManagementPack(strName, strKeyToken, version);
        }

        public ManagementPack GetManagementPack(Guid id)
        {
            ManagementPack mp = m_Group.Server.Packs.FirstOrDefault(p => p.Id == id);
            if (mp == null)
                throw new ObjectNotFoundException(string.Format("The management pack {0} was not found.", id));
            return mp;
        }

        public IList<ManagementPack> GetManagementPacks()
        {
            return m_Group.Server.Packs.ToList();
        }

        public IList<ManagementPack> GetManagementPacks(ManagementPackCriteria criteria)
        {
            return m_Group.Server.Packs.Where(criteria.Matches).ToList();
        }

        public void ImportManagementPack(ManagementPack managementPack)
        {
            m_Group.Server.Import(managementPack);
        }

        public void ImportBundle(ManagementPackBundle bundle)
        {
            foreach (ManagementPack mp in bundle.ManagementPacks)
                m_Group.Server.Import(mp);
        }

        public void UninstallManagementPack(ManagementPack managementPack)
        {
            m_Group.Server.Uninstall(managementPack.Name);
        }

        public void UninstallBundle(ManagementPackBundle bundle)
        {
            foreach (ManagementPack mp in bundle.ManagementPacks)
                m_Group.Server.Uninstall(mp.Name);
        }
    }

    public class EntityTypeManagement
    {
        private readonly EnterpriseManagementGroup m_Group;

        internal EntityTypeManagement(EnterpriseManagementGroup group)
        {
            m_Group = group;
        }

        public ManagementPackClass GetClass(Guid id)
        {
            ManagementPackClass cls = m_Group.Server.Packs.SelectMany(p => p.m_Classes).FirstOrDefault(c => c.Id == id);
            if (cls == null)
                throw new ObjectNotFoundException(string.Format("The class {0} was not found.", id));
            return cls;
        }

        public ManagementPackEnumeration GetEnumeration(Guid id)
        {
            ManagementPackEnumeration mpe = m_Group.Server.Packs.SelectMany(p => p.m_Enumerations).FirstOrDefault(e => e.Id == id);
            if (mpe == null)
                throw new ObjectNotFoundException(string.Format("The enumeration {0} was not found.", id));
            return mpe;
        }

        public ManagementPackEnumeration GetEnumeration(string strName, ManagementPack managementPack)
        {
            return managementPack.GetEnumeration(strName);
        }

        public IList<ManagementPackEnumeration> GetEnumerations(ManagementPackEnumerationCriteria criteria)
        {
            return m_Group.Server.Packs.SelectMany(p => p.m_Enumerations).Where(criteria.Matches).ToList();
        }

        /// <summary>
        /// The enumerations under the given one: its children, or all its descendants.
        /// </summary>
        public IList<ManagementPackEnumeration> GetChildEnumerations(Guid parentId, TraversalDepth traversalDepth)
        {
            var all = m_Group.Server.Packs.SelectMany(p => p.m_Enumerations).ToList();
            var result = new List<ManagementPackEnumeration>();
            var parents = new List<Guid> { parentId };
            while (parents.Count > 0)
            {
                var children = all.Where(e => e.Parent != null && parents.Contains(e.Parent.Id)).ToList();
                result.AddRange(children);
                parents = traversalDepth == TraversalDepth.Recursive ? children.Select(c => c.Id).ToList() : new List<Guid>();
            }
            return result;
        }

        public ManagementPackTypeProjection GetTypeProjection(Guid id)
        {
            ManagementPackTypeProjection projection = m_Group.Server.Packs.SelectMany(p => p.m_Projections).FirstOrDefault(p => p.Id == id);
            if (projection == null)
                throw new ObjectNotFoundException(string.Format("The type projection {0} was not found.", id));
            return projection;
        }

        public ManagementPackTypeProjection GetTypeProjection(string strName, ManagementPack managementPack)
        {
            ManagementPackTypeProjection projection = managementPack.m_Projections.FirstOrDefault(p => p.Name == strName);
            if (projection == null)
                throw new ObjectNotFoundException(string.Format("The type projection {0} was not found.", strName));
            return projection;
        }
    }

    public class TemplateManagement
    {
        private readonly EnterpriseManagementGroup m_Group;

        internal TemplateManagement(EnterpriseManagementGroup group)
        {
            m_Group = group;
        }

        public ManagementPackObjectTemplate GetObjectTemplate(Guid id)
        {
            ManagementPackObjectTemplate template = m_Group.Server.Packs.SelectMany(p => p.m_Templates).FirstOrDefault(t => t.Id == id);
            if (template == null)
                throw new ObjectNotFoundException(string.Format("The object template {0} was not found.", id));
            return template;
        }
    }

    public class EntityObjectsManagement
    {
        private readonly EnterpriseManagementGroup m_Group;

        internal EntityObjectsManagement(EnterpriseManagementGroup group)
        {
            m_Group = group;
        }

        public T GetObject<T>(Guid id, ObjectQueryOptions queryOptions) where T : EnterpriseManagementObject
        {
            EnterpriseManagementObject emo = m_Group.Server.ReadObject(m_Group, id);
            if (emo == null)
                throw new ObjectNotFoundException(string.Format("An object with id {0} was not found.", id));
            return (T)emo;
        }

        public IObjectReader<T> GetObjectReader<T>(ManagementPackClass managementPackClass, ObjectQueryOptions queryOptions) where T : EnterpriseManagementObject
        {
            return new ObjectReader<T>(m_Group.Server.ReadObjects(m_Group).Where(o => o.IsInstanceOf(managementPackClass)).Cast<T>());
        }

        public IObjectReader<T> GetObjectReader<T>(EnterpriseManagementObjectCriteria criteria, ObjectQueryOptions queryOptions) where T : EnterpriseManagementObject
        {
            return new ObjectReader<T>(m_Group.Server.ReadObjects(m_Group)
                .Where(o => o.IsInstanceOf(criteria.ManagementPackClass) && SimpleCriteria.Matches(criteria.Criteria, name => ValueText(o, name)))
                .Cast<T>());
        }

        /// <summary>
        /// Each object of the projection's class that meets the criteria, with the objects its
        /// components' relationships join to it.
        /// </summary>
        public IObjectProjectionReader<T> GetObjectProjectionReader<T>(ObjectProjectionCriteria criteria, ObjectQueryOptions queryOptions) where T : EnterpriseManagementObject
        {
            var result = new List<EnterpriseManagementObjectProjection>();
            ManagementPackTypeProjection typeProjection = criteria.TypeProjection;
            foreach (EnterpriseManagementObject emo in m_Group.Server.ReadObjects(m_Group).Where(o => o.IsInstanceOf(typeProjection.TargetType) && SimpleCriteria.Matches(criteria.Criteria, name => ValueText(o, name))))
            {
                var projection = new EnterpriseManagementObjectProjection(emo);
                foreach (ManagementPackRelationship relationship in typeProjection.m_Components)
                {
                    foreach (var link in GetRelationshipObjects<EnterpriseManagementObject>(relationship, DerivedClassTraversalDepth.None, queryOptions))
                    {
                        if (link.SourceObject.Id == emo.Id)
                            projection.AddComponent(relationship.Target, link.TargetObject);
                        else if (link.TargetObject.Id == emo.Id)
                            projection.AddComponent(relationship.Source, link.SourceObject);
                    }
                }
                result.Add(projection);
            }
            return new ObjectProjectionReader<T>(result);
        }

        public IList<EnterpriseManagementRelationshipObject<T>> GetRelationshipObjects<T>(ManagementPackRelationship managementPackRelationship, DerivedClassTraversalDepth traversalDepth, ObjectQueryOptions queryOptions) where T : EnterpriseManagementObject
        {
            return m_Group.Server.ReadRelationships<T>(m_Group, managementPackRelationship).ToList();
        }

        public IList<EnterpriseManagementRelationshipObject<T>> GetRelationshipObjectsWhereSource<T>(Guid sourceObjectId, ManagementPackRelationship managementPackRelationship, DerivedClassTraversalDepth derivedClassTraversalDepth, TraversalDepth traversalDepth, ObjectQueryOptions queryOptions) where T : EnterpriseManagementObject
        {
            return m_Group.Server.ReadRelationships<T>(m_Group, managementPackRelationship).Where(r => r.SourceObject.Id == sourceObjectId).ToList();
        }

        public IList<EnterpriseManagementRelationshipObject<T>> GetRelationshipObjectsWhereTarget<T>(Guid targetObjectId, ManagementPackRelationship managementPackRelationship, DerivedClassTraversalDepth derivedClassTraversalDepth, TraversalDepth traversalDepth, ObjectQueryOptions queryOptions) where T : EnterpriseManagementObject
        {
            return m_Group.Server.ReadRelationships<T>(m_Group, managementPackRelationship).Where(r => r.TargetObject.Id == targetObjectId).ToList();
        }

        private static string ValueText(EnterpriseManagementObject emo, string strProperty)
        {
            object value;
            if (!emo.m_Values.TryGetValue(strProperty, out value) || value == null)
                return null;
            return value.ToString();
        }
    }
}
