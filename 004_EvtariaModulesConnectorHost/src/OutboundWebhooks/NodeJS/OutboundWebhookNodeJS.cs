/*
 * Adapts one Node.js outbound webhook script to IOutboundWebhook. The constructor builds the
 * definition and configuration parameters from the script manifest. Init exits any earlier script
 * instance and creates a new one. Start stops it, restores saved state from the service property
 * "ScriptState", configures it and starts the Node process. HandleMessage passes event messages to
 * the script. CheckServiceHealth reports the script's last status and whether the script files'
 * hash changed. Context must be set before Init, and Init must run before Start, HandleMessage or
 * CheckServiceHealth, because these use _ScriptInstance directly.
 */
using Evtaria.Modules.ConnectorHost.OutboundWebhooks;
using Evtaria.Modules.Configuration;
using Evtaria.Modules.ConnectorHost.ConnectorTypes;
using Evtaria.Modules.ConnectorHost.ConnectorTypes.NodeJS;
using Evtaria.Modules.Manifest;
using Evtaria.Modules.Manifest.Configuration;
using Evtaria.Modules.Messages;
using Evtaria.Node.Models.ToScript.Events;
using Newtonsoft.Json;
using System.Linq;
using System.IO;
using System;
using Evtaria.Node;
using Evtaria.Common.Definitions;

namespace Evtaria.Modules.ConnectorHost.OutboundWebhooks.NodeJS
{
    internal class OutboundWebhookNodeJS : IOutboundWebhook
    {
        [ConfigurationObject]
        public ConfigObject Configuration { get; set; }

        [ConfigurationParam]
        public string ScriptFilesHash { get; set; }

        #region Instance fields

        private OutboundWebhookScriptInstance _ScriptInstance;
        private int _NodeProcessId;

        #endregion

        public OutboundWebhookNodeJS(ModuleManifest manifest)
        {
            Manifest = manifest;

            Definition = new OutboundWebhookDefinition
            {
                Name = Manifest.Name,
                DisplayName = Manifest.Data.Name,
                Description = Manifest.Data.ShortDescription,
                DescriptionLong = Manifest.Data.Description,
                ResourceManager = Manifest.ExtendStringTableByConfig(typeof(StringTable))
            };

            // Parameters flagged Secured, and every Password parameter, are marked for encryption;
            // when the manifest has no config metadata, Parameters ends up null.
            Configuration = new ConfigObject
            {
                Parameters = Manifest.GetConfigMetaData()?.Parameters?.Select(p => new ConfigParam
                {
                    Name = p.Name,
                    Type = p.GetParamType(),
                    Enrypt = p.Flags.HasFlag(ConfigurationParameterFlags.Secured) || p.Type == ConfigurationParameterTypes.Password
                }).ToList()
            };
        }

        public ModuleManifest Manifest { get; private set; }

        public OutboundWebhookDefinition Definition { get; private set; }

        public IOutboundWebhookContext Context { get; set; }

        public bool CanHandleMessages => true;

        public bool CanHandleMessage(MessageBase message)
        {
            return message is EventMessage;
        }

        public void HandleMessage(MessageBase message)
        {
            // Non-event messages fall through with no action. A failure to build or deliver the
            // event is logged and not rethrown.
            if (message is EventMessage eventMessage)
            {
                try
                {
                    var evt = EventFactory.CreateEvent(eventMessage, _ScriptInstance.InstanceId);
                    _ScriptInstance.HandleEAEvent(evt);
                }
                catch (Exception e)
                {
                    Context.Logger.LogError(this, nameof(HandleMessage), "", $"Unable to handle event message: {Context.Logger.FormatExceptionLogString(e)}");
                }
            }
        }

