// Stands in for a System Center Service Manager management server, which can't be had here: a
// plain stand-in for the server's data. It holds the standard management packs that a Service
// Manager server ships (only the classes, relationships, enumerations, templates and projections
// that callers use), the packs imported into it, and the instances and relationships stored in it.
// The data of a server name is kept in a file under the temporary folder
// (ServiceManagerStandIn/<name>.xml), so that the processes that connect to the same server, such
// as the connector module and a workflow, share it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.EnterpriseManagement.Common;
using Microsoft.EnterpriseManagement.Configuration;

namespace Microsoft.EnterpriseManagement
{
    internal sealed class ServiceManagerServer
    {
        private sealed class ObjectData
        {
            public Guid Id;
            public string Name;
            public List<Guid> ClassIds = new List<Guid>();
            public Dictionary<string, object> Values = new Dictionary<string, object>();
            public DateTime LastModified;
        }

        private sealed class RelationshipData
        {
            public Guid Id;
            public Guid RelationshipId;
            public Guid SourceId;
            public Guid TargetId;
        }

        private const string STANDARD_KEY_TOKEN = "31bf3856ad364e35";

        private static readonly Dictionary<string, ServiceManagerServer> s_Servers = new Dictionary<string, ServiceManagerServer>();

        private readonly object m_Lock = new object();
        private readonly string m_strFilePath;
        private DateTime m_FileTime = DateTime.MinValue;
        private List<ManagementPack> m_Packs = new List<ManagementPack>();
        private readonly List<XElement> m_ImportedPacks = new List<XElement>();
        private readonly Dictionary<Guid, ObjectData> m_Objects = new Dictionary<Guid, ObjectData>();
        private readonly List<RelationshipData> m_Relationships = new List<RelationshipData>();
        private int m_nLastObjectName;

        private readonly List<ManagementPack> m_StandardPacks = StandardPacks();
        private readonly Dictionary<string, ManagementPack> m_ResolvedPacks = new Dictionary<string, ManagementPack>();

        private ServiceManagerServer(string strName)
        {
            m_strFilePath = Path.Combine(Path.Combine(Path.GetTempPath(), "ServiceManagerStandIn"), strName + ".xml");
            Load();
        }

