/*
 * Adapts the connector lifecycle to a ConnectorService2007Proxy, which is built lazily from a
 * settings object filled from this class's configuration properties and from app settings.
 * Configuration setters write through to the proxy's settings. Installation is judged only by
 * whether ConnectorID is set, and installing asks the proxy for a new ID. Initialize,
 * Uninitialize, PullAlerts and UpdateAlerts delegate to the proxy, passing the forwarding and
 * update callbacks by ref. Failures are wrapped in connector exceptions, and service faults get a
 * formatted message.
 */
using System;
using System.Configuration;
using System.ServiceModel;
using Evtaria.Modules.MOMConnector.Alerts;
using Evtaria.Modules.MOMConnector.Exceptions;

namespace Evtaria.Modules.MOMConnector.ConnectorFrameworkServices.OpsMgr2007
{
	public class ConnectorService2007 : ConnectorService
	{
		#region Private Fields Configuration
		private string m_strWebServiceUrl = string.Empty;
		private string m_strWebSrvSpn = string.Empty;
		private string m_strWebServiceUpn = string.Empty;
		private string m_strLanguageCode = string.Empty;
		private const String SUPPORTED_MINOR_VERSION = "0";
		private const String SUPPORTED_MAJOR_VERSION = "6";
		private int m_nMaxAnnotationLength = 2000;
		private int m_nAlertUpdateTolerance = 110;
		/// <summary>
		/// Stays -1 unless the RecycleConnectionPullAlerts app setting is present; a value that
		/// does not parse as an integer makes TryParse set it to 0.
		/// </summary>
		private int m_nRecycleConnectionInterval = -1;
		#endregion // Private Fields

		private ConnectorService2007Proxy m_connectorServiceProxy;
		#region Public Fields
		/// <summary>
		/// Set from the ReinitializeConnectionOnClose app setting; a value that does not parse as a
		/// boolean leaves false.
		/// </summary>
		private bool m_bReinitializeConnectionOnClose;
		#endregion //Public Fields

		#region Properties

		#region Getter
		private ConnectorService2007Proxy ConnectorServiceProxy
		{
			get
			{
				if (m_connectorServiceProxy == null)
				{
					// Captures property values as they are on first access. Because the
					// configuration setters call this getter, the first setter to run builds the
					// proxy, and later changes reach it only through the setters and
					// ConnectorIDChanged.
					var settings = new ConnectorService2007Settings(ConnectorID)
					{
						AlertUpdateTolerance = AlertUpdateTolerance,
						BatchSize = BatchSize,
						LanguageCodes = LanguageCode,
						WebServiceSPN = WebServiceSpn,
						WebServiceUPN = WebServiceUpn,
						WebServiceURL = WebServiceUrl,
						RecycleConnectionInterval = m_nRecycleConnectionInterval,
						ReinitializeConnectionOnClose = m_bReinitializeConnectionOnClose,
						MaxAnnotationLength = MaxAnnotationLength
					};

					// Initialize and InstallConnector assign SubService.Logger again before their
					// calls.
					m_connectorServiceProxy = new ConnectorService2007Proxy(settings)
					{
						Logger = SubService.Logger
					};
				}
				return m_connectorServiceProxy;
			}
		}
		#endregion // Getter

		/// <summary>
		/// True only when the VerboseLogging app setting is exactly "1"; a missing setting, any
		/// other value or a configuration read error gives false.
		/// </summary>
		public bool VerboseLogging
		{
			get
			{
				try
				{
					string strVerboseLogging = ConfigurationManager.AppSettings["VerboseLogging"];
					if (strVerboseLogging != null)
					{
						if (strVerboseLogging.Equals("1"))
							return true;
					}
					return false;
				}
				catch
				{
					return false;
				}
			}
		}

		#region Configuration
		/// <summary>
		/// The number of alerts to retrieve in a batch.
		/// If (-1) is specified, all available alerts will be retrieved.
		/// </summary>
		public int BatchSize
		{
			// Example: "50" gives 50; a missing setting gives -1, and a non-numeric value throws
			// inside the try and also gives -1. The value is read once, when the proxy is built.
			get
			{
				try
				{
					int nBatchSize = -1;
					string strBatch = ConfigurationManager.AppSettings["BatchSize"];
					if (strBatch != null)
					{
						nBatchSize = Int32.Parse(strBatch);
					}
					return nBatchSize;
				}
				catch
				{
					return -1;
				}
			}
		}
		/// <summary>
		/// Subscribed in the constructor to OnConnectorIDChanged, so the proxy's settings follow a
		/// new connector ID; the call creates the proxy if needed.
		/// </summary>
		public void ConnectorIDChanged(Guid newGuid)
		{
			ConnectorServiceProxy.Settings.ConnectorId = newGuid;
		}


