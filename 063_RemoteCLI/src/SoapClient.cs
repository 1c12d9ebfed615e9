using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Security;

using RemoteCLI.Evtaria.EAWebService.EventProviderAPI;
using RemoteCLI.CommandParameters;

namespace RemoteCLI
{
	/// <summary>
	/// Calls the event provider web service over SOAP. Connect opens a channel to the configured
	/// address (the endpoint "EventProviderAPIWSSoap" of the configuration file); each Execute
	/// method makes one call and returns an exit code, or the id the service answers with.
	/// </summary>
	class SoapClient
	{
		private const string ENDPOINT_CONFIGURATION_NAME = "EventProviderAPIWSSoap";

		private ChannelFactory<EventProviderAPIWSSoap> m_Factory;
		private EventProviderAPIWSSoap m_Channel;

		/// <summary>
		/// Connects to the address of the settings.
		/// </summary>
		public int Connect()
		{
			return Connect(Properties.Settings.Default.EAWebServiceURL);
		}

		/// <summary>
		/// Connects to the given address, e.g. a reverse proxy's. No call is made yet, so an
		/// unreachable host shows at the first command.
		/// </summary>
		public int Connect(string strUri)
		{
			Uri uri;
			if (String.IsNullOrEmpty(strUri) || !Uri.TryCreate(strUri, UriKind.Absolute, out uri))
			{
				Console.WriteLine(StringTable.REQUIRED_URL);
				return (int)ExitCodes.ERROR_CONFIGURATION;
			}

			try
			{
				Disconnect();
				m_Factory = new ChannelFactory<EventProviderAPIWSSoap>(ENDPOINT_CONFIGURATION_NAME, new EndpointAddress(uri));
				m_Channel = m_Factory.CreateChannel();
				return (int)ExitCodes.SUCCESSFULL;
			}
			catch (InvalidOperationException ex)
			{
				Console.WriteLine(ex.Message);
				return (int)ExitCodes.ERROR_CONFIGURATION;
			}
		}

		public void Disconnect()
		{
			if (m_Factory != null)
			{
				m_Factory.Abort();
				m_Factory = null;
				m_Channel = null;
			}
		}

		public int ExecuteAbout()
		{
			return Execute(() =>
			{
				Console.WriteLine(m_Channel.About(new AboutRequest()).AboutResult);
				return (int)ExitCodes.SUCCESSFULL;
			});
		}

		public int ExecuteRegisterEventProvider(RegisterEventProvider args)
		{
			List<EventParameterDefinition> listDefinitions = new List<EventParameterDefinition>();
			foreach (string strName in args.ParameterDefinitions.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				listDefinitions.Add(new EventParameterDefinition() { Name = strName.Trim(), DisplayName = strName.Trim(), Description = "" });
			}

			return Execute(() => m_Channel.RegisterEventProvider(new RegisterEventProviderRequest()
				{
					Username = args.UserName,
					Password = args.Password,
					ProviderName = args.Provider,
					ProviderDescription = args.Description,
					EventParameters = listDefinitions.ToArray(),
					ResponseURI = args.ResponseURI
				}).RegisterEventProviderResult);
		}

		public int ExecuteUnregisterEventProvider(UnregisterEventProvider args)
		{
			return Execute(() =>
			{
				m_Channel.UnregisterEventProvider(new UnregisterEventProviderRequest() { Username = args.UserName, Password = args.Password, ProviderName = args.Provider });
				return (int)ExitCodes.SUCCESSFULL;
			});
		}

		/// <summary>
		/// Raises the event and returns its id. The attachment file is sent Base64 encoded under
		/// its file name.
		/// </summary>
		public int ExecuteRaiseEvent(RaiseEvent args)
		{
			List<EventParameter> listParameters = new List<EventParameter>();
			foreach (KeyValuePair<string, string> parameter in args.EventParameters)
			{
				listParameters.Add(new EventParameter() { Name = parameter.Key, Value = parameter.Value });
			}

			List<Attachment> listAttachments = new List<Attachment>();
			if (!String.IsNullOrEmpty(args.Attachment))
			{
				if (!File.Exists(args.Attachment))
				{
					Console.WriteLine("File not found: {0}", args.Attachment);
					return (int)ExitCodes.ERROR_INVALID_ARGUMENT;
				}
				listAttachments.Add(new Attachment()
				{
					Location = Path.GetFileName(args.Attachment),
					Encoding = AttachmentEncoding.Base64,
					Value = Convert.ToBase64String(File.ReadAllBytes(args.Attachment))
				});
			}

			return Execute(() => m_Channel.RaiseEvent(new RaiseEventRequest()
				{
					Username = args.UserName,
					Password = args.Password,
					ProviderName = args.Provider,
					EventParameters = listParameters.ToArray(),
					EventAttachments = listAttachments.ToArray(),
					ExternalID = args.ExternalID
				}).RaiseEventResult);
		}

