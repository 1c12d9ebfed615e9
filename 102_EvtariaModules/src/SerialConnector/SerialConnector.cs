using System;
using System.Collections.Specialized;
using System.Linq;
using Evtaria.Xml;
using System.IO.Ports;
using System.Threading;
using Evtaria.Common.Conversion;
using Evtaria.Modules.Communication;
using System.Reflection;
using System.Resources;

namespace Evtaria.Modules.SerialConnector
{
	/// <summary>
	/// The main functions offered by the class has been overriden and the desired
	/// functionality has been implemented.
	/// </summary>
	public class SerialConnectorMain : MainModule
	{		
		public SerialConnectorMain()
			: base( false )
		{
			m_strMSMQName = "mmserialconnector";
			m_strMSMQHost = ".";
			m_strMSMQConfigName = "mmserialconnector-cfg";
			m_strMSMQConfigHost = ".";
			// Only one subservice is allowed, since each one opens its own serial port.
			m_nMaxAllowedSubServices = 1;

			ModuleCommunicator = new ModuleCommunicator2( this, true );
		}

		/// <summary>
		/// The path of the configuration file.
		/// </summary>
		protected override string ConfigFilePath
		{
			get
			{
				string strPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
				// Keeps the trailing directory separator, so the file name is placed next to the executing
				// assembly.
				int nIndex = strPath.LastIndexOf( System.IO.Path.DirectorySeparatorChar ) + 1;
				return ( strPath.Substring( 0, nIndex ) + "SerialConnector.xml" );
			}
		}
		/// <summary>
		/// The path of the log file.
		/// </summary>
		protected override string LogFilePath
		{
			get
			{
				string strPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
				int nIndex = strPath.LastIndexOf( System.IO.Path.DirectorySeparatorChar ) + 1;
				return ( strPath.Substring( 0, nIndex ) + "SerialConnector.log" );
			}
		}
		public override string LogFormat
		{
			get
			{
				return "%I; %D; %T; %L; %C::%F(); [%S]; %M\r\n";
			}
		}

		/// <summary>The server display name of the Serial Connector in the Backoffice.</summary>
		public override string MMServiceName
		{
			get
			{
				return ( "Serial Connector" );
			}
		}
		/// <summary>The service name of the Serial Connector.</summary>
		public override string NTServiceName
		{
			get
			{
				return ( StringTable.SERVICE_NAME );
			}
		}
		public override ResourceManager ResourceManager
		{
			get
			{
				return ( StringTable.ResourceManager );
			}
		}

		/// <summary>
		/// Returns a Serial Connector subservice.
		/// </summary>
		/// <returns>A Serial Connector subservice</returns>
		protected override SubService GetNewSubService()
		{
			return ( new SerialConnectorSubService() );
		}
		/// <summary>
		/// Adds the available COM ports to the config message.
		/// </summary>
		protected override void AddSpecialConfigInformation( CXMLMessage xmlMessage )
		{
			base.AddSpecialConfigInformation( xmlMessage );

			// We add the available COM ports into the config message.
			string strPortXPath = "mm_message/mm_config/param[@name=\"Services\"]/value/list_descriptor/param[@name=\"Port\"]";
			// Lists the ports present when the config message is built, joined with ";" (for
			// example "COM1;COM3").
			xmlMessage.AddAttribute( strPortXPath, "values", String.Join(";", SerialPort.GetPortNames()) );
		}
	}

	public class SerialConnectorSubService : SubService
	{
		public enum ConversionType
		{
			None,
			Hex2Text,
			Text2Hex,
		}

		/// <summary>The serial port object.</summary>
		private SerialPort m_COMPort     = null;

		/// <summary>Indicates wheter enduring read is active or not.</summary>
		private bool m_bEnduringReadActive              = false;
		/// <summary>The interval after the enduring read thread has to give a new cycle for the loop.</summary>
		private int  m_nEnduringReadInterval            = 1000;
		/// <summary>The maximum time that the read method has to wait for reading data. (otherwise the alg. assumes that there is nothing to read)</summary>
		private int  m_nEnduringReadTimeout             = 800;
		/// <summary>The conversion that has to be done after reading the data - text->hex, hex->text, or no conversion</summary>
		private ConversionType m_EnduringReadConversionType = ConversionType.None;
		/// <summary>Indicates whether the service has to send an event message it reading isnt performed successfully.</summary>
		private bool m_bSendEventMessageIfNothingRead       = false;
		/// <summary>The text of the event message that has to be sent out</summary>
		private string m_strMessageTextNothingRead          = "";
		/// <summary>Indicates whether the read data will be returned to the application that sends the messages via the Connector.</summary>
		private bool m_bReturnReadData = true;

