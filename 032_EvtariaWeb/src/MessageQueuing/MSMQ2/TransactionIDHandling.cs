/*
 * Holds the same three transaction ID choices as the MSMQ enum, declared separately for the MSMQ2
 * types.
 */
namespace Evtaria.Web.MessageQueuing.MSMQ2
{
    public enum TransactionIDHandling
    {
        OverrideSubService,
        OverrideSessionID,
        AppendToServiceAddress
    }
}
