namespace Evtaria.ServiceModel
{
    /// <summary>
    /// One WCF endpoint of a module: its address and the security item (the public key of the
    /// component) that the module stored with it.
    /// </summary>
    public class RemoteEndpointAddress
    {
        public string Address { get; set; }
        public string SecurityItem { get; set; }
    }
}
