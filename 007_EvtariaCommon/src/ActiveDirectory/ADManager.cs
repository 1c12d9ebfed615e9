using System;
using System.Collections;
using System.DirectoryServices;
using System.Text.RegularExpressions;

namespace Evtaria.Common.ActiveDirectory
{

    /// <summary>
    /// Reads groups, group members and user contact attributes from the directory; each call opens
    /// and disposes its own entry and searcher.
    /// </summary>
    public class ADManager
    {
        string m_strUsername = string.Empty;
        string m_strPassword = string.Empty;
        string m_strDomain = string.Empty;

        /// <summary>
        /// Converted to a TimeSpan for DirectorySearcher.ClientTimeout on every search.
        /// </summary>
        int m_nADSearchingTimeOut = 120;    // in seconds
        /// <summary>
        /// Setting PageSize makes the group search page its results instead of stopping at the
        /// server's size limit.
        /// </summary>
        int m_nADSearchingPageSize = 1000;  // default page size of Microsoft AD

        #region public properties
        /// <summary>
        /// Write-only; when empty, every bind uses the current process identity and Password is
        /// ignored.
        /// </summary>
        public string Username {
            set {
                m_strUsername = value;
            }
        }

        public string Password {
            set {
                m_strPassword = value;
            }
        }

        public string Domain {
            get { return (string.IsNullOrEmpty(m_strDomain) ? string.Empty : Regex.Replace(m_strDomain, "^LDAP://", string.Empty)); }
            set
            {
                if (!string.IsNullOrEmpty(value) && !value.StartsWith("LDAP://"))
                    m_strDomain = "LDAP://" + value;
                else
                    m_strDomain = value ?? string.Empty;
            }
        }

        public int Timeout
        {
            // Seconds, applied as ClientTimeout to every search.
            set { m_nADSearchingTimeOut = value; }
        }

        /// <summary>
        /// LDAP Path of the email attribute
        /// </summary>
        public string EmailPath
        {
            get { return m_strEmail; }
            set { m_strEmail = value; }
        }

        [Obsolete("Use VoiceWorkPath instead")]
        public string PhonePath
        {
            // Shares its field with VoiceWorkPath, so setting either changes both.
            get { return m_strVoiceWork; }
            set { m_strVoiceWork = value; }
        }

        /// <summary>
        /// LDAP Path of the fax attribute
        /// </summary>
        public string FaxPath
        {
            get { return m_strFax; }
            set { m_strFax = value; }
        }

        [Obsolete("Use XmsMobilePath instead")]
        public string MobilePhonePath
        {
            // Shares its field with XmsMobilePath, so setting either changes both.
            get { return m_strXmsMobile; }
            set { m_strXmsMobile = value; }
        }

        /// <summary>
        /// LDAP Path of the home phone attribute
        /// </summary>
        public string VoiceHomePath
        {
            get { return m_strVoiceHome; }
            set { m_strVoiceHome = value; }
        }
        
        /// <summary>
        /// LDAP Path of the voice work attribute
        /// </summary>
        public string VoiceWorkPath
        {
            get { return m_strVoiceWork; }
            set { m_strVoiceWork = value; }
        }
        
        /// <summary>
        /// LDAP Path of the voice mobile attribute
        /// </summary>
        public string VoiceMobilePath
        {
            get { return m_strVoiceMobile; }
            set { m_strVoiceMobile = value; }
        }

        /// <summary>
        /// LDAP Path of the smartphone/data phone attribute
        /// </summary>
        public string SmartphoneAddressPath
        {
            get { return m_strSmartphoneAddress; }
            set { m_strSmartphoneAddress = value; }
        }
        
        /// <summary>
        /// LDAP Path of the mobile phone attribute
        /// </summary>
        public string XmsMobilePath
        {
            // Both this field and the voice mobile field default to "mobile", so both outputs read
            // the same attribute unless one is changed.
            get { return m_strXmsMobile; }
            set { m_strXmsMobile = value; }
        }

        /// <summary>
        /// LDAP Path of the pager attribute
        /// </summary>
        public string PagerPath
        {
            get { return m_strPager; }
            set { m_strPager = value; }
        }