		/// <summary>Indicates whether heartbeat is active or not.</summary>
		private bool        m_bHeartbeatActive              = false;
		/// <summary>The interval after the heartbeat thread has to give a new cycle for the loop.</summary>
		private int         m_nHeartbeatInterval            = 0;
		/// <summary>The data that has to be sent out by the Connector.</summary>
		private string      m_strHeartbeatData              = "";
		/// <summary>The maximum time that the heartbeat thread has to vait for the reply if it has one to (otherwise the alg. assumes that there is no reply)</summary>
		private int         m_nHeartbeatReplyTimeout        = 1000;
		/// <summary>The conversion that has to be done after reading the heartbeat reply - text->hex, hex->text, or no conversion</summary>
		private ConversionType m_HeartbeatConversionType    = ConversionType.None;
		/// <summary>Indicates whether a possible reply has to be returned or not.</summary>
		private bool        m_bReturnHeartbeatReply         = false;

		private bool m_bSendEventMessageIfNothingReadBuffer = false;

		/// <summary>The event that signals the enduring read thread to stop.</summary>
		private ManualResetEvent m_EventStopEnduringReadThread	= null;
		/// <summary>The thread that runs the loop enduring reading whether or not the heartbeat has been activated.</summary>
		private Thread           m_EnduringReadThread			= null;
		/// <summary>The event that signals the heartbeat thread to stop.</summary>
		private ManualResetEvent m_EventStopHeartbeatThread     = null;
		/// <summary>The thread that runs the heartbeat if it has been activated.</summary>
		private Thread           m_HeartbeatThread              = null;

		/// <summary>The instance of the main service class of the serial connector.</summary>
		private SerialConnectorMain m_SerialConnector			= null;

		/// <summary>
		/// Sets the flag for the properties.
		/// </summary>
		public override SubServiceFlags Flags
		{
			get
			{
				return ( SubServiceFlags.HasProperties );
			}
		}

		public SerialConnectorSubService() : base()
		{
			// Create the serial port object.
			m_COMPort = new SerialPort();
			
			m_SerialConnector = ( WindowsService.GetInstance().GetModule<SerialConnectorMain>() );
		}


		/// <summary>
		/// Sets the COM port.
		/// </summary>
		public string PortName
		{
			set
			{
				m_COMPort.PortName = value;
			}
			get
			{
				return ( m_COMPort.PortName );
			}
		}
		/// <summary>
		/// Sets the connection speed.
		/// </summary>
		public int ConnectionSpeed
		{
			set
			{
				m_COMPort.BaudRate = value;
			}
			get
			{
				return ( m_COMPort.BaudRate );
			}
		}
		/// <summary>
		/// Sets the number of data bits.
		/// </summary>
		public int DataBits
		{
			set
			{
				m_COMPort.DataBits = value;
			}
			get
			{
				return ( m_COMPort.DataBits );
			}
		}
		/// <summary>
		/// Sets the number of stop bits.
		/// </summary>
		public string StopBits
		{
			set
			{
				// An unknown value, and also "0", maps to StopBits.One, the port default, because
				// the port does not accept StopBits.None.
				if( value == "2" )
					m_COMPort.StopBits = System.IO.Ports.StopBits.Two;
				else if( value == "1" )
					m_COMPort.StopBits = System.IO.Ports.StopBits.One;
				else if( value == "1.5" )
					m_COMPort.StopBits = System.IO.Ports.StopBits.OnePointFive;
				else
					m_COMPort.StopBits = System.IO.Ports.StopBits.One;
			}
			get
			{
				if( m_COMPort.StopBits == System.IO.Ports.StopBits.None )
					return ( "0" );

				else if( m_COMPort.StopBits == System.IO.Ports.StopBits.One )
					return ( "1" );

				else if( m_COMPort.StopBits == System.IO.Ports.StopBits.OnePointFive )
					return ( "1.5" );

				else if( m_COMPort.StopBits == System.IO.Ports.StopBits.Two )
					return ( "2" );

				return ( "0" );
			}
		}
		/// <summary>
		/// Sets the kind of parity check.
		/// </summary>
		public string Parity
		{
			set
			{
				try
				{
					// Enum.Parse accepts names and numeric strings. Anything unparsable falls back
					// to no parity.
					m_COMPort.Parity = (System.IO.Ports.Parity)Enum.Parse( typeof( System.IO.Ports.Parity ), value );
				}
				catch( Exception )
				{
					m_COMPort.Parity = System.IO.Ports.Parity.None;
				}
			}
			get
			{
				return ( String.Format( "{0}", m_COMPort.Parity ) );
			}
		}
		/// <summary>
		/// Sets the flow control.
		/// </summary>
		public Handshake FlowControl
		{
			set
			{
				m_COMPort.Handshake = value;
			}
			get
			{
				return ( m_COMPort.Handshake );
			}
		}
		/// <summary>
		/// Turns DTR on or off.
		/// </summary>
		public bool EnableDTR
		{
			set
			{
				m_COMPort.DtrEnable = value;
			}
			get
			{
				return ( m_COMPort.DtrEnable );
			}
		}
		/// <summary>
		/// Sets if enduring read is active or not.
		/// </summary>
		public bool IsEnduringReadActive
		{
			set
			{
				m_bEnduringReadActive = value;
			}
			get
			{
				return ( m_bEnduringReadActive );
			}
		}
		/// <summary>
		/// Sets the interval for which the enduring read thread has to sleep to process the while loop again.
		/// </summary>
		public int EnduringReadInterval
		{
			set
			{
				m_nEnduringReadInterval = value;
			}
			get
			{
				return ( m_nEnduringReadInterval );
			}
		}
		/// <summary>
		/// Sets the timeout for reading data in the enduring read mode.
		/// </summary>
		public int EnduringReadTimeout
		{
			set
			{
				m_nEnduringReadTimeout = value;
			}
			get
			{
				return ( m_nEnduringReadTimeout );
			}
		}
		/// <summary>
		/// Sets the conversion type that has to be done on the data to be read (text->hex, hex->text, no conversion).
		/// </summary>
		public ConversionType EnduringReadConversionType
		{
			set
			{
				m_EnduringReadConversionType = value;
			}
			get
			{
				return ( m_EnduringReadConversionType );
			}
		}
		/// <summary>
		/// Sets if the message has to be sent if nothing has been read.
		/// </summary>
		public bool SendEventMessageIfNothingRead
		{
			// Setting the option also arms the buffer flag, so the first empty read after a config
			// change can send an event.
			set
			{
				m_bSendEventMessageIfNothingRead            = value;
				SendEventMessageIfNothingReadBuffer         = value;
			}
			get
			{
				return ( m_bSendEventMessageIfNothingRead );
			}
		}
		/// <summary>
		/// Sets the text of the message.
		/// </summary>
		public string MessageTextNothingRead
		{
			set
			{
				m_strMessageTextNothingRead = value;
			}
			get
			{
				return ( m_strMessageTextNothingRead );
			}
		}
		/// <summary>
		/// Sets if the read data has to be returned or not.
		/// </summary>
		public bool ReturnReadData
		{
			set
			{
				m_bReturnReadData = value;
			}
			get
			{
				return ( m_bReturnReadData );
			}
		}

