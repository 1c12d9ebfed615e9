/*
 * Declares the outbound webhook contract, whose lifecycle and message methods match those of a
 * connector, and the context through which a webhook reaches its host for logging, settings,
 * messaging, persisted properties and status.
 */
using Evtaria.Common.Logging;
using Evtaria.Common.ModuleSettings;
using Evtaria.Modules.Messages;
using System;

namespace Evtaria.Modules.ConnectorHost.OutboundWebhooks
{
    public interface IOutboundWebhook
    {
        OutboundWebhookDefinition Definition { get; }

        IOutboundWebhookContext Context { get; set; }

        void Init();

        void Start();

        void Stop();

        void CleanUp();

        bool CanHandleMessages { get; }

        /// <summary>
        /// CanHandleMessages is the coarse switch; this method decides for each message.
        /// </summary>
        bool CanHandleMessage(MessageBase message);

        void HandleMessage(MessageBase message);

        OutboundWebhookStatus CheckServiceHealth();
    }

    public interface IOutboundWebhookContext
    {
        CTraceLogger Logger { get; }
        string BaseDirectory { get; }
        string ServiceName { get; }
        string ServiceAddress { get; }
        Evtaria.Common.ModuleSettings.ModuleSettings ModuleSettings { get; }
        void HandleException(System.Exception ex, ExceptionLevel exLevel, ExceptionFlags flags, int nErrorCode, object objSource);
        bool SendInfoMessage(string strInfoType, string strDescription, int nErrorCode);
        bool SendMessage(MessageBase message);
        /// <summary>
        /// Properties are stored by name as strings or dates; GetServicePropertyDateTime returns
        /// null when no date is available.
        /// </summary>
        void SetServiceProperty(string strName, string strValue);
        void SetServiceProperty(string strName, DateTime dtValue);
        string GetServiceProperty(string strName);
        DateTime? GetServicePropertyDateTime(string strName);

        void SetServiceStatus(ServiceStatus status);
    }
}
