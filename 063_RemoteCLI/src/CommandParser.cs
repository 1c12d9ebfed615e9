/*
 * Turns the command-line arguments into one server request or one local settings change, and
 * returns an integer that becomes the exit code. ParseInput reads the first argument as the
 * command and every later argument as a key:value pair into one of two dictionaries. It then fills
 * in missing credentials and the provider from saved settings and connects the client when the
 * command needs the server. Last, ExecuteCommands dispatches the command. Each Check* helper reads
 * the shared parameter dictionary, builds a request object, and returns null when a required value
 * is missing. Status answers are turned into ExitCodes values by the Convert* methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using RemoteCLI.Evtaria.EAWebService.EventProviderAPI;
using RemoteCLI.CommandParameters;

namespace RemoteCLI
{
	class CommandParser
	{
		/// <summary>
		/// Global commands
		/// </summary>
		public enum Commands
		{
			/// <summary>
			/// HELP being 0 makes it the default value of Request, so an empty argument list leaves
			/// Request at HELP and prints the help text.
			/// </summary>
			HELP = 0,
			ABOUT = 1,
			REGISTER = 2,
			UNREGISTER,
			RAISE,
			RESET,
			GETSTATUS,
			CLOSE,
			SETLOGIN,
			SETURL,
			SETPROVIDER,
			DELSETTINGS
		}

		#region Constants
		private const string PARAMETER_USER = "user";
		private const string PARAMETER_PASSWORD = "password";
		private const string PARAMETER_PROVIDER = "provider";
		private const string PARAMETER_DESCRIPTION = "description";
		private const string PARAMETER_URL = "url";
		private const string PARAMETER_ID = "id";
		private const string PARAMETER_EXTID = "extid";
		private const string PARAMETER_EVENT = "event";
		private const string PARAMETER_ALERT = "alert";
		private const string PARAMETER_PARAMS = "params";
		private const string PARAMETER_ATTACH = "attach";
		private const string PARAMETER_SYNC = "sync";
		private const string PARAMETER_ASYNC = "async";
		#endregion
		
		// Parsing / Command execution
		public Commands Request { get; set; }
		public bool Synchronized { get; set; }
		private SoapClient Client { get; set; }

		// Parameters
		private Dictionary<string, string> m_dictParameters = new Dictionary<string, string>();
		/// <summary>
		/// Holds the arguments that follow a bare -params. They are passed whole to RaiseEvent. As
		/// in m_dictParameters, keys are lowercased and the first occurrence of a key wins.
		/// </summary>
		private Dictionary<string, string> m_dictCustomParameters = new Dictionary<string, string>();

        public CommandParser()
        {
			// The client is only created here; ParseInput connects it later, and only for commands
			// that reach the server.
			Client = new SoapClient();
		}
		#region Parsing
		/// <summary>
		/// Parses the arguments, prints what it parsed, merges saved credentials, connects if
		/// needed and runs the command. It returns the command result, or an error code from
		/// parsing or connecting.
		/// </summary>
		public int ParseInput(string[] args)
		{
			bool paramsFound = false;
			// Reset on each call, so RAISE is asynchronous unless -sync appears.
			Synchronized = false;
			// Parse input
			String strParam = String.Empty;
			foreach (String arg in args)
			{
				// Strip '-'
				strParam = arg.Remove(0, 1);
				// first argument is the request
				if (arg.Equals(args[0]))
				{
					// Help Request
					if (arg.Equals("?"))
					{
						Request = Commands.HELP;
						// Returns to the outer loop, so all arguments after '?' are ignored.
						break;
					}

					// Only the first argument is read this way, and it is not stripped. Because it
					// is uppercased, 'raise' and 'Raise' both select RAISE. Enum.Parse also
					// accepts a numeric string, so '2' selects REGISTER.
					try {
						// Convert string to enum
						Request = (Commands)Enum.Parse(typeof(Commands), arg.ToUpper());
					}
					catch (ArgumentException ex) {
						// Enum.Parse throws ArgumentException for a name that is not in Commands,
						// so an unknown command ends parsing here.
						Console.WriteLine(ex.Message);
						return (int)ExitCodes.ERROR_INVALID_OPERATION;
					}
					catch (Exception ex) {
						ErrorHelper.WriteError(ex);
						return (int)ExitCodes.ERROR_UNKNOWN;
					}
				}
				// check for synchronized flag
				else if (Request == Commands.RAISE && strParam.Equals(PARAMETER_SYNC))
				{
					// The sync and async flags are only recognised after a RAISE command. For any
					// other command they fall through and are stored as keys with a null value.
					Synchronized = true;
				}
				// check for asynchronized flag
				else if (Request == Commands.RAISE && strParam.Equals(PARAMETER_ASYNC))
				{
					Synchronized = false;
				}
				// unknown params after a parameter 'params' ?
				else if (strParam.Equals(PARAMETER_PARAMS))
				{
					// Only the bare '-params' switches to custom mode, for all later arguments.
					// '-params:defs' does not equal 'params', so it is stored as an ordinary key
					// 'params' with the value 'defs'.
					paramsFound = true;
					continue;
				}
				else
				{
					// the other arguments are parameters
					if (!paramsFound)
					{
						// split in Key/Value pair
						String[] strSplit = strParam.Split(":".ToCharArray(), 2);
						String strValue = (strSplit.Length > 1) ? strSplit[1] : null;
						// add only if key is unknown
						String strIndexValue;
						// When a key is repeated, the first value is kept and later ones are
						// ignored.
						if (!m_dictParameters.TryGetValue(strSplit[0].ToLower(), out strIndexValue))
						{
							m_dictParameters.Add(strSplit[0].ToLower(), strValue);
						}
					}
					else
						// unknown parameters(custom parameter parsing)
					{
						// This splits the raw argument, not strParam, so the key keeps its leading
						// character. For example, '-Host:srv1' is stored under the key '-host'
						// with the value 'srv1'.
						String[] strSplit = arg.Split(":".ToCharArray(), 2);
						String strValue = (strSplit.Length > 1) ? strSplit[1] : null;
						String strIndexValue;
						if (!m_dictCustomParameters.TryGetValue(strSplit[0].ToLower(), out strIndexValue))
						{
							m_dictCustomParameters.Add(strSplit[0].ToLower(), strValue);
						}
					}
				}
			}
			
			Console.WriteLine(Request.ToString());
			foreach (String strKey in m_dictParameters.Keys)
			{
				// Flags with no value are stored as null and are left out of this echo.
				if (!String.IsNullOrEmpty(m_dictParameters[strKey]))
				{
					Console.WriteLine("{0} : {1}", strKey, m_dictParameters[strKey]);
				}
			}

			foreach (String strKey in m_dictCustomParameters.Keys)
			{
				Console.WriteLine("{0} : {1}", strKey, m_dictCustomParameters[strKey]);
			}

			
			// login credentials supply
			CheckLoginCredentials();

			// don't connect to EA if the next request is a Help request, or a local settings change
			if (Request != Commands.HELP && Request != Commands.SETLOGIN && Request != Commands.SETURL && Request != Commands.SETPROVIDER && Request != Commands.DELSETTINGS)
			{
				// Only commands that reach the server connect. A supplied -url is used instead of
				// the configured address.
				String uri = String.Empty;
				int nConnectResult = 0;

				// If an URL is specified for example a reverse proxy address, this URL is used
				if (m_dictParameters.TryGetValue(PARAMETER_URL, out uri))
				{
					nConnectResult = Client.Connect(uri);
				}
				else
				{
					nConnectResult = Client.Connect();
				}
				if (nConnectResult != (int)ExitCodes.SUCCESSFULL)
				{
					// A failed connect is returned as the exit code, and no command runs.
					return nConnectResult;
				}
			}

			int nResult = ExecuteCommands();
			// this does actually nothing
			Client.Disconnect();
			
			return nResult;
		}
		#endregion
		
		#region Command execution
		/// <summary>
		/// Each server command first builds its request through a Check* helper. A null from that
		/// helper means a message was already printed, and the result is ERROR_INVALID_ARGUMENT. A
		/// Request value that matches no case falls through to SUCCESSFULL.
		/// </summary>
		private int ExecuteCommands()
		{
			switch (Request)
			{
				case Commands.ABOUT:
					return Client.ExecuteAbout();
				case Commands.HELP:
					WriteHelpText();
					return (int)ExitCodes.SUCCESSFULL;
				case Commands.REGISTER:			// register/unregister are needed for compatibility
					RegisterEventProvider registerArgs;
					if ((registerArgs = CheckRegisterEventProviderParameters()) == null)
					{
						return (int)ExitCodes.ERROR_INVALID_ARGUMENT;
					}
					return Client.ExecuteRegisterEventProvider(registerArgs);
				case Commands.RAISE:
					return HandleRaiseCommand();
				case Commands.RESET:
					Reset resetArgs;
					if ((resetArgs = CheckResetParameters()) == null)
					{
						return (int)ExitCodes.ERROR_INVALID_ARGUMENT;
					}
					return Client.ExecuteResetEvent(resetArgs);
				case Commands.CLOSE:
					CloseAlert closeAlertArgs;
					if ((closeAlertArgs = CheckCloseAlertParameters()) == null)
					{
						return (int)ExitCodes.ERROR_INVALID_ARGUMENT;
					}
					return Client.ExecuteCloseAlert(closeAlertArgs);
				// The choice depends only on whether an 'event' key exists, not on its value.
				// '-event -id:12' queries event 12, while '-id:12' alone queries alert 12.
				case Commands.GETSTATUS:
					{
						// was an event id specified?
						if (m_dictParameters.ContainsKey(PARAMETER_EVENT))
						{
							// check parameters for GetEventStatus
							GetEventStatus getEventStatusArgs;
							if ((getEventStatusArgs = CheckGetEventStatusParameters()) == null)
							{
								return (int)ExitCodes.ERROR_INVALID_ARGUMENT;
							}
							return ExecuteGetEventStatus(getEventStatusArgs);
						}
						else // return GetAlarmStatus
						{
							// check parameters for GetTicketStatus
							GetTicketStatus getAlarmStatusArgs;
							AlertStatus ticketStatus;
							int nResult = (int)ExitCodes.ERROR_UNKNOWN;

							if ((getAlarmStatusArgs = CheckGetTicketStatusParameters()) == null)
							{
								return (int)ExitCodes.ERROR_INVALID_ARGUMENT;
							}
							nResult = Client.ExecuteGetAlertStatus(getAlarmStatusArgs, out ticketStatus);
							// A non-negative result is replaced by the mapped alert status code,
							// and a negative error code is passed through unchanged.
							if (nResult >= 0)
							{
								nResult = ConvertAlertStatusToInt(ticketStatus);
							}
							return nResult;
						}
					}
				case Commands.SETURL:
					{
						String sURLSetting = String.Empty;
						int nResult = 0;

						//URL/Host Config
						if (m_dictParameters.TryGetValue(PARAMETER_URL, out sURLSetting))
						{
							// The new URL is assigned before the test connection. It is saved only
							// when the About call returns SUCCESSFULL, so after a failure the
							// change is not persisted.
							Properties.Settings.Default.EAWebServiceURL = sURLSetting;

							// Try to configure URL
							if ((nResult = Client.Connect()) < 0)
								return nResult;
							if ((nResult = Client.ExecuteAbout()) == (int)ExitCodes.SUCCESSFULL)
							{
								Properties.Settings.Default.Save();
								Console.WriteLine(StringTable.HOST_CONFIGURED);
							}
							return nResult;
						}
						Console.WriteLine(StringTable.REQUIRED_URL);
						return (int)ExitCodes.ERROR_INVALID_OPERATION;
					}
				case Commands.SETPROVIDER:
					{
						String sProviderSetting = String.Empty;
						//Provider Config
						if (m_dictParameters.TryGetValue(PARAMETER_PROVIDER, out sProviderSetting))
						{
							// The provider is stored without any server check.
							Properties.Settings.Default.Provider = sProviderSetting;
							Properties.Settings.Default.Save();
							return (int)ExitCodes.SUCCESSFULL;
						}
						Console.WriteLine(StringTable.REQUIRED_PROVIDER);
						return (int)ExitCodes.ERROR_INVALID_OPERATION;
					}
				case Commands.SETLOGIN:
					{
						String userSetting = String.Empty;
						String passwordSetting = String.Empty;

						//Login Config
						if (m_dictParameters.TryGetValue(PARAMETER_USER, out userSetting) && m_dictParameters.TryGetValue(PARAMETER_PASSWORD, out passwordSetting))
						{
							// By this point CheckLoginCredentials has already replaced the
							// password with its hash. The saved value is therefore the hash, which
							// later runs reuse without hashing again.
							Properties.Settings.Default.UserName = userSetting;
							Properties.Settings.Default.Password = passwordSetting;
							Properties.Settings.Default.Save();
							return (int)ExitCodes.SUCCESSFULL;
						}
						Console.WriteLine(StringTable.NO_USER_OR_PASSWORD);
						return (int)ExitCodes.ERROR_INVALID_OPERATION;
					}
				case Commands.DELSETTINGS:
					// Clears the user name, password and provider, but leaves the saved URL as it
					// is.
					Properties.Settings.Default.UserName = String.Empty;
					Properties.Settings.Default.Password = String.Empty;
					Properties.Settings.Default.Provider = String.Empty;

					Properties.Settings.Default.Save();
					Console.WriteLine(StringTable.SETTINGS_DELETED);
					return (int)ExitCodes.SUCCESSFULL;
				case Commands.UNREGISTER:
					{
						UnregisterEventProvider unregisterArgs;
						if ((unregisterArgs = CheckUnregisterEventProviderParameters()) == null)
						{
							return (int)ExitCodes.ERROR_INVALID_ARGUMENT;
						}
						return Client.ExecuteUnregisterEventProvider(unregisterArgs);
					}
			}

			return (int)ExitCodes.SUCCESSFULL;
		}


		/// <summary>
		/// somewhat special handling for synchronous raise event, as this command returns an event status!
		/// If we search with the synchronized switch, we also want the ticket status instead...
		/// </summary>
		/// <returns>an event status code</returns>
		private int HandleRaiseCommand()
		{
			// check parameters for RaiseEvent
			RaiseEvent raiseEventArgs;
			int nResult = (int)ExitCodes.ERROR_UNKNOWN;

			if ((raiseEventArgs = CheckRaiseEventParameters()) == null)
			{
				return (int)ExitCodes.ERROR_INVALID_ARGUMENT;
			}
			// A non-negative result is treated below as the id of the new event.
			nResult = Client.ExecuteRaiseEvent(raiseEventArgs);

			if (!Synchronized || nResult < 0) // synchronized flag set=>get status
			{
				return nResult;
			}

			String eventIdStr;

			// set the eventId:
			if (!m_dictParameters.TryGetValue(PARAMETER_ID, out eventIdStr))
			{
				// Any id the user supplied is overwritten, so CheckGetEventStatusParameters takes
				// its numeric-id path for the new event.
				m_dictParameters.Add(PARAMETER_ID, nResult.ToString());
			}
			else
			{
				m_dictParameters[PARAMETER_ID] = nResult.ToString();
			}

			// get status with idRefer of the new event
			nResult = (int)ExitCodes.ERROR_UNKNOWN;

			// wait a second, this is we have to wait first before asking for an event status...
			System.Threading.Thread.Sleep(500);
			
			// try to get the status of the event for SyncTimeout seconds, then quit
			DateTime dtStart = DateTime.UtcNow;
			EventStatus eventStatus = null;
			// Polls until a result other than EVENT_NOTFOUND arrives or SyncTimeout seconds pass.
			// With SyncTimeout 5, the first query comes after 0.5 s and the rest about every
			// second for 5 s. With SyncTimeout 0 nothing is queried, so ERROR_UNKNOWN is returned.
			while (DateTime.UtcNow < dtStart.AddSeconds(Properties.Settings.Default.SyncTimeout))
			{
				nResult = Client.ExecuteGetEventStatus(CheckGetEventStatusParameters(), out eventStatus);
				if (nResult != (int)ExitCodes.EVENT_NOTFOUND) // still processing?
				{
					break;
				}

				// wait a sec
				System.Threading.Thread.Sleep(1000);
			}

			if (eventStatus != null && eventStatus.AlertsCreated > 0)
			{
				// Only the first alert is followed. Its id replaces the event id, so the
				// ticket-status check reads the alert id.
				m_dictParameters[PARAMETER_ID] = eventStatus.AlertIDs[0].ToString();
				// change nResult
				AlertStatus ticketStatus;
				nResult = Client.ExecuteGetAlertStatus(CheckGetTicketStatusParameters(), out ticketStatus);
				if (nResult >= 0)
				{
					nResult = ConvertAlertStatusToInt(ticketStatus);
				}
			}
			else if (eventStatus != null && nResult >= 0)
			{
				// When no alert was created, the event status itself is mapped to the result code.
				nResult = ConvertEventStatusToInt(eventStatus);
			}
			return nResult;
		}


		private int ExecuteGetEventStatus(GetEventStatus args)
		{
			EventStatus eventStatus;
			// The counts and alert ids are printed only when the call succeeds. A negative result
			// is returned unchanged.
			int nResult = Client.ExecuteGetEventStatus(args, out eventStatus);
			if (nResult >= 0)
			{
				nResult = ConvertEventStatusToInt(eventStatus);
				Console.WriteLine("Policies appied:{0}, Alerts created:{1}, delayed:{2}, duplicates:{3}", eventStatus.AppliedPolicies, eventStatus.AlertsCreated, eventStatus.AlertsDelayed, eventStatus.Duplicates);
				Console.WriteLine("Alert IDs: {0}", String.Join(";", eventStatus.AlertIDs));
			}

			return nResult;
		}

		/// <summary>
		/// Unknown strings map to EVENT_TRIGGERED, because default shares that case.
		/// </summary>
		private int ConvertEventStatusToInt(string strStatus)
		{
			switch (strStatus)
			{
				default:
				case "none":				return (int)ExitCodes.EVENT_TRIGGERED;
				case "rule_applied":		return (int)ExitCodes.EVENT_TRIGGERED;
				case "duplicate":			return (int)ExitCodes.EVENT_DUPLICATE;
				case "ticket_created":		return (int)ExitCodes.EVENT_ALERT_CREATED;
			}
		}

		private int ConvertEventStatusToInt(EventStatus status)
		{
			// Checks run in order. For example, AppliedPolicies 2, AlertsCreated 0 and Duplicates
			// 1 give EVENT_DUPLICATE, while AppliedPolicies 0 gives EVENT_TRIGGERED whatever the
			// other counts are.
			if (status.AppliedPolicies == 0)
			{
				return (int)ExitCodes.EVENT_TRIGGERED;
			}
			if (status.AlertsCreated == 0)
			{
				if (status.Duplicates > 0)
				{
					return (int)ExitCodes.EVENT_DUPLICATE;
				}
				else
				{
					return (int)ExitCodes.EVENT_TRIGGERED;
				}
			}
			else
			{
				return (int)ExitCodes.EVENT_ALERT_CREATED;
			}

		}


		/// <summary>
		/// Several server spellings map to the same code. For example, "acknowledged" and
		/// "accepted" both give ALERT_ACCEPTED.
		/// </summary>
		private int ConvertTicketStatusToInt(string strStatus)
		{
			switch (strStatus)
			{
				default:					return (int)ExitCodes.SUCCESSFULL;
				case "none":				return (int)ExitCodes.ALERT_INITIATED;
				case "accepted":
				case "acknowledged":		return (int)ExitCodes.ALERT_ACCEPTED;
				case "open":				return (int)ExitCodes.ALERT_OPEN;
				case "closed":				
				case "resolved":			return (int)ExitCodes.ALERT_CLOSED;
				case "unanswered":			
				case "no_reply":			return (int)ExitCodes.ALERT_UNANSWERED;
				case "canceled": 			return (int)ExitCodes.ALERT_CANCELED;
				case "forwarded":			return (int)ExitCodes.ALERT_FORWARDED;
				case "error":				return (int)ExitCodes.ALERT_ERROR;
				case "failed":				return (int)ExitCodes.ALERT_FAILED;
				case "notaccepted":			
				case "declined":			return (int)ExitCodes.ALERT_DECLINED;
			}
		}

		/// <summary>
		/// Unlisted statuses map to Successful. Canceling and Canceled share one code. The three
		/// failure statuses map to the ALERT_DECLINED..ALERT_ERROR range, which Program still reports as an alarm
		/// status rather than an error.
		/// </summary>
		private int ConvertAlertStatusToInt(AlertStatus status)
		{
			switch(status)
			{
				default:							return (int)ExitCodes.SUCCESSFULL;
				case AlertStatus.None:				return (int)ExitCodes.ALERT_INITIATED;
				case AlertStatus.Accepted:			return (int)ExitCodes.ALERT_ACCEPTED;
				case AlertStatus.Open:				return (int)ExitCodes.ALERT_OPEN;
				case AlertStatus.Closed:			return (int)ExitCodes.ALERT_CLOSED;
				case AlertStatus.Unanswered:		return (int)ExitCodes.ALERT_UNANSWERED;
				case AlertStatus.Canceled:			return (int)ExitCodes.ALERT_CANCELED;
				case AlertStatus.Canceling:			return (int)ExitCodes.ALERT_CANCELED;
				case AlertStatus.Forwarded:			return (int)ExitCodes.ALERT_FORWARDED;
				case AlertStatus.Error:				return (int)ExitCodes.ALERT_ERROR;
				case AlertStatus.Failed:			return (int)ExitCodes.ALERT_FAILED;
				case AlertStatus.NotAccepted:		return (int)ExitCodes.ALERT_DECLINED;
			}
		}
		#endregion

		#region Help
		private void WriteHelpText()
		{
			Console.WriteLine(StringTable.HelpText);
		}
		#endregion

		#region Check parameters

		
		/// <summary>
		/// Must run before any Check* helper. It fills in the user, password and provider from
		/// saved settings when they were not supplied and the setting is not empty.
		/// </summary>
		private void CheckLoginCredentials()
		{
			// Valid login credentials were not supplied as parameter - use the local settings 
			String user;
			if (!m_dictParameters.TryGetValue(PARAMETER_USER, out user))
			{
				if (!Properties.Settings.Default.UserName.Equals(String.Empty))
				{
					m_dictParameters.Add(PARAMETER_USER, Properties.Settings.Default.UserName);
				}

			}

			// try to encrypt the password if it was supplied
			String password;
			if (!m_dictParameters.TryGetValue(PARAMETER_PASSWORD, out password))
			{
				if(!Properties.Settings.Default.Password.Equals(String.Empty))
				{
					// The saved password was stored after hashing (see SETLOGIN), so it is added
					// as it is.
					m_dictParameters.Add(PARAMETER_PASSWORD, Properties.Settings.Default.Password);
				}
			}
			else
			{
				// A password given on the command line is hashed. A bare '-password' has a null
				// value, which ComputeHash returns as null.
				m_dictParameters[PARAMETER_PASSWORD] = ComputeHash(password);
			}

			// provider
			String provider;
			if (!m_dictParameters.TryGetValue(PARAMETER_PROVIDER, out provider))
			{
				if(!Properties.Settings.Default.Provider.Equals(String.Empty))
				{
					m_dictParameters.Add(PARAMETER_PROVIDER, Properties.Settings.Default.Provider);
				}
			}
		}

		private RaiseEvent CheckRaiseEventParameters()
		{
			String username;
			if (!m_dictParameters.TryGetValue(PARAMETER_USER, out username))
			{
				Console.WriteLine(StringTable.REQUIRED_USERNAME);
				return null;
			}

			String password;
			if (!m_dictParameters.TryGetValue(PARAMETER_PASSWORD, out password))
			{
				Console.WriteLine(StringTable.REQUIRED_PASSWORD);
				return null;
			}
			
			String providerName;
			if (!m_dictParameters.TryGetValue(PARAMETER_PROVIDER, out providerName))
			{
				Console.WriteLine(StringTable.REQUIRED_PROVIDER);
				return null;
			}

			String attach;
			if (!m_dictParameters.TryGetValue(PARAMETER_ATTACH, out attach))
			{
				attach = String.Empty;
			}

			String eventId;
			// search for event refer
			if (!m_dictParameters.TryGetValue(PARAMETER_ID, out eventId) &&
				!m_dictParameters.TryGetValue(PARAMETER_EXTID, out eventId))
			{
				// An id takes precedence over an extid. If neither is given, the event reference
				// is an empty string.
				eventId = String.Empty;	// no refer specified is okay
			}

			// The custom parameters collected after -params are passed through as they are.
			return new RaiseEvent(username, password, providerName, m_dictCustomParameters, attach, eventId);
		}

		private Reset CheckResetParameters()
		{
			String username, password, providerName;
			// Only one reference is filled: a non-empty id is parsed into nRefId and strExtId
			// stays null. Otherwise extid is required and nRefId stays 0.
			String strExtId = null, strRefId = null;
			String strDescription;
			int nRefId = 0;

			if (!m_dictParameters.TryGetValue(PARAMETER_USER, out username))
			{
				Console.WriteLine(StringTable.REQUIRED_USERNAME);
				return null;
			}

			if (!m_dictParameters.TryGetValue(PARAMETER_PASSWORD, out password))
			{
				Console.WriteLine(StringTable.REQUIRED_PASSWORD);
				return null;
			}

			// check event ID
			if (!m_dictParameters.TryGetValue(PARAMETER_ID, out strRefId) || String.IsNullOrEmpty(strRefId))
			{
				// one of them must be specified
				if (!m_dictParameters.TryGetValue(PARAMETER_EXTID, out strExtId) || String.IsNullOrEmpty(strExtId))
				{
					Console.WriteLine(StringTable.REQUIRED_ID_OR_EXTID);
					return null;
				}
			} 
			else if (!Int32.TryParse(strRefId, out nRefId))
			{
				Console.WriteLine(StringTable.ID_NOT_A_NUMBER);
				return null;
			}


			// Unlike the id check, an empty provider is rejected here as well as a missing one.
			if (!m_dictParameters.TryGetValue(PARAMETER_PROVIDER, out providerName) || String.IsNullOrEmpty(providerName))
			{
				Console.WriteLine(StringTable.REQUIRED_PROVIDER);
				return null;
			}

			// get description...
			if (!m_dictParameters.TryGetValue(PARAMETER_DESCRIPTION, out strDescription))
			{
				strDescription = "";
			}

			return new Reset(username, password, nRefId, strExtId, providerName, strDescription);
		}

		private CloseAlert CheckCloseAlertParameters()
		{
			String username, password;
			String strProviderName = null;
			String strAlarmRefId;
			String strDescription;
			int nAlarmRefId = 0;

			if (!m_dictParameters.TryGetValue(PARAMETER_USER, out username))
			{
				Console.WriteLine(StringTable.REQUIRED_USERNAME);
				return null;
			}

			if (!m_dictParameters.TryGetValue(PARAMETER_PASSWORD, out password))
			{
				Console.WriteLine(StringTable.REQUIRED_PASSWORD);
				return null;
			}

			// get alarm id
			if (!m_dictParameters.TryGetValue(PARAMETER_ID, out strAlarmRefId) || String.IsNullOrEmpty(strAlarmRefId))
			{
				// Closing needs a non-empty numeric alert id; an extid is not accepted here.
				Console.WriteLine(StringTable.REQUIRED_ID);
				return null;
			}
			// convert to integer
			if (!Int32.TryParse(strAlarmRefId, out nAlarmRefId))
			{
				Console.WriteLine(StringTable.ID_NOT_A_NUMBER);
				return null;
			}

			if (!m_dictParameters.TryGetValue(PARAMETER_PROVIDER, out strProviderName) ||
				String.IsNullOrEmpty(strProviderName))
			{
				Console.WriteLine(StringTable.REQUIRED_PROVIDER);
				return null;
			}

			// get description...
			if (!m_dictParameters.TryGetValue(PARAMETER_DESCRIPTION, out strDescription))
			{
				strDescription = "";
			}

			return new CloseAlert(username, password, nAlarmRefId, strProviderName, strDescription);
		}
	
		private RegisterEventProvider CheckRegisterEventProviderParameters()
		{
			String username;
			if (!m_dictParameters.TryGetValue(PARAMETER_USER, out username))
			{
				Console.WriteLine(StringTable.REQUIRED_USERNAME);
				return null;
			}

			String password;
			if (!m_dictParameters.TryGetValue(PARAMETER_PASSWORD, out password))
			{
				Console.WriteLine(StringTable.REQUIRED_PASSWORD);
				return null;
			}

			String providerName;
			if (!m_dictParameters.TryGetValue(PARAMETER_PROVIDER, out providerName))
			{
				Console.WriteLine(StringTable.REQUIRED_PROVIDER);
				return null;
			}


			String description;
			if (!m_dictParameters.TryGetValue(PARAMETER_DESCRIPTION, out description))
			{
				description = String.Empty;
			}

			String paramDefs;
			// This key exists only when '-params:value' was given; a bare -params starts custom
			// parsing instead.
			if (!m_dictParameters.TryGetValue(PARAMETER_PARAMS, out paramDefs))
			{
				paramDefs = String.Empty;
			}

			// Set raise event parameter definitions
			String eventId;
			if (!m_dictParameters.TryGetValue(PARAMETER_ID, out eventId))
			{
				eventId = String.Empty;
			}

			return new RegisterEventProvider(username, password, providerName, description, paramDefs, eventId);
		}

		private GetEventStatus CheckGetEventStatusParameters()
		{
			String username, password;
			String eventId, extId, providerName;
			// On the id path the provider stays null and is not checked. On the extid path refId
			// stays 0.
			eventId = extId = providerName = null;

			int refId = 0;

			if (!m_dictParameters.TryGetValue(PARAMETER_USER, out username))
			{
				Console.WriteLine(StringTable.REQUIRED_USERNAME);
				return null;
			}

			if (!m_dictParameters.TryGetValue(PARAMETER_PASSWORD, out password))
			{
				Console.WriteLine(StringTable.REQUIRED_PASSWORD);
				return null;
			}

			// check event ID
			if (!m_dictParameters.TryGetValue(PARAMETER_ID, out eventId) || String.IsNullOrEmpty(eventId))
			{
				// one of them must be specified
				if (!m_dictParameters.TryGetValue(PARAMETER_EXTID, out extId) || String.IsNullOrEmpty(extId))
				{
					Console.WriteLine(StringTable.REQUIRED_ID_OR_EXTID);
					return null;
				}
				// a provider must be specified in combination with the extId
				if (!m_dictParameters.TryGetValue(PARAMETER_PROVIDER, out providerName) || String.IsNullOrEmpty(providerName))
				{
					Console.WriteLine(StringTable.REQUIRED_PROVIDER);
					return null;
				}
			}
			// convert id to integer (only refId or eventId is used)
			else if (!Int32.TryParse(eventId, out refId))
			{
				Console.WriteLine(StringTable.ID_NOT_A_NUMBER);
				return null;
			}

			return new GetEventStatus(username, password, refId, extId, providerName);
		}

		private GetTicketStatus CheckGetTicketStatusParameters()
		{
			String username, password;
			String alarmId;
			int nId;

			if (!m_dictParameters.TryGetValue(PARAMETER_USER, out username))
			{
				Console.WriteLine(StringTable.REQUIRED_USERNAME);
				return null;
			}

			if (!m_dictParameters.TryGetValue(PARAMETER_PASSWORD, out password))
			{
				Console.WriteLine(StringTable.REQUIRED_PASSWORD);
				return null;
			}

			// GetTicketStatus requires a TicketID..
			if (!m_dictParameters.TryGetValue(PARAMETER_ID, out alarmId))
			{
				Console.WriteLine(StringTable.REQUIRED_ID);
				return null;
			}
			// A bare '-id' stores null, and Int32.TryParse fails on null, so it is reported as
			// ID_NOT_A_NUMBER.
			if (!Int32.TryParse(alarmId, out nId))
			{
				Console.WriteLine(StringTable.ID_NOT_A_NUMBER);
				return null;
			}

			return new GetTicketStatus(username, password, nId);
		}

		private UnregisterEventProvider CheckUnregisterEventProviderParameters()
		{
			String username;
			if (!m_dictParameters.TryGetValue(PARAMETER_USER, out username))
			{
				Console.WriteLine(StringTable.REQUIRED_USERNAME);
				return null;
			}

			String password;
			if (!m_dictParameters.TryGetValue(PARAMETER_PASSWORD, out password))
			{
				Console.WriteLine(StringTable.REQUIRED_PASSWORD);
				return null;
			}


			String providerName;
			if (!m_dictParameters.TryGetValue(PARAMETER_PROVIDER, out providerName))
			{
				Console.WriteLine(StringTable.REQUIRED_PROVIDER);
				return null;
			}

			return new UnregisterEventProvider(username, password, providerName);
		}
		#endregion

		/// <summary>
		/// converts a string to a MD5 Hash-String and after that into a SHA512 Hash-String
		/// </summary>
		/// <param name="strText">string to get the hashes from</param>
		/// <returns>disguised string</returns>
		static string ComputeHash(string strText)
		{
			// The 32-character MD5 hex string is hashed again with SHA-512, giving 128 lowercase
			// hex characters. A null input returns null.
			return ComputeSHA512Hash(ComputeMD5Hash(strText));

		}

		/// <summary>
		/// converts a string to a MD5 Hash-String
		/// </summary>
		/// <param name="strText">string to get the Hash from</param>
		/// <returns>disguised string</returns>
		static string ComputeMD5Hash(string strText)
		{
			if (strText == null)
			{
				return null;
			}
			// step 1, calculate MD5 hash from input
			MD5 md5 = System.Security.Cryptography.MD5.Create();
			byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(strText);
			byte[] hash = md5.ComputeHash(inputBytes);

			// step 2, convert byte array to hex string
			string strOut = "";
			for (int i = 0; i < hash.Length; i++)
			{
				// "x2" writes each byte as two lowercase hex digits; for example, byte 10 becomes
				// "0a".
				strOut += hash[i].ToString("x2");
			}
			return strOut;
		}

		/// <summary>
		/// converts a string to SHA512 Hash-String
		/// </summary>
		/// <param name="strText">string to get the hash from</param>
		/// <returns>disguised string</returns>
		static string ComputeSHA512Hash(string strText)
		{
			if (strText == null)
			{
				return null;
			}
			// step 1, calculate SHA-512 hash from input
			SHA512Managed SHA512 = new SHA512Managed();
			byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(strText);
			byte[] hash = SHA512.ComputeHash(inputBytes);

			// step 2, convert byte array to hex string
			string strOut = "";
			for (int i = 0; i < hash.Length; i++)
			{
				// SHA-512 yields 64 bytes, so the result is 128 hex characters.
				strOut += hash[i].ToString("x2");
			}
			return strOut;
		}
	}
}
