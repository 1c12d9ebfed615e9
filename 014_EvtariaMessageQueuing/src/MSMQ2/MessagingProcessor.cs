/*
 * Routes received MSMQ messages to caller-supplied delegates: checkers decide whether a message
 * can be handled, and handlers process it and report a result. XML messages go to the XML pair of
 * delegates. Raw `Message` objects go to the text pair first, or else to the MSMQ pair. Each
 * delegate call runs inside a lock on that delegate object. Copies made by `Clone` or the copying
 * constructor share the same delegate references, so they also share those locks. The `OnBefore…`
 * hooks and the iteration callback are extension points that subclasses can override.
 */
using System;
using System.Messaging;
using Evtaria.Xml;
using Evtaria.Common.ModuleSettings;

namespace Evtaria.MessageQueuing.MSMQ2
{
	#region			CMSMQPushModelMessageProcessor

	
	public class MessagingProcessor : IDisposable, IMessagingProcessor
	{
		public MessagingProcessor()
		{
		}	

		/// <summary>
		/// This method is usefull, if clone will be used instead (no thread overlapping)
		/// </summary>
		/// <param name="processor"></param>
		public MessagingProcessor( IMessagingProcessor processor ) : this()
		{
			// When the argument is not a `MessagingProcessor`, all delegates stay null, so the new
			// instance reports that it cannot handle any message.
			if ( processor is MessagingProcessor )
			{
				MessagingProcessor casted = processor as MessagingProcessor;
				this.MSMQMessageChecker = casted.MSMQMessageChecker;
				this.MSMQMessageHandler = casted.MSMQMessageHandler;
				this.XmlMessageChecker = casted.XmlMessageChecker;
				this.XmlMessageHandler = casted.XmlMessageHandler;
				this.TextMessageChecker = casted.TextMessageChecker;
				this.TextMessageHandler = casted.TextMessageHandler;
				this.MessageReceiverNewIterationHandler = casted.MessageReceiverNewIterationHandler;
			}
		}

		public CanHandleXMLMessageDelegate XmlMessageChecker { get; set; }

		public CanHandleTextMessageDelegate TextMessageChecker { get; set; }

		public CanHandleMSMQMessageDelegate MSMQMessageChecker { get; set; }
		
		
		public HandleXMLMessageDelegate XmlMessageHandler { get; set; }

		public HandleTextMessageDelegate TextMessageHandler { get; set; }

		public HandleMSMQMessageDelegate MSMQMessageHandler { get; set; }
		
		public HandleMessageReceiverNewIterationDelegate MessageReceiverNewIterationHandler {get; set;}
		
		public virtual bool CanHandleMessages
		{
			get
			{
				// Only handlers count here; a checker set without its matching handler adds
				// nothing.
				return (this.CanHandleXMLMessages || this.CanHandleTextMessages || this.CanHandleMSMQMessages);
			}
		}

		public virtual bool CanHandleXMLMessages	
		{
			get
			{
				return (this.XmlMessageHandler != null);
			}
		}

		public virtual bool CanHandleTextMessages	
		{
			get
			{
				return (this.TextMessageHandler != null);
			}
		}
		
		public virtual bool CanHandleMSMQMessages
		{
			get
			{
				return (this.MSMQMessageHandler != null);
			}
		}



		public virtual MessageHandlerCheckResults CheckReceivedMessage( MSMQConnection connection, CXMLMessage xmlMessage )
		{
			// With no checker, every XML message is accepted.
			if ( this.XmlMessageChecker != null )
			{
				// Locking on the delegate instance serializes calls through it, including calls
				// from clones that hold the same reference.
				lock ( this.XmlMessageChecker )
				{
					return this.XmlMessageChecker( xmlMessage );
				}
			}

			return MessageHandlerCheckResults.CanHandleMessage;
		}

		public virtual MessageHandlerCheckResults CheckReceivedMessage( MSMQConnection connection, Message message )
		{
			// The text checker takes precedence; when it is set, the MSMQ checker is never
			// consulted for this message.
			if ( this.TextMessageChecker != null )
			{
			    lock ( this.TextMessageChecker )
				{
                    // The body is passed through `ToString()`, so the text checker sees the string
                    // form of whatever object the formatter produced.
                    return this.TextMessageChecker( message.Body.ToString(), message.Label );
				}
			}
			else if ( this.MSMQMessageChecker != null )
			{
                lock ( this.MSMQMessageChecker )
				{
					return this.MSMQMessageChecker( message );
				}
			}

			return MessageHandlerCheckResults.CanHandleMessage;
		}




		public virtual MessageHandlerResults? HandleReceivedMessage( MSMQConnection connection, CXMLMessage xmlMessage )
		{
			// A null result tells the caller that no XML handler was registered.
			MessageHandlerResults? results = null;

			if ( this.XmlMessageHandler != null )
			{
				lock ( this.XmlMessageHandler )
				{
					results = this.XmlMessageHandler( xmlMessage );
				}
			}

			return results;
		}

		public virtual MessageHandlerResults? HandleReceivedMessage( MSMQConnection connection, Message message )
		{
			// Same precedence as the check: the text handler wins over the MSMQ handler. If
			// neither is set, null is returned.
			if ( this.TextMessageHandler != null )
			{
				lock ( this.TextMessageHandler )
				{
                    return this.TextMessageHandler( message.Body.ToString(), message.Label );
				}
			}
			else if ( this.MSMQMessageHandler != null )
			{
				lock ( this.MSMQMessageHandler )
				{
					return this.MSMQMessageHandler( message );
				}
			}

			return null;
		}

		public virtual void OnMessageReceiverNewIteration()
		{
			if ( this.MessageReceiverNewIterationHandler != null )
			{
				this.MessageReceiverNewIterationHandler();
			}
		}


		/// <summary>
		/// The base implementation always approves; subclasses override it to veto or rewrite the
		/// message.
		/// </summary>
		public virtual bool OnBeforePutMessageBackToInQueue( MSMQConnection connection, CXMLMessage message )
		{
			return true;
		}

		public virtual bool OnBeforeMessageSent( MSMQConnection connection, CXMLMessage message )
		{
			return true;
		}


		#region ICloneable Members



        /// <summary>
        /// Copies the three checkers and three handlers onto a new instance of the runtime type.
        /// </summary>
        public virtual IMessagingProcessor Clone()
	    {
            // `Activator.CreateInstance` needs a public parameterless constructor on the derived
            // type.
            MessagingProcessor bck = System.Activator.CreateInstance(GetType()) as MessagingProcessor;
            bck.MSMQMessageChecker = MSMQMessageChecker;
            bck.MSMQMessageHandler = MSMQMessageHandler;
            bck.XmlMessageChecker = XmlMessageChecker;
            bck.XmlMessageHandler = XmlMessageHandler;
            bck.TextMessageChecker = TextMessageChecker;
            bck.TextMessageHandler = TextMessageHandler;

            return bck;
	    }


	    #endregion


        	/// <summary>
        	/// Clearing the handlers makes every `CanHandle…` property return false afterwards.
        	/// </summary>
        	public void Dispose()
			{
				this.XmlMessageChecker = null;
				this.TextMessageChecker = null;
				this.MSMQMessageChecker = null;
				
				this.XmlMessageHandler = null;
				this.TextMessageHandler = null;
				this.MSMQMessageHandler = null;
			}

	
	}

	#endregion
}