		/// <summary>
		/// Sets if the heartbeat is active or not.
		/// </summary>
		public bool IsHeartbeatActive
		{
			set
			{
				m_bHeartbeatActive = value;
			}
			get
			{
				return ( m_bHeartbeatActive );
			}
		}
		/// <summary>
		/// Sets the interval for sleeping the heartbeat thread after each loop.
		/// </summary>
		public int HeartbeatInterval
		{
			set
			{
				m_nHeartbeatInterval = value;
			}
			get
			{
				return ( m_nHeartbeatInterval );
			}
		}
		/// <summary>
		/// Sets the heartbeat data that has to be sent out.
		/// </summary>
		public string HeartbeatData
		{
			set
			{
				m_strHeartbeatData = value;
			}
			get
			{
				return ( m_strHeartbeatData );
			}
		}
		/// <summary>
		/// Sets the conversion type that has to be done on the heartbeat data that is to be sent out (text->hex, hex->text, no conversion).
		/// </summary>
		public ConversionType HeartbeatConversionType
		{
			set
			{
				m_HeartbeatConversionType = value;
			}
			get
			{
				return ( m_HeartbeatConversionType );
			}
		}
		/// <summary>
		/// Sets if the heartbeat reply has to be returned or not.
		/// </summary>
		public bool ReturnHeartbeatReply
		{
			set
			{
				m_bReturnHeartbeatReply = value;
			}
			get
			{
				return ( m_bReturnHeartbeatReply );
			}
		}
		/// <summary>
		/// Sets the timeout for reading the heartbeat reply if it has one.
		/// </summary>
		public int HeartbeatReplyTimeout
		{
			set
			{
				m_nHeartbeatReplyTimeout = value;
			}
			get
			{
				return ( m_nHeartbeatReplyTimeout );
			}
		}
		public bool SendEventMessageIfNothingReadBuffer
		{
			set
			{
				m_bSendEventMessageIfNothingReadBuffer = value;
			}
			get
			{
				return ( m_bSendEventMessageIfNothingReadBuffer );
			}
		}


