using System;

namespace Evtaria.MessageQueuing.MSMQ2
{
  /// <summary>
  /// This enumeration specify a Microsoft Messaging Queue handler location
  /// </summary>
  public enum MessageQueueHandlerLocations
  {
    /// <summary>
    /// The Microsoft Message Queue will be handled on Server Side
    /// </summary>
    ServerSide = 0,
    /// <summary>
    /// The Microsoft Message Queue will be handled on Client Side
    /// </summary>
    ClientSide = 1
  }

  /// <summary>
  /// This enumeration specify a Microsoft Messaging Queue in and/or out queues
  /// </summary>
  public enum MessageQueueTypes
  {
    /// <summary>
    /// Create an Microsoft Messaging Queue for receiving messages
    /// </summary>
    In = 0,
    /// <summary>
    /// Create an Microsoft Messaging Queue for sending messages
    /// </summary>
    Out = 1,
    /// <summary>
    /// Create an Microsoft Messaging Queue for sending and receiving messages
    /// </summary>
    InOut = 2,
  }

  /// <summary>
  /// This enumeration specify a scope of the Microsoft Messaging Queue
  /// </summary>
  public enum MessageQueueScopes
  {
    /// <summary>
    /// This value specify a public Microsoft Messaging Queue
    /// </summary>
    Public = 0,
    /// <summary>
    /// This value specify a private sub Microsoft Messaging Queue
    /// </summary>
    Private = 1,
    /// <summary>
    /// This value specify a journal Microsoft Messaging Queue
    /// </summary>
    Journal = 2,
    /// <summary>
    /// This value specify a journal private sub Microsoft Messaging Queue
    /// </summary>
    PrivateJournal = 3,
    /// <summary>
    /// This value specify a machine journal Microsoft Messaging Queue
    /// </summary>
    MachineJournal = 4,
    /// <summary>
    /// This value specify a machine dead letter Microsoft Messaging Queue
    /// </summary>
    MachineDeadLetter = 5,
    /// <summary>
    /// This value specify a machine dead letter Microsoft Messaging Transactic Queue
    /// </summary>
    MachineTransactionalDeadLetter = 6
  }

  /// <summary>
  /// This enumeration contains the possible results back from a CanHandle message operation
  /// </summary>
  public enum MessageHandlerCheckResults
  {
    /// <summary>
    /// The CanHandle operation is succeed, the message can be handled
    /// </summary>
    CanHandleMessage = 0,

    /// <summary>
    /// The CanHandle operation is failed, because the message is not valid and can't be handled in this or a later iteration
    /// </summary>
    MessageInvalid = 1,

    /// <summary>
    /// The CanHandle operation is failed, because the message can't be handled at time by the message receiver 
    /// and the message will be handled in a later iteration
    /// </summary>
    CannotHandleMessageNow = 2,

    /// <summary>
    /// The CanHandle operation is failed, because the message can't be handled at time by the message receiver 
    /// and the message will be handled in a later iteration. The message receiver will dismiss all messages in this 
    /// iteration an will go on with the next iteration.
    /// </summary>
    CannotHandleAnyMessageNow = 3,

    /// <summary>
    /// The CanHandle operation final result. The message will be discard.
    /// </summary>
    DiscardMessage = 4,
  }

  /// <summary>
  /// This enumeration contains the possible results back from a handle message operation
  /// </summary>
  public enum MessageHandlerResults
  {
    /// <summary>
    /// The Handle operation is succeed, the message can be handled
    /// </summary>
    MessageHandled = 0,

    /// <summary>
    /// The Handle operation is succeed, the message can be handled, but will also stay in the queue.
    /// </summary>
    MessageHandled_LeaveInQueue = 1,

    /// <summary>
    /// The Handle operation is failed, because the message is not valid and can't be handled in this or a later iteration
    /// </summary>
    MessageInvalid = 2,

    /// <summary>
    /// The Handle operation is failed, because the message can't be handled at time by the message receiver 
    /// and the message will be handled in a later iteration
    /// </summary>
    CannotHandleMessageNow = 3,

    /// <summary>
    /// The Handle operation is failed, because the message can't be handled at time by the message receiver 
    /// and the message will be handled in a later iteration. The message receiver will dismiss all messages in this 
    /// iteration an will go on with the next iteration.
    /// </summary>
    CannotHandleAnyMessageNow = 4
  }

  /// <summary>
  /// Specify the Microsoft Messaging Queue Protocols
  /// </summary>
  public enum MessageQueueAddressSpecifications
  {
    /// <summary>
    /// TCP
    /// </summary>
    TCP = 0,
    /// <summary>
    /// SPX
    /// </summary>
    SPX = 1,
    /// <summary>
    /// Operating System specific
    /// </summary>
    OS = 2,
    /// <summary>
    /// HTTP
    /// </summary>
    HTTP = 3,
    /// <summary>
    /// HTTPS
    /// </summary>
    HTTPS = 4
  }

  /// <summary>
  /// This flag specifies the options for the message processing in the MSMQMessageReceiver class
  /// </summary>
  [Flags]
  public enum ProcessingOptions
  {
    /// <summary>
    /// For normal and recommende use
    /// </summary>
    None = 0,

    /// <summary>
    /// This flag pust the message in the receiver thread back to the receiver message queue, if the message was received, 
    /// but an handler (handler message delegate or messaging processor object) reject the message (with MessagesInvalid) or
    /// throw an exception. The message which was not processable will putted back on the queue and an new receive operation was filled.
    /// To break a endless receive loop, the receiver message thread will checked if the receiving queue is the same. Because of this
    /// you can't use this flag with multi message receiver.
    /// </summary>
    PutReceivedMessageBackToQueueOnHandlerError = 1
  }

  /// <summary>
  /// This flag specifies the options for the message processing in the MSMQMessageReceiver class
  /// </summary>
  [Flags]
  public enum MultiConnectionReceiverOptions
  {
    /// <summary>
    /// For normal and recommende use
    /// </summary>
    None = 0,

    /// <summary>
    /// In the case of the use of an CMultiMSMQConnection, it could be a problem of the reply mechanism, because the info
    /// with the settings FROM (client id) could not be transferred correct. This option changes the handling. 
    /// You must set this option at both connection (receiver and sender), otherwise also reply to reply doesn't work.
    /// </summary>
    PutQueueInfoInServiceToForReply = 1
  }

  /// <summary>
  /// This flag specifies the options for the message processing in the MSMQMessageReceiver class
  /// </summary>
  [Flags]
  public enum MultiConnectionSenderOptions
  {
    /// <summary>
    /// For normal and recommende use
    /// </summary>
    None = 0,

    /// <summary>
    /// In the case of the use of an CMultiMSMQConnection, it could be a problem of the reply mechanism, because the info
    /// with the settings FROM (client id) could not be transferred correct. This option changes the handling. 
    /// You must set this option at both connection (receiver and sender), otherwise also reply to reply doesn't work.
    /// </summary>
    PutInstanceInfoInServiceFromForReply = 1
  }

  /// <summary>
  /// This flag specifies the options for the message processing in the MultiMSMQConnection class
  /// </summary>
  [Flags]
  public enum MultiConnectionProcessingOptions
  {
    /// <summary>
    /// For normal and recommende use
    /// </summary>
    None = 0,

    /// <summary>
    /// For normal and recommende use. Any related handler should unsert the local settings and use the settings given 
    /// in the messages itself.
    /// </summary>
    HandleModuleSettingsForLocalMachineOnly = 1
  }

}
