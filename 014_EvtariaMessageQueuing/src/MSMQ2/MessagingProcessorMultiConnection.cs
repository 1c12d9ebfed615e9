using System;
using System.Messaging;
using Evtaria.Xml;
using Evtaria.Common.ModuleSettings;
using Evtaria.Common.Security;
using Evtaria.MessageQueuing.MSMQ2;

namespace Evtaria.MessageQueuing.MSMQ2
{
	/// <summary>
	/// For multicasting (only one queue) as well as multi-connections (more than one queue entry at one machine) scenarios 
	/// </summary>
  public class MessagingProcessorMultiConnection : MessagingProcessor, IMultiMessagingProcessor
	{
		public MessagingProcessorMultiConnection() : base()
		{
            // Both constructors default to handling module settings on the local machine only.
            this.MultiConnectionProcessingOptions = MultiConnectionProcessingOptions.HandleModuleSettingsForLocalMachineOnly;
		}

		/// <summary>
		/// This method is usefull, if clone will be used instead (no thread overlapping)
		/// </summary>
		/// <param name="processor"></param>
		public MessagingProcessorMultiConnection( IMessagingProcessor processor ) : base( processor )
		{
            this.MultiConnectionProcessingOptions = MultiConnectionProcessingOptions.HandleModuleSettingsForLocalMachineOnly;
		}

		public virtual MultiConnectionProcessingOptions MultiConnectionProcessingOptions { get; set; }



		


		#region	Eingang

		#region	IncomingMessages
			
		public override MessageHandlerCheckResults CheckReceivedMessage( MSMQConnection connection, CXMLMessage xmlMessage )
		{
			// The instance filter runs before the XML checker, so messages for another queue,
			// machine or an already-processed connection never reach the callback.
			if ( !this.CanBeHandledByThisInstance( connection, xmlMessage ) )
			{
				return MessageHandlerCheckResults.CannotHandleMessageNow;
			}

			if ( this.XmlMessageChecker != null )
			{
				connection.Logger.LogDebug( this, "CheckReceivedMessage", connection.ToString(), "Check Received Message." );

				lock ( this.XmlMessageChecker )
				{
					return this.XmlMessageChecker( xmlMessage );
				}
			}
			return MessageHandlerCheckResults.CanHandleMessage;
		}

		public override MessageHandlerResults? HandleReceivedMessage( MSMQConnection connection, CXMLMessage xmlMessage )
		{
			// The address must be rewritten before the handler runs so that the handler sees this
			// queue as the receiver.
			if ( this.GetReceiverOptionsForMessage( xmlMessage ).HasFlag( MultiConnectionReceiverOptions.PutQueueInfoInServiceToForReply ) )
			{
				this.PutQueueInfoInServiceTo( connection, xmlMessage );
			}

			MessageHandlerResults? results = null;

			if ( this.XmlMessageHandler != null )
			{
				connection.Logger.LogDebug( this, "HandleReceivedMessage", connection.ToString(), "Handle Received Message." );

				lock ( this.XmlMessageHandler )
				{
					results = this.XmlMessageHandler( xmlMessage );
				}
			}

			// A multicast that was handled is marked with this connection and left queued so that
			// the other connections on the machine can still process it.
			if ( results == MessageHandlerResults.MessageHandled && this.AfterHandleReceivedMulticast( connection, xmlMessage ) ) // dann soll Nachricht im Eingang bleiben für die nächsten Conns
			{
				return MessageHandlerResults.MessageHandled_LeaveInQueue;
			}

			return results;
		}

		protected virtual MultiConnectionReceiverOptions GetReceiverOptionsForMessage( CXMLMessage xmlMessage )
		{
            // Signed messages keep their addresses untouched, so no reply information is stamped
            // into them.
            if (new CryptHelper().IsMessageSigned(xmlMessage)) //signed messages (only coming from Logger) will be processed only if the current logger-instance is equal too the service-receiver.This avoids message-flow loops.
            {
                return MultiConnectionReceiverOptions.None;
            }

            return MultiConnectionReceiverOptions.PutQueueInfoInServiceToForReply;           
		}


