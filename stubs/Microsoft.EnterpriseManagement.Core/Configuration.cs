// Stands in for the System Center Service Manager SDK's configuration types
// (Microsoft.EnterpriseManagement.Configuration in Microsoft.EnterpriseManagement.Core): management
// packs and the classes, relationships, enumerations, templates, type projections and views they
// define. A pack is built by the server stand-in or read from a management pack XML file.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.EnterpriseManagement.Configuration
{
    public enum ManagementPackEntityPropertyTypes
    {
        @string,
        @int,
        @decimal,
        @double,
        @bool,
        datetime,
        guid,
        @enum,
        richtext,
        binary
    }

    public enum DerivedClassTraversalDepth
    {
        None = 0,
        OneLevel = 1,
        Recursive = 2
    }

    public enum BaseClassTraversalDepth
    {
        None = 0,
        Recursive = 1
    }

    public abstract class ManagementPackElement
    {
        internal ManagementPackElement(ManagementPack managementPack, string strName, Guid id)
        {
            m_ManagementPack = managementPack;
            Name = strName;
            Id = id;
        }

        private readonly ManagementPack m_ManagementPack;

        public Guid Id { get; internal set; }
        public string Name { get; private set; }
        public string DisplayName { get; set; }

        /// <summary>
        /// The element's name as the pack's XML names it.
        /// </summary>
        public string InstanceName
        {
            get { return Name; }
        }

        /// <summary>
        /// The element's name within its pack: "Pack!Name".
        /// </summary>
        public string Identifier
        {
            get { return m_ManagementPack.Name + "!" + Name; }
        }

        public ManagementPack GetManagementPack()
        {
            return m_ManagementPack;
        }

        /// <summary>
        /// The id an element gets from its pack and name, the same on every server, as the SDK does.
        /// </summary>
        internal static Guid IdFromName(string strPackName, string strName)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
                return new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(strPackName + "|" + strName)));
        }
    }

    public class ManagementPackProperty : ManagementPackElement
    {
        internal ManagementPackProperty(ManagementPackClass parent, string strName, ManagementPackEntityPropertyTypes type)
            : base(parent.GetManagementPack(), strName, IdFromName(parent.Name, strName))
        {
            ParentElement = parent;
            Type = type;
        }

        public ManagementPackClass ParentElement { get; private set; }
        public ManagementPackEntityPropertyTypes Type { get; private set; }
    }

    public class ManagementPackClass : ManagementPackElement
    {
        internal readonly List<ManagementPackProperty> m_Properties = new List<ManagementPackProperty>();

        internal ManagementPackClass(ManagementPack managementPack, string strName, Guid id, ManagementPackClass baseClass, bool bExtension)
            : base(managementPack, strName, id)
        {
            Base = baseClass;
            Extension = bExtension;
        }

        public ManagementPackClass Base { get; private set; }
        public bool Extension { get; private set; }

        internal ManagementPackProperty AddProperty(string strName, ManagementPackEntityPropertyTypes type)
        {
            var property = new ManagementPackProperty(this, strName, type);
            m_Properties.Add(property);
            return property;
        }

        /// <summary>
        /// This class's properties and those of its bases.
        /// </summary>
        public IList<ManagementPackProperty> GetProperties()
        {
            var result = new List<ManagementPackProperty>(m_Properties);
            if (Base != null)
                result.AddRange(Base.GetProperties().Where(p => !result.Any(r => r.Name == p.Name)));
            return result;
        }

        internal bool IsSameOrDerivedFrom(ManagementPackClass other)
        {
            for (var cls = this; cls != null; cls = cls.Base)
                if (cls.Id == other.Id)
                    return true;
            return false;
        }
    }

    public class ManagementPackRelationshipEndpoint : ManagementPackElement
    {
        internal ManagementPackRelationshipEndpoint(ManagementPackRelationship parent, string strName, ManagementPackClass type)
            : base(parent.GetManagementPack(), strName, IdFromName(parent.Name, strName))
        {
            ParentElement = parent;
            Type = type;
        }

        public ManagementPackRelationship ParentElement { get; private set; }
        public ManagementPackClass Type { get; private set; }
        public int MaxCardinality { get; internal set; }
    }

    public class ManagementPackRelationship : ManagementPackElement
    {
        internal ManagementPackRelationship(ManagementPack managementPack, string strName, Guid id, ManagementPackClass source, ManagementPackClass target)
            : base(managementPack, strName, id)
        {
            Source = new ManagementPackRelationshipEndpoint(this, "Source", source) { MaxCardinality = int.MaxValue };
            Target = new ManagementPackRelationshipEndpoint(this, "Target", target) { MaxCardinality = int.MaxValue };
        }

        public ManagementPackRelationshipEndpoint Source { get; private set; }
        public ManagementPackRelationshipEndpoint Target { get; private set; }
    }

    public class ManagementPackEnumeration : ManagementPackElement
    {
        internal ManagementPackEnumeration(ManagementPack managementPack, string strName, Guid id, ManagementPackEnumeration parent)
            : base(managementPack, strName, id)
        {
            Parent = parent;
        }

        public ManagementPackEnumeration Parent { get; private set; }

        /// <summary>
        /// The place of the value among its siblings: a status with a higher ordinal comes later.
        /// </summary>
        public double? Ordinal { get; internal set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class ManagementPackObjectTemplateProperty
    {
        internal ManagementPackObjectTemplateProperty(string strPath, string strMixedValue)
        {
            Path = strPath;
            MixedValue = strMixedValue;
        }

        /// <summary>
        /// $Context/Property[Type='Class']/Name$
        /// </summary>
        public string Path { get; private set; }
        public string MixedValue { get; set; }
    }

    public class ManagementPackObjectTemplate : ManagementPackElement
    {
        internal ManagementPackObjectTemplate(ManagementPack managementPack, string strName, Guid id, ManagementPackClass type)
            : base(managementPack, strName, id)
        {
            TypeID = type;
        }

        private readonly List<ManagementPackObjectTemplateProperty> m_Properties = new List<ManagementPackObjectTemplateProperty>();

        public ManagementPackClass TypeID { get; private set; }

        public IList<ManagementPackObjectTemplateProperty> PropertyCollection
        {
            get { return m_Properties; }
        }
    }

    public class ManagementPackTypeProjection : ManagementPackElement
    {
        internal readonly List<ManagementPackRelationship> m_Components = new List<ManagementPackRelationship>();

        internal ManagementPackTypeProjection(ManagementPack managementPack, string strName, Guid id, ManagementPackClass type)
            : base(managementPack, strName, id)
        {
            TargetType = type;
        }

        public ManagementPackClass TargetType { get; private set; }
    }

    public class ManagementPackView : ManagementPackElement
    {
        internal ManagementPackView(ManagementPack managementPack, string strName, Guid id, string strConfiguration)
            : base(managementPack, strName, id)
        {
            Configuration = strConfiguration;
        }

        public string Configuration { get; set; }
    }

    /// <summary>
    /// A management pack: its identity and the elements it defines.
    /// </summary>
    public class ManagementPack
    {
        internal readonly List<ManagementPackClass> m_Classes = new List<ManagementPackClass>();
        internal readonly List<ManagementPackRelationship> m_Relationships = new List<ManagementPackRelationship>();
        internal readonly List<ManagementPackEnumeration> m_Enumerations = new List<ManagementPackEnumeration>();
        internal readonly List<ManagementPackObjectTemplate> m_Templates = new List<ManagementPackObjectTemplate>();
        internal readonly List<ManagementPackTypeProjection> m_Projections = new List<ManagementPackTypeProjection>();
        internal readonly List<ManagementPackView> m_Views = new List<ManagementPackView>();

        internal ManagementPack(string strName, Version version, string strKeyToken, bool bSealed)
        {
            Name = strName;
            Version = version;
            KeyToken = strKeyToken;
            Sealed = bSealed;
            Id = ManagementPackElement.IdFromName(strName, "");
        }

        /// <summary>
        /// Reads a management pack XML file (Manifest, TypeDefinitions/EntityTypes with ClassTypes
        /// and RelationshipTypes, EnumerationTypes, Templates and Presentation/Views). Elements of
        /// other packs are found on the server the pack is imported into.
        /// </summary>
        public ManagementPack(string strFilePath)
        {
            Source = XDocument.Load(strFilePath).Root;
            var identity = Source.Element("Manifest").Element("Identity");
            Name = (string)identity.Element("ID");
            Version = new Version((string)identity.Element("Version"));
            KeyToken = (string)Source.Element("Manifest").Element("KeyToken");
            Sealed = KeyToken != null;
            Id = ManagementPackElement.IdFromName(Name, "");
            foreach (var view in Source.Descendants("View"))
                m_Views.Add(new ManagementPackView(this, (string)view.Attribute("ID"), ManagementPackElement.IdFromName(Name, (string)view.Attribute("ID")), view.ToString()));
        }

        /// <summary>
        /// The XML a pack was read from; its types are resolved when it is imported.
        /// </summary>
        internal XElement Source { get; private set; }

        public Guid Id { get; private set; }
        public string Name { get; private set; }
        public Version Version { get; private set; }
        public string KeyToken { get; private set; }
        public bool Sealed { get; private set; }

        public ManagementPackClass GetClass(string strName)
        {
            return Find(m_Classes, strName);
        }

        public ManagementPackRelationship GetRelationship(string strName)
        {
            return Find(m_Relationships, strName);
        }

        public ManagementPackEnumeration GetEnumeration(string strName)
        {
            return Find(m_Enumerations, strName);
        }

        public IList<ManagementPackObjectTemplate> GetObjectTemplates()
        {
            return m_Templates.ToList();
        }

        public IList<ManagementPackView> GetViews()
        {
            return m_Views.ToList();
        }

        /// <summary>
        /// Keeps the changes made to the pack's elements (here: they are kept as they are made).
        /// </summary>
        public void AcceptChanges()
        {
        }

        private static T Find<T>(List<T> list, string strName) where T : ManagementPackElement
        {
            T element = list.FirstOrDefault(e => e.Name == strName);
            if (element == null)
                throw new Microsoft.EnterpriseManagement.Common.ObjectNotFoundException(string.Format("An object of class {0} with name {1} was not found.", typeof(T).Name, strName));
            return element;
        }
    }

    /// <summary>
    /// Criteria for management packs: "Name = 'A' OR Name = 'B'".
    /// </summary>
    public class ManagementPackCriteria
    {
        public ManagementPackCriteria(string strCriteria)
        {
            Criteria = strCriteria;
        }

        public string Criteria { get; private set; }

        internal bool Matches(ManagementPack mp)
        {
            return Microsoft.EnterpriseManagement.Common.SimpleCriteria.Matches(Criteria, name =>
                name == "Name" ? mp.Name : name == "Id" ? mp.Id.ToString() : null);
        }
    }

    /// <summary>
    /// Criteria for enumerations: "Parent = 'guid'", "Name = 'x'".
    /// </summary>
    public class ManagementPackEnumerationCriteria
    {
        public ManagementPackEnumerationCriteria(string strCriteria)
        {
            Criteria = strCriteria;
        }

        public string Criteria { get; private set; }

        internal bool Matches(ManagementPackEnumeration mpe)
        {
            return Microsoft.EnterpriseManagement.Common.SimpleCriteria.Matches(Criteria, name =>
                name == "Name" ? mpe.Name : name == "Id" ? mpe.Id.ToString() : name == "Parent" ? (mpe.Parent == null ? null : mpe.Parent.Id.ToString()) : null);
        }
    }
}
