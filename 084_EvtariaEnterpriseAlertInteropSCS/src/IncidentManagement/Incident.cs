/*
 * Represents an incident read from the store, with its affected services, affected users, SLOs,
 * assigned analyst and a loose bag of named string properties. The lists are filled through the
 * internal Add methods and handed out as array copies, so outside callers can read them but not
 * change them. Service, User and SLO are structs whose named fields are read from their own lazily
 * created NameValueCollection, giving an empty string when a key is absent. Reactivated passes the
 * internally set WasReactivated flag on to the base class.
 */
using Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.IncidentManagement
{
    public class Incident : Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement.IncidentBase, IWorkItem
    {
        /// <summary>
        /// Hands the base class the same flag that WasReactivated exposes; only code in this
        /// assembly can set it.
        /// </summary>
        protected override bool Reactivated { get => WasReactivated; }
        public object RelationShip { get; set; }
        public object Emo { get; set; }

        private bool m_WasReactivated;
        public bool WasReactivated
        {
            get
            {
                return this.m_WasReactivated;
            }
            internal set
            {
                this.m_WasReactivated = value;
            }
        }

        private System.Guid m_Id = System.Guid.Empty;
        public System.Guid Id
        {
            get
            {
                return this.m_Id;
            }
        }

        private List<Service> m_listAffectedServices = new List<Service>();
        /// <summary>
        /// ToArray builds a new array on every read, so changes to it never reach the incident;
        /// since Service is a struct, its elements are copies too.
        /// </summary>
        public Service[] AffectedServices
        {
            get { return this.m_listAffectedServices.ToArray(); }
        }

        private List<User> m_listAffectedUsers = new List<User>();
        public User[] AffectedUsers { get { return this.m_listAffectedUsers.ToArray(); } }

        private List<SLO> m_listSLOs = new List<SLO>();
        public SLO[] SLOs { get { return this.m_listSLOs.ToArray(); } }

        private User m_AssignedAnalyst;
        public User AssignedAnalyst { get { return m_AssignedAnalyst; } internal set { m_AssignedAnalyst = value; } }

        private System.Collections.Specialized.NameValueCollection m_Properties;
        /// <summary>
        /// Created on first access, so reads get a collection rather than null.
        /// </summary>
        public System.Collections.Specialized.NameValueCollection Properties
        {
            get
            {
                if (m_Properties == null)
                {
                    m_Properties = new System.Collections.Specialized.NameValueCollection();
                }

                return m_Properties;
            }
        }

        public Incident(Guid id) { m_Id = id; }


        /// <summary>
        /// No duplicate check is made, so adding the same user twice lists it twice.
        /// </summary>
        internal void AddAffectedUser(Incident.User affectedUser)
        {
            m_listAffectedUsers.Add(affectedUser);
        }

        internal void AddAffectedService(Incident.Service affectedService)
        {
            m_listAffectedServices.Add(affectedService);
        }

        internal void AddAffectedSLO(Incident.SLO affectedSLO)
        {
            m_listSLOs.Add(affectedSLO);
        }

        /// <summary>
        /// As a struct, a copy shares the property collection only if the collection existed before
        /// copying. A copy made while it is still null creates its own empty one on first access,
        /// so fill Properties before storing a Service.
        /// </summary>
        public struct Service
        {
            private System.Collections.Specialized.NameValueCollection m_Properties;
            public System.Collections.Specialized.NameValueCollection Properties
            {
                get
                {
                    if (m_Properties == null)
                    {
                        m_Properties = new System.Collections.Specialized.NameValueCollection();
                    }

                    return m_Properties;
                }
            }

            private User m_Owner;
            public User ServiceOwner { get { return m_Owner; } internal set { m_Owner = value; } }

            public string DisplayName
            {
                get
                {
                    // AllKeys.Contains is an exact, case-sensitive match even though the
                    // collection's own lookup ignores case, so the key must be spelled
                    // DisplayName; a missing key yields an empty string. With the values A and B
                    // both added under DisplayName, the indexer returns "A,B".
                    if (this.Properties.AllKeys.Contains("DisplayName"))
                    {
                        return this.Properties["DisplayName"];
                    }

                    return string.Empty;
                }
            }

            public string Priority
            {
                get
                {
                    if (this.Properties.AllKeys.Contains("Priority"))
                    {
                        return this.Properties["Priority"];
                    }

                    return string.Empty;
                }
            }

            public string Status
            {
                get
                {
                    if (this.Properties.AllKeys.Contains("Status"))
                    {
                        return this.Properties["Status"];
                    }

                    return string.Empty;
                }
            }

            public string ObjectStatus
            {
                get
                {
                    if (this.Properties.AllKeys.Contains("ObjectStatus"))
                    {
                        return this.Properties["ObjectStatus"];
                    }

                    return string.Empty;
                }
            }

            public string Classification
            {
                get
                {
                    if (this.Properties.AllKeys.Contains("Classification"))
                    {
                        return this.Properties["Classification"];
                    }

                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Follows the same copying rule as Service; AffectedUsers, AssignedAnalyst and
        /// ServiceOwner all hand out copies.
        /// </summary>
        public struct User
        {
            private System.Collections.Specialized.NameValueCollection m_Properties;
            public string Username
            {
                get
                {
                    // The key checked is UserName with a capital N, so a key stored as Username
                    // fails the exact match and the property returns an empty string.
                    if (this.Properties.AllKeys.Contains("UserName"))
                    {
                        return this.Properties["UserName"];
                    }

                    return string.Empty;
                }
            }

            public string DisplayName
            {
                get
                {
                    if (this.Properties.AllKeys.Contains("DisplayName"))
                    {
                        return this.Properties["DisplayName"];
                    }

                    return string.Empty;
                }
            }

            public System.Collections.Specialized.NameValueCollection Properties
            {
                get
                {
                    if (m_Properties == null)
                    {
                        m_Properties = new System.Collections.Specialized.NameValueCollection();
                    }

                    return m_Properties;
                }
            }
        }

        public struct SLO
        {
            private System.Collections.Specialized.NameValueCollection m_Properties;
            public string DisplayName
            {
                get
                {
                    // DisplayName is the only named field; any other SLO data has to be read from
                    // Properties directly.
                    if (this.Properties.AllKeys.Contains("DisplayName"))
                    {
                        return this.Properties["DisplayName"];
                    }

                    return string.Empty;
                }
            }

            public System.Collections.Specialized.NameValueCollection Properties
            {
                get
                {
                    if (m_Properties == null)
                    {
                        m_Properties = new System.Collections.Specialized.NameValueCollection();
                    }

                    return m_Properties;
                }
            }
        }
    }
}