        /// <summary>
        /// The server of this name; "localhost", "." and this machine's name are one server.
        /// </summary>
        internal static ServiceManagerServer Connect(string strServerName)
        {
            string strName = (strServerName ?? "").Trim().ToLowerInvariant();
            if (strName == "" || strName == "." || strName == "127.0.0.1" || strName == Environment.MachineName.ToLowerInvariant())
                strName = "localhost";
            if (strName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                throw new ArgumentException("The server name is not valid: " + strServerName);

            lock (s_Servers)
            {
                ServiceManagerServer server;
                if (!s_Servers.TryGetValue(strName, out server))
                {
                    server = new ServiceManagerServer(strName);
                    s_Servers.Add(strName, server);
                }
                return server;
            }
        }

        internal IList<ManagementPack> Packs
        {
            get
            {
                lock (m_Lock)
                {
                    Refresh();
                    return m_Packs.ToList();
                }
            }
        }

        internal string NextObjectName()
        {
            lock (m_Lock)
            {
                Refresh();
                m_nLastObjectName++;
                Save();
                return m_nLastObjectName.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The given classes and the classes that extend them.
        /// </summary>
        internal IEnumerable<ManagementPackClass> ClassesOf(IEnumerable<ManagementPackClass> classes)
        {
            var all = Packs.SelectMany(p => p.m_Classes).ToList();
            return classes.Concat(all.Where(c => c.Extension && classes.Any(o => o.IsSameOrDerivedFrom(c.Base))));
        }

        internal ManagementPackEnumeration FindEnumeration(string strMixedValue)
        {
            string strValue = strMixedValue.Trim().Trim('$');
            Guid id;
            var all = Packs.SelectMany(p => p.m_Enumerations);
            if (Guid.TryParse(strValue.Trim('{', '}'), out id))
                return all.First(e => e.Id == id);
            if (strValue.StartsWith("MPElement[Name='"))
                strValue = strValue.Substring(16, strValue.Length - 18);
            strValue = strValue.Substring(strValue.IndexOf('!') + 1);
            return all.First(e => e.Name == strValue);
        }

        internal void Import(ManagementPack mp)
        {
            lock (m_Lock)
            {
                Refresh();
                if (m_Packs.Any(p => p.Name == mp.Name && p.Version >= mp.Version))
                    throw new InvalidOperationException(string.Format("The management pack {0} is already imported in this or a later version.", mp.Name));
                if (mp.Source == null)
                    throw new InvalidOperationException("Only management packs read from a file can be imported.");

                m_Packs.RemoveAll(p => p.Name == mp.Name);
                m_ImportedPacks.RemoveAll(p => (string)p.Element("Manifest").Element("Identity").Element("ID") == mp.Name);
                ManagementPack resolved = Resolve(mp.Source);
                m_ResolvedPacks[mp.Source.ToString(SaveOptions.DisableFormatting)] = resolved;
                m_Packs.Add(resolved);
                m_ImportedPacks.Add(mp.Source);
                Save();
            }
        }

        internal void Uninstall(string strName)
        {
            lock (m_Lock)
            {
                Refresh();
                m_Packs.RemoveAll(p => p.Name == strName);
                m_ImportedPacks.RemoveAll(p => (string)p.Element("Manifest").Element("Identity").Element("ID") == strName);
                Save();
            }
        }

        internal EnterpriseManagementObject ReadObject(EnterpriseManagementGroup group, Guid id)
        {
            lock (m_Lock)
            {
                Refresh();
                ObjectData data;
                return m_Objects.TryGetValue(id, out data) ? ToObject(group, data) : null;
            }
        }

        internal IList<EnterpriseManagementObject> ReadObjects(EnterpriseManagementGroup group)
        {
            lock (m_Lock)
            {
                Refresh();
                return m_Objects.Values.Select(d => ToObject(group, d)).ToList();
            }
        }

        /// <summary>
        /// Stores the object's values; a new object is added with its classes.
        /// </summary>
        internal void WriteObject(EnterpriseManagementObject emo)
        {
            lock (m_Lock)
            {
                Refresh();
                ObjectData data;
                if (!m_Objects.TryGetValue(emo.Id, out data))
                {
                    data = new ObjectData { Id = emo.Id, Name = emo.Name, ClassIds = emo.m_Classes.Select(c => c.Id).ToList() };
                    m_Objects.Add(emo.Id, data);
                }
                data.Values = new Dictionary<string, object>(emo.m_Values);
                data.LastModified = DateTime.UtcNow;
                emo.LastModified = data.LastModified;
                Save();
            }
        }

        internal void RemoveObject(Guid id)
        {
            lock (m_Lock)
            {
                Refresh();
                m_Objects.Remove(id);
                m_Relationships.RemoveAll(r => r.SourceId == id || r.TargetId == id);
                Save();
            }
        }

        internal void AddRelationship(Guid id, ManagementPackRelationship relationship, Guid sourceId, Guid targetId)
        {
            lock (m_Lock)
            {
                Refresh();
                if (!m_Objects.ContainsKey(sourceId) || !m_Objects.ContainsKey(targetId))
                    throw new ObjectNotFoundException("The source or the target of the relationship is not stored on the server.");
                if (!m_Relationships.Any(r => r.RelationshipId == relationship.Id && r.SourceId == sourceId && r.TargetId == targetId))
                    m_Relationships.Add(new RelationshipData { Id = id, RelationshipId = relationship.Id, SourceId = sourceId, TargetId = targetId });
                Save();
            }
        }

        internal void RemoveRelationship(Guid id)
        {
            lock (m_Lock)
            {
                Refresh();
                m_Relationships.RemoveAll(r => r.Id == id);
                Save();
            }
        }

        internal IList<EnterpriseManagementRelationshipObject<T>> ReadRelationships<T>(EnterpriseManagementGroup group, ManagementPackRelationship relationship) where T : EnterpriseManagementObject
        {
            lock (m_Lock)
            {
                Refresh();
                return m_Relationships.Where(r => r.RelationshipId == relationship.Id)
                    .Select(r => new EnterpriseManagementRelationshipObject<T>(r.Id, relationship, (T)ToObject(group, m_Objects[r.SourceId]), (T)ToObject(group, m_Objects[r.TargetId])))
                    .ToList();
            }
        }

        private EnterpriseManagementObject ToObject(EnterpriseManagementGroup group, ObjectData data)
        {
            var classes = data.ClassIds.Select(id => m_Packs.SelectMany(p => p.m_Classes).First(c => c.Id == id));
            return new EnterpriseManagementObject(group, data.Id, data.Name, classes, data.Values, data.LastModified);
        }

        // ==================================================
        // The store's file
        //

        /// <summary>
        /// Reads the file again when another process has written it since; a deleted file leaves
        /// the server as new.
        /// </summary>
        private void Refresh()
        {
            DateTime fileTime = File.Exists(m_strFilePath) ? File.GetLastWriteTimeUtc(m_strFilePath) : DateTime.MinValue;
            if (fileTime != m_FileTime)
                Load();
        }

        private void Load()
        {
            m_Packs = m_StandardPacks.ToList();
            m_ImportedPacks.Clear();
            m_Objects.Clear();
            m_Relationships.Clear();
            m_nLastObjectName = 0;
            m_FileTime = DateTime.MinValue;
            if (!File.Exists(m_strFilePath))
                return;

            m_FileTime = File.GetLastWriteTimeUtc(m_strFilePath);
            XElement root = XDocument.Load(m_strFilePath).Root;
            m_nLastObjectName = (int)root.Attribute("LastObjectName");
            foreach (XElement pack in root.Elements("Packs").Elements())
            {
                // A pack read before keeps its instances, so callers' references stay valid.
                ManagementPack mp;
                string strKey = pack.ToString(SaveOptions.DisableFormatting);
                if (!m_ResolvedPacks.TryGetValue(strKey, out mp))
                {
                    mp = Resolve(pack);
                    m_ResolvedPacks[strKey] = mp;
                }
                m_ImportedPacks.Add(pack);
                m_Packs.Add(mp);
            }
            var enumerations = m_Packs.SelectMany(p => p.m_Enumerations).ToDictionary(e => e.Id);
            foreach (XElement obj in root.Elements("Object"))
            {
                var data = new ObjectData
                {
                    Id = (Guid)obj.Attribute("Id"),
                    Name = (string)obj.Attribute("Name"),
                    LastModified = (DateTime)obj.Attribute("LastModified"),
                    ClassIds = ((string)obj.Attribute("Classes")).Split(' ').Select(Guid.Parse).ToList()
                };
                foreach (XElement value in obj.Elements("Value"))
                {
                    string strType = (string)value.Attribute("Type");
                    object parsed = strType == "Enumeration" ? enumerations[Guid.Parse(value.Value)]
                        : strType == "Boolean" ? (object)bool.Parse(value.Value)
                        : strType == "DateTime" ? (object)DateTime.Parse(value.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                        : strType == "Int32" ? (object)int.Parse(value.Value, CultureInfo.InvariantCulture)
                        : strType == "Guid" ? (object)Guid.Parse(value.Value)
                        : value.Value;
                    data.Values[(string)value.Attribute("Name")] = parsed;
                }
                m_Objects.Add(data.Id, data);
            }
            foreach (XElement rel in root.Elements("Relationship"))
                m_Relationships.Add(new RelationshipData { Id = (Guid)rel.Attribute("Id"), RelationshipId = (Guid)rel.Attribute("Type"), SourceId = (Guid)rel.Attribute("Source"), TargetId = (Guid)rel.Attribute("Target") });
        }

        private void Save()
        {
            var root = new XElement("ServiceManagerStandIn", new XAttribute("LastObjectName", m_nLastObjectName),
                new XElement("Packs", m_ImportedPacks),
                m_Objects.Values.Select(o => new XElement("Object",
                    new XAttribute("Id", o.Id), new XAttribute("Name", o.Name), new XAttribute("LastModified", o.LastModified),
                    new XAttribute("Classes", string.Join(" ", o.ClassIds)),
                    o.Values.Where(v => v.Value != null).Select(v => new XElement("Value", new XAttribute("Name", v.Key),
                        new XAttribute("Type", v.Value is ManagementPackEnumeration ? "Enumeration" : v.Value.GetType().Name),
                        v.Value is ManagementPackEnumeration ? ((ManagementPackEnumeration)v.Value).Id.ToString()
                            : v.Value is DateTime ? ((DateTime)v.Value).ToString("o", CultureInfo.InvariantCulture)
                            : Convert.ToString(v.Value, CultureInfo.InvariantCulture))))),
                m_Relationships.Select(r => new XElement("Relationship", new XAttribute("Id", r.Id), new XAttribute("Type", r.RelationshipId), new XAttribute("Source", r.SourceId), new XAttribute("Target", r.TargetId))));

            Directory.CreateDirectory(Path.GetDirectoryName(m_strFilePath));
            string strTemp = m_strFilePath + "." + System.Diagnostics.Process.GetCurrentProcess().Id + ".tmp";
            root.Save(strTemp);
            if (File.Exists(m_strFilePath))
                File.Delete(m_strFilePath);
            File.Move(strTemp, m_strFilePath);
            m_FileTime = File.GetLastWriteTimeUtc(m_strFilePath);
        }

        // ==================================================
        // Management packs
        //

        /// <summary>
        /// Builds a pack from its XML: ClassType (ID, Base, Extension, Property ID/Type),
        /// RelationshipType (ID, Source, Target), EnumerationValue (ID, Parent), ObjectTemplate
        /// (ID, TypeID, Property Path) and DisplayString (ElementID, Name), each reference with or
        /// without an "Alias!" part.
        /// </summary>
        private ManagementPack Resolve(XElement source)
        {
            var identity = source.Element("Manifest").Element("Identity");
            var mp = new ManagementPack((string)identity.Element("ID"), new Version((string)identity.Element("Version")), (string)source.Element("Manifest").Element("KeyToken"), source.Element("Manifest").Element("KeyToken") != null);
            Func<string, string> local = s => s.Substring(s.IndexOf('!') + 1);
            Func<string, ManagementPackClass> findClass = s => mp.m_Classes.Concat(m_Packs.SelectMany(p => p.m_Classes)).First(c => c.Name == local(s));

            foreach (XElement cls in source.Descendants("ClassType"))
            {
                var mpClass = new ManagementPackClass(mp, (string)cls.Attribute("ID"), ManagementPackElement.IdFromName(mp.Name, (string)cls.Attribute("ID")),
                    findClass((string)cls.Attribute("Base")), (bool?)cls.Attribute("Extension") ?? false);
                foreach (XElement property in cls.Elements("Property"))
                    mpClass.AddProperty((string)property.Attribute("ID"), (ManagementPackEntityPropertyTypes)Enum.Parse(typeof(ManagementPackEntityPropertyTypes), (string)property.Attribute("Type")));
                mp.m_Classes.Add(mpClass);
            }
            foreach (XElement rel in source.Descendants("RelationshipType"))
                mp.m_Relationships.Add(new ManagementPackRelationship(mp, (string)rel.Attribute("ID"), ManagementPackElement.IdFromName(mp.Name, (string)rel.Attribute("ID")),
                    findClass((string)rel.Element("Source").Attribute("Type")), findClass((string)rel.Element("Target").Attribute("Type"))));
            foreach (XElement value in source.Descendants("EnumerationValue"))
            {
                string strParent = (string)value.Attribute("Parent");
                mp.m_Enumerations.Add(new ManagementPackEnumeration(mp, (string)value.Attribute("ID"), ManagementPackElement.IdFromName(mp.Name, (string)value.Attribute("ID")),
                    strParent == null ? null : mp.m_Enumerations.Concat(m_Packs.SelectMany(p => p.m_Enumerations)).First(e => e.Name == local(strParent))) { Ordinal = (double?)value.Attribute("Ordinal") });
            }
            foreach (XElement template in source.Descendants("ObjectTemplate"))
            {
                var mpTemplate = new ManagementPackObjectTemplate(mp, (string)template.Attribute("ID"), ManagementPackElement.IdFromName(mp.Name, (string)template.Attribute("ID")), findClass((string)template.Attribute("TypeID")));
                foreach (XElement property in template.Elements("Property"))
                    mpTemplate.PropertyCollection.Add(new ManagementPackObjectTemplateProperty((string)property.Attribute("Path"), property.Value));
                mp.m_Templates.Add(mpTemplate);
            }
            foreach (XElement view in source.Descendants("View"))
                mp.m_Views.Add(new ManagementPackView(mp, (string)view.Attribute("ID"), ManagementPackElement.IdFromName(mp.Name, (string)view.Attribute("ID")), view.ToString()));
            foreach (XElement display in source.Descendants("DisplayString"))
            {
                string strElement = (string)display.Attribute("ElementID");
                ManagementPackElement element = mp.m_Classes.Cast<ManagementPackElement>().Concat(mp.m_Relationships).Concat(mp.m_Enumerations).Concat(mp.m_Templates).FirstOrDefault(e => e.Name == strElement);
                if (element != null)
                    element.DisplayName = (string)display.Element("Name");
            }
            return mp;
        }

        /// <summary>
        /// The standard packs a Service Manager server ships, with the elements callers use and
        /// the ids Service Manager gives the elements looked up by id.
        /// </summary>
        private static List<ManagementPack> StandardPacks()
        {
            var packs = new List<ManagementPack>();
            Func<string, ManagementPack> pack = strName =>
            {
                var mp = new ManagementPack(strName, new Version(7, 5, 3079, 0), STANDARD_KEY_TOKEN, true);
                packs.Add(mp);
                return mp;
            };
            Func<ManagementPack, string, Guid?, ManagementPackClass, ManagementPackClass> cls = (mp, strName, id, baseClass) =>
            {
                var c = new ManagementPackClass(mp, strName, id ?? ManagementPackElement.IdFromName(mp.Name, strName), baseClass, false);
                mp.m_Classes.Add(c);
                return c;
            };
            Func<ManagementPack, string, ManagementPackClass, ManagementPackClass, ManagementPackRelationship> rel = (mp, strName, source, target) =>
            {
                var r = new ManagementPackRelationship(mp, strName, ManagementPackElement.IdFromName(mp.Name, strName), source, target);
                // A work item has one user in each role, a config item one owner.
                if (target.Name == "System.Domain.User")
                    r.Target.MaxCardinality = 1;
                mp.m_Relationships.Add(r);
                return r;
            };
            Func<ManagementPack, string, Guid?, ManagementPackEnumeration, string, ManagementPackEnumeration> enumeration = (mp, strName, id, parent, strDisplayName) =>
            {
                var e = new ManagementPackEnumeration(mp, strName, id ?? ManagementPackElement.IdFromName(mp.Name, strName), parent) { DisplayName = strDisplayName };
                mp.m_Enumerations.Add(e);
                return e;
            };

            ManagementPack system = pack("System.Library");
            ManagementPackClass entity = cls(system, "System.Entity", null, null);
            entity.AddProperty("DisplayName", ManagementPackEntityPropertyTypes.@string);
            ManagementPackClass configItem = cls(system, "System.ConfigItem", null, entity);
            configItem.AddProperty("ObjectStatus", ManagementPackEntityPropertyTypes.@enum);
            ManagementPackClass user = cls(system, "System.Domain.User", new Guid("ECA3C52A-F273-5CDC-F165-3EB95A2B26CF"), configItem);
            user.AddProperty("UserName", ManagementPackEntityPropertyTypes.@string);
            user.AddProperty("Domain", ManagementPackEntityPropertyTypes.@string);
            ManagementPackClass service = cls(system, "System.Service", null, configItem);
            rel(system, "System.ConfigItemOwnedByUser", configItem, user);

            ManagementPackClass connector = cls(pack("Microsoft.SystemCenter.Library"), "Microsoft.SystemCenter.Connector", null, entity);
            connector.AddProperty("Id", ManagementPackEntityPropertyTypes.@string);
            connector.AddProperty("DataProviderDisplayName", ManagementPackEntityPropertyTypes.@string);
            connector.AddProperty("Enabled", ManagementPackEntityPropertyTypes.@bool);
            pack("Microsoft.SystemCenter.Subscriptions");

            ManagementPack workItemLibrary = pack("System.WorkItem.Library");
            ManagementPackClass workItem = cls(workItemLibrary, "System.WorkItem", null, entity);
            workItem.AddProperty("Id", ManagementPackEntityPropertyTypes.@string);
            workItem.AddProperty("Title", ManagementPackEntityPropertyTypes.@string);
            workItem.AddProperty("Description", ManagementPackEntityPropertyTypes.@string);
            ManagementPackClass troubleTicket = cls(workItemLibrary, "System.WorkItem.TroubleTicket", null, workItem);
            troubleTicket.AddProperty("Priority", ManagementPackEntityPropertyTypes.@int);
            troubleTicket.AddProperty("Urgency", ManagementPackEntityPropertyTypes.@enum);
            troubleTicket.AddProperty("Impact", ManagementPackEntityPropertyTypes.@enum);
            troubleTicket.AddProperty("ResolutionDescription", ManagementPackEntityPropertyTypes.@string);
            troubleTicket.AddProperty("ResolvedDate", ManagementPackEntityPropertyTypes.datetime);
            ManagementPackClass actionLog = cls(workItemLibrary, "System.WorkItem.TroubleTicket.ActionLog", null, entity);
            foreach (string strProperty in new[] { "Id", "Title", "Description", "EnteredBy" })
                actionLog.AddProperty(strProperty, ManagementPackEntityPropertyTypes.@string);
            actionLog.AddProperty("EnteredDate", ManagementPackEntityPropertyTypes.datetime);
            actionLog.AddProperty("ActionType", ManagementPackEntityPropertyTypes.@enum);
            ManagementPackClass analystComment = cls(workItemLibrary, "System.WorkItem.TroubleTicket.AnalystCommentLog", null, entity);
            foreach (string strProperty in new[] { "Id", "Comment", "EnteredBy" })
                analystComment.AddProperty(strProperty, ManagementPackEntityPropertyTypes.@string);
            analystComment.AddProperty("EnteredDate", ManagementPackEntityPropertyTypes.datetime);
            analystComment.AddProperty("IsPrivate", ManagementPackEntityPropertyTypes.@bool);
            ManagementPackRelationship hasActionLog = rel(workItemLibrary, "System.WorkItem.TroubleTicketHasActionLog", troubleTicket, actionLog);
            rel(workItemLibrary, "System.WorkItem.TroubleTicketHasAnalystComment", troubleTicket, analystComment);
            ManagementPackRelationship assignedToUser = rel(workItemLibrary, "System.WorkItemAssignedToUser", workItem, user);
            ManagementPackRelationship affectedUser = rel(workItemLibrary, "System.WorkItemAffectedUser", workItem, user);
            rel(workItemLibrary, "System.WorkItem.TroubleTicketResolvedByUser", troubleTicket, user);
            rel(workItemLibrary, "System.WorkItemImpactsService", workItem, service);
            ManagementPackRelationship aboutConfigItem = rel(workItemLibrary, "System.WorkItemAboutConfigItem", workItem, configItem);
            ManagementPackEnumeration actionLogEnum = enumeration(workItemLibrary, "System.WorkItem.ActionLogEnum", null, null, "Action Log");
            foreach (string strType in new[] { "EmailSent", "FileAttached", "FileDeleted", "TaskExecuted", "RecordOpened", "RecordClosed", "RecordResolved", "RecordReopened", "RecordAssigned", "RecordEscalated", "RecordDispatched", "SurveyCompleted", "TemplateApplied" })
                enumeration(workItemLibrary, "System.WorkItem.ActionLogEnum." + strType, null, actionLogEnum, strType);
            ManagementPackEnumeration urgencyEnum = enumeration(workItemLibrary, "System.WorkItem.TroubleTicket.UrgencyEnum", null, null, "Urgency");
            ManagementPackEnumeration impactEnum = enumeration(workItemLibrary, "System.WorkItem.TroubleTicket.ImpactEnum", null, null, "Impact");
            foreach (string strLevel in new[] { "High", "Medium", "Low" })
            {
                enumeration(workItemLibrary, "System.WorkItem.TroubleTicket.UrgencyEnum." + strLevel, null, urgencyEnum, strLevel);
                enumeration(workItemLibrary, "System.WorkItem.TroubleTicket.ImpactEnum." + strLevel, null, impactEnum, strLevel);
            }

            ManagementPack incidentLibrary = pack("System.WorkItem.Incident.Library");
            ManagementPackClass incident = cls(incidentLibrary, "System.WorkItem.Incident", null, troubleTicket);
            foreach (string strProperty in new[] { "Status", "Source", "LastModifiedSource", "ResolutionCategory", "Classification" })
                incident.AddProperty(strProperty, ManagementPackEntityPropertyTypes.@enum);
            ManagementPackEnumeration status = enumeration(incidentLibrary, "IncidentStatusEnum", new Guid("89B34802-671E-E422-5E38-7DAE9A413EF8"), null, "Incident Status");
            ManagementPackEnumeration active = enumeration(incidentLibrary, "IncidentStatusEnum.Active", new Guid("5E2D3932-CA6D-1515-7310-6F58584DF73E"), status, "Active");
            active.Ordinal = 5;
            enumeration(incidentLibrary, "IncidentStatusEnum.Active.Pending", null, active, "Pending").Ordinal = 10;
            enumeration(incidentLibrary, "IncidentStatusEnum.Resolved", new Guid("2B8830B6-59F0-F574-9C2A-F4B4682F1681"), status, "Resolved").Ordinal = 15;
            enumeration(incidentLibrary, "IncidentStatusEnum.Closed", new Guid("BD0AE7C4-3315-2EB3-7933-82DFC482DBAF"), status, "Closed").Ordinal = 20;
            ManagementPackEnumeration resolution = enumeration(incidentLibrary, "IncidentResolutionCategoryEnum", new Guid("72674491-02CB-1D90-A48F-1B269EB83602"), null, "Incident Resolution Category");
            enumeration(incidentLibrary, "IncidentResolutionCategoryEnum.FixedByAnalyst", null, resolution, "Fixed by analyst");
            enumeration(incidentLibrary, "IncidentResolutionCategoryEnum.FixedByHigherTierSupport", null, resolution, "Fixed by higher tier support");
            enumeration(incidentLibrary, "IncidentResolutionCategoryEnum.Cancelled", null, resolution, "Cancelled");
            ManagementPackEnumeration source = enumeration(incidentLibrary, "IncidentSourceEnum", null, null, "Incident Source");
            enumeration(incidentLibrary, "IncidentSourceEnum.Console", null, source, "Console");
            enumeration(incidentLibrary, "IncidentSourceEnum.Email", null, source, "E-Mail");
            ManagementPackEnumeration classification = enumeration(incidentLibrary, "IncidentClassificationEnum", null, null, "Incident Classification");
            enumeration(incidentLibrary, "IncidentClassificationEnum.Hardware", null, classification, "Hardware Problems");
            enumeration(incidentLibrary, "IncidentClassificationEnum.Software", null, classification, "Software Problems");

            ManagementPack incidentManagementLibrary = pack("ServiceManager.IncidentManagement.Library");
            var projection = new ManagementPackTypeProjection(incidentManagementLibrary, "System.WorkItem.Incident.ProjectionType", new Guid("285CB0A2-F276-BCCB-563E-BB721DF7CDEC"), incident);
            projection.m_Components.AddRange(new[] { hasActionLog, affectedUser, assignedToUser, aboutConfigItem });
            incidentManagementLibrary.m_Projections.Add(projection);

            ManagementPack incidentManagementConfiguration = pack("ServiceManager.IncidentManagement.Configuration");
            foreach (string strTemplate in new[] { "Default Incident Template", "Hardware Incident Template" })
            {
                var template = new ManagementPackObjectTemplate(incidentManagementConfiguration, strTemplate.Replace(" ", ""), ManagementPackElement.IdFromName(incidentManagementConfiguration.Name, strTemplate), incident) { DisplayName = strTemplate };
                template.PropertyCollection.Add(new ManagementPackObjectTemplateProperty("$Context/Property[Type='CustomSystem_WorkItem_Library!System.WorkItem.TroubleTicket']/Urgency$", "$MPElement[Name='System.WorkItem.TroubleTicket.UrgencyEnum.Medium']$"));
                if (strTemplate.StartsWith("Hardware"))
                    template.PropertyCollection.Add(new ManagementPackObjectTemplateProperty("$Context/Property[Type='CustomSystem_WorkItem_Incident_Library!System.WorkItem.Incident']/Classification$", "$MPElement[Name='IncidentClassificationEnum.Hardware']$"));
                incidentManagementConfiguration.m_Templates.Add(template);
            }

            pack("ServiceManager.ServiceMaps.Library");

            ManagementPack slaLibrary = pack("System.SLA.Library");
            ManagementPackClass slaInstance = cls(slaLibrary, "System.SLA.Instance.Information", null, entity);
            slaInstance.AddProperty("Status", ManagementPackEntityPropertyTypes.@string);
            rel(slaLibrary, "System.WorkItemHasSLAInstanceInformation", workItem, slaInstance);

            return packs;
        }
    }
}