        /// <summary>
        /// LDAP Path of the SipAddress attribute
        /// </summary>
        public string SIPPath
        {
            get { return m_strSIPAddress; }
            set { m_strSIPAddress = value;}
        }

        /// <summary>
        /// LDAP Path of the SipEnabled attribute
        /// </summary>
        public string SIPEnabledPath
        {
            get { return m_strSIPEnabled; }
            set { m_strSIPEnabled = value; }
        }

        /// <summary>
        /// LDAP Path of the cost center attribute
        /// </summary>
        public string CostCenter
        {
            get { return m_strCostCenter; }
            set { m_strCostCenter = value; }
        }

        string m_strEmail = "mail";
        string m_strVoiceWork = "telephoneNumber";
        string m_strFax = "facsimileTelephoneNumber";
        string m_strXmsMobile = "mobile";
        string m_strVoiceMobile = "mobile";
        /// <summary>
        /// Empty means the smartphone attribute is neither loaded nor read.
        /// </summary>
        string m_strSmartphoneAddress = "";
        string m_strVoiceHome = "homePhone";
        string m_strPager = "pager";
        string m_strSIPAddress = "msrtcsip-primaryuseraddress";
        string m_strSIPEnabled = "msrtcsip-userenabled";
        string m_strDepartment = "department";
        string m_strFullName = "displayname";
        /// <summary>
        /// CostCenter defaults to this office name attribute.
        /// </summary>
        string m_strCostCenter = "PhysicalDeliveryOfficeName";
        #endregion

        #region public methods

        /// <summary>
        /// Checks if a path exists within Active Directory
        /// </summary>
        /// <param name="strDN"></param>
        /// <returns>
        ///     0 if not exists, 1 if exists, -1 for error
        /// </returns>
        public int Exists(string strDN)
        {
            try
            {
                // Maps true to 1 and false to 0; any exception, such as a malformed path, gives
                // -1.
                return(Convert.ToInt32(DirectoryEntry.Exists(strDN)));
            }
            catch
            {
                return(-1);
            }
        }

        /// <summary>
        /// Returns number of users in a specified group
        /// </summary>
        /// <param name="strGroup"></param>
        /// <returns>
        ///     The number of users in the specified group, -1 if an error occured
        /// </returns>
        public int GetCountOfUsersInGroup(string strGroup)
        {
            DirectoryEntry de=null;
            DirectorySearcher ds=null;
            SearchResultCollection results=null;

            try
            {
                if(m_strUsername.Length==0)
                    de=new DirectoryEntry(strGroup);
                else
                    de=new DirectoryEntry(strGroup,m_strUsername,m_strPassword);

                ds=new DirectorySearcher(de);
                ds.ClientTimeout = new TimeSpan(0, 0, m_nADSearchingTimeOut);
                ds.PropertiesToLoad.Add("member");
                results=ds.FindAll();

                // Count is never negative, so this check always passes; an empty result throws on
                // results[0] and the catch returns -1.
                if(results.Count>=0)
                    return (results[0].Properties["member"].Count);
                return(-1);
            }
            catch
            {
                return(-1);
            
            }
            finally
            {                
                if(results!=null)
                    results.Dispose();
                if(ds!=null)
                    ds.Dispose();
                if(de!=null)
                    de.Dispose();
            }
        }

        /// <summary>
        /// Returns all existing groups
        /// </summary>
        /// <param name="GroupsCN">List of Groups (return value)</param>
        /// <param name="GroupsDN">List of DNs of the groups (return value)</param>
        public void GetGroupsNamesAndDN(out ArrayList GroupsCN, out ArrayList GroupsDN)
        {
            ArrayList GroupsGUID;
            GetGroupsNamesAndDN(out GroupsCN, out GroupsDN, out GroupsGUID);
        }

