// Stands in for the System Center Service Manager SDK's object types
// (Microsoft.EnterpriseManagement.Common in Microsoft.EnterpriseManagement.Core): instances of
// management pack classes, relationships between them, type projections, readers and criteria, all
// read from and written to the server stand-in's store (EnterpriseManagementGroup).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.EnterpriseManagement.Configuration;

namespace Microsoft.EnterpriseManagement.Common
{
    public enum ObjectPropertyRetrievalBehavior
    {
        All = 0,
        None = 1
    }

    /// <summary>
    /// How much of an object a query reads (here every object is read whole).
    /// </summary>
    public class ObjectQueryOptions
    {
        public static ObjectQueryOptions Default
        {
            get { return new ObjectQueryOptions(); }
        }

        public ObjectPropertyRetrievalBehavior DefaultPropertyRetrievalBehavior { get; set; }
    }

    public enum TraversalDepth
    {
        OneLevel = 0,
        Recursive = 1
    }

    [Serializable]
    public class ObjectNotFoundException : Exception
    {
        public ObjectNotFoundException(string strMessage)
            : base(strMessage)
        {
        }
    }

    public interface IObjectReader<T> : IEnumerable<T>
    {
        int Count { get; }
    }

    public interface IObjectProjectionReader<T> : IEnumerable<EnterpriseManagementObjectProjection>
    {
        int Count { get; }
    }

    internal class ObjectReader<T> : List<T>, IObjectReader<T>
    {
        internal ObjectReader(IEnumerable<T> items)
            : base(items)
        {
        }
    }

    internal class ObjectProjectionReader<T> : List<EnterpriseManagementObjectProjection>, IObjectProjectionReader<T>
    {
        internal ObjectProjectionReader(IEnumerable<EnterpriseManagementObjectProjection> items)
            : base(items)
        {
        }
    }

    /// <summary>
    /// One property value of an object.
    /// </summary>
    public class EnterpriseManagementSimpleObject
    {
        private readonly EnterpriseManagementObject m_Owner;

        internal EnterpriseManagementSimpleObject(EnterpriseManagementObject owner, ManagementPackProperty type)
        {
            m_Owner = owner;
            Type = type;
        }

        public ManagementPackProperty Type { get; private set; }

        public object Value
        {
            get
            {
                object value;
                m_Owner.m_Values.TryGetValue(Type.Name, out value);
                return value;
            }
            set { m_Owner.m_Values[Type.Name] = value; }
        }
    }

    /// <summary>
    /// An instance on the server: a copy of its classes and values, written back by Overwrite or
    /// Commit.
    /// </summary>
    public class EnterpriseManagementObject
    {
        internal readonly EnterpriseManagementGroup m_Group;
        internal readonly List<ManagementPackClass> m_Classes;
        internal readonly Dictionary<string, object> m_Values;

        internal EnterpriseManagementObject(EnterpriseManagementGroup group, Guid id, string strName, IEnumerable<ManagementPackClass> classes, IDictionary<string, object> values, DateTime lastModified)
        {
            m_Group = group;
            Id = id;
            Name = strName;
            m_Classes = classes.ToList();
            m_Values = new Dictionary<string, object>(values);
            LastModified = lastModified;
        }

        public Guid Id { get; internal set; }
        public string Name { get; internal set; }
        public DateTime LastModified { get; internal set; }

        public string DisplayName
        {
            get
            {
                object value;
                m_Values.TryGetValue("DisplayName", out value);
                return value == null ? Name : value.ToString();
            }
        }

        public string FullName
        {
            get { return m_Classes[0].Name + ":" + Name; }
        }

        public EnterpriseManagementSimpleObject this[ManagementPackClass managementPackClass, string strPropertyName]
        {
            get
            {
                ManagementPackProperty property = managementPackClass.GetProperties().FirstOrDefault(p => p.Name == strPropertyName);
                if (property == null)
                    throw new ObjectNotFoundException(string.Format("The class {0} has no property {1}.", managementPackClass.Name, strPropertyName));
                return new EnterpriseManagementSimpleObject(this, property);
            }
        }

