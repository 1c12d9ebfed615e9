/*
 * Wraps a Node.js script module, described by its manifest, as a connector. The constructor
 * derives the connector definition and configuration parameters from the manifest. Init creates
 * and configures a ConnectorScriptInstance for Main.js, and Start stops, reconfigures and starts
 * it. Messages, pulls and health checks are passed to the running instance. Context and
 * Configuration must be set before Init, and Init must run before Start or PullEvents.
 */
using Evtaria.Modules.Configuration;
using Evtaria.Modules.Connectors;
using Evtaria.Modules.ConnectorHost.ConnectorTypes.NodeJS;
using Evtaria.Modules.Manifest;
using Evtaria.Modules.Manifest.Configuration;
using Evtaria.Modules.Messages;
using Evtaria.Node;
using Evtaria.Node.Models;
using Evtaria.Node.Models.ToScript.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;

namespace Evtaria.Modules.ConnectorHost.ConnectorTypes.NodeJS
{
    internal class NodeJSConnector : IConnector
    {
        /// <summary>
        /// Created by Init and replaced by each later Init; Stop and CleanUp skip it while it is
        /// null, but Start and PullEvents use it without a check.
        /// </summary>
        private ConnectorScriptInstance _ScriptInstance;
        /// <summary>
        /// Set from the node process after each successful Start and used only in log messages; it
        /// stays 0 until then.
        /// </summary>
        private int _NodeProcessId;
        /// <summary>
        /// Built once by GetJConfig and never reset, not even by CleanUp or a new Init, so every
        /// later Configure call reuses it.
        /// </summary>
        private JObject _JConfig;

        [ConfigurationObject]
        public ConfigObject Configuration { get; set; }

        public ModuleManifest Manifest { get; private set; }

        public NodeJSConnector(ModuleManifest manifest)
        {
            this.Manifest = manifest;

            // PollingMode prefers pulling: PullEvents true gives OnExternalCall even when
            // BackgroundJobs is also true; otherwise BackgroundJobs true gives InternalProcedure,
            // and a missing EventPattern or both false gives Off.
            this.Definition = new ConnectorDefinition()
            {
                Name = this.Manifest.Name,
                DisplayName = this.Manifest.Data.Name,
                Description = this.Manifest.Data.ShortDescription,
                DescriptionLong = this.Manifest.Data.Description,
                Tags = this.Manifest.Data.Tags,
                Icon = this.Manifest.Icon,
                PollingMode = (this.Manifest.EventPattern?.PullEvents ?? false ? PollingModes.OnExternalCall : this.Manifest.EventPattern?.BackgroundJobs ?? false ? PollingModes.InternalProcedure : PollingModes.Off),
                HighAvailabilityMode = HighAvailabilityModes.ActiveActive,
                ResourceManager = this.Manifest.ExtendStringTableByConfig(typeof(StringTable)),
                Options = ConnectorOptions.None,
            };

            // Each manifest parameter is marked Enrypt when it has the Secured flag or the
            // Password type; if the manifest yields no config metadata, Parameters stays null.
            this.Configuration = new ConfigObject()
            {
                Parameters = this.Manifest.GetConfigMetaData()?.Parameters.Select(p => new ConfigParam()
                {
                    Name = p.Name,
                    Type = p.GetParamType(),
                    Enrypt = p.Flags.HasFlag(ConfigurationParameterFlags.Secured) || p.Type == ConfigurationParameterTypes.Password,
                }).ToList()
            };
        }

        public ConnectorDefinition Definition { get; private set; }

        public IConnectorContext Context { get; set; }

        public bool CanHandleMessages => true;

        public bool CanHandleMessage(MessageBase message)
        {
            return message is EventMessage;
        }

        public ConnectorStatus CheckConnectionHealth()
        {
            try
            {
                // A null instance before Init counts as not running, so the check reports the
                // error status instead of throwing.
                if (_ScriptInstance?.IsRunning != true) //Test if process still alive
                {
                    Context.Logger.LogError(this, "CheckConnectionHealth", "", $"Node process with id {_NodeProcessId} no longer running.");
                    return new ConnectorStatus(ConnectorStatusCodes.Error, "SERVICE_STATUS_ERROR_SCRIPT_NOT_RUNNING");
                }

                Context.Logger.LogDebug(this, "CheckConnectionHealth", "", $"Node process with id {_NodeProcessId} still running.");

                // A running script may report its own status; when it has none, the connector is
                // OK.
                return _ScriptInstance.ConnectorStatus ?? new ConnectorStatus(ConnectorStatusCodes.OK);
            }
            catch (Exception ex)
            {
                Context.Logger.LogError(this, "CheckConnectionHealth", "", $"Error checking node process with id {_NodeProcessId}: " + Context.Logger.FormatExceptionLogString(ex));
                return new ConnectorStatus(ConnectorStatusCodes.Error, "SERVICE_STATUS_ERROR_SCRIPT_NOT_RUNNING");
            }
        }

