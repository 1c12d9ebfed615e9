using System.Messaging;
using Evtaria.Xml;
using Evtaria.Common;

namespace Evtaria.MessageQueuing.MSMQ2
{
  /// <summary>
  /// Interface and base implementation for connecting an multiple MSMQ Queues on the localhost (local for reading and foreign for writing) 
  /// </summary>
  public interface IMultiMSMQConnection : IMSMQConnection
  {
    /// <summary>
    /// Stop the MSMQConnection 
    /// </summary>
    /// <param name="bStopMainConnection">Specify, if an additional thread for receiving messages from the main message queue should stopped or not</param>
    void Exit(bool bStopMainConnection);

    /// <summary>
    /// Gets the sending/receiving MSMQ Connection for the main message queue
    /// </summary>
    MSMQConnection MSMQConnectionMain { get; }

    /// <summary>
    /// Gets or sets object implemented IMultiMessagingProcessor interface used to handle received messages
    /// </summary>
    IMultiMessagingProcessor MultiMessagingProcessor { get; set; }

    /// <summary>
    /// Gets or sets the options for a multi message queuing (machines) connection
    /// </summary>
    MultiConnectionProcessingOptions MultiConnectionProcessingOptions { get; set; }

    /// <summary>
    /// Add an MSMQConnection for sending and receiving messages from an additional MSMQMessageReceiver
    /// </summary>
    /// <param name="strMachineName"></param>
    void AddMSMQConnection(string strMachineName);

    /// <summary> 
    /// Returns if connection to machine exists
    /// </summary>
    /// <param name="strMachineName">Machine name to check for</param>
    /// <returns>True if connection exists, otherwise false</returns>
    bool ContainsMSMQConnection(string strMachineName);

    /// <summary>
    /// Return a copy of the array contains all connected machine names starting with the localhost
    /// </summary>
    /// <returns>Copy of array with machine names</returns>
    string[] GetAllMSMQConnectionMachineNames();

    /// <summary>
    /// Puts the message back to the queue on the specific machine name
    /// </summary>
    /// <param name="message">The message to put back</param>
    /// <param name="strMachine">The machine name of the MSMQ Connection</param>
    bool PutMessageBackTo(Message message, string strMachine);

    /// <summary>
    /// Puts the XmlMessage back to the queue on the specific machine name
    /// </summary>
    /// <param name="xmlMessage">The XmlMessage to put back</param>
    /// <param name="strMachine">The machine name of the MSMQ Connection</param>
    bool PutMessageBackTo(CXMLMessage xmlMessage, string strMachine);

    /// <summary>
    /// Remove all connections 
    /// </summary>
    void RemoveAllMSMQConnections();

    /// <summary>
    /// Remove the connection to machine name
    /// </summary>
    /// <param name="strMachineName">Machine name of the connection to remove</param>
    void RemoveMSMQConnection(string strMachineName);

    /// <summary>
    /// Sends a message with label and priority in the out queue of the named machine
    /// </summary>
    /// <param name="strMessage">Message body to send</param>
    /// <param name="strLabel">Message label to send</param>
    /// <param name="strMachine">Machine name to send</param>
    /// <param name="priority">Message label priority</param>
    /// <returns>true, if send, otherwise false</returns>
    bool SendMessageTo(string strMessage, string strLabel, MessagePriority priority, string strMachine);

    /// <summary>
    /// Sends a message in the out queue of the named machine
    /// </summary>
    /// <param name="message">Message to send</param>
    /// <param name="strMachine">Machine name to send</param>
    /// <returns>true, if send, otherwise false</returns>
    bool SendMessageTo(Message message, string strMachine);

    /// <summary>
    /// Sends a XmlMessage in the out queue of the named machine
    /// </summary>
    /// <param name="xmlMessage">XmlMessage to send</param>
    /// <param name="strMachine">Machine name to send</param>
    /// <returns>true, if send, otherwise false</returns>
    bool SendMessageTo(CXMLMessage xmlMessage, string strMachine);

    /// <summary>
    /// Sends a message with label in the out queue of the named machine
    /// </summary>
    /// <param name="strMessage">Message body to send</param>
    /// <param name="strLabel">Message label to send</param>
    /// <param name="strMachine">Machine name to send</param>
    /// <returns>true, if send, otherwise false</returns>
    bool SendMessageTo(string strMessage, string strLabel, string strMachine);

    /// <summary>
    /// Sends a message to all machine connections 
    /// </summary>
    /// <param name="message">Message to send</param>
    /// <returns>All or reason why send has failed in the internal (remote) sends</returns>
    MultiMSMQConnection.MultiSendResult SendMessageToAll(Message message);

    /// <summary>
    /// Sends a XmlMessage to all machine connections 
    /// </summary>
    /// <param name="xmlMessage">XmlMessage to send</param>
    /// <returns>All or reason why send has failed in the internal (remote) sends</returns>
    MultiMSMQConnection.MultiSendResult SendMessageToAll(CXMLMessage xmlMessage);

    /// <summary>
    /// Sends a message with label and priority to all machine connections 
    /// </summary>
    /// <param name="strMessage">Message body to send</param>
    /// <param name="strLabel">Message label to send</param>
    /// <param name="priority">Message priority to send</param>
    /// <returns>All or reason why send has failed in the internal (remote) sends</returns>
    MultiMSMQConnection.MultiSendResult SendMessageToAll(string strMessage, string strLabel, MessagePriority priority);

    /// <summary>
    /// Sends a message with label to all machine connections 
    /// </summary>
    /// <param name="strMessage">Message body to send</param>
    /// <param name="strLabel">Message label to send</param>
    /// <returns>All or reason why send has failed in the internal (remote) sends</returns>
    MultiMSMQConnection.MultiSendResult SendMessageToAll(string strMessage, string strLabel);
  }

  /// <summary>
  /// Interface for the MessagingProcessor to connect with an MSMQ Connection instance
  /// </summary>
  public interface IMultiMessagingProcessor : IMessagingProcessor
  {
    /// <summary>
    /// Specify the options for a multi message queuing (machines) connection
    /// </summary>
    MultiConnectionProcessingOptions MultiConnectionProcessingOptions { get; set; }
  }
}
