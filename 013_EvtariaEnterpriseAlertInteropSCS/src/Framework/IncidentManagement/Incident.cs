/*
 * Read-side model of an existing incident: an id, a reactivation flag, lists of affected services,
 * users, items and SLOs, an assigned analyst and a free property bag. The nested SLO, Service and
 * User structs keep their data in a NameValueCollection and expose named entries as strings. Code
 * in this assembly fills an instance through the internal Add methods and setters, while outside
 * callers only read copies.
 */
using System.Collections.Specialized;
using System.Linq;
using Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement;
using System.Collections.Generic;
using System;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.IncidentManagement
{
    public class Incident : IncidentBase, IWorkItem
    {
        /// <summary>
        /// Lets IncidentBase read the same flag that WasReactivated exposes.
        /// </summary>
        protected override bool Reactivated
        {
            get
            {
                return WasReactivated;
            }
        }
        public object RelationShip { get; set; }
        public object Emo { get; set; }
        /// <summary>
        /// False from the constructor; only code in this assembly can change it.
        /// </summary>
        public bool WasReactivated { get; internal set; }
        public struct SLO
        {
            public string DisplayName
            {
                get
                {
                    // The key test uses LINQ Contains on AllKeys, which is case-sensitive, while a
                    // default NameValueCollection indexer is not, so an entry added as
                    // "displayname" yields an empty string here. A key holding several values
                    // returns them comma-joined.
                    if (!Properties.AllKeys.Contains("DisplayName"))
                    {
                        return string.Empty;
                    }
                    return Properties["DisplayName"];
                }
            }
            public NameValueCollection Properties
            {
                get
                {
                    // The collection is created on first read and stored in this struct value.
                    // Copies made before that each get their own collection, while copies made
                    // after it share one. Fill Properties before passing the struct to an Add
                    // method.
                    return _properties ?? (_properties = new NameValueCollection());
                }
            }
            private NameValueCollection _properties;
        }
        public struct Service
        {
            public NameValueCollection Properties
            {
                get
                {
                    return _properties ?? (_properties = new NameValueCollection());
                }
            }
            /// <summary>
            /// Defaults to a User with no properties, whose string accessors return empty strings.
            /// </summary>
            public User ServiceOwner
            {
                get
                {
                    return _owner;
                }
                internal set
                {
                    _owner = value;
                }
            }

            public string DisplayName
            {
                get
                {
                    if (!Properties.AllKeys.Contains("DisplayName"))
                    {
                        return string.Empty;
                    }
                    return Properties["DisplayName"];
                }
            }

            public string Priority
            {
                get
                {
                    if (!Properties.AllKeys.Contains("Priority"))
                    {
                        return string.Empty;
                    }
                    return Properties["Priority"];
                }
            }

            public string Status
            {
                get
                {
                    if (!Properties.AllKeys.Contains("Status"))
                    {
                        return string.Empty;
                    }
                    return Properties["Status"];
                }
            }

            public string ObjectStatus
            {
                get
                {
                    if (!Properties.AllKeys.Contains("ObjectStatus"))
                    {
                        return string.Empty;
                    }
                    return Properties["ObjectStatus"];
                }
            }

            public string Classification
            {
                get
                {
                    if (!Properties.AllKeys.Contains("Classification"))
                    {
                        return string.Empty;
                    }
                    return Properties["Classification"];
                }
            }

            private User _owner;
            private NameValueCollection _properties;
        }

        public struct User
        {
            public string Username
            {
                get
                {
                    // The key read is "UserName", while the property is named Username.
                    if (!Properties.AllKeys.Contains("UserName"))
                    {
                        return string.Empty;
                    }
                    return  Properties["UserName"];
                }
            }

            public string DisplayName
            {
                get
                {
                    if (!Properties.AllKeys.Contains("DisplayName"))
                    {
                        return string.Empty;
                    }
                    return Properties["DisplayName"];
                }
            }
            public NameValueCollection Properties
            {
                get
                {
                    return _properties ?? (_properties = new NameValueCollection());
                }
            }
            private NameValueCollection _properties;
        }

        #region  Member variabelse
        /// <summary>
        /// Duplicates are kept: the Add methods append without checks, and the arrays below list
        /// entries in insertion order.
        /// </summary>
        private readonly List<string> _listAffectedItems = new List<string>();
        private readonly List<Service> _listAffectedServices = new List<Service>();
        private readonly List<User> _listAffectedUsers = new List<User>();
        private readonly List<SLO> _listSLOs = new List<SLO>();

        private readonly Guid m_Id = Guid.Empty;
        #endregion
        public Incident(Guid id)
        {
            WasReactivated = false;
            m_Id = id;
        }

        #region Properties
        public Guid Id
        {
            get
            {
                return m_Id;
            }
        }
        /// <summary>
        /// Each read returns a new array, so changing it leaves the incident unchanged; struct
        /// copies still share any Properties collection that was already created.
        /// </summary>
        public Service[] AffectedServices
        {
            get
            {
                return _listAffectedServices.ToArray();
            }
        }

        public User[] AffectedUsers
        {
            get
            {
                return _listAffectedUsers.ToArray();
            }
        }

        public string[] AffectedItems
        {
            get
            {
                return _listAffectedItems.ToArray();
            }
        }

        public SLO[] SLOs
        {
            get
            {
                return _listSLOs.ToArray();
            }
        }
        
        private User _assignedAnalyst;
        public User AssignedAnalyst
        {
            get
            {
                return _assignedAnalyst;
            }
            internal set
            {
                _assignedAnalyst = value;
            }
        }
        private NameValueCollection _properties;
        public NameValueCollection Properties
        {
            get
            {
                // Same lazy pattern as in the structs, but Incident is a class, so every reader
                // sees one collection.
                return _properties ?? (_properties = new NameValueCollection());
            }
        }
        #endregion
        
        /// <summary>
        /// Stores a copy of the struct: later changes to the caller's variable do not reach it, but
        /// entries added to an already created Properties collection do.
        /// </summary>
        internal void AddAffectedUser(User affectedUser)
        {
            _listAffectedUsers.Add(affectedUser);
        }

        internal void AddAffectedService(Service affectedService)
        {
            _listAffectedServices.Add(affectedService);
        }

        internal void AddAffectedItem(string strAffectedItem)
        {
            _listAffectedItems.Add(strAffectedItem);
        }

        internal void AddAffectedSLO(SLO affectedSLO)
        {
            _listSLOs.Add(affectedSLO);
        }
    }
}
