// Stands in for the Operations Manager 2012 SDK's management group (Microsoft.EnterpriseManagement
// in Microsoft.EnterpriseManagement.OperationsManager): the connection to a management server, its
// classes and objects (kept by the Service Manager SDK stand-in's store) and the parts that
// manage connectors, alerts, tasks, monitors and user roles (kept by OperationsManagerServer).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.EnterpriseManagement.Administration;
using Microsoft.EnterpriseManagement.Common;
using Microsoft.EnterpriseManagement.Configuration;
using Microsoft.EnterpriseManagement.ConnectorFramework;
using Microsoft.EnterpriseManagement.Monitoring;
using Microsoft.EnterpriseManagement.Runtime;
using Microsoft.EnterpriseManagement.Security;

namespace Microsoft.EnterpriseManagement
{
    public class ManagementGroupConnectionSettings : EnterpriseManagementConnectionSettings
    {
        public ManagementGroupConnectionSettings(string strServerName)
            : base(strServerName)
        {
        }
    }

    public class ManagementGroup : EnterpriseManagementGroup, IDisposable
    {
        /// <summary>
        /// The classes and relationships of Operations Manager's libraries that callers use.
        /// </summary>
        private const string LIBRARY_PACK = @"<ManagementPack>
  <Manifest><Identity><ID>Microsoft.SystemCenter.OperationsManager.Library</ID><Version>7.0.8560.0</Version></Identity><KeyToken>31bf3856ad364e35</KeyToken></Manifest>
  <TypeDefinitions><EntityTypes>
    <ClassTypes>
      <ClassType ID='System.Group' Base='System!System.Entity' />
      <ClassType ID='Microsoft.Windows.Computer' Base='System!System.ConfigItem' />
    </ClassTypes>
    <RelationshipTypes>
      <RelationshipType ID='System.Containment'><Source Type='System!System.Entity' /><Target Type='System!System.Entity' /></RelationshipType>
      <RelationshipType ID='System.Reference'><Source Type='System!System.Entity' /><Target Type='System!System.Entity' /></RelationshipType>
    </RelationshipTypes>
  </EntityTypes></TypeDefinitions>
  <LanguagePacks><LanguagePack ID='ENU'><DisplayStrings>
    <DisplayString ElementID='System.Group'><Name>Group</Name></DisplayString>
    <DisplayString ElementID='Microsoft.Windows.Computer'><Name>Windows Computer</Name></DisplayString>
  </DisplayStrings></LanguagePack></LanguagePacks>
</ManagementPack>";

        private bool m_bConnected = true;

        public ManagementGroup(ManagementGroupConnectionSettings connectionSettings)
            : base(connectionSettings)
        {
            OpsMgrServer = OperationsManagerServer.Connect(connectionSettings.ServerName);
            if (!Server.Packs.Any(p => p.Name == "Microsoft.SystemCenter.OperationsManager.Library"))
            {
                string strFile = Path.Combine(Path.GetTempPath(), "OperationsManagerStandIn." + Guid.NewGuid().ToString("N") + ".xml");
                File.WriteAllText(strFile, LIBRARY_PACK.Replace('\'', '"'));
                try
                {
                    ManagementPacks.ImportManagementPack(new ManagementPack(strFile));
                }
                catch (InvalidOperationException)
                {
                    // Another process imported it meanwhile.
                }
                finally
                {
                    File.Delete(strFile);
                }
            }
            EntityTypes = new MonitoringEntityTypeManagement(this);
            EntityObjects = new MonitoringEntityObjectsManagement(this);
            ConnectorFramework = new ConnectorFrameworkManagement(this);
            OperationalData = new OperationalDataManagement(this);
            TaskConfiguration = new TaskConfigurationManagement(this);
            TaskRuntime = new TaskRuntimeManagement(this);
            Monitoring = new MonitoringManagement(this);
            Security = new SecurityManagement(this);
        }

        public ManagementGroup(string strServerName)
            : this(new ManagementGroupConnectionSettings(strServerName))
        {
        }

        public static ManagementGroup Connect(ManagementGroupConnectionSettings connectionSettings)
        {
            return new ManagementGroup(connectionSettings);
        }

        internal OperationsManagerServer OpsMgrServer { get; private set; }

        public Guid Id
        {
            get { return OpsMgrServer.Id; }
        }

        public string Name
        {
            get { return OpsMgrServer.Name; }
        }

        public bool IsConnected
        {
            get { return m_bConnected; }
        }

        public new MonitoringEntityTypeManagement EntityTypes { get; private set; }
        public new MonitoringEntityObjectsManagement EntityObjects { get; private set; }
        public ConnectorFrameworkManagement ConnectorFramework { get; private set; }
        public OperationalDataManagement OperationalData { get; private set; }
        public TaskConfigurationManagement TaskConfiguration { get; private set; }
        public TaskRuntimeManagement TaskRuntime { get; private set; }
        public MonitoringManagement Monitoring { get; private set; }
        public SecurityManagement Security { get; private set; }

        internal void CheckConnected()
        {
            if (!m_bConnected)
                throw new ServerDisconnectedException("The management group is disconnected.");
        }

        public void Dispose()
        {
            m_bConnected = false;
        }
    }

