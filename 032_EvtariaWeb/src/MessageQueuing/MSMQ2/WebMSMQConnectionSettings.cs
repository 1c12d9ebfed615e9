/*
 * Holds the settings for a web MSMQ connection, including an ordered list of queue machines whose
 * first entry acts as the primary machine. Machine names are normalized on the way in: an empty
 * name, "." or "localhost" becomes Environment.MachineName, and comparisons ignore case. Setting
 * the primary name moves matching entries to the front, or inserts the name there, while setting
 * the whole list moves the local machine to the front. SettingsChanged is set by the constructor
 * and by the MessageQueueMachines setter, and nothing here clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Evtaria.Common.Collections;
using Evtaria.Common.Logging;
using Evtaria.MessageQueuing.MSMQ2;

namespace Evtaria.Web.MessageQueuing.MSMQ2
{
  public class WebMSMQConnectionSettings
  {
		#region Properties

    #region SettingsChanged
    /// <summary>
    /// True after construction and after each MessageQueueMachines assignment; no member of this
    /// class sets it back to false.
    /// </summary>
    public bool SettingsChanged { get; set; }
    #endregion // SettingsChanged

    #region TransactionIDHandling
    public TransactionIDHandling TransactionIDHandling { get; set; }
    #endregion // TransactionIDHandling

    #region UnregFromAppIfNoClientRegistered
    public bool UnregFromAppIfNoClientRegistered { get; set; }
    #endregion // UnregFromAppIfNoClientRegistered
    
    #region MessageQueueMachineName
    /// <summary>
    /// Getter gives the first list entry or null for an empty list. Setter normalizes the list with
    /// this value as primary and, unlike MessageQueueMachines, leaves SettingsChanged unchanged.
    /// </summary>
    public string MessageQueueMachineName 
    {
      get {
        if (m_listMessageQueueMachines.Count == 0) {
          return null;
        }
        return m_listMessageQueueMachines[0];
      }

      set {
				CorrectMessageQueueMachines(ref m_listMessageQueueMachines, value);
      }
    }
    #endregion // MessageQueueMachineName

    #region MessageQueueMachineEqualsTo
    /// <summary>
    /// If either name is null or empty, the result is true only when both are. Otherwise the
    /// argument is normalized first, so "localhost" equals a primary that holds the local machine
    /// name.
    /// </summary>
    public bool MessageQueueMachineEqualsTo(string strMachine)
    {
      if (string.IsNullOrEmpty(MessageQueueMachineName) || string.IsNullOrEmpty(strMachine)) {
        return string.IsNullOrEmpty(MessageQueueMachineName) && string.IsNullOrEmpty(strMachine);
      }
      CorrectIfLocalMachine(ref strMachine);
      return MessageQueueMachineName.Equals(strMachine, StringComparison.CurrentCultureIgnoreCase);
    }
    #endregion // MessageQueueMachineEqualsTo

    #region MessageQueueMachinesEqualTo
    /// <summary>
    /// A null argument matches only an empty list. The argument is copied and the copy normalized,
    /// then the result is true when Intersect, using a case-insensitive comparison, returns as many
    /// items as the argument has.
    /// </summary>
    public bool MessageQueueMachinesEqualTo(IEnumerable<string> enumMachines)
    {
      if (enumMachines == null) {
        return m_listMessageQueueMachines.Count == 0;
      }
      var listMachines = new List<string>(enumMachines);
      if (listMachines.Count != m_listMessageQueueMachines.Count) {
        return false;
      }
      CorrectMessageQueueMachines(ref listMachines, null);
      return CollectionHelper.Intersect(MessageQueueMachines, listMachines, 
        (string machine1, string machine2) => { 
          return machine1.Equals(machine2, StringComparison.CurrentCultureIgnoreCase);
        }).Count == listMachines.Count;
    }
    #endregion // MessageQueueMachinesEqualTo

    #region CorrectMessageQueueMachines
		/// <summary>
		/// With a primary, each entry is normalized and any that match the normalized primary are
		/// moved to index 0; the primary is inserted first if none matched. Example with machine
		/// WEB1: ["srvA","localhost"] and "." gives "WEB1", then "localhost" becomes WEB1, matches
		/// and moves, giving ["WEB1","srvA"]. Without a primary, the entry naming the local machine
		/// is moved to the front. A null entry stays null and makes Equals throw.
		/// </summary>
		private void CorrectMessageQueueMachines(ref List<string> listMachines, string strMachinePrimary)
    {
      bool bPrimaryFound = false;
      if (!string.IsNullOrEmpty(strMachinePrimary)) {
				CorrectIfLocalMachine(ref strMachinePrimary);
        for (int n = 0; n < listMachines.Count; ++n) {
          string strMachine = listMachines[n];
          CorrectIfLocalMachine(ref strMachine);
          if (strMachine.Equals(strMachinePrimary, StringComparison.CurrentCultureIgnoreCase)) {
            listMachines.RemoveAt(n);
            listMachines.Insert(0, strMachine);
            bPrimaryFound = true;
          }
          else {
            listMachines[n] = strMachine;
          }
        }
        if (!bPrimaryFound) {
          listMachines.Insert(0, strMachinePrimary);
        }
      }
      else {
        for (int n = 0; n < listMachines.Count; ++n) {
          string strMachine = listMachines[n];
          CorrectIfLocalMachine(ref strMachine);
          if (strMachine.Equals(Environment.MachineName, StringComparison.CurrentCultureIgnoreCase)) {
            listMachines.RemoveAt(n);
            listMachines.Insert(0, strMachine);
          }
          else {
            listMachines[n] = strMachine;
          }
        }
      }
    }
    #endregion // CorrectMessageQueueMachines

    #region CorrectLocalMachine
    /// <summary>
    /// Null is returned unchanged; after that check the IsNullOrEmpty test catches only the empty
    /// string.
    /// </summary>
    private void CorrectIfLocalMachine(ref string strMachineName)
    {
      if (strMachineName == null) {
        return;
      }
      if (string.IsNullOrEmpty(strMachineName)) {
        strMachineName = Environment.MachineName;
      }
      else if (strMachineName.Equals(".") || strMachineName.Equals("localhost", StringComparison.CurrentCultureIgnoreCase)) {
        strMachineName = Environment.MachineName;
      }
    }
    #endregion // CorrectLocalMachine

    #region MessageQueueName
    public string MessageQueueName { get; set; }
    #endregion // MessageQueueName

    #region EnableStoredConnection
    public bool EnableStoredConnection { get; set; }
    #endregion // EnableStoredConnection

    #region EnableMultiConnectionAtOneMachine
    public bool EnableMultiConnectionAtOneMachine { get; set; }
    #endregion // EnableMultiConnectionAtOneMachine

    #region ProcessingOptions
    public ProcessingOptions ProcessingOptions { get; set; }
    #endregion // ProcessingOptions

    #region ValidityTimeOfMessagesLeavedInQueue
    public TimeSpan ValidityTimeOfMessagesLeavedInQueue { get; set; }
    #endregion // ValidityTimeOfMessagesLeavedInQueue

    #region Logger
    public CTraceLogger Logger { get; set; }
    #endregion // Logger

    #region MessageQueueType
    public MessageQueueTypes MessageQueueType { get; set; }
    #endregion // MessageQueueType

    #region HandlerLocation
    public MessageQueueHandlerLocations HandlerLocation { get; set; }
    #endregion // HandlerLocation

    #region MessageQueueMachines
    /// <summary>
    /// Getter returns a copy, so changing the array does not change the settings. Setter replaces
    /// the list, normalizes it with no primary and marks the settings as changed; a null array
    /// makes AddRange throw.
    /// </summary>
    public string[] MessageQueueMachines 
    { 
      get {
				return m_listMessageQueueMachines.ToArray();
			}

			set {
        m_listMessageQueueMachines.Clear();
        m_listMessageQueueMachines.AddRange(value);
        CorrectMessageQueueMachines(ref m_listMessageQueueMachines, null);
        SettingsChanged = true;
      }
    }
    #endregion // MessageQueueMachines

    #region m_listMessageQueueMachines
    private List<string> m_listMessageQueueMachines = new List<string>();
    #endregion // m_listMessageQueueMachines

    #endregion // Properties

    #region CWebMSMQConnectionSettings constructor
		/// <summary>
		/// Setting MessageQueueMachineName to "." on the empty list yields a one-entry list holding
		/// Environment.MachineName.
		/// </summary>
		public WebMSMQConnectionSettings()
    {
			EnableMultiConnectionAtOneMachine = false;
      EnableStoredConnection = true;
      HandlerLocation = MessageQueueHandlerLocations.ClientSide;
      Logger = CTraceLogger.GetDefaultLogger();
      MessageQueueMachineName = ".";
      MessageQueueName = "";
      MessageQueueType = MessageQueueTypes.InOut;
      ProcessingOptions = ProcessingOptions.None;
      this.TransactionIDHandling = TransactionIDHandling.OverrideSubService;
      UnregFromAppIfNoClientRegistered = false;
      ValidityTimeOfMessagesLeavedInQueue = MSMQConstants.DEFAULT_VALIDITY_OF_MESSAGES_LEAVED_IN_QUEUE;

      // to ensure that all connections will be initalized
      SettingsChanged = true;
    }
    #endregion // CWebMSMQConnectionSettings constructor

    #region ToString
    /// <summary>
    /// With multiple connections per machine, the object's hash code is appended, for example
    /// "orders@WEB1_1234" instead of "orders@WEB1", to tell instances apart.
    /// </summary>
    public override string ToString()
    {
      if (EnableMultiConnectionAtOneMachine) {
        return string.Format("{0}@{1}_{2}", MessageQueueName, MessageQueueMachineName, GetHashCode());
      }
      return string.Format("{0}@{1}", MessageQueueName, MessageQueueMachineName);
    }
    #endregion // ToString
	}
}
