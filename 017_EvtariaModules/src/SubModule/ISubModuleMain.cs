using System;
using Evtaria.Modules.Manifest.Configuration;
using Evtaria.Xml;
using Evtaria.MessageQueuing.MSMQ2;
using Evtaria.Modules.Configuration;

namespace Evtaria.Modules.SubModule
{
    /// <summary>
    /// The contract that the main module uses to initialise, start, stop, query and pass messages
    /// to a sub module.
    /// </summary>
    public interface ISubModuleMain
    {
        /// <summary>
        /// Called by the main module to retrieve the sub module status.
        /// Note: The status instance must be constantly available over multiple
        /// intervals. 
        /// </summary>
        /// <returns>Returns a valid <see cref="SubModuleStatus"/> instance on success otherwise NULL.</returns>
        SubModuleStatus GetSubModuleStatus();

        /// <summary>
        /// Called by the main module to update the sub module status 
        /// for the underlying <see cref="SubModuleStatus"/> instance
        /// which has been retrieved using <see cref="ISubModuleMain.GetSubModuleStatus"/>.
        /// </summary>
        void UpdateSubModuleStatus();

        /// <summary>
        /// Receives the context the sub module works in before it is started.
        /// </summary>
        void InitSubModule(SubModuleContext context);

        /// <summary>
        /// The answer decides whether the server or the module itself handles licensing, as listed
        /// in SubModuleLicenseTypes.
        /// </summary>
        SubModuleLicenseTypes GetSubModuleLicenseType();
        bool IsLicensedByServer();

        /// <summary>
        /// The name says the start is asynchronous, so this call is expected to return before the
        /// module is fully running.
        /// </summary>
        void StartModuleAsynch();
        void StopModule();

        /// <summary>
        /// Checked for each received message, and the result decides how the message is handled
        /// next.
        /// </summary>
        MessageHandlerCheckResults CheckReceivedMessage(CXMLMessage message);
        /// <summary>
        /// Called at the start of a new message loop
        /// </summary>
        void OnMessageReceiverNewIteration();

        /// <summary>
        /// Handles a message that the check above accepted.
        /// </summary>
        void HandleXMLMessage(CXMLMessage xmlMessage);
    }

    /// <summary>
    /// Services that the hosting module offers to a sub module, such as logging, event log entries,
    /// messaging, service properties and status.
    /// </summary>
    public interface ISubModuleServiceContext
    {
        Common.Logging.CTraceLogger Logger { get; }
        string BaseDirectory { get; }
        bool IsSuspended { get; }
        string ServiceName { get; }
        string ServiceAddress { get; }
        Common.ModuleSettings.ModuleSettings ModuleSettings { get; }

        /// <summary>
        /// The flags choose whether an event log entry is written, an info message is sent, or
        /// both.
        /// </summary>
        void HandleException(Exception ex, ExceptionLevel exLevel, ExceptionFlags flags, int nErrorCode, object objSource);
        bool SendInfoMessage(string strInfoType, string strDescription, int nErrorCode);
        bool SendMessage(Messages.MessageBase message);

        /// <summary>
        /// The optional timestamp is used for the duplicate check of the user message.
        /// </summary>
        MainModule.SendMessageResult SendUserMessage(Messages.UserMessage userMessage, DateTime? dtTimestampForDuplicateCheck);

        void WriteEventLogEntry(string strMessage);
        void WriteEventLogEntry(string strMessage, System.Diagnostics.EventLogEntryType type);
        void WriteEventLogEntry(string strMessage, System.Diagnostics.EventLogEntryType type, int nEventID);
        void SetServiceProperty(string strName, string strValue);
        void SetServiceProperty(string strName, DateTime dtValue);
        string GetServiceProperty(string strName);
        DateTime? GetServicePropertyDateTime(string strName);
        string GetEAProperty(string strName);
        void ReplaceEAPlaceHolders(ConfigObject configObject);
        void SetServiceStatus(ServiceStatus status);
    }

    /// <summary>
    /// Tells the main module how a sub module is licensed.
    /// </summary>
    public enum SubModuleLicenseTypes
    {
        SpecificServerLicenseRequired,  // The license type determines which server the license needs to be registered at. Either main server or specific server.
        Custom,                         // All licensing must be implemented by the concretely module implementation.
        NoLicenseRequired               // No licensing needed;
    }
}