        /// <summary>
        /// Returns all existing groups
        /// </summary>
        /// <param name="GroupsCN">List of Groups (return value)</param>
        /// <param name="GroupsDN">List of DNs of the groups (return value)</param>
        public void GetGroupsNamesAndDN(out ArrayList GroupsCN, out ArrayList GroupsDN, out ArrayList GroupsGUID)
        {
            System.Collections.Generic.List<Guid> syncGroupsGuid = new System.Collections.Generic.List<Guid>();
            // An empty list makes inclusion depend only on the group having at least one member.
            GetGroupsNamesAndDN(out GroupsCN, out GroupsDN, out GroupsGUID, syncGroupsGuid);            
        }

        /// <summary>
        /// Returns all existing groups
        /// </summary>
        /// <param name="GroupsCN">List of Groups (return value)</param>
        /// <param name="GroupsDN">List of DNs of the groups (return value)</param>
        public void GetGroupsNamesAndDN(out ArrayList GroupsCN, out ArrayList GroupsDN, out ArrayList GroupsGUID, System.Collections.Generic.List<Guid> synchronizedGroups)
        {
            // Null is treated the same as an empty list.
            if (synchronizedGroups == null)
            {
                synchronizedGroups = new System.Collections.Generic.List<Guid>();
            }
            DirectoryEntry de = null;
            DirectorySearcher ds = null;
            SearchResultCollection results = null;

            GroupsCN = new ArrayList();
            GroupsDN = new ArrayList();
            GroupsGUID = new ArrayList();

            try
            {
               // With no user name set, the bind uses the current process identity.
               if(m_strUsername.Length==0)
                   de=new DirectoryEntry(m_strDomain); // if no domain is set here, takes local domain controller
               else
                   de=new DirectoryEntry(m_strDomain,m_strUsername,m_strPassword); // otherwise the specified user/password is used to retrieve the groups

               if (!string.IsNullOrEmpty(m_strDomain))
               {
                   string s = de.Path;
               }
  
               ds=new DirectorySearcher(de) {
                     ClientTimeout = new TimeSpan(0, 0, m_nADSearchingTimeOut),
                     Filter = "(objectCategory=group)",
                     PageSize = m_nADSearchingPageSize };

               ds.PropertiesToLoad.Add("cn");
               ds.PropertiesToLoad.Add("objectGUID");
               results=ds.FindAll();

               // The out lists are already empty at this point, so callers receive empty lists,
               // never null.
               if(results.Count==0)
                   return;

               // load each group in the collection
               foreach(SearchResult result in results)
               {
                    ResultPropertyValueCollection valuesCN = result.Properties["cn"];
                    ResultPropertyValueCollection valuesObjectGuid = result.Properties["objectGUID"];
                    
                    if(valuesCN!=null && valuesCN.Count>0)
                    {                        
                        string groupCN = valuesCN[0].ToString();
                        Guid groupId = Guid.Empty;
                        if(valuesObjectGuid != null && valuesObjectGuid.Count > 0)
                        {
                            // objectGUID comes back as a 16-byte array; a group without one keeps
                            // Guid.Empty.
                            groupId = new Guid(valuesObjectGuid[0] as byte[]);
                        }
                        // Groups listed in synchronizedGroups are kept even when empty. All other
                        // groups cost one extra search each, and a count failure of -1 excludes
                        // them.
                        if (synchronizedGroups.Contains(groupId) || GetCountOfUsersInGroup(result.Path) >= 1 )
                        {
                            GroupsCN.Add(groupCN);
                            GroupsGUID.Add(groupId.ToString());
                            GroupsDN.Add(result.Path);
                        }
                    }
                }
        
                return;
            }
            catch(Exception e)
            {
                // Any directory failure reaches the caller as an ApplicationException that wraps
                // the original exception.
                throw new ApplicationException(e.Message, e);
            }
            finally
            {
                if(results!=null)
                    results.Dispose();
                if(ds!=null)
                    ds.Dispose();
                if(de!=null)
                    de.Dispose();
            }
        }

