/*
 * Names the two RisPort web services a caller can target; values start at 1, so zero matches
 * neither.
 */
namespace Evtaria.Messaging.Cisco
{
    public enum CucmServiceType
    {
        /// <summary>
        /// Service RisPort (RisPort.asmx)
        /// </summary>
        RisPort = 1,
        /// <summary>
        /// Service RisPort70 (_RisPort70?wsdl)
        /// </summary>
        RisPort70 = 2,
    }
}