		/// <summary>
		/// Sets all properties known for attribute name.
		/// </summary>
		protected override NameValueCollection GetProperties()
		{
			NameValueCollection Properties = base.GetProperties();

			// The keys and encodings must match what SetProperties parses: booleans as "0"/"1",
			// enums as integers.
			Properties.Add( "Port",							m_COMPort.PortName ); 
			Properties.Add( "ConnectionSpeed",				ConnectionSpeed.ToString() );
			Properties.Add( "DataBits",						m_COMPort.DataBits.ToString() );
			Properties.Add( "StopBits",						StopBits );
			Properties.Add( "Parity",						Parity );
			Properties.Add( "FlowControl",					Convert.ToString( ( int )FlowControl ) );
			Properties.Add( "EnableDTR",					Convert.ToInt32( EnableDTR ).ToString() );
			Properties.Add( "EnduringReadActive",			Convert.ToInt32( m_bEnduringReadActive ).ToString() );
			Properties.Add( "EnduringReadInterval",			m_nEnduringReadInterval.ToString() );
			Properties.Add( "EnduringReadTimeout",			m_nEnduringReadTimeout.ToString() );
			Properties.Add( "EnduringReturnReadData",		Convert.ToInt32( ReturnReadData ).ToString() );
			Properties.Add( "EnduringReadConversionType",	Convert.ToString( (int)EnduringReadConversionType ) );
			Properties.Add( "EnduringSendEventIfNothingRead", Convert.ToInt32( SendEventMessageIfNothingRead ).ToString() );
			Properties.Add( "EnduringEventMessageText",		MessageTextNothingRead );
			Properties.Add( "HeartbeatActive",				Convert.ToInt32( m_bHeartbeatActive ).ToString() );
			Properties.Add( "HeartbeatData",				m_strHeartbeatData );
			Properties.Add( "HeartbeatConversionType",		Convert.ToString( (int)HeartbeatConversionType ) );
			Properties.Add( "HeartbeatInterval",			m_nHeartbeatInterval.ToString() );
			Properties.Add( "HeartbeatReplyReturn",			Convert.ToInt32( m_bReturnHeartbeatReply ).ToString() );
			Properties.Add( "HeartbeatReplyTimeout",		m_nHeartbeatReplyTimeout.ToString() );

			return ( Properties );
		}
		/// <summary>
		/// Sets all attributes that belongs to attribute name.
		/// </summary>
		protected override bool SetProperties( NameValueCollection configCollection )
		{
			try
			{
				// A missing key gives null. The first Parse or Equals on it throws, and the method
				// returns false after keeping the values assigned before it.
				PortName                       = configCollection[ "Port" ];
				ConnectionSpeed                = Int32.Parse( configCollection[ "ConnectionSpeed" ] );
				DataBits                       = Int32.Parse( configCollection[ "DataBits" ] );
				StopBits                       = configCollection[ "StopBits" ];
				Parity                         = configCollection[ "Parity" ];
				// FlowControl is written as its integer value by GetProperties, and Enum.Parse
				// reads it back from that number.
				FlowControl                    = ( Handshake )Enum.Parse( typeof( Handshake ), configCollection[ "FlowControl" ] );
				EnableDTR                      = configCollection[ "EnableDTR" ].Equals( "1" ) ? true : false;

				IsEnduringReadActive           = configCollection[ "EnduringReadActive" ].Equals( "1" ) ? true : false;
				EnduringReadInterval           = Int32.Parse( configCollection[ "EnduringReadInterval" ] );
				EnduringReadTimeout            = Int32.Parse( configCollection[ "EnduringReadTimeout" ] );
				ReturnReadData                 = configCollection[ "EnduringReturnReadData" ].Equals( "1" ) ? true : false;
				EnduringReadConversionType     = ( ConversionType )Enum.Parse( typeof( ConversionType ), configCollection[ "EnduringReadConversionType" ] );
				SendEventMessageIfNothingRead  = configCollection[ "EnduringSendEventIfNothingRead" ].Equals( "1" ) ? true : false;
				MessageTextNothingRead         = configCollection[ "EnduringEventMessageText" ];

				HeartbeatData                  = configCollection[ "HeartbeatData" ];
				HeartbeatConversionType        = ( ConversionType )Enum.Parse( typeof( ConversionType ), configCollection[ "HeartbeatConversionType" ] );

				IsHeartbeatActive              = configCollection[ "HeartbeatActive" ].Equals( "1" ) ? true : false;
				HeartbeatInterval              = Int32.Parse( configCollection[ "HeartbeatInterval" ] );
				ReturnHeartbeatReply           = configCollection[ "HeartbeatReplyReturn" ].Equals( "1" ) ? true : false;
				HeartbeatReplyTimeout          = Int32.Parse( configCollection[ "HeartbeatReplyTimeout" ] );
			}
			catch( Exception )
			{
				return ( false );
			}

			return ( true );
		}


		/// <summary>
		/// Starts the connector instance and the heartbeat thread if it has been activated.
		/// </summary>
		protected override void Start()
		{
			base.Start();

			m_SerialConnector.Logger.LogDebug( this, "Start", Name, "Service is starting up..." );

			// Open the port.
			try
			{
				// If the port cannot be opened, no thread is started and the service stays idle.
				m_COMPort.Open();
			}
			catch( Exception err )
			{
				m_SerialConnector.Logger.LogError( this, "Start", Name, "Unable to open the serial port: " + PortName + ". Following exception was thrown:" );
				m_SerialConnector.Logger.LogError( this, "Start", Name, err.Message );
				return;
			}

			// Start the enduring read thread, when it has been activated (if it has not been activated then go and start the    
			// heartbeat thread). 
			if( m_bEnduringReadActive == true )
			{
				m_EventStopEnduringReadThread       = new ManualResetEvent( false );
				m_EnduringReadThread                = new Thread( new ThreadStart( EnduringReadThread ) );
				m_EnduringReadThread.Start();
			}
			
			// Start the heartbeat thread if it has been activated and there is heartbeat data
			if( m_bHeartbeatActive == true && !String.IsNullOrEmpty( m_strHeartbeatData ) )
			{
				m_EventStopHeartbeatThread = new ManualResetEvent( false );
				m_HeartbeatThread = new Thread( new ThreadStart( HeartbeatThread ) );
				m_HeartbeatThread.Start();
			}
		}