        /// <summary>
        /// Gets the properties of a specified user
        /// </summary>
        /// <param name="strUserDN">Distinguished Name of the user</param>
        /// <param name="strMail">retrieved mail address</param>
        /// <param name="strVoiceWork">retrieved voice number</param>
        /// <param name="strFax">retrieved fax number</param>
        /// <param name="strXmsMobile">retrieved mobile number</param>
        /// <param name="strPager">retrieved pager number</param>
        /// <param name="strUser">retrieved user name</param>
        /// <param name="strInstantMessaging">retrieved SIP address</param>
        /// <param name="bActive">indicates if the user is activated or deactivated</param>
        /// <param name="strDepartment"></param>
        /// <param name="strFullName"></param>
        /// <returns>
        ///     True succesfull, False unsuccesfull
        /// </returns>
		public bool GetPropertiesFromUser(string strUserDN,
                                            out string strMail,
                                            out string strVoiceWork,
                                            out string strFax,
                                            out string strXmsMobile,
                                            out string strPager,
                                            out string strUser,
                                            out string strInstantMessaging,
                                            out bool bActive,
                                            out string strDepartment,
                                            out string strFullName,
                                            out string strCostCenter)
        {
            string strVoiceMobile, strVoiceHome, strSmartphoneAddress;
            // The voice mobile, home phone and smartphone values are read into these locals and
            // dropped; the configured paths stay as they are.
            strVoiceMobile = strVoiceHome = strSmartphoneAddress = null;

            return (GetPropertiesFromUser(strUserDN, out strMail, out strVoiceWork, out strFax, out strXmsMobile, out strVoiceMobile, out strVoiceHome, out strPager, out strUser, out strInstantMessaging, out strSmartphoneAddress, out bActive, out strDepartment, out strFullName, out strCostCenter));
        }