		[ConfigurationParam]
		public String WebServiceUrl
		{
			get
			{
				return m_strWebServiceUrl;
			}
			set
			{
				m_strWebServiceUrl = value;
				// Stores the value and copies it into the proxy's settings, creating the proxy on
				// first set.
				ConnectorServiceProxy.Settings.WebServiceURL = m_strWebServiceUrl;
			}
		}

		[ConfigurationParam]
		public String WebServiceSpn
		{
			get
			{
				return m_strWebSrvSpn;
			}
			set
			{
				m_strWebSrvSpn = value;
				ConnectorServiceProxy.Settings.WebServiceSPN = m_strWebSrvSpn;
			}
		}

		[ConfigurationParam]
		public String WebServiceUpn
		{
			get
			{
				return m_strWebServiceUpn;
			}
			set
			{
				m_strWebServiceUpn = value;
				ConnectorServiceProxy.Settings.WebServiceUPN = m_strWebServiceUpn;
			}
		}

		[ConfigurationParam]
		public String LanguageCode
		{
			get
			{
				return m_strLanguageCode;
			}
			set
			{
				m_strLanguageCode = value;
				ConnectorServiceProxy.Settings.LanguageCodes = m_strLanguageCode;
			}
		}

		[ConfigurationParam]
		public int MaxAnnotationLength
		{
			get
			{
				return m_nMaxAnnotationLength;
			}
			set
			{
				m_nMaxAnnotationLength = value;
				ConnectorServiceProxy.Settings.MaxAnnotationLength = m_nMaxAnnotationLength;
			}
		}

		#endregion // Configuration

		public override string SupportedOpsMgrMajorVersion
		{
			get { return SUPPORTED_MAJOR_VERSION; }
		}

		public override string SupportedOpsMgrMinorVersion
		{
			get { return SUPPORTED_MINOR_VERSION; }
		}

		[ConfigurationParam]
		public int AlertUpdateTolerance
		{
			get
			{
				return m_nAlertUpdateTolerance;
			}
			set
			{
				m_nAlertUpdateTolerance = value;
				ConnectorServiceProxy.Settings.AlertUpdateTolerance = m_nAlertUpdateTolerance;
			}
		}
		#endregion // Properties

		#region CTOR
		/// <summary>
		/// Reads the recycle interval and the reinitialize flag from app settings before any
		/// property can build the proxy, so the proxy's settings include them.
		/// </summary>
		public ConnectorService2007()
		{
			// hook up a callback
			OnConnectorIDChanged += ConnectorIDChanged;
			string recycleInterval = ConfigurationManager.AppSettings["RecycleConnectionPullAlerts"];
			if (!String.IsNullOrEmpty(recycleInterval))
			{
				Int32.TryParse(recycleInterval, out m_nRecycleConnectionInterval);
			}

			string reInitializeConnectionOnClose = ConfigurationManager.AppSettings["ReinitializeConnectionOnClose"];
			if (!String.IsNullOrEmpty(reInitializeConnectionOnClose))
			{
				bool.TryParse(reInitializeConnectionOnClose, out m_bReinitializeConnectionOnClose);
			}
		}
		#endregion // CTOR

		#region Methods
		/// <summary>
		/// Installs when no ConnectorID is set. ConnectorInstallationException passes through
		/// unchanged; every other exception is wrapped in one.
		/// </summary>
		public override void Setup()
		{
			try
			{
				DetermineInstallationStatus();
				if (InstallationState == ConnectorInstallationStates.Uninstalled)
				{
					InstallConnector();
				}

				// check installation state to be sure install was successful
				if (InstallationState != ConnectorInstallationStates.Installed)
				{
					throw new ConnectorInstallationException("The connector could not be installed in OpsMgr.");
				}
			}
			catch (ConnectorInstallationException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new ConnectorInstallationException("Error while installing connector.", ex);
			}
		}
		public override void Initialize()
		{
			try
			{
				if (InstallationState != ConnectorInstallationStates.Installed)
				{
					throw new ConnectorServiceSetupException("A connector cannot be initialized before it was installed in OpsMgs. Please call Setup() first.");
				}

				// A second Initialize after success does nothing.
				if (IsInitialized)
				{
					return;
				}
				else
				{
					ConnectorServiceProxy.Logger = SubService.Logger;
					ConnectorServiceProxy.Initialize();
					IsInitialized = true;
				}
			}
			catch (FaultException e)
			{
				// Service faults are wrapped with the formatted server-error text; all other
				// errors get a generic message.
				throw new ConnectorInitializationException(String.Format(StringTable.LOG_ERROR_GENERIC_UNEXPECTED_SERVER, e.ToString()), e);
			}
			catch (Exception e)
			{
				throw new ConnectorInitializationException("Error while initializing the connector.", e);
			}
		}

