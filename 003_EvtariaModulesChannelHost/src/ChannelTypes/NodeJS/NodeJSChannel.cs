/*
 * Runs a channel whose behaviour comes from a Node.js script described by a module manifest. The
 * constructor builds the channel Definition and an empty parameter list for Configuration, both
 * from the manifest. Init exits any earlier script instance, then creates and configures a new one
 * for Main.js in the context's base directory. Start stops, reconfigures and starts that same
 * instance, so Init must run before Start. User messages are forwarded to the script. Health
 * depends on whether the script is running and on the last status it reported.
 */
using Evtaria.Modules.Channels;
using Evtaria.Modules.Configuration;
using Evtaria.Modules.Manifest;
using Evtaria.Modules.Manifest.Configuration;
using Evtaria.Modules.Messages;
using Evtaria.Node;
using Evtaria.Node.Models;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;
using System.IO;
using Evtaria.Common.Definitions;
using System.Linq;

namespace Evtaria.Modules.ChannelHost.ChannelTypes.NodeJS
{
	internal class NodeJSChannel : IChannel
	{
		private ChannelScriptInstance _ScriptInstance;
		private int _NodeProcessId = 0;
		private JObject _JConfig = null;

		[ConfigurationObject]
		public ConfigObject Configuration { get; set; }
		public ModuleManifest Manifest { get; private set; }

		public NodeJSChannel(ModuleManifest manifest)
		{
			this.Manifest = manifest;

			// Background jobs in the manifest switch polling to the internal procedure. Manifest
			// Data must be present, since its fields are read without a null check.
			Definition = new ChannelDefinition()
			{
				MediaTypes = Common.Definitions.MediaType.MediaTypesFromStringArray(this.Manifest.MediaTypes),
				Name = this.Manifest.Name,
				DisplayName = this.Manifest.Data.Name,
				Description = this.Manifest.Data.ShortDescription,
				DescriptionLong = this.Manifest.Data.Description,
				Tags = this.Manifest.Data.Tags,
				Icon = this.Manifest.Icon,
				PollingMode = this.Manifest.MessagePattern?.BackgroundJobs == true ? PollingModes.InternalProcedure : PollingModes.Off,
				HighAvailabilityMode = HighAvailabilityModes.ActiveActive,
				ResourceManager = this.Manifest.ExtendStringTableByConfig(typeof(StringTable))
			};

			// Each parameter gets a name, a type and an encrypt flag, which is set for secured or
			// password parameters, but no value. Without config metadata the list is null.
			Configuration = new ConfigObject
			{
				Parameters = this.Manifest.GetConfigMetaData()?.Parameters?.Select(p => new ConfigParam
				{
					Name = p.Name,
					Type = p.GetParamType(),
					Enrypt = p.Flags.HasFlag(ConfigurationParameterFlags.Secured) || p.Type == ConfigurationParameterTypes.Password
				}).ToList()
			};
		}

		public ChannelDefinition Definition { get; private set; }

		public IChannelContext Context { get; set; }

		public bool CanHandleMessages
		{
			get
			{
				return true;
			}
		}

		public bool CanHandleMessage(MessageBase message)
		{
			if (message is UserMessage)
				return true;
			return false;
		}

		/// <summary>
		/// A missing or stopped instance gives Error. Otherwise the status the script last set is
		/// returned, or OK if it has reported none.
		/// </summary>
		public ChannelStatus CheckConnectionHealth()
		{
			try
			{
				if (_ScriptInstance?.IsRunning != true)
				{
					Context.Logger.LogError(this, nameof(CheckConnectionHealth), "", $"Node process with id {_NodeProcessId} no longer running.");
					return new ChannelStatus(ChannelStatusCodes.Error, "SERVICE_STATUS_ERROR_SCRIPT_NOT_RUNNING");
				}
				else
				{
					Context.Logger.LogDebug(this, nameof(CheckConnectionHealth), "", $"Node process with id {_NodeProcessId} still running.");
				}

				return _ScriptInstance.ChannelStatus ?? new ChannelStatus(ChannelStatusCodes.OK);
			}
			catch (Exception ex)
			{
				Context.Logger.LogError(this, nameof(CheckConnectionHealth), "", $"Error checking node process with id {_NodeProcessId}: " + Context.Logger.FormatExceptionLogString(ex));
				return new ChannelStatus(ChannelStatusCodes.Error, "SERVICE_STATUS_ERROR_SCRIPT_NOT_RUNNING");
			}
		}