        public void HandleMessage(MessageBase message)
        {
            if (message is EventMessage eventMessage)
            {
                try
                {
                    if (_ScriptInstance?.IsRunning != true) //Test if process still alive
                    {
                        Context.Logger.LogError(this, "HandleMessage", "", "Cannot handle event. Script not running.");
                        return;
                    }

                    // The event is tagged with the instance id, which Init set to
                    // Configuration.ServiceId.
                    var eaEvent = EventFactory.CreateEvent(eventMessage, _ScriptInstance.InstanceId);

                    _ScriptInstance.HandleEAEvent(eaEvent);
                }
                catch (Exception ex)
                {
                    Context.Logger.LogError(this, "HandleMessage", "", $"Unable to handle event message: " + Context.Logger.FormatExceptionLogString(ex));
                }
            }
        }

        public void Init()
        {
            try
            {
                // Exits any instance left by an earlier Init, so a repeated Init does not leave
                // the old script behind.
                CleanUp();

                // The entry point is always Main.js in the context's base directory; support for
                // background jobs comes from the manifest's event pattern.
                this._ScriptInstance = new ConnectorScriptInstance()
                {
                    Enabled = true,
                    InstanceId = this.Configuration.ServiceId,
                    Logger = this.Context.Logger,
                    ScriptId = this.Manifest.Name,
                    ScriptName = this.Manifest.Name,
                    MainScriptFilePath = Path.Combine(this.Context.BaseDirectory, "Main.js"),
                    Context = this.Context,
                    ScriptSupportsBackgroundJobs = this.Manifest.EventPattern?.BackgroundJobs ?? false,
                };

                _ScriptInstance.Init();

                var jConfig = GetJConfig();
                var scriptState = GetScriptState();

                // Configured here as well as in Start, so the script has its settings and state
                // even before it is started.
                _ScriptInstance.Configure(jConfig, scriptState);
            }
            catch (ScriptException seex)
            {
                // Only ScriptException is translated, into a ModuleException that carries an error
                // service status; other exceptions pass through unchanged.
                throw seex.ToModuleException();
            }
        }

        /// <summary>
        /// Converts configured time zones to IANA names, replaces placeholders, then serializes to
        /// JSON; the result is cached, so this runs at most once per connector.
        /// </summary>
        private JObject GetJConfig()
        {
            if (_JConfig == null)
            {
                var config = Manifest.ConfigTimeZonesToIana(Configuration);

                Context.ReplaceEAPlaceHolders(config);

                _JConfig = config.ToJObject();
            }

            return _JConfig;
        }

        /// <summary>
        /// Reads the persisted ScriptState property. An empty or missing value yields null, and a
        /// read or JSON error is logged with the raw text and also yields null, so the script is
        /// configured without state rather than failing.
        /// </summary>
        private ScriptState GetScriptState()
        {
            string serializedState = null;

            try
            {
                serializedState = Context.GetServiceProperty("ScriptState");
                return string.IsNullOrEmpty(serializedState) ? null : JsonConvert.DeserializeObject<ScriptState>(serializedState);
            }
            catch (Exception ex)
            {
                Context.Logger.LogError(this, "Start", "", "Could not load or deserialize State from database: \r\nState: " + serializedState + "\r\nError: " + Context.Logger.FormatExceptionLogString(ex));
                return null;
            }
        }

        public void Start()
        {
            Stop();

            var jConfig = GetJConfig(); //Only read config from DB once, because we do not support config changes per service while it is running (config changes for having an effect on the service need to be initiated via EAMS)
            // State is read fresh on each Start, unlike the cached configuration.
            var scriptState = GetScriptState();

            try
            {
                _ScriptInstance.Configure(jConfig, scriptState);
                _ScriptInstance.Start();

                this._NodeProcessId = _ScriptInstance.NodeProcess.Id;
            }
            catch (ScriptException seex)
            {
                throw seex.ToModuleException();
            }
        }

        public void Stop()
        {
            if (_ScriptInstance == null)
            {
                return;
            }
            _ScriptInstance.Stop();
        }

        public void CleanUp()
        {
            // CleanUp exits the script but keeps the reference, so Stop and a later Init still
            // find an instance.
            if (_ScriptInstance == null) return;

            this._ScriptInstance.Exit();
        }

        public PullResult PullEvents()
        {
            // The script returns a count that is negative on failure: 5 gives 5 items and success,
            // 0 gives none and success, and -1 gives none and failure.
            var result = _ScriptInstance.PullEvents();

            return new PullResult()
            {
                ItemCount = Math.Max(result, 0),
                Success = result >= 0
            };
        }
    }
}