		public override void Uninitialize()
		{
			try
			{
				// Does nothing unless initialized; the flag is cleared only after the proxy call
				// succeeds.
				if (!IsInitialized)
				{
					return;
				}

				ConnectorServiceProxy.Uninitialize();
				IsInitialized = false;
			}
			catch (FaultException e)
			{
				throw new ConnectorInitializationException(String.Format(StringTable.LOG_ERROR_GENERIC_UNEXPECTED_SERVER, e.ToString()), e);
			}
			catch (Exception e)
			{
				throw new ConnectorInitializationException("Error while uninitializing the connector.", e);
			}
		}


		/// <summary>
		/// The proxy both forwards and acknowledges, so this method only checks the state and
		/// passes the two forwarding handlers by ref.
		/// </summary>
		public override int PullAlerts()
		{
			try
			{
				if (!IsInitialized)
				{
					throw new ConnectorServiceInvalidStatusException("The ConnectorService is not initialized.");
				}

				// the new connector web service acts like an iterator.
				// therefore the processing of new and updated alerts must occur in one method,
				// i.e. the forwarding and acking is hidden from this class

				return ConnectorServiceProxy.PullAlerts(ref OnForwardNewAlerts, ref OnForwardUpdatedAlerts);
			}
			catch (FaultException e)
			{
				// A service fault is wrapped as an initialization error here; other failures
				// become ConnectorServiceException.
				throw new ConnectorInitializationException(String.Format(StringTable.LOG_ERROR_GENERIC_UNEXPECTED_SERVER, e.ToString()), e);
			}
			catch (Exception e)
			{
				throw new ConnectorServiceException("Error while pulling alerts.", e);
			}
		}
		public override void UpdateAlerts(AlertOpsMgr[] arrayAlerts)
		{
			try
			{
				// Null or empty input returns without touching the proxy.
				if (arrayAlerts == null || arrayAlerts.Length == 0)
				{
					return;
				}

				ConnectorServiceProxy.UpdateAlerts(arrayAlerts, ref OnAlertUpdateSuccessful, ref OnAlertUpdateFailed);
				return;
			}
			catch (FaultException e)
			{
				throw new ConnectorInitializationException(String.Format(StringTable.LOG_ERROR_GENERIC_UNEXPECTED_SERVER, e.ToString()), e);
			}
			catch (Exception e)
			{
				throw new ConnectorServiceException("Error while updating alerts.", e);
			}
		}

		public override void Remove()
		{
			throw new Exception("The method or operation is not implemented.");
		}
		public override AlertOpsMgr GetNewAlertObject()
		{
			// Gives callers the alert type used with this connector.
			return new AlertOpsMgr2007();

		}


		/// <summary>
		/// Treats any non-empty ConnectorID as installed, without asking the server; Guid.Empty
		/// means Uninstalled.
		/// </summary>
		private void DetermineInstallationStatus()
		{
			m_InstallationState = ConnectorInstallationStates.Unknown;
			if (ConnectorID != Guid.Empty)
			{
				// We got a GUID assume installed

				m_InstallationState = ConnectorInstallationStates.Installed;
				return;
			}

			m_InstallationState = ConnectorInstallationStates.Uninstalled;
		}

		private void InstallConnector()
		{
			try
			{
				ConnectorServiceProxy.Logger = SubService.Logger;
				// Passes only the connector name, and the proxy returns the ID.
				ConnectorID = ConnectorServiceProxy.InstallConnector(ConnectorName);
				if (ConnectorID == Guid.Empty)
				{
					// Thrown inside the try, but it is not a FaultException, so it reaches Setup,
					// which rethrows it unchanged.
					throw new ConnectorInstallationException("The received GUID from the MCF was empty.");
				}

				if (OnConnectorIDReceived != null)
				{
					OnConnectorIDReceived(ConnectorID);
				}

				m_InstallationState = ConnectorInstallationStates.Installed;
			}
			catch (FaultException e)
			{
				// Only service faults are wrapped here; other exceptions reach Setup, which wraps
				// them as installation errors.
				throw new MOMConnectorException(String.Format(StringTable.LOG_ERROR_GENERIC_UNEXPECTED_SERVER, e.ToString()),
												e);
			}
		}

		#endregion // Methods
	}
}
