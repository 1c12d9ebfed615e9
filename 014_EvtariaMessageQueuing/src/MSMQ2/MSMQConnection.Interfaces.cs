using System;
using System.Messaging;
using Evtaria.Xml;

namespace Evtaria.MessageQueuing.MSMQ2
{
  /// <summary>
  /// Interface and base implementation for connecting an MSMQ Queue on the localhost (local for reading and foreign for writing) 
  /// </summary>
  public interface IMSMQConnection
  {
    /// <summary>
    /// Stop the MSMQConnection 
    /// </summary>
    void Exit();

    /// <summary>
    /// Start the MSMQConnection 
    /// </summary>
    void Init();

    /// <summary>
    /// Checks the connection handling to remote machines
    /// </summary>
    void ReInitializeInvalidConnections();

    /// <summary>
    /// Name of the main message queue for internal sending and receiving messages
    /// </summary>
    string MessageQueueName { get; }

    /// <summary>
    /// Return true, if the connection was initialized, otherwise false
    /// </summary>
    bool IsInitialized { get; }

    /// <summary>
    /// Return true, if the connection for the internal message queue is valid, otherwise false
    /// </summary>
    bool IsValid { get; }

    /// <summary>
    /// Return true, if multiple machines using the same connection is enabled, otherwise false
    /// </summary>
    bool EnableMultiConnectionAtOneMachine { get; }

    /// <summary>
    /// Get the Logger for this connection only
    /// </summary>
    Common.Logging.CTraceLogger Logger
    {
      // Per-connection logger, settable so callers can choose where this connection logs.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the default label for messages to send
    /// </summary>
    string MessageLabelDefault { get; set; }

    /// <summary>
    /// Gets or sets object implemented IMessagingProcessor interface used to handle received messages
    /// </summary>
    IMessagingProcessor MessagingProcessor { get; set; }

    /// <summary>
    /// Gets or sets the processing options for received messages
    /// </summary>
    ProcessingOptions ProcessingOptions { get; set; }

    /// <summary>
    /// Gets or sets the time span for the messages, that putted back to the queue by  shutting down and messages still each in 
    /// the last client delegate.
    /// </summary>
    TimeSpan ValidityTimeOfMessagesLeavedInQueue { get; set; }

    /// <summary>
    /// Puts the XmlMessage back in the incoming queue of the connection
    /// </summary>
    /// <param name="xmlMessage">The XmlMessage to put back</param>
    bool PutMessageBackToInQueue(CXMLMessage xmlMessage);

    /// <summary>
    /// Puts the message back in the incoming queue of the connection
    /// </summary>
    /// <param name="message">The message to put back</param>
    bool PutMessageBackToInQueue(Message message);

    /// <summary>
    /// Adds this xml message to the buffer. Messages in the buffer are to be sent
    /// one more while shutting down the message receiver and the Connection Manager.
    /// The xml message can be forwarded to another machine when shutting down, by adding
    /// the MSMQConnectionMachineNameSystemTag system tag.
    /// </summary>
    /// <param name="xmlMessage">The XmlMessage to put back</param>
    /// <param name="tsValidity">Time span to remark the validity of an message buffered in the connection while shutdowninf single connections.
    /// By default (TimeSpan.Zero) the ValidityTimeOfMessagesLeavedInQueue property is used.
    /// </param>
    void BufferMessageToPutBackToQueueOnExit(CXMLMessage xmlMessage, TimeSpan tsValidity);

    /// <summary>
    /// Sends a XmlMessage in the out queue
    /// </summary>
    /// <param name="xmlMessage">XmlMessage to send</param>
    bool SendMessage(CXMLMessage xmlMessage);

    /// <summary>
    /// Sends a message in the out queue
    /// </summary>
    /// <param name="message">Message to send</param>
    bool SendMessage(Message message);
  }

  /// <summary>
  /// Base interface the MessagingProcessor
  /// </summary>
  public interface IMessagingProcessor
  {
    /// <summary>
    /// Return true, if this processor instance supports handling of mesages (MSMQMessages, TextMessages or XMLMessages), 
    /// otherwise false. In this case the CanHandle methods should always return MessageHandlerCheckResults.MessageInvalid,
    /// the Handle methods should do nothing.
    /// </summary>
    bool CanHandleMessages { get; }

    /// <summary>
    /// Return true, if this processor instance supports handling of MSMQMessages, otherwise false
    /// </summary>
    bool CanHandleMSMQMessages { get; }

    /// <summary>
    /// Return true, if this processor instance supports handling of Text messages, otherwise false
    /// </summary>
    bool CanHandleTextMessages { get; }