        /// <summary>
        /// Every property of the object's classes and of the classes that extend them.
        /// </summary>
        public IList<EnterpriseManagementSimpleObject> Values
        {
            get
            {
                var result = new List<EnterpriseManagementSimpleObject>();
                foreach (ManagementPackClass cls in m_Group.Server.ClassesOf(m_Classes))
                    foreach (ManagementPackProperty property in cls.GetProperties())
                        if (!result.Any(r => r.Type.Name == property.Name))
                            result.Add(new EnterpriseManagementSimpleObject(this, property));
                return result;
            }
        }

        public bool IsInstanceOf(ManagementPackClass managementPackClass)
        {
            ManagementPackClass cls = managementPackClass.Extension ? managementPackClass.Base : managementPackClass;
            return m_Classes.Any(c => c.IsSameOrDerivedFrom(cls));
        }

        public IList<ManagementPackClass> GetClasses()
        {
            return m_Classes.ToList();
        }

        /// <summary>
        /// The object's classes, with their base classes when asked for.
        /// </summary>
        public IList<ManagementPackClass> GetClasses(BaseClassTraversalDepth traversalDepth)
        {
            var result = new List<ManagementPackClass>();
            foreach (ManagementPackClass cls in m_Classes)
                for (var c = cls; c != null && !result.Contains(c); c = traversalDepth == BaseClassTraversalDepth.Recursive ? c.Base : null)
                    result.Add(c);
            return result;
        }

        /// <summary>
        /// Writes the values to the server, the object being there or not.
        /// </summary>
        public virtual void Overwrite()
        {
            m_Group.Server.WriteObject(this);
        }

        /// <summary>
        /// Writes the values to the server.
        /// </summary>
        public virtual void Commit()
        {
            m_Group.Server.WriteObject(this);
        }
    }

    /// <summary>
    /// A new instance of a class, stored by Commit.
    /// </summary>
    public class CreatableEnterpriseManagementObject : EnterpriseManagementObject
    {
        public CreatableEnterpriseManagementObject(EnterpriseManagementGroup managementGroup, ManagementPackClass managementPackClass)
            : base(managementGroup, Guid.NewGuid(), managementGroup.Server.NextObjectName(), new[] { managementPackClass }, new Dictionary<string, object>(), DateTime.UtcNow)
        {
        }
    }

    /// <summary>
    /// A relationship instance between two objects.
    /// </summary>
    public class EnterpriseManagementRelationshipObject<T> where T : EnterpriseManagementObject
    {
        internal EnterpriseManagementRelationshipObject(Guid id, ManagementPackRelationship relationship, T source, T target)
        {
            Id = id;
            RelationshipId = relationship.Id;
            SourceObject = source;
            TargetObject = target;
        }

        public Guid Id { get; private set; }
        public Guid RelationshipId { get; private set; }
        public T SourceObject { get; private set; }
        public T TargetObject { get; private set; }
    }

    public class CreatableEnterpriseManagementRelationshipObject
    {
        private readonly EnterpriseManagementGroup m_Group;
        private readonly ManagementPackRelationship m_Relationship;
        private EnterpriseManagementObject m_Source;
        private EnterpriseManagementObject m_Target;

        public CreatableEnterpriseManagementRelationshipObject(EnterpriseManagementGroup managementGroup, ManagementPackRelationship managementPackRelationship)
        {
            m_Group = managementGroup;
            m_Relationship = managementPackRelationship;
            Id = Guid.NewGuid();
        }

        public Guid Id { get; private set; }

        public void SetSource(EnterpriseManagementObject source)
        {
            m_Source = source;
        }

        public void SetTarget(EnterpriseManagementObject target)
        {
            m_Target = target;
        }

