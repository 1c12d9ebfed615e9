namespace Evtaria.Messaging.SNMP
{
    /// <summary>
    /// The default value of Port is 0.
    /// </summary>
    public class SnmpTrapReceiverSettings
    {
        private const string DEFAULT_INTERFACE_IP = "0.0.0.0";
        private string m_strInterfaceIP;

        public int Port { get; set; }

        public string InterfaceIP
        {
            get
            {
                if (string.IsNullOrEmpty(this.m_strInterfaceIP))
                {
                    return SnmpTrapReceiverSettings.DEFAULT_INTERFACE_IP;
                }
                return this.m_strInterfaceIP;
            }
            set
            {
                this.m_strInterfaceIP = value;
            }
        }
    }

}
