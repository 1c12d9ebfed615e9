using System;
using System.Net;

using Evtaria.Common;
using Evtaria.Messaging.SIP.Constants;
using Evtaria.Messaging.SIP.Messages;
using Evtaria.Messaging.Transports;


namespace Evtaria.Messaging.SIP.Transactions
{
    public class OnTerminatedArgs : EventArgs
    {
        /// <summary>
        /// The Transaction which passed termination
        /// </summary>
        public SIPServerTransactionNonInvite Transaction
        {
            get;
            set;
        }

        /// <summary>
        /// The last known Request which is included in the closing response
        /// Important for BYE, REFER and others request which are valid for the dialog
        /// </summary>
        public SIPMessage LastRequest
        {
            get;
            set;
        }

        /// <summary>
        /// The last know response sent back to the caller which is responsible for the closure of this session.
        /// </summary>
        public SIPMessage LastResponse
        {
            get;
            set;
        }


        public OnTerminatedArgs ()
        {
        }
    }

	/// <summary>
	/// Base class of all server transactions.
	/// </summary>
    public abstract class SIPServerTransaction : SIPTransaction
	{
		/// <summary>
		/// The initial request responsible for the creation of this transaction
		/// </summary>
		public SIPRequest InitialRequest 
		{
			get; private set;
		}

		/// <summary>
		/// This method starts processing of the server transaction. 
		/// It registers the transaction for receiving data from the network
		/// and starts the timers if necessary.
		/// </summary>
		public virtual void Start()
		{
		}

		protected SIPServerTransaction( Transport transport, SIPStack stack, SIPRequest initialRequest ) : base ( transport, stack )
		{
			InitialRequest = initialRequest;
		}

		/// <summary>
		/// Returns null when the data cannot be parsed; parse errors are swallowed and not logged.
		/// </summary>
		public static SIPServerTransaction CreateNewServerTransaction( Transport transport, SIPStack stack, byte[] byteDataReceived )
		{
			try
			{
				SIPRequest request = SIPRequest.Parse ( byteDataReceived );

				if ( request == null )
				{
					return null;
				}

				SIPServerTransaction sipServerTransaction = null;

				// INVITE gets its own transaction type because it is answered with ringing, accept
				// or decline.
				if ( request is SIPRequestInvite )
				{
					sipServerTransaction = new SIPServerTransactionInvite ( transport, stack, request as SIPRequestInvite );
				}
				else
				{
					sipServerTransaction = new SIPServerTransactionNonInvite ( transport, stack, request );
				}

				return sipServerTransaction;
			}

				// Try to create SIPRequest failed
				// Return null
			catch ( Exception )
			{
			}

			return null;
		}

		/// <summary>
		/// Switches the RemortEndpoint by the Vias given within the request.
		/// </summary>
		/// <param name="request">The request received to use its vias</param>
		/// <returns>True if the RemoteEndpoint was set to the value given within the request</returns>
		protected bool SwitchRemoteEndPointByRequest ( SIPRequest request )
		{
			if ( request is SIPRequestACK ) 
			{
				return SwitchRemoteEndPointByRequest ( request.Via, ( request as SIPRequestACK ).Contact );
			}
				
			if ( request is SIPRequestBye ) 
			{
				return SwitchRemoteEndPointByRequest ( request.Via, ( request as SIPRequestBye ).Contact );
			}

			if ( request is SIPRequestInvite ) 
			{
				return SwitchRemoteEndPointByRequest ( request.Via, ( request as SIPRequestInvite ).Contact );
			}

			return SwitchRemoteEndPointByRequest ( request.Via, null );
		}

		/// <summary>
		/// The top Via wins over the Contact; Contact is used only when Via gives no usable address
		/// or switching to it fails.
		/// </summary>
		protected bool SwitchRemoteEndPointByRequest ( Via[] vias, Contact contact )
		{
			if ( vias != null && vias.Length > 0 )
			{
				IPAddress objIPAddress;
				int? nPort;

				if ( SIPUri.ExtractIPAndPort ( vias[0].Uri, out objIPAddress, out nPort ) == true )
				{
					// A Via without a port falls back to 5060.
					int nPortValue = ( nPort == null ) ? 5060 : nPort.Value;
					string strAddress = objIPAddress.ToString ();

					if ( strAddress != RemoteEndPoint.Address.ToString () || nPortValue != RemoteEndPoint.Port )
					{
						try
						{
							Logger.LogInfo ( this, "SwitchRemoteEndPointByRequest", "", "Switching Remote Address by VIA header to {0}:{1} by given Contact data in the request.", strAddress, nPortValue );
							RemoteEndPoint = new IPEndPoint ( objIPAddress, nPortValue );
							return true;
						}

						catch ( Exception exc )
						{
							Logger.LogError ( this, "SwitchRemoteEndPointByRequest", "", "Error switching Remote Address by VIA header: {0}", Logger.FormatExceptionLogString ( exc ) );
						}
					}
					else
					{
						// Everything is up to date
						return true;
					}
				}
			}

			if ( contact != null )
			{
				SIPUri contactAddress = contact.UserAddress.Address;

				// Writes 5060 back into the Contact URI of the request itself when it has no port.
				if ( contactAddress.Port <= 0 )
				{
					contactAddress.Port = 5060;
				}

				if ( string.IsNullOrEmpty ( contactAddress.HostorIP ) == false )
				{
					if ( contactAddress.HostorIP != RemoteEndPoint.Address.ToString () || contactAddress.Port != RemoteEndPoint.Port )
					{
						try
						{
							Logger.LogInfo ( this, "SwitchRemoteEndPointByRequest", "", "Switching Remote Address by Contact to {0}:{1} by given Contact data in the request.", contactAddress.HostorIP, contactAddress.Port );
							// Fails and returns false when the Contact host is a name rather than
							// an IP address, since only literal addresses are parsed.
							RemoteEndPoint = new IPEndPoint ( IPAddress.Parse ( contactAddress.HostorIP ), contactAddress.Port );
							return true;
						}

						catch ( Exception exc )
						{
							Logger.LogError ( this, "SwitchRemoteEndPointByRequest", "", "Error switching Remote Address by Contact: {0}", Logger.FormatExceptionLogString ( exc ) );
							return false;
						}
					}
				}

				// Everything is up to date
				return true;
			}

			// False only when neither Via nor Contact gave an address.
			return false;
		}
	}
}
