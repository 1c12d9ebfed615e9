// Stands in for System.DirectoryServices.AccountManagement, which Mono does not ship. Only what
// Evtaria.ActiveDirectory calls is here: contexts, user and group principals found by GUID, SID or
// distinguished name, group members and a name search for groups, all read over LDAP through
// System.DirectoryServices as Mono has it.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Text;

namespace System.DirectoryServices.AccountManagement
{
    public enum ContextType
    {
        Domain = 1
    }

    [Flags]
    public enum ContextOptions
    {
        Negotiate = 1,
        SecureSocketLayer = 4
    }

    public enum IdentityType
    {
        DistinguishedName = 3,
        Sid = 4,
        Guid = 5
    }

    public enum GroupScope
    {
        Local = 0,
        Global = 1,
        Universal = 2
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DirectoryRdnPrefixAttribute : Attribute
    {
        public DirectoryRdnPrefixAttribute(string rdnPrefix) { RdnPrefix = rdnPrefix; }
        public string RdnPrefix { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DirectoryObjectClassAttribute : Attribute
    {
        public DirectoryObjectClassAttribute(string objectClass) { ObjectClass = objectClass; }
        public string ObjectClass { get; }
    }

    public class PrincipalOperationException : Exception
    {
        public PrincipalOperationException(string message, Exception innerException, int errorCode) : base(message, innerException)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; }
    }

    /// <summary>
    /// An LDAP connection to a domain (or server) rooted at Container, or at the domain when there
    /// is no container.
    /// </summary>
    public class PrincipalContext : IDisposable
    {
        public PrincipalContext(ContextType contextType, string name, string container)
            : this(contextType, name, container, ContextOptions.Negotiate, null, null) { }

        public PrincipalContext(ContextType contextType, string name, string container, string userName, string password)
            : this(contextType, name, container, ContextOptions.Negotiate, userName, password) { }

        public PrincipalContext(ContextType contextType, string name, string container, ContextOptions options)
            : this(contextType, name, container, options, null, null) { }

        public PrincipalContext(ContextType contextType, string name, string container, ContextOptions options, string userName, string password)
        {
            ContextType = contextType;
            Name = name;
            Container = container;
            Options = options;
            UserName = userName;
            Password = password;
        }

        public ContextType ContextType { get; }
        public string Name { get; }
        public string Container { get; }
        public ContextOptions Options { get; }
        public string UserName { get; }
        internal string Password { get; }

        public string ConnectedServer => Name;

        internal DirectoryEntry Entry(string strDistinguishedName)
        {
            var path = new StringBuilder("LDAP://");
            if (!string.IsNullOrEmpty(Name))
                path.Append(Name).Append('/');
            path.Append(strDistinguishedName ?? Container ?? "");
            var authentication = (Options & ContextOptions.SecureSocketLayer) != 0 ? AuthenticationTypes.SecureSocketsLayer : AuthenticationTypes.None;
            return new DirectoryEntry(path.ToString().TrimEnd('/'), UserName, Password, authentication);
        }

        internal List<Principal> Search(string strFilter, Type type, bool bOne)
        {
            try
            {
                using (var searcher = new DirectorySearcher(Entry(null), strFilter) { SearchScope = SearchScope.Subtree })
                {
                    var results = bOne ? new[] { searcher.FindOne() }.Where(r => r != null) : searcher.FindAll().Cast<SearchResult>();
                    return results.Select(r => Principal.Wrap(this, r.GetDirectoryEntry(), type)).ToList();
                }
            }
            catch (DirectoryServicesCOMException ex)
            {
                throw new PrincipalOperationException(ex.Message, ex, ex.ErrorCode);
            }
        }

        public void Dispose()
        {
        }
    }

    public class Principal : IDisposable
    {
        private DirectoryEntry m_entry;
        private string m_strName;

        protected Principal()
        {
        }

        public PrincipalContext Context { get; internal set; }

        internal static Principal Wrap(PrincipalContext context, DirectoryEntry entry, Type type)
        {
            if (type == null || type == typeof(Principal))
            {
                var classes = entry.Properties["objectClass"].Cast<object>().Select(o => o.ToString());
                type = classes.Contains("group") ? typeof(GroupPrincipal) : typeof(UserPrincipal);
            }
            var principal = (Principal)Activator.CreateInstance(type, context);
            principal.m_entry = entry;
            return principal;
        }

        private object Value(string strAttribute)
        {
            if (m_entry == null)
                return null;
            var values = m_entry.Properties[strAttribute];
            return values.Count == 0 ? null : values[0];
        }

        private static byte[] Bytes(object value)
        {
            return value as byte[] ?? (value is string s ? Encoding.Default.GetBytes(s) : null);
        }

        public string Name
        {
            get { return m_entry == null ? m_strName : Value("name") as string ?? Value("cn") as string; }
            set { m_strName = value; }
        }

        public string DistinguishedName => Value("distinguishedName") as string;
        public string SamAccountName => Value("sAMAccountName") as string;
        public string DisplayName => Value("displayName") as string;
        public string Description => Value("description") as string;

        public string StructuralObjectClass =>
            m_entry?.Properties["objectClass"].Cast<object>().Select(o => o.ToString()).LastOrDefault();

        public Guid? Guid
        {
            get
            {
                var bytes = Bytes(Value("objectGUID"));
                return bytes != null && bytes.Length == 16 ? new Guid(bytes) : (Guid?)null;
            }
        }

        public SecurityIdentifier Sid
        {
            get
            {
                var bytes = Bytes(Value("objectSid"));
                return bytes == null ? null : new SecurityIdentifier(bytes, 0);
            }
        }

        internal int? GroupType => Value("groupType") is int n ? n : (int?)null;

        public object GetUnderlyingObject()
        {
            return m_entry;
        }

        protected object[] ExtensionGet(string attribute)
        {
            return m_entry?.Properties[attribute].Cast<object>().ToArray() ?? new object[0];
        }

        public static Principal FindByIdentity(PrincipalContext context, IdentityType identityType, string identityValue)
        {
            return FindByIdentityWithType(context, typeof(Principal), identityType, identityValue);
        }

        protected static Principal FindByIdentityWithType(PrincipalContext context, Type principalType, string identityValue)
        {
            System.Guid guid;
            var identityType = System.Guid.TryParse(identityValue, out guid) ? IdentityType.Guid
                : identityValue.StartsWith("S-1-", StringComparison.OrdinalIgnoreCase) ? IdentityType.Sid
                : IdentityType.DistinguishedName;
            return FindByIdentityWithType(context, principalType, identityType, identityValue);
        }

        protected static Principal FindByIdentityWithType(PrincipalContext context, Type principalType, IdentityType identityType, string identityValue)
        {
            string strIdentity;
            switch (identityType)
            {
                case IdentityType.Guid:
                    strIdentity = "objectGUID=" + Escape(new Guid(identityValue).ToByteArray());
                    break;
                case IdentityType.Sid:
                    var sid = new SecurityIdentifier(identityValue);
                    var bytes = new byte[sid.BinaryLength];
                    sid.GetBinaryForm(bytes, 0);
                    strIdentity = "objectSid=" + Escape(bytes);
                    break;
                default:
                    strIdentity = "distinguishedName=" + identityValue.Replace("\\", "\\5c").Replace("(", "\\28").Replace(")", "\\29").Replace("*", "\\2a");
                    break;
            }
            var found = context.Search("(&" + ClassFilter(principalType) + "(" + strIdentity + "))", principalType, true);
            return found.FirstOrDefault();
        }

        internal static string ClassFilter(Type principalType)
        {
            var attribute = principalType.GetCustomAttributes(typeof(DirectoryObjectClassAttribute), true).OfType<DirectoryObjectClassAttribute>().FirstOrDefault();
            if (attribute != null)
                return "(objectClass=" + attribute.ObjectClass + ")";
            if (typeof(GroupPrincipal).IsAssignableFrom(principalType))
                return "(objectClass=group)";
            if (typeof(UserPrincipal).IsAssignableFrom(principalType))
                return "(objectClass=user)";
            return "(|(objectClass=user)(objectClass=group))";
        }

        private static string Escape(byte[] bytes)
        {
            return string.Concat(bytes.Select(b => "\\" + b.ToString("x2")));
        }

        public void Dispose()
        {
            m_entry?.Dispose();
        }
    }

    public class UserPrincipal : Principal
    {
        public UserPrincipal(PrincipalContext context)
        {
            Context = context;
        }

        public UserPrincipal(PrincipalContext context, string samAccountName, string password, bool enabled) : this(context)
        {
        }
    }

    public class GroupPrincipal : Principal
    {
        public GroupPrincipal(PrincipalContext context)
        {
            Context = context;
        }

        public GroupPrincipal(PrincipalContext context, string samAccountName) : this(context)
        {
        }

        /// <summary>
        /// Bit 0x80000000 of groupType marks a security group.
        /// </summary>
        public bool? IsSecurityGroup => GroupType.HasValue ? (GroupType.Value & unchecked((int)0x80000000)) != 0 : (bool?)null;

        public GroupScope? GroupScope
        {
            get
            {
                if (!GroupType.HasValue)
                    return null;
                if ((GroupType.Value & 0x2) != 0)
                    return AccountManagement.GroupScope.Global;
                if ((GroupType.Value & 0x8) != 0)
                    return AccountManagement.GroupScope.Universal;
                return AccountManagement.GroupScope.Local;
            }
        }

        /// <summary>
        /// The direct members, each looked up by its distinguished name; members that can't be
        /// found are left out.
        /// </summary>
        public PrincipalSearchResult<Principal> GetMembers()
        {
            var members = ExtensionGet("member").Select(dn => FindByIdentity(Context, IdentityType.DistinguishedName, dn.ToString())).Where(p => p != null);
            return new PrincipalSearchResult<Principal>(members.ToList());
        }
    }

    public class PrincipalSearchResult<T> : IEnumerable<T>, IDisposable
    {
        private readonly List<T> m_list;

        internal PrincipalSearchResult(List<T> list)
        {
            m_list = list;
        }

        public IEnumerator<T> GetEnumerator() => m_list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => m_list.GetEnumerator();

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Finds principals of the filter's type whose name matches the filter's Name, where * is a
    /// wildcard.
    /// </summary>
    public class PrincipalSearcher : IDisposable
    {
        private readonly Principal m_filter;

        public PrincipalSearcher(Principal queryFilter)
        {
            m_filter = queryFilter;
        }

        public PrincipalContext Context => m_filter?.Context;

        public PrincipalSearchResult<Principal> FindAll()
        {
            var strName = string.IsNullOrEmpty(m_filter.Name) ? "" : "(name=" + m_filter.Name.Replace("(", "\\28").Replace(")", "\\29") + ")";
            var found = Context.Search("(&" + Principal.ClassFilter(m_filter.GetType()) + strName + ")", m_filter.GetType(), false);
            return new PrincipalSearchResult<Principal>(found);
        }

        public void Dispose()
        {
        }
    }
}