        /// <summary>
        /// Stores the relationship; both ends must be set and of the relationship's classes.
        /// </summary>
        public void Commit()
        {
            if (m_Source == null || m_Target == null)
                throw new InvalidOperationException("The source and the target of the relationship must be set.");
            if (!m_Source.IsInstanceOf(m_Relationship.Source.Type) || !m_Target.IsInstanceOf(m_Relationship.Target.Type))
                throw new ArgumentException(string.Format("The relationship {0} does not join these objects.", m_Relationship.Name));

            m_Group.Server.AddRelationship(Id, m_Relationship, m_Source.Id, m_Target.Id);
        }
    }

    public interface IComposableProjection
    {
        EnterpriseManagementObject Object { get; }

        /// <summary>
        /// The end of the relationship by which the object is part of the projection.
        /// </summary>
        ManagementPackRelationshipEndpoint ObjectRole { get; }
    }

    /// <summary>
    /// An object with the objects related to it by the components of a type projection: one
    /// (endpoint, projection) pair for each related object.
    /// </summary>
    public class EnterpriseManagementObjectProjection : IComposableProjection, IEnumerable<KeyValuePair<ManagementPackRelationshipEndpoint, IComposableProjection>>
    {
        private readonly List<KeyValuePair<ManagementPackRelationshipEndpoint, IComposableProjection>> m_Components = new List<KeyValuePair<ManagementPackRelationshipEndpoint, IComposableProjection>>();

        internal EnterpriseManagementObjectProjection(EnterpriseManagementObject emo, ManagementPackRelationshipEndpoint role = null)
        {
            Object = emo;
            ObjectRole = role;
        }

        public ManagementPackRelationshipEndpoint ObjectRole { get; private set; }

        /// <summary>
        /// The objects in the projection by the given relationship end.
        /// </summary>
        public IList<IComposableProjection> this[ManagementPackRelationshipEndpoint endpoint]
        {
            get { return m_Components.Where(c => c.Key.Id == endpoint.Id).Select(c => c.Value).ToList(); }
        }

        /// <summary>
        /// A new object made from an object template: the template's values for its class are
        /// set on it.
        /// </summary>
        public EnterpriseManagementObjectProjection(EnterpriseManagementGroup managementGroup, ManagementPackObjectTemplate managementPackObjectTemplate)
        {
            ManagementPackClass cls = managementPackObjectTemplate.TypeID;
            var emo = new CreatableEnterpriseManagementObject(managementGroup, cls);
            foreach (ManagementPackObjectTemplateProperty property in managementPackObjectTemplate.PropertyCollection)
            {
                string strName = SimpleCriteria.PropertyName(property.Path);
                ManagementPackProperty type = cls.GetProperties().FirstOrDefault(p => p.Name == strName);
                if (type == null)
                    throw new ObjectNotFoundException(string.Format("The template {0} sets {1}, which the class {2} does not have.", managementPackObjectTemplate.Name, strName, cls.Name));
                emo.m_Values[strName] = type.Type == ManagementPackEntityPropertyTypes.@enum
                    ? (object)managementGroup.Server.FindEnumeration(property.MixedValue)
                    : property.MixedValue;
            }
            Object = emo;
        }

        public EnterpriseManagementObject Object { get; private set; }

        internal void AddComponent(ManagementPackRelationshipEndpoint endpoint, EnterpriseManagementObject emo)
        {
            m_Components.Add(new KeyValuePair<ManagementPackRelationshipEndpoint, IComposableProjection>(endpoint, new EnterpriseManagementObjectProjection(emo, endpoint)));
        }

        public void Overwrite()
        {
            Object.Overwrite();
        }

        public void Commit()
        {
            Object.Commit();
        }

