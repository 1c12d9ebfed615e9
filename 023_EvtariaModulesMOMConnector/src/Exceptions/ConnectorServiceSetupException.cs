using System;

namespace Evtaria.Modules.MOMConnector.Exceptions
{
    /// <summary>
    /// Thrown by the connector service at setup
    /// </summary>
    public class ConnectorServiceSetupException : ConnectorServiceException
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public ConnectorServiceSetupException()
        {
            // Setup errors default to ConnectorInstallError, replacing the UnknownError set by the
            // base constructor.
            ServiceStatus = ServiceStatuses.ConnectorInstallError;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public ConnectorServiceSetupException(string strMessage)
            : base(strMessage)
        {
            ServiceStatus = ServiceStatuses.ConnectorInstallError;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public ConnectorServiceSetupException(string strMessage, Exception exInnerException)
            : base(strMessage, exInnerException)
        {
            ServiceStatus = ServiceStatuses.ConnectorInstallError;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public ConnectorServiceSetupException(
            string strMessage,
            ServiceStatuses serviceStatus,
            Exception exInnerException)
            : base(strMessage, serviceStatus, exInnerException)
        {
        }
    }

    /// <summary>
    /// As the resolution state Id is stored within the Task Description of the 
    /// dNotify Alert APIs Subscription, the task description must not change except 
    /// with a fully deinstallation and new installation of the subscription.
    /// </summary>
    public class ResolutionStateExistsException: ConnectorServiceSetupException
    {
        /// <summary>
        /// The already used ResolutionState
        /// </summary>
        public byte ResolutionState { get; private set; }

        /// <summary>
        /// Ctor
        /// </summary>
        public ResolutionStateExistsException()
            : base()
        {
            // Assigned after the base constructor, so it replaces ConnectorInstallError.
            // ResolutionState stays 0 unless one of the last two constructors supplies it.
            ServiceStatus = ServiceStatuses.ResolutionStateAlreadyExists;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public ResolutionStateExistsException(string strMessage)
            : base(strMessage)
        {
            ServiceStatus = ServiceStatuses.ResolutionStateAlreadyExists;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public ResolutionStateExistsException(string strMessage, byte byteExistingResolutionState)
            : base(strMessage)
        {
            ServiceStatus = ServiceStatuses.ResolutionStateAlreadyExists;
            ResolutionState = byteExistingResolutionState;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public ResolutionStateExistsException(
            string strMessage,
            ServiceStatuses serviceStatus,
            byte byteExistingResolutionState)
            : base(strMessage)
        {
            // base(strMessage) first sets ConnectorInstallError, and the caller's status then
            // replaces it. No inner exception is kept here.
            ServiceStatus = serviceStatus;
            ResolutionState = byteExistingResolutionState;
        }
    }

    /// <summary>
    /// As the connector Id is stored within the Task Description of the 
    /// dNotify Alert APIs Subscription, the task description must not change except 
    /// with a fully deinstallation and new installation of the subscription.
    /// If the Connector Id would change to any new one, a task with the same description as an existing 
    /// one would be tried to create which will cause this exception.
    /// </summary>
    public class InvalidConnectorIDException : ConnectorServiceSetupException
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public InvalidConnectorIDException()
            : base()
        {
            // InvalidGuid replaces the ConnectorInstallError assigned by the base constructors.
            ServiceStatus = ServiceStatuses.InvalidGuid;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public InvalidConnectorIDException(string strMessage)
            : base(strMessage)
        {
            // The constructor taking an inner exception passes InvalidGuid down the chain instead
            // of assigning it afterwards.
            ServiceStatus = ServiceStatuses.InvalidGuid;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public InvalidConnectorIDException(string strMessage, Exception exInnerException)
            : base(strMessage, ServiceStatuses.InvalidGuid, exInnerException)
        {
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public InvalidConnectorIDException(
            string strMessage,
            ServiceStatuses serviceStatus,
            Exception exInnerException)
            : base(strMessage, serviceStatus, exInnerException)
        {
        }
    }

    /// <summary>
    /// If the version of the OpsMgr is not supported use this exception to inform about 
    /// the versions.
    /// </summary>
    public class UnsupportedOpsMgrVersion : ConnectorServiceSetupException
    {
        /// <summary>
        /// The major version number of the OpsMgr that is supported by the Connector Service.
        /// </summary>
        public string SupportedOpsMgrMajorVersion
        {
            // All four values stay empty strings when the parameterless constructor is used.
            get { return m_strSupportedOpsMgrMajorVersion; }
        }

        /// <summary>
        /// The minor version number of the OpsMgr that is supported by the Connector Service.
        /// </summary>
        public string SupportedOpsMgrMinorVersion
        {
            get { return m_strSupportedOpsMgrMinorVersion; }
        }

        /// <summary>
        /// The major version number of the available OpsMgr.
        /// </summary>
        public string AvailableOpsMgrMajorVersion
        {
            get { return m_strAvailableOpsMgrMajorVersion; }
        }

        /// <summary>
        /// The minor version number of the available OpsMgr.
        /// </summary>
        public string AvailableOpsMgrMinorVersion
        {
            get { return m_strAvailableOpsMgrMinorVersion; }
        }

        // ==========================================================
        // Members
        //
        private readonly string m_strSupportedOpsMgrMajorVersion = string.Empty;
        private readonly string m_strSupportedOpsMgrMinorVersion = string.Empty;
        private readonly string m_strAvailableOpsMgrMajorVersion = string.Empty;
        private readonly string m_strAvailableOpsMgrMinorVersion = string.Empty;

        /// <summary>
        /// Ctor
        /// </summary>
        public UnsupportedOpsMgrVersion()
            : base()
        {
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public UnsupportedOpsMgrVersion(
            string strSupportedMajorVersion,
            string strSupportedMinorVersion,
            string strAvailableMajorVersion,
            string strAvailableMinorVersion)
            : base()
        {
            // The strings are stored as given. No parsing or comparison happens here.
            m_strSupportedOpsMgrMajorVersion = strSupportedMajorVersion;
            m_strSupportedOpsMgrMinorVersion = strSupportedMinorVersion;
            m_strAvailableOpsMgrMajorVersion = strAvailableMajorVersion;
            m_strAvailableOpsMgrMinorVersion = strAvailableMinorVersion;

            // Only this constructor sets Unsupported_Version. The parameterless one keeps
            // ConnectorInstallError from its base.
            ServiceStatus = ServiceStatuses.Unsupported_Version;
        }
    }

    /// <summary>
    /// Problem while ED Connector installation
    /// </summary>
    public class ConnectorInstallationException : ConnectorServiceSetupException
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public ConnectorInstallationException()
        {
            // Same status as ConnectorServiceSetupException, so callers can tell the two apart
            // only by type.
            ServiceStatus = ServiceStatuses.ConnectorInstallError;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public ConnectorInstallationException(string strMessage)
            : base(strMessage)
        {
            ServiceStatus = ServiceStatuses.ConnectorInstallError;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public ConnectorInstallationException(string strMessage, Exception exInnerException)
            : base(strMessage, ServiceStatuses.ConnectorInstallError, exInnerException)
        {
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public ConnectorInstallationException(
            string strMessage,
            ServiceStatuses serviceStatus,
            Exception exInnerException)
            : base(strMessage, serviceStatus, exInnerException)
        {
        }
    }
}