		public int ExecuteResetEvent(Reset args)
		{
			return Execute(() =>
			{
				m_Channel.ResetEvent(new ResetEventRequest()
				{
					Username = args.UserName,
					Password = args.Password,
					ProviderName = args.Provider,
					EventID = args.EventID,
					ExternalEventID = args.ExternalID,
					Description = args.Description
				});
				return (int)ExitCodes.SUCCESSFULL;
			});
		}

		public int ExecuteCloseAlert(CloseAlert args)
		{
			return Execute(() =>
			{
				m_Channel.CloseAlert(new CloseAlertRequest()
				{
					Username = args.UserName,
					Password = args.Password,
					ProviderName = args.Provider,
					AlertID = args.AlertID,
					Description = args.Description
				});
				return (int)ExitCodes.SUCCESSFULL;
			});
		}

		/// <summary>
		/// An event the service does not know (yet) gives EVENT_NOTFOUND, the code a synchronous
		/// raise keeps polling on.
		/// </summary>
		public int ExecuteGetEventStatus(GetEventStatus args, out EventStatus eventStatus)
		{
			EventStatus status = null;
			int nResult = Execute(() =>
			{
				status = m_Channel.GetEventStatus(new GetEventStatusRequest()
				{
					Username = args.UserName,
					Password = args.Password,
					EventID = args.EventID,
					ProviderName = args.Provider,
					ExternalEventID = args.ExternalID
				}).GetEventStatusResult;
				if (status == null || status.StatusCode < 0)
				{
					Console.WriteLine(status == null ? "" : status.StatusDescription);
					status = null;
					return (int)ExitCodes.EVENT_NOTFOUND;
				}
				return (int)ExitCodes.SUCCESSFULL;
			});
			eventStatus = status;
			return nResult;
		}

		public int ExecuteGetAlertStatus(GetTicketStatus args, out AlertStatus alertStatus)
		{
			AlertStatus status = AlertStatus.None;
			int nResult = Execute(() =>
			{
				status = m_Channel.GetAlertStatus(new GetAlertStatusRequest() { Username = args.UserName, Password = args.Password, AlertID = args.AlertID }).GetAlertStatusResult.Status;
				return (int)ExitCodes.SUCCESSFULL;
			});
			alertStatus = status;
			return nResult;
		}

		/// <summary>
		/// Makes the call and turns the failures into exit codes: a SOAP fault (the service
		/// refused the call) is printed with its message.
		/// </summary>
		private int Execute(Func<int> call)
		{
			if (m_Channel == null)
			{
				return (int)ExitCodes.ERROR_SOAP_CONNECTION;
			}
			try
			{
				return call();
			}
			catch (FaultException ex)
			{
				Console.WriteLine(ex.Message);
				return (int)ExitCodes.ERROR_FAULT_EXCEPTION;
			}
			catch (MessageSecurityException ex)
			{
				Console.WriteLine(ex.Message);
				return (int)ExitCodes.ERROR_UNAUTHORIZED;
			}
			catch (EndpointNotFoundException ex)
			{
				Console.WriteLine(ex.Message);
				return (int)ExitCodes.ERROR_HOST_UNREACHABLE;
			}
			catch (ProtocolException ex)
			{
				Console.WriteLine(ex.Message);
				return (int)ExitCodes.ERROR_SOAP_INVALID;
			}
			catch (CommunicationException ex)
			{
				Console.WriteLine(ex.Message);
				return (int)ExitCodes.ERROR_SOAP_CONNECTION;
			}
			catch (TimeoutException ex)
			{
				Console.WriteLine(ex.Message);
				return (int)ExitCodes.ERROR_HOST_UNREACHABLE;
			}
		}
	}
}