		/// <summary>
		/// Returns true when a message should be processed by several connections; strTargetMachine
		/// is then empty for any machine or names the one machine that should process it.
		/// </summary>
		private bool IsMulticast( MSMQConnection connection, CXMLMessage xmlMessage, ModuleServiceAddress address, out String strTargetMachine )
		{
			strTargetMachine = String.Empty;
			if ( address.AddressingMode == AddressingModes.Broadcast )
			{
				strTargetMachine = String.Empty;			// an alle Zielmaschinen verteilen
				return true;
			}

			// wenn mehrere Connections an einem Rechner => Nachricht mehrfach zu subscriben
			if ( connection.EnableMultiConnectionAtOneMachine )
			{
				if ( address.AddressingMode == AddressingModes.Unicast )
				{
					strTargetMachine = address.MachineName;

					// the machine name is specified including queue
					if ( address.MachineName.Contains( "_" ) )
						return false;

					return true;
				}
				else if ( address.AddressingMode == AddressingModes.Anycast && 
					ModuleSettings.IsModuleSettingsMessage( xmlMessage ) )
				{
					if ( this.MultiConnectionProcessingOptions.HasFlag( MultiConnectionProcessingOptions.HandleModuleSettingsForLocalMachineOnly ) )
					{
						strTargetMachine = connection.MessageQueueMachineName;
					}
					else
					{
						strTargetMachine = String.Empty;
					}

					// Module settings go to every connection, limited to the queue machine when
					// local-only handling is set.
					return true; // ModuleSettings immer an alle weitergehen
				}
			}


			if ( address.AddressingMode == AddressingModes.Anycast && 
				ModuleSettings.IsModuleSettingsMessage( xmlMessage ) )
			{
                if (!this.MultiConnectionProcessingOptions.HasFlag( 
					MultiConnectionProcessingOptions.HandleModuleSettingsForLocalMachineOnly ) )
				{
					strTargetMachine = String.Empty;			// an alle Zielmaschinen verteilen
					return true; 
				}
			}

			return false;
		}

		private bool AfterHandleReceivedMulticast( MSMQConnection connection, CXMLMessage xmlMessage )
		{
			// AddressingMode handling
			String strAddressTo = null;
			// The original service_to, saved before the address was rewritten, is preferred, so
			// the multicast decision uses the sender's address rather than this queue's.
			MSMQMessageExtensionData msmqExt = MSMQMessageExtensionData.FromXMLMessage( xmlMessage );
			if ( msmqExt != null )
			{
				strAddressTo = msmqExt.OriginalServiceTo;
			}

			if ( String.IsNullOrEmpty( strAddressTo ) )
			{
				strAddressTo = xmlMessage.GetNodeValue( "mm_message/mm_header/@service_to" );
			}

			ModuleServiceAddress address = ModuleServiceAddress.FromString( strAddressTo );

			String strTargetMachine;
			if ( !this.IsMulticast( connection, xmlMessage, address, out strTargetMachine ) )
				return false;

			if ( msmqExt == null )
			{
				msmqExt = new MSMQMessageExtensionData();
			}
			// Records this connection so that WasMulticastAlreadyHandled rejects the message when
			// it comes round again.
			msmqExt.SetProcessedConnection( connection.InstanceIdentifier );
			msmqExt.ToXMLMessage( xmlMessage );

			return true;
		}

		private bool WasMulticastAlreadyHandled( MSMQConnection connection, CXMLMessage xmlMessage )
		{
			MSMQMessageExtensionData msmqExt = MSMQMessageExtensionData.FromXMLMessage( xmlMessage );
			if ( msmqExt == null )
			{
				return false;
			}

			return msmqExt.HasConnectionProcessed( connection.InstanceIdentifier );
		}

		#endregion

		#region	PutMessageBack 

		public override bool OnBeforePutMessageBackToInQueue( MSMQConnection connection, CXMLMessage message )
		{
			// Requeued messages get their original service_to back, so other connections judge
			// them by the real target and not by this queue.
			this.RestoreServiceTo( connection, message );
			connection.Logger.LogDebug( this, "OnBeforePutMessageBackToInQueue", connection.ToString(), "Put message back to queue." );
            
            return true;
		}

		#endregion

		#endregion



		#region	Ausgang

		public override bool OnBeforeMessageSent( MSMQConnection connection, CXMLMessage message )
		{
			MultiConnectionSenderOptions senderOptions = this.GetSenderOptionsForMessage( message );
			
			// The sender options are computed before this check, but nothing is stamped when the
			// message may not be sent from this queue.
			if ( !this.CanBeSentByThisQueue( connection, message ) )
			{
				return false;
			}

			if ( senderOptions.HasFlag( MultiConnectionSenderOptions.PutInstanceInfoInServiceFromForReply ) )
			{
				this.PutInstanceInfoInServiceFrom( connection, message ); // für die Antwort
			}

			connection.Logger.LogDebug( this, "OnBeforeMessageSent", connection.ToString(), "Sending message." );

            return true;
		}

		protected virtual MultiConnectionSenderOptions GetSenderOptionsForMessage( CXMLMessage xmlMessage )
		{
            if (new CryptHelper().IsMessageSigned(xmlMessage)) //signed messages (only coming from Logger) will be processed only if the current logger-instance is equal too the service-receiver.This avoids message-flow loops.
            {
                return MultiConnectionSenderOptions.None;
            }
            return MultiConnectionSenderOptions.PutInstanceInfoInServiceFromForReply;
		}


		private void PutInstanceInfoInServiceFrom( MSMQConnection connection, CXMLMessage message )
		{
			ModuleServiceAddress addressFrom = message.GetServiceAddressFrom();

			// it reached the sender back (through multi recepients => no multi replies for the sender), if it's the same instance back we can ignore (else any other daemon instance at the intersystem mm service will need to ignore this message).
			if ( connection.InstanceIdentifier.Equals( addressFrom.MachineName, StringComparison.CurrentCultureIgnoreCase ) 
				&& connection.MessageQueueName.Equals( addressFrom.QueueName, StringComparison.CurrentCultureIgnoreCase ) )
			{
				return;
			}

			addressFrom.MachineName = connection.InstanceIdentifier;
			addressFrom.QueueName = connection.MessageQueueName;

			// for answers
			message.SetServiceAddressFrom( addressFrom );
		}

