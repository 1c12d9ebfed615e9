namespace Evtaria.ActiveDirectory
{
    /// <summary>
    /// LDAP attribute names used against the directory; they must match the schema spelling, since
    /// a wrong name just yields no value.
    /// </summary>
    internal static class PropertyKeys
    {
        internal static class Group
        {
            /// <summary>
            /// Same attribute as User.Naming.AccountName; groups and users share the naming
            /// attributes.
            /// </summary>
            public const string AccountName = "sAMAccountName";

            public const string CommonName = "cn";

            /// <summary>
            /// objectGUID does not change when an object is renamed or moved, unlike the DN.
            /// </summary>
            public const string Guid = "objectGUID";

            /// <summary>
            /// Element type [DN] can be multiple times and contains all member DN's
            /// </summary>
            public const string Member = "member";

            /// <summary>
            /// Element type [DN] can be multiple times and contains all member of group DN's
            /// </summary>
            public const string MemberOf = "memberOf";

            public const string SecurityId = "objectSid";

            /// <summary>
            /// bit field
            /// bit 31 - system groups (-2147483648) - Can't be changed in AD
            /// bit 30 - global group (Domain Accounts) - Can't be changed in AD
            /// bit 30 NOT SET - universal group - Security group (-2147483640) or Distribution group (8) - Can be changed in AD
            /// bit 31 NOT SET and bit 30 NOT SET and bit 29 SET - local domain group (4) - Can't be changed in AD
            /// bit 2 SET - Can't be changed in AD
            /// bit 3 NOT SET - Security group (bit 31 SET) or Distribution group (bit 3 NOT SET) - Can be changed in AD
            /// </summary>
            public const string Type = "groupType";
        }

        /// <summary>
        /// User attribute names, split into address-book data and naming data that identifies the
        /// account.
        /// </summary>
        internal static class User
        {
            internal static class AddressBook
            {
                /// <summary>
                /// Two character country indicator
                /// </summary>
                public const string Country = "co";

                /// <summary>
                /// Custom Attribute
                /// Two character country indicator
                /// </summary>
                public const string CountryAddress = "c";

                public const string Department = "department";

                public const string Description = "description";

                public const string DirectReports = "directReports";

                public const string DisplayName = "displayName";

                public const string Email = "mail";

                public const string EmployeeID = "employeeID";

                public const string Fax = "facsimileTelephoneNumber";

                public const string FirstName = "givenName";

                public const string HomePhone = "homePhone";

                public const string Initials = "initials";

                public const string IpPhone = "ipPhone";

                /// <summary>
                /// "sn" is the surname attribute; the short name is the schema name.
                /// </summary>
                public const string LastName = "sn";

                /// <summary>
                /// "l" is the locality attribute.
                /// </summary>
                public const string Locality = "l";

                public const string ManagedObjects = "managedObjects";

                public const string Manager = "manager";

                /// <summary>
                /// Holds the mobile phone number
                /// </summary>
                public const string Mobile = "mobile";

                public const string Notes = "notes";

                public const string OfficeAddress = "physicalDeliveryOfficeName";

                public const string OtherFax = "otherFacsimileTelephoneNumber";

                public const string OtherIpPhone = "otherIpPhone";

                public const string OtherMobile = "otherMobile";

                public const string OtherPager = "otherPager";

                public const string OtherTelephone = "otherTelephone";

                /// <summary>
                /// The "url" attribute is multi-valued and holds further web pages; the main page
                /// is wWWHomePage.
                /// </summary>
                public const string OtherWebPage = "url";

                public const string Pager = "pager";

                public const string Phone = "telephoneNumber";

                public const string PostalAddress = "postalAddress";

                public const string PostalCode = "postalCode";

                public const string PostOfficeBox = "postOfficeBox";

                /// <summary>
                /// Values here carry a "sip:" prefix, which the user wrapper removes for
                /// instant-message addresses.
                /// </summary>
                public const string SipLync = "msRTCSIP-PrimaryUserAddress";

                public const string State = "st";

                public const string StreetAddress = "streetAddress";

                public const string Title = "title";

                public const string WebPage = "wWWHomePage";
            }

            internal static class Naming
            {
                public const string AccountName = "sAMAccountName";

                public const string Guid = "objectGUID";

                public const string PrincipalName = "userPrincipalName";

                /// <summary>
                /// objectSid is binary in the directory; UserInfoWrapper gets the SID as an object
                /// through the Sid property instead.
                /// </summary>
                public const string SecurityId = "objectSid";

                /// <summary>
                /// Holds previous SIDs, first item is current SID, last item was the first one (see http://msdn.microsoft.com/en-us/library/windows/desktop/ms679833(v=vs.85).aspx for more details).
                /// </summary>
                public const string SecurityIdHistory = "sIDHistory";
            }
        }
    }
}
