/*
 * Wraps a pair of System.Messaging queues, one for receiving and one for sending, behind a
 * configure-then-Init lifecycle. Properties and handler delegates are set first. Init then builds
 * both queue paths from machine, scope, name and suffixes, opens or creates the queues, and calls
 * the virtual InitSpecific under a lock it shares with Exit. While the connection is initialized
 * every setter throws, and the send methods put string bodies with a binary formatter onto the
 * out-queue. Exit calls ExitSpecific, clears the initialized flag and closes both queues, after
 * which settings may change and Init may run again.
 */
using System;
using System.Messaging;
using Evtaria.Xml;

namespace Evtaria.MessageQueuing.MSMQ
{
	public class CBaseMSMQConnection
	{
    /// <summary>
    /// Starts true and turns false after any failed send; only a successful Init sets it back to
    /// true.
    /// </summary>
    public bool IsValid { get { return m_bValid; } }
    public bool IsInitialized { get { return m_bInitialized; } }

    /// <summary>
    /// Receive-side callbacks; the receiving subclasses pick one per message and prefer the XML one
    /// for messages labelled NOMIME.
    /// </summary>
    public delegate void XmlMessageHandlerDelegate(CXMLMessage xmlMessage);
    public delegate void TextMessageHandlerDelegate(string strTextMessage, string strLabel);
    public delegate void MessageHandlerDelegate(Message message);

    /// <summary>
    /// Selects how Init forms the queue path: Public and Journal use the queue name directly,
    /// Private inserts Private$, and the three machine-wide values ignore both the name and the
    /// suffixes.
    /// </summary>
    public enum EMessageQueueScope
    {
      Public = 0,
      Private,
      Journal,
      MachineJournal,
      MachineDeadLetter,
      MachineTransactionalDeadLetter
    }

    /// <summary>
    /// In opens only the receiving queue, Out only the sending queue, and InOut both; the type also
    /// decides which send methods may be called without an exception.
    /// </summary>
    public enum EMessageQueueType
    {
      In,
      Out,
      InOut,
    }

    /// <summary>
    /// Decides which suffix each side reads: a ClientSide connection reads the queue ending in the
    /// in-suffix and writes the one ending in the out-suffix, and ServerSide swaps them so the two
    /// sides face each other.
    /// </summary>
    public enum EMessageQueueHandlerLocation
    {
      ServerSide =  0,
      ClientSide =  1
    }

    protected MessageQueue m_MessageQueueIn = null;
    protected MessageQueue m_MessageQueueOut = null;
    protected bool m_bInitialized = false;
    protected bool m_bValid = true;
    protected string m_strMessageQueueName = null;
    /// <summary>
    /// When false, Init does not create a missing queue and reports failure instead.
    /// </summary>
    protected bool m_bCreateQueueIfNotExists = true;
    protected XmlMessageHandlerDelegate m_XmlMessageHandler;
    protected TextMessageHandlerDelegate m_TextMessageHandler;
    protected MessageHandlerDelegate m_MessageHandler;
    /// <summary>
    /// Init rewrites localhost or an empty name to ".", the local-machine form of a queue path.
    /// </summary>
    protected string m_strMachineName = "localhost";
    protected EMessageQueueType m_MessageQueueType = EMessageQueueType.InOut;
    protected EMessageQueueHandlerLocation m_MessageQueueHandlerLocation = EMessageQueueHandlerLocation.ClientSide;
    protected EMessageQueueScope m_MessageQueueScope = EMessageQueueScope.Private;
    /// <summary>
    /// Appended to the base path; which suffix names the in-queue depends on the handler location.
    /// </summary>
    protected string m_MessageQueueSuffixIn = "_in";
    protected string m_MessageQueueSuffixOut = "_out";

    public string MessageQueueName
    {
      get
      {
        return m_strMessageQueueName;
      }
      set 
      {
        CheckStateForPropertyChanges();
        m_strMessageQueueName = value;
      }
    }

    public string MachineName
    {
      get { return m_strMachineName;  }
      set 
      {
        CheckStateForPropertyChanges();
        m_strMachineName = value;
      }
    }

