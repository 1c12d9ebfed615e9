using System;
using System.Messaging;
using Evtaria.Xml;

namespace Evtaria.MessageQueuing.MSMQ2
{
	public class MSMQConstants
	{
		/// <summary>
		/// Key name under which the MSMQ-specific data is stored; the value equals the name, so
		/// renaming the field does not change stored messages.
		/// </summary>
		public static readonly string XML_APP_SPECIFIC_KEY_MSMQ = "XML_APP_SPECIFIC_KEY_MSMQ";

		/// <summary>
		/// Gültigkeit der Nachrichten im System:
		/// 
		/// Standard: 1 Minute in Warteschlange befinden
		/// </summary>
		public static readonly TimeSpan DEFAULT_VALIDITY_OF_MESSAGES_LEAVED_IN_QUEUE = new TimeSpan(0, 0, 1, 0);
	}
}
