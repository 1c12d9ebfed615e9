using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.ActiveDirectory
{
    public class DistinguishedName
    {
        private string _strDistinguishedName = string.Empty;

        public List<string> CommonNameComponents { get; private set; }
        /// <summary>
        /// Rebuilds the CN part in parsed order, e.g. ["Printers","Users"] gives
        /// "CN=Printers,CN=Users"; null, not empty, when there are no CN values.
        /// </summary>
        public string CommonNameSegment
        {
            get
            {
                if (CommonNameComponents == null || CommonNameComponents.Count == 0)
                {
                    return null;
                }

                var components = CommonNameComponents.Select(strDomainComponent => $"CN={strDomainComponent}").ToList();
                return string.Join(",", components);
            }
        }

        /// <summary>
        /// Country
        /// </summary>
        public string Country { get; private set; }

        /// <summary>
        /// Joins DC values with dots, so DC=corp,DC=example yields "corp.example"; null when there
        /// is no DC component.
        /// </summary>
        public string Domain
        {
            get
            {
                if (DomainComponents == null || DomainComponents.Count == 0)
                {
                    return null;
                }

                return string.Join(".", DomainComponents);
            }
        }

        public List<string> DomainComponents { get; private set; }
        public string DomainComponentsSegment
        {
            get
            {
                if (DomainComponents == null || DomainComponents.Count == 0)
                {
                    return null;
                }

                var components = DomainComponents.Select(strDomainComponent => $"DC={strDomainComponent}").ToList();
                return string.Join(",", components);
            }
        }

        public string Locality { get; private set; }

        public string Organization { get; private set; }

        public List<string> OrganizationalUnits { get; private set; }
        public string OrganizationalUnitsSegment
        {
            get
            {
                if (OrganizationalUnits == null || OrganizationalUnits.Count == 0)
                {
                    return null;
                }

                var components = OrganizationalUnits.Select(strOrganizationalUnit => $"OU={strOrganizationalUnit}").ToList();
                return string.Join(",", components);
            }
        }

        /// <summary>
        /// Joins the CN and OU segments, CN first, using whichever exist; null when neither does.
        /// </summary>
        public string CnOuSegment
        {
            get
            {
                var strCommonName = CommonNameSegment;
                var strOrganizationalUnits = OrganizationalUnitsSegment;
                if (string.IsNullOrWhiteSpace(strCommonName))
                {
                    return strOrganizationalUnits;
                }

                if (string.IsNullOrWhiteSpace(strOrganizationalUnits))
                {
                    return strCommonName;
                }

                return strCommonName + "," + strOrganizationalUnits;
            }
        }

        public string UserId { get; private set; }

        /// <summary>
        /// Set CN=...,OU=...,DC=... or LDAP://CN=...
        /// </summary>
        public string Value
        {
            get { return _strDistinguishedName; }

            set
            {
                 _strDistinguishedName = value;
                 ExtractComponents(_strDistinguishedName);
            }
        }

        public bool IsForeignSecurityPrincipal { get; private set; }
        public string ForeignSecurityPrincipalSID { get; private set; }

        public DistinguishedName(string strDistinguishedName)
        {
            Value = strDistinguishedName;
        }

        /// <summary>
        /// Replaces each dot with a DC separator, e.g. "corp.example" becomes "DC=corp,DC=example";
        /// null or empty input returns null.
        /// </summary>
        public static DistinguishedName FromDomain(string domain)
        {
            if (string.IsNullOrEmpty(domain))
            {
                return null;
            }

            return new DistinguishedName("DC=" + domain.Replace(".", ",DC="));
        }

        /// <summary>
        /// Any exception while building the instance gives false and a null result; a null or blank
        /// string is no error and parses to a name with no components.
        /// </summary>
        public static bool TryParse(string strDistinguishedName, out DistinguishedName dnResult)
        {
            try
            {
                dnResult = new DistinguishedName(strDistinguishedName);
                return true;
            }
            catch
            {
                dnResult = null;
                return false;
            }
        }

        private const string PlaceholderComma = "%PLACEHOLDER_COMMA%";
        private const string PlaceholderForwardSlash = "%PLACEHOLDER_FORWARD_SLASH%";

        /// <summary>
        /// Restores escaped separators with their backslash, so component values keep escaped form;
        /// a value wrapped in double quotes is returned unchanged and a blank one gives null.
        /// </summary>
        private static string UnescapeCharacters(string strValue)
        {
            if (string.IsNullOrWhiteSpace(strValue))
            {
                return null;
            }

            if (strValue.StartsWith("\"") && strValue.EndsWith("\""))
            {
                // LDAP lib converted the string containing '/', or ',' into a '"' enclosed thingie
                // no need for beautification
                return strValue;
            }

            strValue = strValue.Replace(PlaceholderComma, @"\,");
            strValue = strValue.Replace(PlaceholderForwardSlash, @"\/");
            return strValue;
        }

        private void ExtractComponents(string strValue)
        {
            // Every part is reset first so a new Value never keeps parts from the previous string.
            CommonNameComponents = new List<string>();
            OrganizationalUnits = new List<string>();
            DomainComponents = new List<string>();
            Country = null;
            Locality = null;
            Organization = null;
            UserId = null;
            IsForeignSecurityPrincipal = false;
            ForeignSecurityPrincipalSID = null;

            if (string.IsNullOrWhiteSpace(strValue))
            {
                return;
            }

            // replacing escaped separators with placeholders, so string.Split won't interfere here
            string strNewValue = strValue;
            // E.g. "OU=Sales\, East,DC=corp" splits into two components rather than three, and the
            // OU value comes back as "Sales\, East".
            strNewValue = strNewValue.Replace(@"\,", PlaceholderComma);
            strNewValue = strNewValue.Replace(@"\/", PlaceholderForwardSlash);

            if (strNewValue.IndexOf("/", StringComparison.Ordinal) >= 0)
            {
                // skip stuff in front of last '/' e.g. LDAP:// and server name
                strNewValue = strNewValue.Remove(0, strNewValue.LastIndexOf("/", StringComparison.Ordinal) + 1);
            }

            // Components of unlisted attribute types are ignored, the prefix match is
            // case-sensitive so "cn=" is not recognized, and repeated C, L, O or UID components
            // keep only the last value.
            var strComponents = strNewValue.Split(new char[] { ',' });
            foreach (var strComponent in strComponents)
            {
                if (string.IsNullOrWhiteSpace(strComponent))
                {
                    continue;
                }

                if (strComponent.StartsWith("CN="))
                {
                    CommonNameComponents.Add(UnescapeCharacters(strComponent).Replace("CN=", string.Empty));
                }
                else if (strComponent.StartsWith("OU="))
                {
                    OrganizationalUnits.Add(UnescapeCharacters(strComponent).Replace("OU=", string.Empty));
                }
                else if (strComponent.StartsWith("DC="))
                {
                    DomainComponents.Add(UnescapeCharacters(strComponent).Replace("DC=", string.Empty));
                }
                else if (strComponent.StartsWith("C="))
                {
                    Country = UnescapeCharacters(strComponent).Replace("C=", string.Empty);
                }
                else if (strComponent.StartsWith("L="))
                {
                    Locality = UnescapeCharacters(strComponent).Replace("L=", string.Empty);
                }
                else if (strComponent.StartsWith("O="))
                {
                    Organization = UnescapeCharacters(strComponent).Replace("O=", string.Empty);
                }
                else if (strComponent.StartsWith("UID="))
                {
                    UserId = UnescapeCharacters(strComponent).Replace("UID=", string.Empty);
                }

                DomainComponents.RemoveAll(dc => dc == null);
                OrganizationalUnits.RemoveAll(ou => ou == null);

                // This runs after each component, so the final values reflect the whole string:
                // the SID is the first CN value starting with "S-1-5-21-", and the entry counts as
                // foreign only if another CN value starts with "ForeignSecurityPrincipal", as in
                // "CN=S-1-5-21-...,CN=ForeignSecurityPrincipals,DC=corp".
                if (CommonNameComponents != null && CommonNameComponents.Count > 0)
                {
                    ForeignSecurityPrincipalSID = CommonNameComponents.FirstOrDefault(component => component != null && component.StartsWith("S-1-5-21-", StringComparison.OrdinalIgnoreCase));
                    IsForeignSecurityPrincipal = !string.IsNullOrEmpty(ForeignSecurityPrincipalSID) && CommonNameComponents.Any(component => component.StartsWith("ForeignSecurityPrincipal", StringComparison.OrdinalIgnoreCase));
                }
            }
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