    public EMessageQueueType MessageQueueType
    {
      get { return m_MessageQueueType;  }
      set 
      {
        CheckStateForPropertyChanges();
        m_MessageQueueType = value;
      }
    }

    public EMessageQueueHandlerLocation MessageQueueHandlerLocation
    {
      get { return m_MessageQueueHandlerLocation;  }
      set 
      {
        CheckStateForPropertyChanges();
        m_MessageQueueHandlerLocation = value;
      }
    }

    public EMessageQueueScope MessageQueueScope
    {
      get { return m_MessageQueueScope;  }
      set 
      {
        CheckStateForPropertyChanges();
        m_MessageQueueScope = value;
      }
    }

    public string MessageQueueSuffixIn
    {
      get { return m_MessageQueueSuffixIn;  }
      set 
      {
        CheckStateForPropertyChanges();
        m_MessageQueueSuffixIn = value;
      }
    }

    public string MessageQueueSuffixOut
    {
      get { return m_MessageQueueSuffixOut;  }
      set 
      {
        CheckStateForPropertyChanges();
        m_MessageQueueSuffixOut = value;
      }
    }

    public bool CreateQueueIfNotExists
    {
      get { return m_bCreateQueueIfNotExists; }
      set
      {
        CheckStateForPropertyChanges();
        m_bCreateQueueIfNotExists = value;
      }
    }

    /// <summary>
    /// Serializes the last step of Init, all of Exit, and the receive callbacks of derived classes,
    /// so a callback never overlaps starting or tearing down the connection.
    /// </summary>
    protected object m_lockObjectInitExit = new Object();

    public CBaseMSMQConnection()
    {
    }


    /// <summary>
    /// Sets the fields directly, not through the properties, so no initialized-state check runs;
    /// scope, machine and suffixes keep their defaults.
    /// </summary>
    public CBaseMSMQConnection(string strMessageQueueName, EMessageQueueType messageQueueType, EMessageQueueHandlerLocation messageQueueHandlerLocation)
      : this()
    {
      m_strMessageQueueName = strMessageQueueName;
      m_MessageQueueType = messageQueueType;
      m_MessageQueueHandlerLocation = messageQueueHandlerLocation;
    }

    /// <summary>
    /// Write-only handler setters; like the other setters they throw once Init has succeeded.
    /// </summary>
    public XmlMessageHandlerDelegate XmlMessageHandler
    {
      set 
      {
        CheckStateForPropertyChanges();
        m_XmlMessageHandler = value; 
      }
    }

    public TextMessageHandlerDelegate TextMessageHandler
    {
      set
      {
        CheckStateForPropertyChanges();
        m_TextMessageHandler = value;
      }
    }

    public MessageHandlerDelegate MessageHandler
    {
      set
      {
        CheckStateForPropertyChanges();
        m_MessageHandler = value;
      }
    }