		/// <summary>
		/// Only user messages are handled, and other messages are ignored. When the script is down
		/// or throws, a failed status with code -1 is sent back for the message instead of an
		/// exception.
		/// </summary>
		public void HandleMessage(MessageBase message)
		{
			if (message is UserMessage userMessage)
			{
				try
				{
					if (_ScriptInstance?.IsRunning != true)
					{
						Context.Logger.LogError(this, nameof(HandleMessage), "", "Cannot handle message. Script not running.");
						Context.SendStatusMessage(userMessage.CreateStatus(MessageStatuses.failed, -1, "Channel script not running."));
						return;
					}
					_ScriptInstance.SendMessage(userMessage);
				}
				catch (Exception ex)
				{
					Context.Logger.LogError(this, nameof(HandleMessage), "", "Unable to handle user message: " + Context.Logger.FormatExceptionLogString(ex));
					Context.SendStatusMessage(userMessage.CreateStatus(MessageStatuses.failed, -1, "Unable to handle user message: " + ex.Message));
				}
			}
		}

		public void Init()
		{
			try
			{
				// Exits any previous instance before a new one replaces it.
				this.CleanUp();

				this._ScriptInstance = new ChannelScriptInstance
				{
					Enabled = true,
					InstanceId = this.Configuration.ServiceId,
					Logger = Context.Logger,
					ScriptId = this.Manifest.Name,
					ScriptName = this.Manifest.Name,
					MainScriptFilePath = Path.Combine(Context.BaseDirectory, "Main.js"),
					Context = Context,
					ScriptSupportsBackgroundJobs = this.Manifest.MessagePattern?.BackgroundJobs ?? false,
				};
				_ScriptInstance.Init();
				JObject jConfig = GetJConfig();
				ScriptState state = GetScriptState();
				_ScriptInstance.Configure(jConfig, state);
			}
			catch (ScriptException e)
			{
				throw e.ToModuleException();
			}
		}

		private JObject GetJConfig()
		{
			// Built once per channel object and then cached, so the script does not see
			// Configuration changes made after the first call. Timezone parameters are given IANA
			// ids in place of Windows ids.
			if (this._JConfig == null)
			{
				var conf = this.Manifest.ConfigTimeZonesToIana(Configuration);
				Context.ReplaceEAPlaceHolders(conf);
				this._JConfig = conf.ToJObject();
			}
			return this._JConfig;
		}

		private ScriptState GetScriptState()
		{
			string stateString = null;
			try
			{
				stateString = Context.GetServiceProperty("ScriptState");
				// An empty property means there is no saved state. A value that cannot be read is
				// logged and treated the same way, so start-up is not blocked.
				return string.IsNullOrEmpty(stateString) ?
					null :
					JsonConvert.DeserializeObject<ScriptState>(stateString);
			}
			catch (Exception ex)
			{
				Context.Logger.LogError(this, nameof(Start), "", "Could not load or deserialize State from database: " +
					$"\r\nState: {stateString}" +
					$"\r\nError: {Context.Logger.FormatExceptionLogString(ex)}");
				return null;
			}
		}

		public void Start()
		{
			Stop();
			JObject jConfig = GetJConfig();
			ScriptState state = GetScriptState();
			try
			{
				_ScriptInstance.Configure(jConfig, state);
				_ScriptInstance.Start();
				// The process id is kept only for the health-check and error log lines.
				_NodeProcessId = _ScriptInstance.NodeProcess.Id;
			}
			catch (ScriptException e)
			{
				throw e.ToModuleException();
			}
		}

		/// <summary>
		/// Stop only halts the script and keeps the instance for a later Start, while CleanUp exits
		/// it. Both do nothing before Init has run.
		/// </summary>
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
			if (_ScriptInstance == null)
			{
				return;
			}
			_ScriptInstance.Exit();
		}
	}
}
