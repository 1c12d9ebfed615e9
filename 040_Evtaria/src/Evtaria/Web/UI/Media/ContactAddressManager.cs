/*
 * Keeps the semicolon-separated list of SMS provider domains stored in the MMEA application
 * settings under SMSProviderDomains. One method reads the list. One prunes domains that no longer
 * appear among the email domains of mobile numbers. One adds the domain of a new SMS or MMS
 * address. Both writers store the whole list back, joined with semicolons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Evtaria.Common.Definitions;

namespace Evtaria.Web.UI.Media
{
    public class ContactAddressManager
    {
        public static string[] GetSMSProviderDomains()
        {
            string smsProviderDomains = ApplicationSettings.GetKeyValue("MMEA", "SMSProviderDomains", null);
            if (smsProviderDomains != null)
                return smsProviderDomains.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            return new string[0];
        }

        public static bool CheckSMSProviderDomainValidity()
        {
            string smsProviderDomains = ApplicationSettings.GetKeyValue("MMEA", "SMSProviderDomains", null);
            string[] domainList = new string[0];
            if (smsProviderDomains != null)
                domainList = smsProviderDomains.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            bool fValueUpdated = false;
            List<string> li = new List<string>();

            List<string> liMobileDomains = Evtaria.DataAccess.EA.Media.MediaDataManager.GetEmailsDomainsForMobileNumbers();

            foreach (string strDomain in domainList)
            {
                // The match ignores case. Any domain not found is dropped and marks the setting
                // for rewriting.
                if (!liMobileDomains.Contains(strDomain, StringComparer.InvariantCultureIgnoreCase))
                {
                    fValueUpdated = true;
                    continue;
                }
                li.Add(strDomain);
            }
            // Writes only when something was dropped, and returns true only in that case.
            if (fValueUpdated)
            {
                ApplicationSettings.SetKeyValue("MMEA", "SMSProviderDomains", null, String.Join(";", li.ToArray()));
                return true;
            }
            return false;
        }

        public static bool AddSMSProviderDomainsForAddress(MediaType.MediaTypes mediaType, string strAddress)
        {
            int index = -1;
            if (strAddress != null)
                index = strAddress.IndexOf("@");
            if (mediaType == MediaType.MediaTypes.Sms || mediaType == MediaType.MediaTypes.Mms)
            {
                // Requires an '@' with at least one character after it. A null address leaves
                // index at -1 and ends in false.
                if ((index != -1) && (index < strAddress.Length - 1))
                {
                    List<string> lstSMSProviderDomains = new List<string>();
                    string strDomain = strAddress.Substring(index + 1);
                    // An address like "x@ host " yields "host". A domain made only of spaces
                    // returns false.
                    strDomain = strDomain.Trim();
                    if (strDomain.Length == 0)
                        return false;
                    lstSMSProviderDomains.AddRange(GetSMSProviderDomains());

                    // Returns true only when a new domain, compared ignoring case, was appended
                    // and saved.
                    if (!lstSMSProviderDomains.Contains(strDomain, StringComparer.InvariantCultureIgnoreCase))
                    {
                        lstSMSProviderDomains.Add(strDomain);
                        string strValue = String.Join(";", lstSMSProviderDomains.ToArray());
                        ApplicationSettings.SetKeyValue("MMEA", "SMSProviderDomains", null, strValue);
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