		/// <summary>
		/// Stops the working cycle of the service.
		/// The working cycle was implemented by an infinite loop.
		/// </summary>
		protected override void Stop()
		{
			base.Stop();

			int     i;

			m_SerialConnector.Logger.LogDebug( this, "Stop", Name, "Service is stopping..." );
			
			// terminate the read thread if exists
			// try to join the thread 3 times, if it doenst work kill it
			if( m_EnduringReadThread != null )
			{
				if( m_EnduringReadThread.IsAlive == true )
				{
					m_SerialConnector.Logger.LogDebug( this, "Stop", Name, "Terminating enduring read thread..." );
					
					// wait until the thread has been terminated (3 cycles)
					m_EventStopEnduringReadThread.Set();
					try
					{
						for( i = 0; i < 3; i++ )
						{
							// Each join waits one loop interval plus 500 ms. Interrupt wakes a
							// thread blocked in Sleep or WaitOne, and Abort is the last resort
							// after three tries.
							if( m_EnduringReadThread.Join( ( m_nEnduringReadInterval + 500 ) ) == false )
								m_EnduringReadThread.Interrupt();
							else
							{
								m_SerialConnector.Logger.LogDebug( this, "Stop", Name, "Enduring read thread has been terminated." );
								break;
							}
						}
						if( m_EnduringReadThread.IsAlive )
							m_EnduringReadThread.Abort();
					}
					catch( Exception err )
					{
						m_SerialConnector.Logger.LogDebug( this, "Stop", Name, "Enduring read thread coudn't terminated:" );
						m_SerialConnector.Logger.LogDebug( this, "Stop", Name, err.Message );
					}
				}
			}
			// terminate the heartbeat thread if exists
			// try to join the thread 3 times, if it doenst work kill it
			if( m_HeartbeatThread != null )
			{
				if( m_HeartbeatThread.IsAlive == true )
				{
					m_SerialConnector.Logger.LogDebug( this, "Stop", Name, "Terminating heartbeat thread..." );
					
					// wait until the thread has been terminated (3 cycles)
					m_EventStopHeartbeatThread.Set();
					try
					{
						for( i = 0; i < 3; i++ )
						{
							// The heartbeat join waits twice the reply timeout plus 500 ms. With
							// the default 1000 ms, that is 2500 ms per try.
							if( m_HeartbeatThread.Join( ( m_nHeartbeatReplyTimeout * 2  + 500 ) ) == false )
								m_HeartbeatThread.Interrupt();
							else
							{
								m_SerialConnector.Logger.LogDebug( this, "Stop", Name, "Heartbeat thread has been terminated." );
								break;
							}
						}
						if( m_HeartbeatThread.IsAlive )
							m_HeartbeatThread.Abort();
					}
					catch( Exception err )
					{
						m_SerialConnector.Logger.LogDebug( this, "Stop", Name, "Heartbeat thread coudn't terminated:" );
						m_SerialConnector.Logger.LogDebug( this, "Stop", Name, err.Message );
					}
				}
			}

			// Close the port.
			try
			{
				// Runs after both threads are stopped, so neither one reads or writes on a closed
				// port.
				m_COMPort.Close();
			}
			catch( Exception err )
			{
				m_SerialConnector.Logger.LogError( this, "Stop", Name, "Unable to close the serial port: " + PortName + ". Following exception was thrown:" );
				m_SerialConnector.Logger.LogError( this, "Stop", Name, err.Message );
			}
		}

