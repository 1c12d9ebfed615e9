using System.Messaging;
using Evtaria.Xml;

namespace Evtaria.MessageQueuing.MSMQ2
{
  /// <summary>
  /// This is the internal delegate for the normal Microsoft Messaging Queue for handling messages
  /// </summary>
  /// <param name="message">Message to handle</param>
  /// <returns>How the message was handled</returns>
  public delegate MessageHandlerResults HandleMSMQMessageDelegate(Message message);

  /// <summary>
  /// This is the internal delegate for the normal Microsoft Messaging Queue for checking messages
  /// </summary>
  /// <param name="message">Message to check</param>
  /// <returns>Whether and how the message can be handled</returns>
  public delegate MessageHandlerCheckResults CanHandleMSMQMessageDelegate(Message message);


  /// <summary>
  /// This is the internal delegate for the Microsoft Messaging Queue connection for handling text messages
  /// </summary>
  /// <param name="strText">The body (the message) of the MSMQ message</param>
  /// <param name="strLabel">The label of the MSMQ message</param>
  /// <returns>How the message was handled</returns>
  public delegate MessageHandlerResults HandleTextMessageDelegate(string strText, string strLabel);

  /// <summary>
  /// This is the internal delegate for the Microsoft Messaging Queue connection for checking text messages
  /// </summary>
  /// <param name="strText">The body (the message) of the MSMQ message</param>
  /// <param name="strLabel">The label of the MSMQ message</param>
  /// <returns>Whether and how the message can be handled</returns>
  public delegate MessageHandlerCheckResults CanHandleTextMessageDelegate(string strText, string strLabel);

  
  /// <summary>
  /// This is the internal delegate for the Microsoft Messaging Queue connection for handling Xml Messages
  /// </summary>
  /// <param name="message">The CXMLMessage to handle</param>
  /// <returns>How the message was handled</returns>
  public delegate MessageHandlerResults HandleXMLMessageDelegate(CXMLMessage message);

  /// <summary>
  /// This is the internal delegate for the Microsoft Messaging Queue connection for checking Xml Messages
  /// </summary>
  /// <param name="message">The CXMLMessage to check</param>
  /// <returns>Whether and how the message can be handled</returns>
  public delegate MessageHandlerCheckResults CanHandleXMLMessageDelegate(CXMLMessage message);

  /// <summary>
  /// This delegate type will called in the case a multi machine connection is listening on multiple machines in his MessagingProcessors.
  /// This method is necessary because a message received from all machines must be handled in exact one listener!
  /// </summary>
  public delegate void HandleMessageReceiverNewIterationDelegate();

}
