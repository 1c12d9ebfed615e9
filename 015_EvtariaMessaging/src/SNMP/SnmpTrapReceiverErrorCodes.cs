namespace Evtaria.Messaging.SNMP
{
    /// <summary>
    /// Small values are receiver-side errors; values from 10013 upward match Winsock socket error
    /// codes, so a socket error number can be cast directly.
    /// </summary>
    public enum SnmpTrapReceiverErrorCodes
    {
        Unknown = 0,
        InvalidPort,	//1
        InvalidIpAddress,  //2
        InvalidArgument,  //3
        AlreadyConnected = 10056,	// WSAEISCONN:  Socket is already connected 
        NetworkUnreachable = 10051,	// WSAENETUNREACH:    Network is unreachable 
        NetworkDown = 10050,	// WSAENETDOWN: Network is down 
        AddressNotAassigned = 10049,	// WSAEADDRNOTAVAIL: Cannot assign requested address 
        AddressAlreadyInUse = 10048,	// WSAEADDRINUSE:     Address already in use 
        ResourceUnavailable = 10035,	// WSAEWOULDBLOCK:    Resource temporarily unavailable 
        TooManyOpenFiles = 10024,	// WSAEMFILE:   Too many open files 
        BadAddress = 10014,	// WSAEFAULT:   Bad address 
        PermissionDenied = 10013, 	// WSAEACCES:   Permission denied 
        ConnectionReset = 10054	//Connecton was reset by peer
    }

    /// <summary>
    /// Life-cycle states of the trap receiver.
    /// </summary>
    public enum SnmpTrapReceiverStatus
    {
        Unknown = 0,
        Inactive,
        Initializing,
        OK,
        ShuttingDown,
        Error
    }
}
