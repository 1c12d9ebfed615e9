/*
 * Turns script failures into module exceptions that carry both a readable log message and an error
 * service status keyed into the string table.
 */
using Evtaria.Node;

namespace Evtaria.Modules.ConnectorHost.ConnectorTypes.NodeJS
{
    static internal class ScriptExceptionExtensions
    {
        public static ModuleException ToModuleException(this ScriptException scriptEx)
        {
            // The inner exception is kept, and the status is Error with the key from
            // ToStatusStringTableKey, which may be null.
            return new ModuleException(scriptEx.ToLogString(), scriptEx.InnerException)

            {
                NewServiceStatus = new ServiceStatus(ServiceHealths.Error, scriptEx.ScriptErrorCode.ToStatusStringTableKey())
            };
        }

        /// <summary>
        /// Only three error codes have a status key; every other code returns null.
        /// </summary>
        public static string ToStatusStringTableKey(this ScriptErrorCodes scriptErrorCode)
        {
            switch (scriptErrorCode)
            {
                case ScriptErrorCodes.RequiredModuleMissing:
                    return "SERVICE_STATUS_ERROR_REQUIRED_MODULE_MISSING";
                case ScriptErrorCodes.NodeInstanceUnavailable:
                    return "SERVICE_STATUS_ERROR_NODE_INSTANCE_UNAVAILABLE";
                case ScriptErrorCodes.MainScriptMissing:
                    return "SERVICE_STATUS_ERROR_MAIN_SCRIPT_MISSING";
            }

            return null;
        }

        public static string ToLogString(this ScriptException scriptEx)
        {
            // Two codes get fixed guidance text; NodeInstanceUnavailable and all other codes fall
            // back to the exception's own message.
            switch (scriptEx.ScriptErrorCode)
            {
                case ScriptErrorCodes.RequiredModuleMissing:
                    return "Required Node.js Modules missing. Please install all required package modules with npm. You will find a batch file for installing required modules in the Setup sub folder of the Enterprise Alert installation directory.";
                case ScriptErrorCodes.MainScriptMissing:
                    return "Main script file is missing. Please re-install the script. You can simply delete all script files and restart the Windows Service.";
            }

            return scriptEx.Message;
        }
    }
}
