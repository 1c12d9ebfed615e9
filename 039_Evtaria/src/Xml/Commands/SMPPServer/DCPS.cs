namespace Evtaria.Xml.Commands.SMPPServer
{
	/// <summary>
	/// CommandNames of commands for the SMPP server.
	/// </summary>
	public class CommandNames
	{
		/// <summary>.
		/// The Disconnect command
		/// </summary>
		public const string DROP_CONNECTION = "DropClient";
    }

    /// <summary>
    /// ParamNames of commands for the SMPP server.
    /// </summary>
	public class ParamNames
	{
		/// <summary>
        /// The account name of the user who wnats to logon.
        /// </summary>
        public const string ACCOUNT_NAME = "AccountName";
    }
}
