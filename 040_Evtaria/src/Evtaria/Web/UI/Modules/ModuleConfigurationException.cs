using System;
using Resources;

namespace Evtaria.Web.UI.Modules
{
    /// <summary>
    /// A module's configuration could not be read or written. The message for the user and its
    /// title are chosen from the kind of error.
    /// </summary>
    public class ModuleConfigurationException : Exception
    {
        public enum ConfigExceptionTypes
        {
            Unknown = 0,
            ComponentManagerNull,
            ComponentManagerTimeout,
            ComponentManagerGeneralError,
            ComponentManagerNoDataReturned,
            ConfigTimeout,
            ConfigGeneralError,
            ConfigUnspecifiedGeneralError,
            ConfigListNullForSubService,
            ConfigSubServiceNotFound,
            ModuleNotInitialized,
            ModuleDoesNotExist,
            ModuleConfigItemDoesNotExist,
            ModuleConfigItemServiceIdNotAvailableOrInvalid,
            ModuleSettingsNotAvailable,
            SOAPTemplateNotDeleted,
            UnableToDeterminePushDevice,
            WorkloadManagerNotLicensed,
        }

        public ConfigExceptionTypes ExceptionType { get; private set; }

        public ModuleUIInfo Module { get; private set; }

        /// <summary>
        /// The id of the configuration item or service that the error is about, if any.
        /// </summary>
        public string InfoId { get; private set; }

        public string ErrorInfo { get; private set; }

        public ModuleConfigurationException(ConfigExceptionTypes exceptionType, ModuleUIInfo module = null, string errorInfo = null)
            : base(GetDefaultMessage(exceptionType, module?.ModuleName, errorInfo))
        {
            ExceptionType = exceptionType;
            Module = module;
            ErrorInfo = errorInfo;
        }

        public ModuleConfigurationException(ConfigExceptionTypes exceptionType, int nInfoId)
            : this(exceptionType, nInfoId.ToString())
        {
        }

        public ModuleConfigurationException(ConfigExceptionTypes exceptionType, Guid serviceId)
            : this(exceptionType, serviceId.ToString())
        {
        }

        private ModuleConfigurationException(ConfigExceptionTypes exceptionType, string strInfoId)
            : base(GetDefaultMessage(exceptionType, strInfoId, null))
        {
            ExceptionType = exceptionType;
            InfoId = strInfoId;
        }

        private static string GetDefaultMessage(ConfigExceptionTypes exceptionType, string strSubject, string strErrorInfo)
        {
            return string.Format("Module configuration error {0} for '{1}'{2}", exceptionType, strSubject ?? "null",
                string.IsNullOrEmpty(strErrorInfo) ? "." : ": " + strErrorInfo);
        }

        private string ModuleDisplayName
        {
            get { return Module != null ? Module.DisplayName : InfoId; }
        }

        /// <summary>
        /// The text shown to the user.
        /// </summary>
        public string UserMessage
        {
            get
            {
                switch (ExceptionType)
                {
                    case ConfigExceptionTypes.ComponentManagerNull:
                        return UserMessages.ERROR_CONFIG_EA_SERVER_NOT_INITIALIZED;
                    case ConfigExceptionTypes.ComponentManagerTimeout:
                        return UserMessages.ERROR_CONFIG_TIMEOUT_KERNEL;
                    case ConfigExceptionTypes.ComponentManagerGeneralError:
                        return UserMessages.ERROR_CONFIG_EA_SERVER_COMM;
                    case ConfigExceptionTypes.ComponentManagerNoDataReturned:
                        return UserMessages.ERROR_CONFIG_EA_SERVER_NORESPONSE;
                    case ConfigExceptionTypes.ConfigTimeout:
                        return string.Format(UserMessages.ERROR_CONFIG_MODULE_TIMEOUT, ModuleDisplayName);
                    case ConfigExceptionTypes.ConfigGeneralError:
                        return string.Format(UserMessages.ERROR_CONFIG_MODULE_COMM, ModuleDisplayName, ErrorInfo);
                    case ConfigExceptionTypes.ConfigUnspecifiedGeneralError:
                        return string.Format(UserMessages.ERROR_CONFIG_MODULE_COMM_UNKNOWN, ModuleDisplayName);
                    case ConfigExceptionTypes.ModuleNotInitialized:
                        return ModuleDisplayName != null ? string.Format(UserMessages.ERROR_CONFIG_MODULE_NOT_INITIALIZED, ModuleDisplayName) : UserMessages.ERROR_CONFIG_MODULE_NOT_INITIALIZED_UNKNOWN;
                    case ConfigExceptionTypes.ConfigListNullForSubService:
                    case ConfigExceptionTypes.ConfigSubServiceNotFound:
                    case ConfigExceptionTypes.ModuleDoesNotExist:
                    case ConfigExceptionTypes.ModuleConfigItemDoesNotExist:
                    case ConfigExceptionTypes.ModuleConfigItemServiceIdNotAvailableOrInvalid:
                        return string.Format(UserMessages.ERROR_CONFIG_MODULE_SUBSERVICE_NOT_EXISTS, ModuleDisplayName);
                    case ConfigExceptionTypes.SOAPTemplateNotDeleted:
                        return UserMessages.ERROR_CONFIG_SOAP_TEMPLATE_NOT_DELETED;
                    case ConfigExceptionTypes.WorkloadManagerNotLicensed:
                        return UserMessages.ERROR_CONFIG_WORKLOADMGR_NOT_LICENSED;
                    default:
                        return string.IsNullOrEmpty(ErrorInfo) ? UserMessages.ERROR_CONFIG_LOAD : ErrorInfo;
                }
            }
        }

        public string UserMessageTitle
        {
            get
            {
                switch (ExceptionType)
                {
                    case ConfigExceptionTypes.ComponentManagerTimeout:
                    case ConfigExceptionTypes.ComponentManagerNoDataReturned:
                        return UserMessages.ERROR_CONFIG_TITLE_NORESPONSE;
                    case ConfigExceptionTypes.ConfigTimeout:
                        return UserMessages.ERROR_CONFIG_MODULE_TIMEOUT_TITLE;
                    case ConfigExceptionTypes.ConfigListNullForSubService:
                    case ConfigExceptionTypes.ConfigSubServiceNotFound:
                    case ConfigExceptionTypes.ModuleDoesNotExist:
                    case ConfigExceptionTypes.ModuleConfigItemDoesNotExist:
                    case ConfigExceptionTypes.ModuleConfigItemServiceIdNotAvailableOrInvalid:
                        return UserMessages.ERROR_CONFIG_TITLE_NO_ITEM;
                    case ConfigExceptionTypes.ModuleSettingsNotAvailable:
                    case ConfigExceptionTypes.UnableToDeterminePushDevice:
                        return UserMessages.ERROR_CONFIG_TITLE_LOAD;
                    default:
                        return UserMessages.ERROR_CONFIG_TITLE_ERROR;
                }
            }
        }
    }
}
