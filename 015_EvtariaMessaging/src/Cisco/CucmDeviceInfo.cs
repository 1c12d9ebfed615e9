/*
 * Holds one phone device returned by a RisPort lookup; IpAddresses starts empty and
 * CucmDataManager fills it.
 */
using System.Collections.Generic;




namespace Evtaria.Messaging.Cisco
{

    public class CucmDeviceInfo
    {
        public string Name { get; internal set; }

        public List<string> IpAddresses { get; internal set; }

        public string DirNumber { get; internal set; }

        public string LoginUserId { get; internal set; }


        internal CucmDeviceInfo()
        {
            IpAddresses = new List<string>();
        }
    }

}