        public IEnumerator<KeyValuePair<ManagementPackRelationshipEndpoint, IComposableProjection>> GetEnumerator()
        {
            return m_Components.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Criteria in the SDK's XML form: SimpleExpressions on $Target/Property[Type='Class']/Name$,
    /// joined by And/Or.
    /// </summary>
    public class EnterpriseManagementObjectCriteria
    {
        public EnterpriseManagementObjectCriteria(string strCriteria, ManagementPackClass managementPackClass, ManagementPack managementPack, EnterpriseManagementGroup managementGroup)
        {
            Criteria = strCriteria;
            ManagementPackClass = managementPackClass;
        }

        public string Criteria { get; private set; }
        public ManagementPackClass ManagementPackClass { get; private set; }
    }

    public class ObjectProjectionCriteria
    {
        public ObjectProjectionCriteria(string strCriteria, ManagementPackTypeProjection managementPackTypeProjection, EnterpriseManagementGroup managementGroup)
        {
            Criteria = strCriteria;
            TypeProjection = managementPackTypeProjection;
        }

        public string Criteria { get; private set; }
        public ManagementPackTypeProjection TypeProjection { get; private set; }
    }

    /// <summary>
    /// Evaluates the two criteria forms the SDK takes: the XML form and the short form
    /// "Name = 'A' OR Parent = 'B'".
    /// </summary>
    internal static class SimpleCriteria
    {
        /// <summary>
        /// "$Target/Property[Type='X']/Title$" gives "Title".
        /// </summary>
        internal static string PropertyName(string strPath)
        {
            string strTrimmed = strPath.Trim().Trim('$');
            return strTrimmed.Substring(strTrimmed.LastIndexOf('/') + 1);
        }

        internal static bool Matches(string strCriteria, Func<string, string> getValue)
        {
            strCriteria = strCriteria.Trim();
            if (strCriteria.StartsWith("<"))
                return MatchesXml(XElement.Parse(strCriteria), getValue);

            foreach (string strOr in System.Text.RegularExpressions.Regex.Split(strCriteria, @"\s+OR\s+", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                bool bAll = true;
                foreach (string strAnd in System.Text.RegularExpressions.Regex.Split(strOr, @"\s+AND\s+", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    var match = System.Text.RegularExpressions.Regex.Match(strAnd.Trim(), @"^(\w+)\s*=\s*'(.*)'$");
                    if (!match.Success)
                        throw new ArgumentException("The criteria are not valid: " + strAnd);
                    bAll &= string.Equals(getValue(match.Groups[1].Value), match.Groups[2].Value, StringComparison.OrdinalIgnoreCase);
                }
                if (bAll)
                    return true;
            }
            return false;
        }

        private static bool MatchesXml(XElement element, Func<string, string> getValue)
        {
            switch (element.Name.LocalName)
            {
                case "Criteria":
                case "Expression":
                    return element.Elements().Where(e => e.Name.LocalName != "Reference").All(e => MatchesXml(e, getValue));
                case "And":
                    return element.Elements().All(e => MatchesXml(e, getValue));
                case "Or":
                    return element.Elements().Any(e => MatchesXml(e, getValue));
                case "SimpleExpression":
                    string strProperty = PropertyName(element.Elements().First(e => e.Name.LocalName == "ValueExpressionLeft").Elements().First().Value);
                    string strOperator = element.Elements().First(e => e.Name.LocalName == "Operator").Value;
                    string strValue = element.Elements().First(e => e.Name.LocalName == "ValueExpressionRight").Elements().First().Value;
                    bool bEqual = string.Equals(getValue(strProperty), strValue, StringComparison.OrdinalIgnoreCase);
                    if (strOperator == "Equal")
                        return bEqual;
                    if (strOperator == "NotEqual")
                        return !bEqual;
                    throw new NotSupportedException("The operator " + strOperator + " is not supported.");
                default:
                    throw new NotSupportedException("The criteria element " + element.Name.LocalName + " is not supported.");
            }
        }
    }
}
