namespace Evtaria.Messaging.SIP.Transactions
{
    /// <summary>
    /// Extends ISIPTransaction interface for INVITE transactions.
    /// </summary>
    internal interface ISIPTransactionInvite
    {
        /// <summary>
        /// Ends the dialog that the INVITE transaction set up.
        /// </summary>
        void Bye();
    }
}