        /// <summary>
        /// Gets the properties of a specified user
        /// </summary>
        /// <param name="strUserDN">Distinguished Name of the user</param>
        /// <param name="strMail">retrieved mail address</param>
        /// <param name="strVoiceWork">retrieved voice number</param>
        /// <param name="strFax">retrieved fax number</param>
        /// <param name="strXmsMobile">retrieved mobile number</param>
        /// <param name="strPager">retrieved pager number</param>
        /// <param name="strUser">retrieved user name</param>
        /// <param name="strInstantMessaging">retrieved SIP address</param>
        /// <param name="bActive">indicates if the user is activated or deactivated</param>
        /// <param name="strDepartment"></param>
        /// <param name="strFullName"></param>
        /// <returns>
        ///     True succesfull, False unsuccesfull
        /// </returns>
        public bool GetPropertiesFromUser(string strUserDN,
                                            out string strMail,
                                            out string strVoiceWork,
                                            out string strFax,
                                            out string strXmsMobile,
                                            out string strVoiceMobile,
                                            out string strVoiceHome,
                                            out string strPager,
                                            out string strUser,
                                            out string strInstantMessaging,
                                            out string strSmartphoneAddress,
                                            out bool bActive,
                                            out string strDepartment,
                                            out string strFullName,
                                            out string strCostCenter)
        {
            DirectoryEntry de=null;
            DirectorySearcher ds=null;
            SearchResultCollection results=null;
            ArrayList al=new ArrayList();

            // Every output starts empty and bActive starts true, so fields that are missing or
            // unread come back empty rather than null.
            strMail=strVoiceWork=strFax=strXmsMobile = strVoiceMobile = strVoiceHome = strPager = strInstantMessaging = strSmartphoneAddress = strDepartment = strFullName = strUser = strCostCenter = string.Empty;
            bActive=true;

            try
            {
                if(m_strUsername.Length==0)
                    de=new DirectoryEntry(strUserDN);
                else
                    de=new DirectoryEntry(strUserDN,m_strUsername,m_strPassword);

                ds=new DirectorySearcher(de);
                ds.ClientTimeout = new TimeSpan(0, 0, m_nADSearchingTimeOut);
                // Loaded only to detect a group, which is rejected below.
                ds.PropertiesToLoad.Add("member");

                //PropertiesToLoad
                if (!string.IsNullOrEmpty(m_strEmail)) ds.PropertiesToLoad.Add(m_strEmail);
                if (!string.IsNullOrEmpty(m_strFax)) ds.PropertiesToLoad.Add(m_strFax);
                if (!string.IsNullOrEmpty(m_strXmsMobile)) ds.PropertiesToLoad.Add(m_strXmsMobile);
                if (!string.IsNullOrEmpty(m_strPager)) ds.PropertiesToLoad.Add(m_strPager);
                if (!string.IsNullOrEmpty(m_strSIPAddress)) ds.PropertiesToLoad.Add(m_strSIPAddress);
                if (!string.IsNullOrEmpty(m_strSIPEnabled)) ds.PropertiesToLoad.Add(m_strSIPEnabled);
                if (!string.IsNullOrEmpty(m_strVoiceWork)) ds.PropertiesToLoad.Add(m_strVoiceWork);
                if (!string.IsNullOrEmpty(m_strVoiceMobile)) ds.PropertiesToLoad.Add(m_strVoiceMobile);
                if (!string.IsNullOrEmpty(m_strVoiceHome)) ds.PropertiesToLoad.Add(m_strVoiceHome);
                if (!string.IsNullOrEmpty(m_strSmartphoneAddress)) ds.PropertiesToLoad.Add(m_strSmartphoneAddress);

                ds.PropertiesToLoad.Add("userAccountControl");
                ds.PropertiesToLoad.Add("cn");
                ds.PropertiesToLoad.Add("sAMAccountName");
                // The department, cost center and full name paths are added without an empty
                // check, unlike the configurable attributes above.
                ds.PropertiesToLoad.Add(m_strDepartment);
                ds.PropertiesToLoad.Add(m_strCostCenter);
                ds.PropertiesToLoad.Add(m_strFullName);
  
                results=ds.FindAll();

                if(results.Count>0) 
                {
                    // The searcher runs on the user's own entry, so only the first result is used.
                    SearchResult sr=results[0]; // there should be just 1 result

                    // property member.count is > 0 if the result (=result) is a group
                    if(sr.Properties["member"].Count>0)
                        return(false);

                    // get user active/deactivated (userAccountControl)
                    if(sr.Properties["userAccountControl"].Count>0) 
                    {
                        // Bit 0x2 of userAccountControl marks a disabled account; for example, 514
                        // (512|2) gives bActive false.
                        if((Convert.ToInt32(sr.Properties["userAccountControl"][0].ToString())&2)==2) 
                        {
                            bActive=false;
                        }
                    }
                    else
                    {
                        bActive=true;
                    }

                    // get all the attributes of interest
                    if (!string.IsNullOrEmpty(m_strEmail) && sr.Properties[m_strEmail].Count > 0) strMail = sr.Properties[m_strEmail][0].ToString();
                    if (!string.IsNullOrEmpty(m_strVoiceWork) && sr.Properties[m_strVoiceWork].Count > 0) strVoiceWork = sr.Properties[m_strVoiceWork][0].ToString();
                    if (!string.IsNullOrEmpty(m_strFax) && sr.Properties[m_strFax].Count > 0) strFax = sr.Properties[m_strFax][0].ToString();
                    if (!string.IsNullOrEmpty(m_strXmsMobile) && sr.Properties[m_strXmsMobile].Count > 0) strXmsMobile = sr.Properties[m_strXmsMobile][0].ToString();
                    if (!string.IsNullOrEmpty(m_strVoiceMobile) && sr.Properties[m_strVoiceMobile].Count > 0) strVoiceMobile = sr.Properties[m_strVoiceMobile][0].ToString();
                    if (!string.IsNullOrEmpty(m_strVoiceHome) && sr.Properties[m_strVoiceHome].Count > 0) strVoiceHome = sr.Properties[m_strVoiceHome][0].ToString();
                    if (!string.IsNullOrEmpty(m_strSmartphoneAddress) && sr.Properties[m_strSmartphoneAddress].Count > 0) strSmartphoneAddress = sr.Properties[m_strSmartphoneAddress][0].ToString();
                    if (!string.IsNullOrEmpty(m_strPager) && sr.Properties[m_strPager].Count > 0) strPager = sr.Properties[m_strPager][0].ToString();

                    if (!string.IsNullOrEmpty(m_strSIPAddress) && sr.Properties[m_strSIPAddress].Count > 0)
                    {
                        // When the enabled attribute exists, the SIP address is taken only if its
                        // value is "true", ignoring case. When that attribute is missing, the
                        // address is taken unconditionally.
                        if (!string.IsNullOrEmpty(m_strSIPEnabled) && sr.Properties[m_strSIPEnabled].Count > 0)
                        {
                            if (String.Compare(sr.Properties[m_strSIPEnabled][0].ToString(), "true", true)==0) 
                            {
                                strInstantMessaging = sr.Properties[m_strSIPAddress][0].ToString();
                                // Substring(0, 4) throws for values shorter than four characters,
                                // and that surfaces as an ApplicationException.
                                if (String.Compare(strInstantMessaging.Substring(0, 4), "sip:", true) == 0)
                                    strInstantMessaging = strInstantMessaging.Remove(0, 4);  //erase the sip-tag
                            }
                        }
                        else
                        {
                            strInstantMessaging = sr.Properties[m_strSIPAddress][0].ToString();
                            if (String.Compare(strInstantMessaging.Substring(0, 4), "sip:", true) == 0)
                                strInstantMessaging = strInstantMessaging.Remove(0, 4);  //erase the sip-tag
                        }
                    }

                    // The address is lower-cased so callers can compare it directly; an empty
                    // value stays empty.
                    strInstantMessaging = strInstantMessaging.ToLower();
  
                    // sAMAccountName is preferred, with cn used only when it is absent.
                    if(sr.Properties["sAMAccountName"].Count>0)
                        strUser=sr.Properties["sAMAccountName"][0].ToString();
                    else if(sr.Properties["cn"].Count>0)
                        strUser=sr.Properties["cn"][0].ToString();

                    if (sr.Properties[m_strDepartment].Count > 0)
                        strDepartment = sr.Properties[m_strDepartment][0].ToString();

                    if (sr.Properties[m_strFullName].Count > 0)
                        strFullName = sr.Properties[m_strFullName][0].ToString();

                    if (sr.Properties[m_strCostCenter].Count > 0)
                        strCostCenter = sr.Properties[m_strCostCenter][0].ToString();
                }
                else
                {
                    // No entry at the path gives false, not an exception.
                    return(false);
                }

            }
            catch(Exception e)
            {
                throw new ApplicationException(e.Message, e);
            }
            finally
            {
                if(results!=null)
                    results.Dispose();
                if(ds!=null)
                    ds.Dispose();
                if(de!=null)
                    de.Dispose();
            }

            return(true);
        }
    