    /// <summary>
    /// Returns true at once if already initialized, so a second call neither reopens the queues nor
    /// resets IsValid; recovering from a failed send takes Exit followed by Init.
    /// </summary>
    public bool Init()
    {
      if (m_bInitialized) return true;
      
      // The name must be non-empty, and a receiving type (In or InOut) needs at least one handler,
      // or received messages would have nowhere to go.
      if ((m_strMessageQueueName == null) || (m_strMessageQueueName == ""))
        throw new CMSMQExeption("MessageQueueName must not be null !");
      if ((m_MessageQueueType != EMessageQueueType.Out) && 
        (m_MessageHandler == null) &&
        (m_TextMessageHandler == null) &&
        (m_XmlMessageHandler == null))
        throw new CMSMQExeption("One delegate message handler must not be null if the MessageQueueType is 'in' or 'inout' !");

      EMessageQueueScope mql_MessageQueueScope = m_MessageQueueScope;

      string strMachineName = m_strMachineName;
      if ((strMachineName == "") || (strMachineName == "localhost")) 
        strMachineName = ".";

      // Example: machine localhost, scope Private and name orders give the base .\Private$\orders;
      // ClientSide then yields in .\Private$\orders_in and out .\Private$\orders_out, while
      // ServerSide swaps them and reads orders_out.
      string strBasePath = strMachineName + "\\";
      switch( mql_MessageQueueScope )
      {
        case EMessageQueueScope.Public: strBasePath += m_strMessageQueueName; break;
        case EMessageQueueScope.Private: strBasePath += "Private$\\" + m_strMessageQueueName; break;
        case EMessageQueueScope.Journal: strBasePath += m_strMessageQueueName; break;
        case EMessageQueueScope.MachineJournal: strBasePath += "Journal$"; break;
        case EMessageQueueScope.MachineDeadLetter: strBasePath += "Deadletter$"; break;
        case EMessageQueueScope.MachineTransactionalDeadLetter: strBasePath += "XactDeadletter$"; break;
      }


      string strMQNameIn, strMQNameOut;
      if( m_MessageQueueHandlerLocation == EMessageQueueHandlerLocation.ClientSide )
      {
        strMQNameIn = strBasePath + m_MessageQueueSuffixIn;
        strMQNameOut = strBasePath + m_MessageQueueSuffixOut;
      }
      else
      {
        strMQNameIn = strBasePath + m_MessageQueueSuffixOut;
        strMQNameOut = strBasePath + m_MessageQueueSuffixIn;
      }

      // Journal scope points both paths at the journal subqueue of the suffixed queue, for example
      // .\orders_in\Journal$; the machine-wide scopes drop the suffixes and use the same system
      // queue path for both directions.
      if( mql_MessageQueueScope == EMessageQueueScope.Journal )
      {
        strMQNameIn += "\\Journal$";
        strMQNameOut += "\\Journal$";
      }
      else if( ( mql_MessageQueueScope == EMessageQueueScope.MachineJournal ) ||
        ( mql_MessageQueueScope == EMessageQueueScope.MachineDeadLetter ) ||
        ( mql_MessageQueueScope == EMessageQueueScope.MachineTransactionalDeadLetter ) )
      {
        strMQNameIn = strBasePath;
        strMQNameOut = strBasePath;
      }


      if( m_MessageQueueType != EMessageQueueType.In)
      {
        // A missing queue is created only when CreateQueueIfNotExists is set; if no queue object
        // results, Init returns false before anything is marked initialized.
        if (!MessageQueue.Exists(strMQNameOut))
        {
          if( m_bCreateQueueIfNotExists )
            m_MessageQueueOut = MessageQueue.Create(strMQNameOut);

          if( m_MessageQueueOut == null )
            return false;
        } 
        else
          m_MessageQueueOut = new MessageQueue(strMQNameOut);

        // Both queues use the binary formatter (Mono has no ActiveX one), so sender and receiver
        // agree on the body encoding.
        m_MessageQueueOut.Formatter = new BinaryMessageFormatter();

      }

      // The same open-or-create rule applies to the receiving queue, and it is skipped for Out, so
      // a send-only connection never touches it.
      if( m_MessageQueueType != EMessageQueueType.Out )
      {
        if (!MessageQueue.Exists(strMQNameIn))
        {
          if( m_bCreateQueueIfNotExists )  
            m_MessageQueueIn = MessageQueue.Create(strMQNameIn);

          if( m_MessageQueueIn == null )
            return false;
        } 
        else
          m_MessageQueueIn = new MessageQueue(strMQNameIn);

        m_MessageQueueIn.Formatter = new BinaryMessageFormatter();

      }

      // The flag turns true only if InitSpecific succeeds, and the flag's value becomes Init's
      // result.
      lock( m_lockObjectInitExit )
      {
        if( InitSpecific() )
        {
          m_bInitialized = true;
          m_bValid = true;
        }

        return m_bInitialized;
      }
    }


    /// <summary>
    /// Hook for subclasses that runs after both queues are open and before the connection counts as
    /// initialized; returning false makes Init return false.
    /// </summary>
    protected virtual bool InitSpecific()
    {
      return true;
    }

    /// <summary>
    /// Receivers test for the NOMIME label to parse the body as XML; the XML text becomes the
    /// message body.
    /// </summary>
    public bool SendXmlMessage(CXMLMessage xmlMessage)
    {
      Message message = new Message(xmlMessage.GetXml());
      message.Label = "NOMIME";
      return SendMessage(message);
    }