        public OutboundWebhookStatus CheckServiceHealth()
        {
            try
            {
                if (!_ScriptInstance.IsRunning)
                {
                    Context.Logger.LogError(this, nameof(CheckServiceHealth), "", $"Node process with id {_NodeProcessId} no longer running.");
                    return new OutboundWebhookStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_SCRIPT_NOT_RUNNING");
                }
                else
                {
                    Context.Logger.LogDebug(this, nameof(CheckServiceHealth), "", $"Node process with id {_NodeProcessId} still running.");

                    // Get last status from script (if no status present, we assume a started status)
                    var status = _ScriptInstance.ServiceStatus ?? new OutboundWebhookStatus(ServiceHealths.OK);
                    // Each check reports whether the files changed since the previous check or
                    // Start, then stores the new hash, so one change yields RestartRequired only
                    // once.
                    status.RestartRequired = HasScriptContentChanged();

                    return status;
                }
            }
            catch (Exception e)
            {
                // Any exception here, including one from a null _ScriptInstance before Init, is
                // reported as the script not running.
                Context.Logger.LogError(this, nameof(CheckServiceHealth), "", $"Error checking node process with id {_NodeProcessId}: " + Context.Logger.FormatExceptionLogString(e));
                return new OutboundWebhookStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_SCRIPT_NOT_RUNNING");
            }
        }

        /// <summary>
        /// Compares the current hash with ScriptFilesHash and then stores the current one. When
        /// ScriptFilesHash is null, the first call adopts the new hash and returns false. Example:
        /// stored A and current B returns true and stores B; a following call that again sees B
        /// returns false.
        /// </summary>
        private bool HasScriptContentChanged()
        {
            var hash = NodeJSManager.GetScriptFilesHash(Manifest);
            if (ScriptFilesHash == null)
            {
                ScriptFilesHash = hash;
            }

            var result = ScriptFilesHash != hash;
            ScriptFilesHash = hash;

            return result;
        }

        public void Init()
        {
            try
            {
                // Exits the previous script instance before the field is overwritten and the
                // reference to it is lost.
                CleanUp();

                _ScriptInstance = new OutboundWebhookScriptInstance
                {
                    Enabled = true,

                    InstanceId = Configuration.ServiceId,
                    Logger = Context.Logger,
                    ScriptId = Configuration.ServiceId,
                    ScriptName = Context.ServiceName,
                    MainScriptFilePath = Path.Combine(Context.BaseDirectory, Context.ServiceName, "Main.js"),
                    Context = Context,
                    ScriptSupportsBackgroundJobs = false
                };

                _ScriptInstance.Init();
            }
            catch (ScriptException e)
            {
                // Script failures are rethrown as module exceptions, which the sub-service's Init
                // catches and turns into a service status.
                throw e.ToModuleException();
            }
        }

        public void Start()
        {
            // Stops any running script first, so Start also serves as a restart.
            Stop();

            // Time zone parameters are converted to IANA names, the form Node uses, before the
            // configuration is serialized.
            var configuration = Manifest.ConfigTimeZonesToIana(Configuration).ToJObject();

            // Get state
            var serviceScriptState = Context.GetServiceProperty("ScriptState");
            // An empty or missing property means no saved state, and null is passed to Configure.
            var scriptState = string.IsNullOrEmpty(serviceScriptState) ? null : JsonConvert.DeserializeObject<Evtaria.Node.Models.ScriptState>(serviceScriptState);
            
            try
            {
                // The hash taken at start is the baseline that later RestartRequired checks
                // compare against.
                ScriptFilesHash = NodeJSManager.GetScriptFilesHash(Manifest);
                _ScriptInstance.Configure(configuration, scriptState);
                _ScriptInstance.Start();

                // The process id is kept only for the log messages in CheckServiceHealth.
                _NodeProcessId = _ScriptInstance.NodeProcess.Id;
            }
            catch (ScriptException e)
            {
                throw e.ToModuleException();
            }
        }

        public void Stop()
        {
            _ScriptInstance?.Stop();
        }

        public void CleanUp()
        {
            _ScriptInstance?.Exit();
        }
    }
}
