/*
 * Names three choices for handling a transaction ID; the MSMQ2 namespace declares an identical
 * enum.
 */
namespace Evtaria.Web.MessageQueuing.MSMQ
{
    public enum TransactionIDHandling
    {
        OverrideSubService,
        OverrideSessionID,
        AppendToServiceAddress
    }
}