    public class MonitoringEntityTypeManagement : EntityTypeManagement
    {
        private readonly ManagementGroup m_Group;

        internal MonitoringEntityTypeManagement(ManagementGroup group)
            : base(group)
        {
            m_Group = group;
        }

        public ManagementPackClass GetClass(SystemClass systemClass)
        {
            string strName = systemClass == SystemClass.Group ? "System.Group" : "Microsoft.Windows.Computer";
            return m_Group.Server.Packs.SelectMany(p => p.m_Classes).First(c => c.Name == strName);
        }

        public ManagementPackRelationship GetRelationshipClass(SystemRelationship systemRelationship)
        {
            string strName = systemRelationship == SystemRelationship.Containment ? "System.Containment" : "System.Reference";
            return m_Group.Server.Packs.SelectMany(p => p.m_Relationships).First(r => r.Name == strName);
        }
    }

    /// <summary>
    /// The management group's objects; read as MonitoringObject they are monitored objects.
    /// </summary>
    public class MonitoringEntityObjectsManagement : EntityObjectsManagement
    {
        private readonly ManagementGroup m_Group;

        internal MonitoringEntityObjectsManagement(ManagementGroup group)
            : base(group)
        {
            m_Group = group;
        }

        public new T GetObject<T>(Guid id, ObjectQueryOptions queryOptions) where T : EnterpriseManagementObject
        {
            m_Group.CheckConnected();
            EnterpriseManagementObject emo = m_Group.Server.ReadObject(m_Group, id);
            if (emo == null)
                throw new ObjectNotFoundException(string.Format("An object with id {0} was not found.", id));
            return As<T>(emo);
        }

        /// <summary>
        /// The relationships of the type that end at the object; recursively also those that end
        /// at their sources.
        /// </summary>
        public new IList<EnterpriseManagementRelationshipObject<T>> GetRelationshipObjectsWhereTarget<T>(Guid targetObjectId, ManagementPackRelationship managementPackRelationship, DerivedClassTraversalDepth derivedClassTraversalDepth, TraversalDepth traversalDepth, ObjectQueryOptions queryOptions) where T : EnterpriseManagementObject
        {
            m_Group.CheckConnected();
            var all = m_Group.Server.ReadRelationships<EnterpriseManagementObject>(m_Group, managementPackRelationship);
            var result = new List<EnterpriseManagementRelationshipObject<T>>();
            var targets = new List<Guid> { targetObjectId };
            while (targets.Count > 0)
            {
                var found = all.Where(r => targets.Contains(r.TargetObject.Id) && !result.Any(x => x.Id == r.Id)).ToList();
                result.AddRange(found.Select(r => new EnterpriseManagementRelationshipObject<T>(r.Id, managementPackRelationship, As<T>(r.SourceObject), As<T>(r.TargetObject))));
                targets = traversalDepth == TraversalDepth.Recursive ? found.Select(r => r.SourceObject.Id).ToList() : new List<Guid>();
            }
            return result;
        }

        private static T As<T>(EnterpriseManagementObject emo) where T : EnterpriseManagementObject
        {
            if (typeof(T) == typeof(MonitoringObject))
                return (T)(EnterpriseManagementObject)new MonitoringObject(emo);
            return (T)emo;
        }
    }
}

namespace Microsoft.EnterpriseManagement.Configuration
{
    public enum SystemClass
    {
        Group,
        Computer
    }

    public enum SystemRelationship
    {
        Containment,
        Reference
    }

    public class ManagementPackDisplayString
    {
        internal ManagementPackDisplayString(ManagementPackElement element)
        {
            Name = element.DisplayName;
            InstanceName = element.InstanceName;
            Identifier = element.Identifier;
        }

        public string Name { get; private set; }
        public string InstanceName { get; private set; }
        public string Identifier { get; private set; }
    }

    /// <summary>
    /// What the Operations Manager SDK adds to a class.
    /// </summary>
    public static class ManagementPackClassMonitoring
    {
        /// <summary>
        /// The class's display string; the store keeps one language.
        /// </summary>
        public static ManagementPackDisplayString GetDisplayString(this ManagementPackClass managementPackClass, string strLanguageCode)
        {
            if (string.IsNullOrEmpty(managementPackClass.DisplayName))
                throw new ObjectNotFoundException(string.Format("The class {0} has no display string in {1}.", managementPackClass.Name, strLanguageCode));
            return new ManagementPackDisplayString(managementPackClass);
        }

        /// <summary>
        /// The classes the class derives from: its base, or all its bases.
        /// </summary>
        public static IList<ManagementPackClass> GetParentClasses(this ManagementPackClass managementPackClass, DerivedClassTraversalDepth derivedClassTraversalDepth, ManagementPackRelationship relationship, TraversalDepth traversalDepth)
        {
            var result = new List<ManagementPackClass>();
            for (var cls = managementPackClass.Base; cls != null; cls = traversalDepth == TraversalDepth.Recursive ? cls.Base : null)
                result.Add(cls);
            return result;
        }

        public static bool IsSubtypeOf(this ManagementPackClass managementPackClass, ManagementPackClass other)
        {
            return other != null && managementPackClass.IsSameOrDerivedFrom(other);
        }
    }
}