        /// <summary>
        /// Gets the Members of a specified group
        /// </summary>
        /// <param name="strGroup">Distinguished name of the specified group</param>
        /// <returns>
        ///     List of users within the specified group
        /// </returns>
        public ArrayList GetUsersInGroup(string strGroup)
        {
            ArrayList al=null;
            DirectoryEntry de=null;
            DirectorySearcher ds=null;
            SearchResultCollection results=null;

            try
            {
               if(m_strUsername.Length==0)
                     de=new DirectoryEntry(strGroup);
               else
                    de=new DirectoryEntry(strGroup,m_strUsername,m_strPassword);

                al=new ArrayList();

                ds=new DirectorySearcher(de);
                ds.ClientTimeout = new TimeSpan(0, 0, m_nADSearchingTimeOut);
                ds.PropertiesToLoad.Add("member");
                results=ds.FindAll();

                // An empty result is raised as an exception and rewrapped by the catch below.
                if(results.Count<=0)
                    throw new ApplicationException();

                foreach(object o in results[0].Properties["member"]) 
                {
                    // Member values are bare DNs; the prefix turns them into paths that the user
                    // lookup can bind to directly.
                    al.Add("LDAP://"+o.ToString());
                }

                return(al);
            }
            catch(Exception e)
            {
                throw new ApplicationException(e.Message, e);
            }
            finally
            {
                if(results!=null)
                    results.Dispose();
                if(ds!=null)
                    ds.Dispose();
                if(de!=null)
                    de.Dispose();
            }
        }
        #endregion
    }
}
