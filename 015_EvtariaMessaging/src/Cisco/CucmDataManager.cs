/*
 * Looks up phones registered on a Cisco Unified Communications Manager through its RisPort or
 * RisPort70 SOAP service. By directory number it returns device names, numbers, login user IDs and
 * IP addresses, and by device name it returns the logged-in user ID. The constructor picks the
 * service flavor once from the URL path, and each public lookup dispatches on that flavor to a
 * private method written for it. Both flavors use the same two static caches, so cached results
 * and caching times are common to every instance in the process. Construction hooks a process-wide
 * certificate callback and turns off Expect: 100-Continue, and Dispose removes the callback again.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Web.Services;
using Evtaria.Common.Collections;
using Evtaria.Common.Exceptions;
using Evtaria.Common.Logging;
using Evtaria.Messaging.CiscoRisPort;
using Evtaria.Messaging.SOAP;


namespace Evtaria.Messaging.Cisco
{

    // -----------------------------------------------------------------------

    public class CucmDataManager : IDisposable
    {

        // -------------------------------------------------------------------

        // Some caching
        private static KeyValueCache<string, List<CucmDeviceInfo>> m_cacheDeviceInfos = new KeyValueCache<string, List<CucmDeviceInfo>>(TimeSpan.Zero);
        /// <summary>
        /// Both caches are static, so every instance shares them. This one maps a device name to
        /// its login user ID, and the device-info cache above maps a phone number to its device
        /// list. Both start with a zero caching time, which the Get/Put helpers treat as caching
        /// turned off until a positive time is set.
        /// </summary>
        private static KeyValueCache<string, string> m_cacheUserIDs = new KeyValueCache<string, string>(TimeSpan.Zero);

        // -------------------------------------------------------------------

        private string m_strRisPortUrl;
        

        // -------------------------------------------------------------------

        public CTraceLogger Logger { get; set; }

        /// <summary>
        /// When this is null or empty, requests go out without credentials; otherwise it and
        /// AuthPassword are passed to SetCredentials on each new service proxy.
        /// </summary>
        public string AuthUsername { get; set; }

        public string AuthPassword { get; set; }

        /// <summary>
        /// The constructor sets this from the URL, and it can be overwritten afterwards.
        /// GetDeviceInfos and GetLoginUserID throw InvalidOperationException for any value other
        /// than RisPort and RisPort70.
        /// </summary>
        public CucmServiceType CucmServiceType { get; set; }

        // -------------------------------------------------------------------

        public TimeSpan CachingTimeDeviceInfos
        {
            // The cache is static, so setting this through any instance changes device-info
            // caching for every CucmDataManager; zero or a negative time turns it off.
            get { return m_cacheDeviceInfos.CachingTime; }
            set { m_cacheDeviceInfos.CachingTime = value; }
        }

        public TimeSpan CachingTimeUserIDs
        {
            // Same as above for the shared user-ID cache.
            get { return m_cacheUserIDs.CachingTime; }
            set { m_cacheUserIDs.CachingTime = value; }
        }


        // -------------------------------------------------------------------

        public CucmDataManager(string strRisPortUrl)
        {
            // Each construction also adds ValidateCertificate to the process-wide
            // ServicePointManager callback and sets Expect100Continue globally, so both settings
            // affect every HTTP request in the process; Dispose removes one copy of the callback.
            Logger = CTraceLogger.GetDefaultLogger();

            // determine service type by URL path
            if (strRisPortUrl.IndexOf("/RisPort70", StringComparison.CurrentCultureIgnoreCase) > 0) CucmServiceType = CucmServiceType.RisPort70;
            else if (strRisPortUrl.IndexOf("/RisPort", StringComparison.CurrentCultureIgnoreCase) > 0) CucmServiceType = CucmServiceType.RisPort;
            
            // The "/RisPort70" test above runs first because "/RisPort" also matches inside
            // "/RisPort70". IndexOf > 0 needs the segment to appear after the start of the URL. If
            // neither test matches, CucmServiceType keeps its current value, and a null URL throws
            // at IndexOf.
            m_strRisPortUrl = strRisPortUrl;

            // Declare the callback we want to use for validating remote certificates
            ServicePointManager.ServerCertificateValidationCallback += new RemoteCertificateValidationCallback(ValidateCertificate);

            // By default make sure Expect: 100-Continue header isn't used
            // Some cisco servers don't handle it properly.
            ServicePointManager.Expect100Continue = false;
        }

        // -------------------------------------------------------------------

        public List<CucmDeviceInfo> GetDeviceInfos(string strPhoneNumber)
        {
            // A completed query returns a list that is never null but may be empty. Exceptions
            // from the SOAP call pass through to the caller.
            switch (CucmServiceType)
            {
                case CucmServiceType.RisPort: return RisPort_GetDeviceInfos(strPhoneNumber);
                case CucmServiceType.RisPort70: return RisPort70_GetDeviceInfos(strPhoneNumber);
                default: throw new InvalidOperationException("Unsupported Service Type: " + CucmServiceType);
            }
        }

        /// <summary>
        /// Returns the cached list, or null when caching is off or when the cache indexer throws,
        /// which counts as a miss. The lock is on the static cache, so it serializes access across
        /// all instances and threads.
        /// </summary>
        private List<CucmDeviceInfo> GetDeviceInfosFromCache(string strPhoneNumber)
        {
            lock (m_cacheDeviceInfos)
            {
                if (m_cacheDeviceInfos.CachingTime.CompareTo(TimeSpan.Zero) > 0)
                {
                    try { return m_cacheDeviceInfos[strPhoneNumber]; }
                    catch { }
                }
            }
            return null;
        }

        /// <summary>
        /// Stores only while the caching time is positive; otherwise the call does nothing.
        /// </summary>
        private void PutDeviceInfosToCache(string strPhoneNumber, List<CucmDeviceInfo> listDeviceInfos)
        {
            lock (m_cacheDeviceInfos)
            {
                if (m_cacheDeviceInfos.CachingTime.CompareTo(TimeSpan.Zero) > 0)
                {
                    m_cacheDeviceInfos[strPhoneNumber] = listDeviceInfos;
                }
            }
        }

        // -------------------------

        private RISService RisPort_GetServiceInstance()
        {
            // The tracing SOAP extension is registered each time a proxy is built, before the
            // proxy is created.
            SoapHelper.RegisterSoapExtension(typeof(SoapTraceExtension), 1, System.Web.Services.Configuration.PriorityGroup.Low);

            RISService soapService = new RISService();
            soapService.Url = m_strRisPortUrl;
            // Request and response tracing are written to this instance's Logger under the
            // component name set below.
            soapService.IsTraceResponseEnabled = true;
            soapService.IsTraceRequestEnabled = true;
            soapService.ComponentName = "RisPortService";
            soapService.Logger = Logger;

            return soapService;
        }

        /// <summary>
        /// A cache hit returns at once. Otherwise the method asks RisPort for registered devices of
        /// any class under the directory number and merges every node's devices into one list,
        /// keeping only devices with a non-empty IP. Example: node 1 has ReturnCode 0 with device A
        /// (IP set) and device B (no IP), and node 2 has ReturnCode 3. The result holds one entry
        /// for A, and B and node 2 are only logged as warnings.
        /// </summary>
        private List<CucmDeviceInfo> RisPort_GetDeviceInfos(string strPhoneNumber)
        {
            List<CucmDeviceInfo> listDeviceInfos = GetDeviceInfosFromCache(strPhoneNumber);
            if (listDeviceInfos != null)
            {
                Logger.LogDebugFormat("Returning {0} device infos from cache.", listDeviceInfos.Count);
                return listDeviceInfos;
            }
            
            Logger.LogInfoFormat("Requesting device infos for phone number {0} from RisPort at '{1}'", strPhoneNumber, m_strRisPortUrl);

            RISService soapService = RisPort_GetServiceInstance();
            
            // Add authentication header
            if (!string.IsNullOrEmpty(AuthUsername))
            {
                Logger.LogDebugFormat("Adding authentication to request: Username={0}.", AuthUsername);
                soapService.SetCredentials(AuthUsername, AuthPassword, true);
            }

            // The state info is passed by ref, and the value that comes back is not used.
            string strStateInfo = null;
            // This older schema takes SelectBy, Status and Class as plain strings, so the enum
            // names are sent as text.
            CmSelectionCriteria slctCrit = new CmSelectionCriteria()
            {
                SelectBy = "DirNumber",
                SelectItems = new SelectItem[] { new SelectItem() { Item = strPhoneNumber } },
                Status = CmDevRegStat.Registered.ToString(),
                Class = DeviceClass.Any.ToString()
            };
            SelectCmDeviceResult result = soapService.SelectCmDevice(ref strStateInfo, slctCrit);

            // A new list is built even when the result is null or reports no devices, so the
            // caller gets an empty list, not null.
            listDeviceInfos = new List<CucmDeviceInfo>();

            if (result == null)
            {
                Logger.LogWarnFormat("No valid query result returned for phone number '{0}'", strPhoneNumber);
            }
            else if (result.TotalDevicesFound <= 0)
            {
                Logger.LogWarnFormat("No devices found for phone number '{0}'.", strPhoneNumber);
            }
            else
            {
                // Nodes are walked only when TotalDevicesFound is positive. Null nodes are
                // skipped, and nodes with a non-zero ReturnCode are only logged.
                foreach (CmNode cmd in result.CmNodes)
                {
                    if (cmd == null) continue;
                    if (cmd.ReturnCode == 0)
                    {
                        if (cmd.CmDevices == null || cmd.CmDevices.Length == 0)
                        {
                            Logger.LogWarnFormat("Node with name {0} contains no devices.", cmd.Name);
                            continue;
                        }
                        Logger.LogDebugFormat("Node with name {0} contains {1} devices.", cmd.Name, cmd.CmDevices.Length);
                        foreach (CmDevice cmdev in cmd.CmDevices)
                        {
                            if (cmdev != null)
                            {
                                if (cmdev.IpAddress == null || cmdev.IpAddress.Length == 0)
                                {
                                    Logger.LogWarnFormat("Device with name '{0}' (Status={1}) contains no IP addresses.", cmdev.Name, cmdev.Status);
                                }
                                else
                                {
                                    Logger.LogDebugFormat("Device with name={0}, IpAddress={1} has status={2}.", cmdev.Name, cmdev.IpAddress, cmdev.Status.ToString());
                                    CucmDeviceInfo deviceInfo = new CucmDeviceInfo() { Name = cmdev.Name, DirNumber = cmdev.DirNumber, LoginUserId = cmdev.LoginUserId };
                                    // The older schema gives one IP string per device, so each
                                    // entry here holds exactly one address.
                                    deviceInfo.IpAddresses.Add(cmdev.IpAddress);
                                    listDeviceInfos.Add(deviceInfo);
                                }
                            }
                        }
                    }
                    else
                    {
                        Logger.LogWarnFormat("Node with name {0} has result code '{1}'.", cmd.Name, cmd.ReturnCode);
                    }
                }
            }

            // Empty results are not cached, so a number with no registered devices is queried
            // again on every call.
            if (listDeviceInfos.Count > 0) PutDeviceInfosToCache(strPhoneNumber, listDeviceInfos);
            return listDeviceInfos;
        }
        
        // -------------------------

        private Evtaria.Messaging.CiscoRisPort70.RISService70 RisPort70_GetServiceInstance()
        {
            SoapHelper.RegisterSoapExtension(typeof(SoapTraceExtension), 1, System.Web.Services.Configuration.PriorityGroup.Low);

            // Same setup as RisPort_GetServiceInstance, built on the RisPort70 proxy type with its
            // own component name.
            Evtaria.Messaging.CiscoRisPort70.RISService70 soapService = new Evtaria.Messaging.CiscoRisPort70.RISService70();
            soapService.Url = m_strRisPortUrl;
            soapService.IsTraceResponseEnabled = true;
            soapService.IsTraceRequestEnabled = true;
            soapService.ComponentName = "RisPortService70";
            soapService.Logger = Logger;

            return soapService;
        }

        /// <summary>
        /// Works the same way as RisPort_GetDeviceInfos but through the RisPort70 proxy, where a
        /// device carries an array of IP entries. Every entry's IP is added, so one device can have
        /// several addresses. Example: a device with two IPAddress items gives one CucmDeviceInfo
        /// whose IpAddresses holds both strings in array order.
        /// </summary>
        private List<CucmDeviceInfo> RisPort70_GetDeviceInfos(string strPhoneNumber)
        {
            List<CucmDeviceInfo> listDeviceInfos = GetDeviceInfosFromCache(strPhoneNumber);
            if (listDeviceInfos != null)
            {
                Logger.LogDebugFormat("Returning {0} device infos from cache.", listDeviceInfos.Count);
                return listDeviceInfos;
            }
            Logger.LogInfoFormat("Requesting device infos for phone number {0} from RisPort70 at '{1}'", strPhoneNumber, m_strRisPortUrl);

            Evtaria.Messaging.CiscoRisPort70.RISService70 soapService = RisPort70_GetServiceInstance();

            // Add authentication header
            if (!string.IsNullOrEmpty(AuthUsername))
            {
                Logger.LogDebugFormat("Adding authentication to request: Username='{0}'.", AuthUsername);
                soapService.SetCredentials(AuthUsername, AuthPassword, true);
            }

            string strStateInfo = null;
            // Here SelectBy is a typed enum value, while Status and Class are still sent as enum
            // names.
            Evtaria.Messaging.CiscoRisPort70.CmSelectionCriteria slctCrit = new Evtaria.Messaging.CiscoRisPort70.CmSelectionCriteria()
            {
                SelectBy = Evtaria.Messaging.CiscoRisPort70.CmSelectBy.DirNumber,
                SelectItems = new Evtaria.Messaging.CiscoRisPort70.SelectItem[] { new Evtaria.Messaging.CiscoRisPort70.SelectItem() { Item = strPhoneNumber } },
                Status = Evtaria.Messaging.CiscoRisPort70.CmDevRegStat.Registered.ToString(),
                Class = Evtaria.Messaging.CiscoRisPort70.DeviceClass.Any.ToString()
            };
            Evtaria.Messaging.CiscoRisPort70.SelectCmDeviceResult result = soapService.SelectCmDevice(ref strStateInfo, slctCrit);

            listDeviceInfos = new List<CucmDeviceInfo>();

            if (result == null)
            {
                Logger.LogWarnFormat("No valid query result returned for phone number '{0}'", strPhoneNumber);
            }
            else if (result.TotalDevicesFound <= 0)
            {
                Logger.LogWarnFormat("No devices found for phone number '{0}'.", strPhoneNumber);
            }
            else
            {
                foreach (Evtaria.Messaging.CiscoRisPort70.CmNode cmd in result.CmNodes)
                {
                    if (cmd == null) continue;
                    if (cmd.ReturnCode == 0)
                    {
                        if (cmd.CmDevices == null || cmd.CmDevices.Length == 0)
                        {
                            Logger.LogWarnFormat("Node with name {0} contains no devices.", cmd.Name);
                            continue;
                        }
                        Logger.LogDebugFormat("Node with name {0} contains {1} devices.", cmd.Name, cmd.CmDevices.Length);
                        foreach (Evtaria.Messaging.CiscoRisPort70.CmDevice cmdev in cmd.CmDevices)
                        {
                            if (cmdev != null)
                            {
                                if (cmdev.IPAddress == null || cmdev.IPAddress.Length == 0)
                                {
                                    Logger.LogWarnFormat("Device with name '{0}' (Status={1}) contains no IP addresses.", cmdev.Name, cmdev.Status);
                                }
                                else
                                {
                                    Logger.LogDebugFormat("Device with name '{0}' (Status={1}) contains {2} IP addresses.", cmdev.Name, cmdev.Status, cmdev.IPAddress.Length);
                                    CucmDeviceInfo deviceInfo = new CucmDeviceInfo() { Name = cmdev.Name, DirNumber = cmdev.DirNumber, LoginUserId = cmdev.LoginUserId };
                                    foreach (Evtaria.Messaging.CiscoRisPort70.IPAddressArrayType ipItem in cmdev.IPAddress)
                                    {
                                        deviceInfo.IpAddresses.Add(ipItem.IP);
                                    }
                                    listDeviceInfos.Add(deviceInfo);
                                }
                            }
                        }
                    }
                    else
                    {
                        Logger.LogWarnFormat("Node with name {0} has result code '{1}'.", cmd.Name, cmd.ReturnCode);
                    }
                }
            }

            // As in the RisPort path, only non-empty lists are cached.
            if (listDeviceInfos.Count > 0) PutDeviceInfosToCache(strPhoneNumber, listDeviceInfos);
            return listDeviceInfos;
        }

        // -------------------------------------------------------------------

        public string GetLoginUserID(string strDeviceName)
        {
            // Dispatches on the same flavor as GetDeviceInfos and uses the user-ID cache.
            switch (CucmServiceType)
            {
                case CucmServiceType.RisPort: return RisPort_GetLoginUserID(strDeviceName);
                case CucmServiceType.RisPort70: return RisPort70_GetLoginUserID(strDeviceName);
                default: throw new InvalidOperationException("Unsupported Service Type: " + CucmServiceType);
            }
        }

        /// <summary>
        /// Null means caching is off, the name was not found, or the indexer threw. A cached empty
        /// string counts as a hit and is returned as it is.
        /// </summary>
        private string GetUserIDFromCache(string strDeviceName)
        {
            lock (m_cacheUserIDs)
            {
                if (m_cacheUserIDs.CachingTime.CompareTo(TimeSpan.Zero) > 0)
                {
                    try { return m_cacheUserIDs[strDeviceName]; }
                    catch { }
                }
            }
            return null;
        }

        private void PutUserIDToCache(string strDeviceName, string strUserID)
        {
            lock (m_cacheUserIDs)
            {
                if (m_cacheUserIDs.CachingTime.CompareTo(TimeSpan.Zero) > 0)
                {
                    m_cacheUserIDs[strDeviceName] = strUserID;
                }
            }
        }


        /// <summary>
        /// Queries by device name and takes the login user ID of the first device in the first node
        /// with ReturnCode 0. A device without a login user gives the empty string, so the result
        /// is null only when no device came back. Example: the first device has LoginUserId null
        /// and the second has "u1", so the result is "".
        /// </summary>
        private string RisPort_GetLoginUserID(string strDeviceName)
        {
            string strLoginUserID = GetUserIDFromCache(strDeviceName);
            if (strLoginUserID != null)
            {
                Logger.LogDebugFormat("Returning User ID='{0}' from cache for device='{1}'.", strLoginUserID, strDeviceName);
                return strLoginUserID;
            }

            Logger.LogInfoFormat("Requesting User ID for device='{0}' from RisPort: {1}...", strDeviceName, m_strRisPortUrl);

            // Unlike the device-info path, this proxy is created directly, without the trace
            // extension, trace flags or logger.
            RISService soapService = new RISService();
            soapService.Url = m_strRisPortUrl;
            
            // Add authentication header
            if (!string.IsNullOrEmpty(AuthUsername))
            {
                Logger.LogDebugFormat("Adding Authentication to Request: Username={0}.", AuthUsername);
                soapService.SetCredentials(AuthUsername, AuthPassword, true);
            }

            // No Status or Class is set here, so these criteria filter by device name only.
            CmSelectionCriteria slctCrit = new CmSelectionCriteria()
            {
                SelectBy = "Name",
                SelectItems = new SelectItem[] { new SelectItem() { Item = strDeviceName } }
            };
            string strStateInfo = null;
            SelectCmDeviceResult result = soapService.SelectCmDevice(ref strStateInfo, slctCrit);
            foreach (CmNode cmd in result.CmNodes)
            {
                if (cmd.ReturnCode == 0)
                {
                    if (cmd.CmDevices == null) continue;
                    Logger.LogDebugFormat("Node with name {0} contains {1} devices.", cmd.Name, cmd.CmDevices.Length);
                    foreach (CmDevice cmdev in cmd.CmDevices)
                    {
                        Logger.LogDebugFormat("Device with name={0}, IP={1}, LoginUserId={2} has status={3}.", cmdev.Name, cmdev.IpAddress, cmdev.LoginUserId, cmdev.Status.ToString());
                        // Only the first device sets the result; later devices are logged but do
                        // not change it.
                        if (strLoginUserID == null) strLoginUserID = cmdev.LoginUserId != null ? cmdev.LoginUserId : string.Empty;
                    }
                }
                else
                {
                    Logger.LogWarnFormat("Node with name {0} has Result Code={1}.", cmd.Name, cmd.ReturnCode.ToString());
                }
            }

            // An empty string is cached too, so a device with no logged-in user is not queried
            // again while its entry stays in the cache.
            if (strLoginUserID != null) PutUserIDToCache(strDeviceName, strLoginUserID);
            return strLoginUserID;
        }

        /// <summary>
        /// Same logic as RisPort_GetLoginUserID, but this proxy comes from
        /// RisPort70_GetServiceInstance and so has tracing turned on.
        /// </summary>
        private string RisPort70_GetLoginUserID(string strDeviceName)
        {
            string strLoginUserID = GetUserIDFromCache(strDeviceName);
            if (strLoginUserID != null)
            {
                Logger.LogDebugFormat("Returning User ID='{0}' from cache for device='{1}'.", strLoginUserID, strDeviceName);
                return strLoginUserID;
            }

            Logger.LogInfoFormat("Requesting User ID for device='{0}' from RisPort: {1}...", strDeviceName, m_strRisPortUrl);

            Evtaria.Messaging.CiscoRisPort70.RISService70 soapService = RisPort70_GetServiceInstance();
            // Add authentication header
            if (!string.IsNullOrEmpty(AuthUsername))
            {
                Logger.LogDebugFormat("Adding Authentication to Request: Username={0}.", AuthUsername);
                soapService.SetCredentials(AuthUsername, AuthPassword, true);
            }

            Evtaria.Messaging.CiscoRisPort70.CmSelectionCriteria slctCrit = new Evtaria.Messaging.CiscoRisPort70.CmSelectionCriteria()
            {
                SelectBy = CiscoRisPort70.CmSelectBy.Name,
                SelectItems = new Evtaria.Messaging.CiscoRisPort70.SelectItem[] { new Evtaria.Messaging.CiscoRisPort70.SelectItem() { Item = strDeviceName } }
            };
            string strStateInfo = null;
            Evtaria.Messaging.CiscoRisPort70.SelectCmDeviceResult result = soapService.SelectCmDevice(ref strStateInfo, slctCrit);
            foreach (Evtaria.Messaging.CiscoRisPort70.CmNode cmd in result.CmNodes)
            {
                if (cmd.ReturnCode == 0)
                {
                    if (cmd.CmDevices == null) continue;
                    Logger.LogDebugFormat("Node with name {0} contains {1} devices.", cmd.Name, cmd.CmDevices.Length);
                    foreach (Evtaria.Messaging.CiscoRisPort70.CmDevice cmdev in cmd.CmDevices)
                    {
                        Logger.LogDebugFormat("Device with name={0}, LoginUserId={1} has status={2}.", cmdev.Name, cmdev.LoginUserId, cmdev.Status.ToString());
                        // As in the RisPort path, the first device decides the result.
                        if (strLoginUserID == null) strLoginUserID = cmdev.LoginUserId != null ? cmdev.LoginUserId : string.Empty;
                    }
                }
                else
                {
                    Logger.LogWarnFormat("Node with name {0} has Result Code={1}.", cmd.Name, cmd.ReturnCode.ToString());
                }
            }

            if (strLoginUserID != null) PutUserIDToCache(strDeviceName, strLoginUserID);
            return strLoginUserID;
        }

        // -----------------------------------------------

        public static bool ValidateCertificate(object sender, X509Certificate cert,
                          X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a server certificate only when the platform reported no SSL policy errors.
            // The callback is registered process-wide, so it also applies to other HTTPS requests
            // made through ServicePointManager.
            return sslPolicyErrors == SslPolicyErrors.None;
        }


        /////////////////////////////////////////////////////////////////////////////////////////
        ///
        /// <summary>Implementation of the IDisposable interface</summary>
        ///
        /////////////////////////////////////////////////////////////////////////////////////////
        public void Dispose()
        {
            try
            {
                // A new delegate for the same static method removes one copy added earlier; any
                // failure during removal is ignored.
                ServicePointManager.ServerCertificateValidationCallback -= new RemoteCertificateValidationCallback(ValidateCertificate);
            }
            catch { }
        }

    }
    
    // -----------------------------------------------------------------------
}