        /// <summary>
        /// Handles incomming messages to be sent.
        /// </summary>
		protected override void HandleMessage( CXMLMessage xmlMessage )
		{
			try
			{
				try
				{
					// get message body
					string  strSendData     = xmlMessage.GetNodeValue( "mm_message/mm_body" );
					int     nIndex;

					// get message index
					nIndex = int.Parse( xmlMessage.GetNodeValue( "mm_message/mm_header/@index" ) );

					// get the timeout for receiving a reply for the sent message; if no reply is waited, this value will be
					// empty an won't even exist!
					string strTimeout = xmlMessage.GetNodeValue( "mm_message/mm_header/@strref" );
					// -1 means "wait for no reply". An unparsable timeout also leaves it at -1, so
					// the message is sent but no reply is read.
					int nTimeout = -1;
					if( !String.IsNullOrEmpty( strTimeout ) )
					{
						if( !int.TryParse( strTimeout, out nTimeout ) )
						{
							m_SerialConnector.Logger.LogError( this, "MessageHandler", Name, "Could not parse timeout for receiving a reply for the message. No reply will be received!" );
							m_SerialConnector.SendInfoMessage( this, "error", StringTable.LOG_ERROR_PARSING_RECEIVE_TIMEOUT, -1 );
							nTimeout = -1;
						}
					}
				
					// if the body is empty, get out...
					if( String.IsNullOrEmpty( strSendData ) == true )
						return;
					
					
					// inform module communicator that we accepted the message
					m_SerialConnector.SendStatusMessage( xmlMessage, "accepted", 0, "" );
					
					// send data
					lock( m_COMPort )
					{
						// Message bodies are sent as they are, without conversion. The reply is
						// read with None for the same reason.
						if( WriteData( strSendData ) == false )
						{
							m_SerialConnector.Logger.LogError( this, "MessageHandler", Name, "Following message could not be sent: " + strSendData );
							m_SerialConnector.SendStatusMessage( xmlMessage, "failed", -1, String.Format( StringTable.LOG_ERROR_SENDING_MESSAGE, PortName ) );
							return;
						}
						else
						{
							m_SerialConnector.Logger.LogDebug( this, "MessageHandler", Name, "Following message was successfully sent: " + strSendData );
							m_SerialConnector.SendStatusMessage( xmlMessage, "transmitted", 0, String.Format( StringTable.LOG_OK_MESSAGE_SENT, PortName ) );
						
							// if there is no timeout specified, we do not wait for a reply; the message is closed here
							if(  nTimeout < 0 )
								return;

							string  strBuffer   = "";

							// receive reply
							if( ReadData( ref strBuffer, nTimeout, ConversionType.None ) == false )
							{
								m_SerialConnector.Logger.LogError( this, "MessageHandler", Name, "Could not receive a reply to message with index " + nIndex.ToString() + "." );
								m_SerialConnector.SendInfoMessage( this, "warning", String.Format( StringTable.LOG_ERROR_READING_MESSAGE_REPLY, nIndex ), -1 );
								return;
							}
							
							SendMessageToServer( strBuffer, "ReplyToEA" );

						}
					}// end lock( m_COMPort )
				}
				catch( ModuleException ex )
				{
					// ModuleExceptions pass through unchanged. All other exceptions are wrapped,
					// so the outer handler sees one type.
					throw ex;
				}
				catch( Exception ex )
				{
					throw new ModuleException( StringTable.LOG_ERROR_UNKNOWN_SEND_MESSAGE, ex );
				}
			}
			catch( ModuleException err )
			{
				// general error handler when exception has been raised
				m_SerialConnector.HandleException( err, ExceptionLevel.Error, ExceptionFlags.None, this );
				// A failing status report must not escape the message handler.
				try
				{
					m_SerialConnector.SendStatusMessage( xmlMessage, "failed", -1, err.Message );
				}
				catch( Exception )
				{
				}
			}
		}
		
		/// <summary>
		/// Thread function for the heartbeat process.
		/// </summary>
		private void HeartbeatThread()
		{
			try
			{
				m_SerialConnector.Logger.LogDebug( this, "HeartbeatThread", Name, "Heartbeat thread started." );

				try
				{
					do
					{
						m_SerialConnector.Logger.LogDebug( this, "HeartbeatThread", Name, "Trying to send heartbeat..." );

						// default heartbeat reply is nothing
						string      strHeartbeatReply = "";

						// Send and reply read happen under one lock on the port, so another writer
						// cannot slip in between and have its reply taken as the heartbeat reply.
						lock( m_COMPort )
						{
							// try to send the heartbeat data first
							if( WriteData( m_strHeartbeatData, m_HeartbeatConversionType ) == false )
							{
								m_SerialConnector.Logger.LogDebug( this, "HeartbeatThread", Name, "Error while sending heartbeat!" );
								// Here too, continue goes to the WaitOne condition, so a failed
								// send still waits the interval and can be stopped.
								continue;
							}

							m_SerialConnector.Logger.LogDebug( this, "HeartbeatThread", Name, "Heartbeat successfully sent." );

							// if no heartbeat reply is waited, we are done for this cycle
							if( m_bReturnHeartbeatReply == false )
								continue;

							m_SerialConnector.Logger.LogDebug( this, "HeartbeatThread", Name, "Trying to read heartbeat reply..." );
							if( ReadData( ref strHeartbeatReply, m_nHeartbeatReplyTimeout, m_HeartbeatConversionType ) == false )
							{
								m_SerialConnector.Logger.LogWarn( this, "HeartbeatThread", Name, "Unable to receive a heartbeat reply in " + m_nHeartbeatReplyTimeout.ToString() + " milliseconds!" );
								continue;
							}
						}

						m_SerialConnector.Logger.LogDebug( this, "HeartbeatThread", Name, "Following heartbeat reply was received:" );
						m_SerialConnector.Logger.LogDebug( this, "HeartbeatThread", Name, strHeartbeatReply );

						// SENDMESSAGE HERE
						SendMessageToServer( strHeartbeatReply, "ReplyToEA" );
					} while( !m_EventStopHeartbeatThread.WaitOne( m_nHeartbeatInterval, true ) );
				}
				catch( ThreadInterruptedException ex )
				{
					m_SerialConnector.Logger.LogError( this, "HeartbeatThread", Name, "Exception in main loop: " + ex.Message );
				}
				catch( ThreadAbortException ex )
				{
					m_SerialConnector.Logger.LogError( this, "HeartbeatThread", Name, "Exception in main loop: " + ex.Message );
				}
				catch( ThreadStateException ex )
				{
					m_SerialConnector.Logger.LogError( this, "HeartbeatThread", Name, "Exception in main loop: " + ex.Message );
				}
				catch( Exception ex )
				{
					throw new ModuleException( String.Format( StringTable.LOG_ERROR_UNKNOWN_SEND_DATA, PortName ), ex );
				}
			}
			catch( ModuleException err )
			{
				// general error handler when exception has been raised
				m_SerialConnector.HandleException( err, ExceptionLevel.Error, ExceptionFlags.None, this );
			}
		}