    public bool SendXmlMessage(CXMLMessage xmlMessage, MessagePriority priority)
    {
      Message message = new Message(xmlMessage.GetXml());
      message.Label = "NOMIME";
      message.Priority = priority;
      return SendMessage(message);
    }

    /// <summary>
    /// Writes into this connection's own receiving queue, so its own receiver picks the message up
    /// again; an invalid connection returns false before the type and initialization checks can
    /// throw.
    /// </summary>
    public bool PutXmlMessageBackToInQueue(CXMLMessage xmlMessage)
    {
      if (!m_bValid)
        return false;

      Message message = new Message(xmlMessage.GetXml());
      message.Label = "NOMIME";

      if( m_MessageQueueType == EMessageQueueType.Out )
        throw new CMSMQExeption("The MessageQueueType must be 'in' or 'inout' to write in the in queue !");

      if( !m_bInitialized || ( m_MessageQueueIn == null ))
        throw new CMSMQExeption("This MSMQ connection is not correct initialized ! (call Init() first)");

      message.Formatter = new BinaryMessageFormatter();
      try
      {
        m_MessageQueueIn.Send(message);
      }
      catch(Exception )
      {
        // A send failure marks the connection invalid, and every later send then returns false at
        // once until Exit and Init run again.
        m_bValid = false;
        return false;
      }

      return true;
    }

    /// <summary>
    /// An invalid connection returns false before the type and initialization checks, which throw.
    /// The formatter is set on the message itself and replaces whatever the caller set.
    /// </summary>
    public bool SendMessage(Message message)
    {
      if (!m_bValid)
        return false;

      if( m_MessageQueueType == EMessageQueueType.In )
        throw new CMSMQExeption("The MessageQueueType must be 'out' or 'inout' to write in the out queue !");

      if( !m_bInitialized || (m_MessageQueueOut == null))
        throw new CMSMQExeption("This MSMQ connection is not correct initialized ! (call Init() first)");

      message.Formatter = new BinaryMessageFormatter();

      // Locking the queue object serializes sends from several threads on this connection.
      lock( m_MessageQueueOut )
      {
        try
        {
          m_MessageQueueOut.Send(message);
        }
        catch( Exception )
        {
          m_bValid = false;
          return false;
        }
      
        return true;
      }
    }

    public bool SendMessage(string strMessage, string strLabel)
    {
      Message message = new Message(strMessage);
      message.Label = strLabel;
      return SendMessage(message);
    }

    public bool SendMessage(string strMessage, string strLabel, MessagePriority priority)
    {
      Message message = new Message(strMessage);
      message.Label = strLabel;
      message.Priority = priority;
      return SendMessage(message);
    }

    /// <summary>
    /// Returns true at once when not initialized, so repeated calls are harmless.
    /// </summary>
    public bool Exit()
    {
      if( !m_bInitialized ) return true;

      lock( m_lockObjectInitExit )
      {
        // ExitSpecific runs first, while the queues are still open and the connection still counts
        // as initialized, so a subclass can stop workers that use them.
        bool bRet = ExitSpecific();

        // Clearing the flag before the queues close lets a late receive callback see the
        // connection as exited and return its message to the queue.
        m_bInitialized = false;

        if( m_MessageQueueOut != null ) 
        {
          m_MessageQueueOut.Close();
          m_MessageQueueOut = null;
        }

        if( m_MessageQueueIn != null ) 
        {
          m_MessageQueueIn.Close();
          m_MessageQueueIn = null;
        }

        return bRet;
      }
    }

    protected virtual bool ExitSpecific()
    {
      return true;
    }

    /// <summary>
    /// Every setter calls this, and settings only take effect in Init, so they stay frozen between
    /// Init and Exit.
    /// </summary>
    protected void CheckStateForPropertyChanges()
    {
      if( m_bInitialized )
        throw new CMSMQExeption("The MSMQ connection is initialize. Property changings are not allowed! Stop the connection with Exit() before setting a property.");
    }
	}

}
