/*
 * Exception that carries a SIP response: its status text becomes the message, and the whole
 * response stays readable through Response.
 */
using System;
using Evtaria.Messaging.SIP.Messages;

namespace Evtaria.Messaging.SIP.Transactions
{
	public class SIPNegativeResponseException : System.Exception
	{
		public SIPResponse Response
		{
			get; private set;
		}


		public SIPNegativeResponseException ( SIPResponse response ) : base ( response.Status.StatusText )
		{
			this.Response = response;
		}
	}
}