		/// <summary>
		/// Thread function for the enduring read process.
		/// </summary>
		private void EnduringReadThread()
		{
			try
			{
				m_SerialConnector.Logger.LogDebug( this, "EnduringReadThread", Name, "Enduring read thread started." );
				
				try
				{
					do
					{
						// default read data is nothing
						string		strData             = "";
						m_SerialConnector.Logger.LogDebug( this, "EnduringReadThread", Name, "Trying to read data..." );
						// Shares the port lock with the heartbeat and message sending, so this
						// thread can take a reply that another thread is waiting for only when it
						// reads between their sends.
						lock( m_COMPort )
						{
							// try to read data
							if( ReadData( ref strData, m_nEnduringReadTimeout, m_EnduringReadConversionType ) == false )
							{
								m_SerialConnector.Logger.LogDebug( this, "EnduringReadThread", Name, "No data available." );

								// if nothing has been read and it is necessary according to the config, send out the event message
								if( m_bSendEventMessageIfNothingReadBuffer && m_bSendEventMessageIfNothingRead )
								{
									// SENDMESSAGE HERE
									SendMessageToServer( m_strMessageTextNothingRead, "NoDataRead" );
									m_bSendEventMessageIfNothingReadBuffer       = false;
								}
								// The continue in a do-while jumps to the loop condition, so the
								// interval wait and the stop check still run after an empty read.
								continue;
							}
						}

						// Re-arms the "nothing read" event once data has arrived again.
						if( m_bSendEventMessageIfNothingReadBuffer == false && m_bSendEventMessageIfNothingRead == true )
							m_bSendEventMessageIfNothingReadBuffer           = true;

						m_SerialConnector.Logger.LogDebug( this, "EnduringReadThread", Name, "The following data was read:" );
						m_SerialConnector.Logger.LogDebug( this, "EnduringReadThread", Name, strData );

						// !!!SEND A MESSAGE WITH THE READ DATA THERE!!!
						if( m_bReturnReadData )
						{
							// SENDMESSAGE HERE
							SendMessageToServer( strData, "DataRead" );
						}
					} while( !m_EventStopEnduringReadThread.WaitOne( m_nEnduringReadInterval, true ) );
				}
				catch( ThreadInterruptedException ex )
				{
					m_SerialConnector.Logger.LogError( this, "EnduringReadThread", Name, "Exception in main loop: " + ex.Message );
				}
				catch( ThreadAbortException ex )
				{
					m_SerialConnector.Logger.LogError( this, "EnduringReadThread", Name, "Exception in main loop: " + ex.Message );
				}
				catch( ThreadStateException ex )
				{
					m_SerialConnector.Logger.LogError( this, "EnduringReadThread", Name, "Exception in main loop: " + ex.Message );
				}
				catch( Exception ex )
				{
					throw new ModuleException( String.Format( StringTable.LOG_ERROR_UNKNOWN_READ_DATA, PortName ), ex );
				}
			}
			catch( ModuleException err )
			{
				// general error handler when exception has been raised
				m_SerialConnector.HandleException( err, ExceptionLevel.Error, ExceptionFlags.None, this );
			}
		}