		private void PutQueueInfoInServiceTo( MSMQConnection connection, CXMLMessage xmlMessage )
		{
			ModuleServiceAddress addressTo = xmlMessage.GetServiceAddressTo();
			
			// A message already addressed to this machine and queue needs no rewrite and no saved
			// original.
			if ( connection.MessageQueueMachineName.Equals( addressTo.MachineName, StringComparison.CurrentCultureIgnoreCase ) 
				&& connection.MessageQueueName.Equals( addressTo.QueueName, StringComparison.CurrentCultureIgnoreCase ) )
			{
				return; // it's me for my requests
			}

			MSMQMessageExtensionData msmqExt = MSMQMessageExtensionData.FromXMLMessage( xmlMessage );
			if ( msmqExt == null )
			{
				msmqExt = new MSMQMessageExtensionData();
			}
			// Saves the raw service_to before it is overwritten, so RestoreServiceTo and
			// AfterHandleReceivedMulticast can use it later.
			msmqExt.OriginalServiceTo = xmlMessage.GetNodeValue( "mm_message/mm_header/@service_to" );
			msmqExt.ToXMLMessage( xmlMessage );

			addressTo.MachineName = connection.MessageQueueMachineName;
			addressTo.QueueName = connection.MessageQueueName;
			xmlMessage.SetServiceAddressTo( addressTo );
		}

		private void RestoreServiceTo( MSMQConnection connection, CXMLMessage xmlMessage )
		{
			MSMQMessageExtensionData msmqExt = MSMQMessageExtensionData.FromXMLMessage( xmlMessage );
			// Nothing is restored when no original was saved; the current service_to then stays.
			if ( msmqExt == null || String.IsNullOrEmpty( msmqExt.OriginalServiceTo ) )
			{
				return;
			}

			xmlMessage.PutNode( "mm_message/mm_header/@service_to", msmqExt.OriginalServiceTo );
		}
		#endregion



		protected virtual bool CanBeHandledByThisInstance( MSMQConnection connection, CXMLMessage xmlMessage )
		{
			ModuleServiceAddress addressTo = xmlMessage.GetServiceAddressTo();

			// wenn Queue-Name angegeben ist, dann muss diese übereinstimmen
			if ( !String.IsNullOrEmpty( addressTo.QueueName ) && 
				!connection.MessageQueueName.Equals( addressTo.QueueName, StringComparison.CurrentCultureIgnoreCase ) )
			{
				return false;
			}

			// Message specific
			if ( addressTo.AddressingMode == AddressingModes.Unicast )
			{
				// muss für diese Machine sein
				return connection.InstanceIdentifier.Equals( addressTo.MachineName, StringComparison.CurrentCultureIgnoreCase );
			}


			// Multicast-Handling
			String strTargetMachine;
			if ( this.IsMulticast( connection, xmlMessage, addressTo, out strTargetMachine ) )
			{
				// Bestimmten Rechner angegeben?
				if ( !String.IsNullOrEmpty( strTargetMachine ) && 
					!Environment.MachineName.Equals( strTargetMachine, StringComparison.CurrentCultureIgnoreCase ) )
				{
					return false; // nicht für diesen Rechner
				}

				// schon von diesem Daemon behandelt?
				if ( this.WasMulticastAlreadyHandled( connection, xmlMessage ) )
				{
					return false;		// da wurde der Nachrichteninhalt schon behandelt
				}

				return true;
			}
				// Module specific: nur abarbeiten wenn es für die lokale Maschine ist
			else if ( this.MultiConnectionProcessingOptions.HasFlag( MultiConnectionProcessingOptions.HandleModuleSettingsForLocalMachineOnly ) && ModuleSettings.IsModuleSettingsMessage( xmlMessage ) )
			{
				if ( !Environment.MachineName.Equals( connection.MessageQueueMachineName, StringComparison.CurrentCultureIgnoreCase ) )
				{
					return false; // nicht für diesen Rechner
				}
			}

			return true;
		}

		private bool CanBeSentByThisQueue( MSMQConnection connection, CXMLMessage xmlMessage )
		{
			ModuleServiceAddress addressFrom = xmlMessage.GetServiceAddressFrom();

			// Applies the same local-machine rule to outgoing module settings; all other messages
			// can always be sent.
			if ( this.MultiConnectionProcessingOptions.HasFlag( MultiConnectionProcessingOptions.HandleModuleSettingsForLocalMachineOnly ) && ModuleSettings.IsModuleSettingsMessage( xmlMessage ) )
			{
				if ( !Environment.MachineName.Equals( connection.MessageQueueMachineName, StringComparison.CurrentCultureIgnoreCase ) )
				{
					return false;
				}
			}

			return true;
		}
	}


}