    /// <summary>
    /// Return true, if this processor instance supports handling of XML messages, otherwise false
    /// </summary>
    bool CanHandleXMLMessages { get; }

    /// <summary>
    /// Checks the CXMLMessage from the queue before handling. This method will called before the HandleMessage method.
    /// NOTE: MSMQ transaction will be set only in this method, NOT in HandleMessage.
    ///  General in CanHandleMessage distinguish between messages from queue in and messages come from MessagingProcessor.
    /// </summary>
    /// <param name="connection">MSMQConnection on which the message was handled</param>
    /// <param name="xmlMessage">The CXMLMessage</param>
    /// <returns>Specifies if and how the message should be handled</returns>
    MessageHandlerCheckResults CheckReceivedMessage(MSMQConnection connection, CXMLMessage xmlMessage);

    /// <summary>
    /// Checks the Microsoft Message Queue Message from the queue before handling. This method will called before the HandleMessage method.
    /// NOTE: MSMQ transaction will be set only in this method, NOT in HandleMessage.
    /// </summary>
    /// <param name="connection">MSMQConnection on which the message was handled</param>
    /// <param name="message">The MSMQ message</param>
    /// <returns>Specifies if and how the message should be handled</returns>
    MessageHandlerCheckResults CheckReceivedMessage(MSMQConnection connection, Message message);

    /// <summary>
    /// Handle the Microsoft Message Queue Message
    /// </summary>
    /// <param name="connection">MSMQConnection on which the message was handled</param>
    /// <param name="message">The MSMQ message</param>
    /// <returns>How the message was handled, or null if the method does not handle, not handle correct or handle with an error.
    /// The result should be null, if the method return a different result as the CheckReceivedMessage method, because
    /// this should not happen in the normal cases.
    ///  General in HandleMessage distinguish between messages from queue in and messages come from MessagingProcessor.
    ///   General in HandleResult HandleMessage the sender cannot know, which result was issued.
    ///    Additionally the sender also cannot know, if any messages was putted back in the queue.
    /// </returns>
    Nullable<MessageHandlerResults> HandleReceivedMessage(MSMQConnection connection, Message message);

    /// <summary>
    /// Handle the received CXMLMessage
    /// </summary>
    /// <param name="connection">MSMQConnection on which the message was handled</param>
    /// <param name="xmlMessage">The CXMLMessage</param>
    /// <returns>How the message was handled, or null if the method does not handle, not handle correct or handle with an error.
    /// The result should be null, if the method return a different result as the CheckReceivedMessage method, because
    /// this should not happen in the normal cases.
    /// General in HandleMessage distinguish between messages from queue in and messages come from MessagingProcessor.
    /// General in HandleResult HandleMessage the sender cannot know, which result was issued.
    /// Additionally the sender also cannot know, if any messages was putted back in the queue.
    /// </returns>
    Nullable<MessageHandlerResults> HandleReceivedMessage(MSMQConnection connection, CXMLMessage xmlMessage);

    /// <summary>
    /// This method will called while the MessageReceiver service is listening on the queue and
    /// will gave feedback about the heartbeat of the MessageReceiver service
    /// </summary>
    void OnMessageReceiverNewIteration();

    /// <summary>
    /// Gives feedback about a message that is about to be sent, so actions can be directly executed on the incoming
    /// message, such as logging or serialization.
    /// </summary>
    /// <param name="connection">MSMQConnection on which the message was handled</param>
    /// <param name="message">The CXMLMessage handled</param>
    /// <returns>Return true, if the message should be sent, otherwise false</returns>
    bool OnBeforeMessageSent(MSMQConnection connection, CXMLMessage message);

    /// <summary>
    /// Gives feedback about a message that are put back in queue because the handler has rejected, so actions can be directly executed on the incoming
    /// message, such as logging or serialization.
    /// </summary>
    /// <param name="connection">MSMQConnection on which the message was handled</param>
    /// <param name="message">The CXMLMessage handled</param>
    /// <returns>Return true, if the message should be put back in the queue, otherwise false</returns>
    bool OnBeforePutMessageBackToInQueue(MSMQConnection connection, CXMLMessage message);
    
    /// <summary>
    /// Create a deep copy of the current instance of the processor class. This method is required in those cases, if the message processor was set twice. This case could happen if the processor object is set as parameter in the constructor and
    /// there after using the property MessagingProcessor in the connection. In this case the Logger object will be copied "deep".
    /// If the method returns null, the method will called on the parent object.
    /// </summary>
    /// <returns>Deep copy of the current instance of the processor class or null</returns>
    IMessagingProcessor Clone();
  }

}