		/// <summary>
		/// This method reads the available data from the serial port and gives it back in stringbuffer.
		/// </summary>
		private bool ReadData( ref string strBuffer )
		{
			try
			{
				// Keeps draining while bytes arrive, pausing 50 ms between chunks so a reply that
				// arrives in pieces is joined into one string. A device that never stops sending
				// keeps this loop running and the port locked.
				while( m_COMPort.BytesToRead > 0 )
				{
					try
					{
						// A failing chunk is only logged. The loop goes on as long as the port
						// still reports bytes.
						strBuffer += m_COMPort.ReadExisting();
					}
					catch( Exception ex )
					{
						m_SerialConnector.Logger.LogError( this, "ReadData", Name, "The following exception occuried while trying to read data:" );
						m_SerialConnector.Logger.LogError( this, "ReadData", Name, ex.Message );
					}

					// give some more time for reading data by suspending the running thread 50 millisecs
					Thread.Sleep( 50 );
				}

				// An empty result counts as failure, so callers can tell "nothing read" from
				// "read" without checking the buffer.
				if( strBuffer.Length == 0 )
					return ( false );

			}
			catch( Exception ex )
			{
				m_SerialConnector.Logger.LogError( this, "ReadData", Name, "The following exception occuried while trying to read data:" );
				m_SerialConnector.Logger.LogError( this, "ReadData", Name, ex.Message );
				return ( false );
			}

			return ( true );
		}
		/// <summary>
		/// This method reads data from the serial port until the timeout has passed and gives it back in stringbuffer.
		/// </summary>
		private bool ReadData( ref string strBuffer, int nTimeout, ConversionType conversionType )
		{
			// Polls in 10 ms steps, so the timeout becomes a number of tries: 1000 ms gives 100
			// tries. A timeout of zero or less, or under 10 ms, still gives exactly one try. The
			// wall time can exceed the timeout, because each inner read that finds data sleeps a
			// further 50 ms.
			int     nMax            = 1,
					nInterval       = 10;
			
			if( nTimeout > 0 )
				nMax                = nTimeout / nInterval;

			while( true )
			{
				// Stops at the first try that returns data. Whatever is still arriving after the
				// inner loop sees an empty port is left for the next read.
				if( ReadData( ref strBuffer ) == true )
					break;

				if( --nMax <= 0 )
					break;

				// give some more time for reading data by suspending the running thread...
				Thread.Sleep( nInterval );
			}

			// if the buffer is still empty, we hit out the timeout and nothing has been read
			if( strBuffer.Length == 0 )
				return ( false );
			
			// convert the data if needed
			DoConversion( ref strBuffer, conversionType );

			return ( true );
		}
		/// <summary>
		/// This method converts the given data if needed and writes it to the serial port.
		/// </summary>
		private bool WriteData( string strData, ConversionType conversionType )
		{
			// Converts first and then writes. Heartbeat data is stored unconverted and is
			// converted again on every send.
			m_SerialConnector.Logger.LogDebug( this, "WriteData", Name, String.Format( "Data format is {0}", conversionType ) );

			// convert the data if needed...
			DoConversion( ref strData, conversionType );

			m_SerialConnector.Logger.LogDebug( this, "WriteData", Name, "Data to send: " + strData );

			return ( WriteData( strData ) );
		}
		/// <summary>
		/// This method writes the given data to the serial port.
		/// </summary>
		private bool WriteData( string strData )
		{
			// Write failures become a false return instead of an exception, so the heartbeat loop
			// can skip a cycle and keep running.
			try
			{
				m_COMPort.Write( strData );
			}
			catch( Exception ex )
			{
				m_SerialConnector.Logger.LogError( this, "WriteData", Name, "The following exception occuried while trying to write the data:" );
				m_SerialConnector.Logger.LogError( this, "WriteData", Name, ex.Message );
				return ( false );
			}

			return ( true );
		}

		/// <summary>
		/// Converts text to hex and vice versa.
		/// </summary>
		private void DoConversion( ref string strStringToConvert, ConversionType conversionType )
		{
			// If a conversion fails, the input is left unchanged and only logged. Callers then go
			// on with the unconverted string, and ConversionType.None passes everything through as
			// it is.
			string convertedString = "";
			if( conversionType == ConversionType.Hex2Text )
			{
				if( Converter.ConvertHexToText( ref strStringToConvert, ref convertedString ) == false )
				{
					m_SerialConnector.Logger.LogError( this, "DoConversion", Name, "An error occurred while trying to convert the following data from hexadecimal to text:" );
					m_SerialConnector.Logger.LogError( this, "DoConversion", Name, strStringToConvert );
				}
				else
					strStringToConvert = convertedString;
			}
			else if( conversionType == ConversionType.Text2Hex )
			{
				if( Converter.ConvertTextToHex( ref strStringToConvert, ref convertedString ) == false )
				{
					m_SerialConnector.Logger.LogError( this, "DoConversion", Name, "An error occurred while trying to convert the following data from text to hexadecimal:" );
					m_SerialConnector.Logger.LogError( this, "DoConversion", Name, strStringToConvert );
				}
				else
					strStringToConvert = convertedString;
			}
		}

		/// <summary>
		/// Wraps the text in an inbound ConnectorEvent message and sends it to the server. The
		/// event name ("ReplyToEA", "DataRead" or "NoDataRead") tells the receiver which path
		/// produced the text.
		/// </summary>
		private void SendMessageToServer( string strMessage, string strEventName )
		{
			CXMLMessage xmlEvent = CXMLMessage.CreateEventMessage( m_SerialConnector.GetServiceFrom( this ), "", "ConnectorEvent", strEventName, 0, "", "", "" );
			xmlEvent.SetNodeValue( "mm_message/mm_header/@subtype", "inbound" );
			xmlEvent.AddAttribute( "mm_message/mm_header", "service_from", m_SerialConnector.GetServiceFrom( this ) );
			xmlEvent.AddNodeRecursive( "mm_message/mm_event/param[@name=\"EventText\"]/value", strMessage );

			// add service_guid
			xmlEvent.PutNode( "mm_message/mm_header/@service_from_guid", ServiceID.ToString() );

			m_SerialConnector.SendMessage( xmlEvent );
		}
	}
}
