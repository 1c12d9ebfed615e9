/*
 * Hosts one Node.js script through NodeServices and bridges calls both ways. .NET calls the
 * script's exports through ExecuteScriptFunction. The script calls back by logging specially
 * formatted lines, which reach ILogger.Log because this instance is registered as the Node output
 * logger. Attributed methods on ScriptCallbackHandler are found by reflection, sent to the script
 * as JavaScript in the configure context, and cached in _ScriptCallbackFunctions for dispatch. The
 * expected order is Init, Configure, Start, Stop, Exit. Output that is not a callback goes to
 * Logger at a level parsed from its text.
 */
using Evtaria.Common.Logging;
using Evtaria.Node.Models;
using Microsoft.AspNetCore.NodeServices;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Net.Configuration;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Evtaria.Node
{
    public class ScriptInstance : ILogger
    {
        /// <summary>
        /// Filled by CreateNodeScriptContext, including the save-state callback. Log matches
        /// incoming callback lines against this list, so dispatch depends on Configure having run.
        /// </summary>
        private List<ScriptCallbackFunction> _ScriptCallbackFunctions;

        public CTraceLogger Logger { get; set; }

        private INodeServices NodeServices { get; set; }

        /// <summary>
        /// Object whose attributed methods become script callbacks and receive their invocations.
        /// It defaults to this instance, so a subclass can add or override callbacks. When null, no
        /// callbacks are collected and Log only warns about output.
        /// </summary>
        public object ScriptCallbackHandler { get; set; }

        public string ScriptName { get; set; }

        public string MainScriptFilePath { get; set; }

        public string InstanceId { get; set; }

        public bool Enabled { get; set; }

        public string ScriptId { get; set; }

        public bool ScriptSupportsBackgroundJobs { get; set; }

        /// <summary>
        /// Set only after onStartBackgroundJobs returns true, and cleared after a successful stop,
        /// so Stop calls onStopBackgroundJobs only for jobs that were started.
        /// </summary>
        public bool BackgroundJobsStarted { get; private set; }

        /// <summary>
        /// Attached in Start from the id the script reports; it stays null when that id is zero or
        /// less, and DisposeNodeServices clears it.
        /// </summary>
        public Process NodeProcess { get; private set; }

        /// <summary>
        /// False both when no process is attached and when the process has exited.
        /// </summary>
        public bool IsRunning => NodeProcess?.HasExited == false;

        /// <summary>
        /// Last status the script reported through a callback; null means nothing has been reported
        /// since the last Stop. Start reads it so a generic error does not replace an error the
        /// script reported itself.
        /// </summary>
        public ScriptRuntimeStatus? ScriptCallbackRuntimeStatus { get; private set; }

        public ScriptInstance()
        {
            ScriptCallbackHandler = this;
        }

        /// <summary>
        /// Must run before any script call, because every export invocation goes through the
        /// NodeServices it creates. Any failure is rethrown as a ScriptException.
        /// </summary>
        public void Init()
        {
            try
            {
                Logger.LogDebug(this, nameof(Init), ToString(), "Creating Node-Services...");
                CreateNodeServices();
                Logger.LogDebug(this, nameof(Init), ToString(), "Node-Services created");
            }
            catch (Exception e)
            {
                throw ScriptException.FromException(e);
            }
        }

        /// <summary>
        /// Building the context also refreshes the callback cache used by Log. The context is then
        /// the single argument to onConfigureApp, and the returned bool is not checked.
        /// </summary>
        public void Configure(JObject config, ScriptState state)
        {
            var context = CreateNodeScriptContext(config, state);
            ExecuteScriptFunction<bool>("onConfigureApp", context);
        }


        public void Exit()
        {
            DisposeNodeServices();
        }


        /// <summary>
        /// Asks the script for its process id so that IsRunning can later tell whether the Node
        /// process is alive.
        /// </summary>
        public virtual bool Start()
        {
            var processId = GetScriptProcessId();

            if (processId > 0)
            {
                NodeProcess = Process.GetProcessById(processId);
            }

            if (ScriptSupportsBackgroundJobs)
            {
                SetScriptRuntimeStatus(ScriptRuntimeStatus.Starting);

                // A false result fails the start. Error is logged here only if the script has not
                // already reported Error, so the script's own message is kept.
                if (!ExecuteScriptFunction<bool>("onStartBackgroundJobs"))
                {
                    if (ScriptCallbackRuntimeStatus == null || ScriptCallbackRuntimeStatus == ScriptRuntimeStatus.OK)
                    {
                        SetScriptRuntimeStatus(ScriptRuntimeStatus.Error, "Error starting background jobs.");
                    }

                    return false;
                }

                BackgroundJobsStarted = true;
            }

            return true;
        }

        public bool Stop()
        {
            // With no live process there is nothing to stop, but the reported status is still
            // reset below.
            if (IsRunning)
            {
                if (ScriptSupportsBackgroundJobs && BackgroundJobsStarted)
                {
                    SetScriptRuntimeStatus(ScriptRuntimeStatus.Stopping);

                    // On failure it returns at once, so BackgroundJobsStarted and
                    // ScriptCallbackRuntimeStatus keep their values.
                    if (!ExecuteScriptFunction<bool>("onStopBackgroundJobs"))
                    {
                        SetScriptRuntimeStatus(ScriptRuntimeStatus.Error, "Error stopping background jobs.");
                        return false;
                    }
                    BackgroundJobsStarted = false;
                }

                SetScriptRuntimeStatus(ScriptRuntimeStatus.Stopped);
            }

            ScriptCallbackRuntimeStatus = null;
            return true;
        }

        private void CreateNodeServices()
        {
            // An empty service provider is enough here. Registering this instance as
            // NodeInstanceOutputLogger sends every line the Node process writes into Log<TState>,
            // which is how callbacks arrive. Each invocation may run up to 180000 ms, or three
            // minutes.
            var options = new NodeServicesOptions(new ServiceCollection().BuildServiceProvider())
            {
                NodeInstanceOutputLogger = this,
                InvocationTimeoutMilliseconds = 180000
            };

            NodeServices = NodeServicesFactory.CreateNodeServices(options);
        }

        private void DisposeNodeServices()
        {
            try
            {
                // Errors while disposing are logged, not thrown, so NodeProcess is cleared even
                // then.
                NodeServices.Dispose();
            }
            catch (Exception ex)
            {
                Logger.LogError(this, nameof(DisposeNodeServices), ToString(), "Error while disposing node services: " + Logger.FormatExceptionLogString(ex));
            }

            NodeProcess = null;
        }

        /// <summary>
        /// Does nothing here; an override receives the state the script saves. Its JavaScript
        /// travels in ScriptState.CallbackSaveState rather than in the runtime info.
        /// </summary>
        [ScriptCallbackFunction()]
        protected virtual void CallbackSaveState(JObject state)
        {
        }

        /// <summary>
        /// Reached from the script as callbackSetStatusOK. It records OK as the script-reported
        /// status and logs it. message is optional, so the script may call it without an argument.
        /// </summary>
        [ScriptCallbackFunction()]
        protected virtual void CallbackSetStatusOK(string message = null)
        {
            ScriptCallbackRuntimeStatus = ScriptRuntimeStatus.OK;
            SetScriptRuntimeStatus(ScriptRuntimeStatus.OK, message);
        }

        /// <summary>
        /// Reached from the script as callbackSetStatusError; it records Error as the
        /// script-reported status before logging it.
        /// </summary>
        [ScriptCallbackFunction()]
        protected virtual void CallbackSetStatusError(string message = null)
        {
            ScriptCallbackRuntimeStatus = ScriptRuntimeStatus.Error;
            SetScriptRuntimeStatus(ScriptRuntimeStatus.Error, message);
        }

        /// <summary>
        /// The base version only logs. A null or empty message is replaced by the status name, for
        /// example "Stopped".
        /// </summary>
        public virtual void SetScriptRuntimeStatus(ScriptRuntimeStatus status, string message = null)
        {
            if (string.IsNullOrEmpty(message))
            {
                message = status.ToString();
            }

            Logger.LogInfo(this, nameof(SetScriptRuntimeStatus), ToString(), $"Script status changed to {status}: {message}");
        }

        /// <summary>
        /// Rescans the handler on each call and replaces the cache that Log dispatches on. The
        /// save-state callback is taken out of the runtime-info list and its source is stored in
        /// State.CallbackSaveState, but it stays in the cache so its lines still dispatch. A null
        /// state becomes a new ScriptState and null Items become an empty array, so the script gets
        /// an array.
        /// </summary>
        public ScriptContext CreateNodeScriptContext(JObject config, ScriptState state)
        {
            _ScriptCallbackFunctions = GetScriptCallbackFunctions();
            var callbackFunctions = _ScriptCallbackFunctions.ToList();
            var callbackSaveStateFunction = _ScriptCallbackFunctions.FirstOrDefault(f => f.MethodInfo.Name == nameof(CallbackSaveState));

            if (callbackSaveStateFunction != null)
            {
                callbackFunctions.Remove(callbackSaveStateFunction);

            }

            var context = new ScriptContext
            {
                Config = config,
                RuntimeInfo = new ScriptRuntimeInfo
                {
                    InstanceId = InstanceId,
                    ScriptId = ScriptId,
                    ScriptName = ScriptName,
                    SubscriptionId = ScriptId,
                    CallbackFunctions = callbackFunctions,
                    Proxy = GetProxySettings()
                },
                State = state ?? new ScriptState()
            };

            if (context.State.Items == null)
            {
                context.State.Items = new ScriptStateItem[0];
            }

            context.State.CallbackSaveState = callbackSaveStateFunction?.ToNodeJsExecuteString();

            return context;
        }

        /// <summary>
        /// Reads system.net/defaultProxy from the executable's configuration. A missing
        /// configuration, section or address, or any exception, yields null, and the context's
        /// proxy is then null.
        /// </summary>
        private ProxySettings GetProxySettings()
        {
            try
            {
                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

                if (config == null)
                {
                    return null;
                }

                var systemSection = config?.GetSectionGroup("system.net");

                if (systemSection == null)
                {
                    return null;
                }

                var defaultProxySection = systemSection?.Sections?.Get("defaultProxy") as DefaultProxySection;

                if (defaultProxySection?.Proxy?.ProxyAddress == null)
                {
                    return null;
                }

                return new ProxySettings { ProxyAddress = defaultProxySection.Proxy.ProxyAddress.ToString() };
            }
            catch (Exception ex)
            {
                Logger.LogError(this, nameof(GetProxySettings), ToString(), "Error reading Proxy settings.: " + Logger.FormatExceptionLogString(ex));
                return null;
            }
        }

        public List<ScriptCallbackFunction> GetScriptCallbackFunctions()
        {
            var functions = new List<ScriptCallbackFunction>();

            if (ScriptCallbackHandler == null)
            {
                return functions;
            }

            // Uses the handler's runtime type and includes non-public instance methods, so
            // protected callbacks such as the ones above are found.
            var methods = ScriptCallbackHandler.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);

            foreach (var method in methods)
            {
                var callbackFunctionAttribute = method.GetCustomAttribute<ScriptCallbackFunctionAttribute>(true);

                if (callbackFunctionAttribute != null)
                {
                    // An explicit FunctionName wins. Otherwise a name starting with "Callback" has
                    // its first letter lowered, so CallbackSetStatusOK becomes
                    // callbackSetStatusOK, and any other method name is kept as it is. The script
                    // calls the callback by this name, and Log matches on it.
                    var function = new ScriptCallbackFunction
                    {
                        Name = string.IsNullOrWhiteSpace(callbackFunctionAttribute.FunctionName) ? method.Name.StartsWith("Callback") ? "c" + method.Name.Remove(0, 1) : method.Name : callbackFunctionAttribute.FunctionName,
                        MethodInfo = method
                    };

                    functions.Add(function);
                }
            }

            return functions;
        }

        /// <summary>
        /// No scope is tracked; callers get null.
        /// </summary>
        public IDisposable BeginScope<TState>(TState state)
        {
            return null;
        }

        /// <summary>
        /// Every level is accepted so that no script output, callback lines included, is filtered
        /// out before Log.
        /// </summary>
        public bool IsEnabled(LogLevel logLevel)
        {
            return true;
        }

        /// <summary>
        /// Receives every line the Node process writes; the formatter, when given, produces the
        /// text. Any exception, including one thrown by a callback, is caught and logged instead of
        /// rethrown.
        /// </summary>
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            try
            {
                var message = string.Empty;

                if (formatter != null)
                {
                    message = formatter(state, exception);
                }

                // Trim message, in problems with string comparison.
                message = message.Trim();

                if (ScriptCallbackHandler == null)
                {
                    Logger.LogWarn(this, nameof(Log), ToString(), "No Script function handler registered for handling: " + TruncateMessage(message) + ".");
                    return;
                }

                // A callback line starts with the callback's name and a $. For example,
                // "callbackSetStatusOK$T0s=" dispatches to CallbackSetStatusOK with the decoded
                // text "OK".
                var function = _ScriptCallbackFunctions.FirstOrDefault(f => message.StartsWith(f.Name + "$"));

                if (function != null)
                {
                    var methodInfo = function.MethodInfo;
                    // Skips the name and the $, leaving only the $-separated base64 arguments.
                    var base64 = message.Substring(function.Name.Length + 1);
                    var parameters = DeserializeCallbackParameters(function, base64);

                    Logger.LogDebug(this, nameof(Log), ToString(), "Invoking method " + methodInfo.Name + " in script function handler for: " + TruncateMessage(message) + "...");
                    methodInfo.Invoke(ScriptCallbackHandler, parameters);
                    Logger.LogDebug(this, nameof(Log), ToString(), "Script method " + methodInfo.Name + " executed.");
                }
                else
                {
                    // Lines that look like callbacks but match no known name are warned about
                    // instead of being logged as script output.
                    if (message.StartsWith("callback", StringComparison.OrdinalIgnoreCase))
                    {
                        Logger.LogWarn(this, nameof(Log), ToString(), "Script function handler does not implement a method for handling: " + TruncateMessage(message) + ".");
                    }
                    else
                    {
                        Log(message);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(this, nameof(Log), ToString(), "Error while handling log output from script.: " + Logger.FormatExceptionLogString(ex));
            }
        }

        /// <summary>
        /// Maps one line of script output to a Logger level. It first tries a time prefix and a
        /// level word: "12:00:01.123 Warn disk low" logs "disk low" as Warn. It then tries
        /// "Level:text": "Error: failed" logs "failed" as Error. Lines matching neither are scanned
        /// for Error, Warn(ing), then Debug or Verbose, and otherwise logged as Info.
        /// </summary>
        private bool Log(string message)
        {
            var prefixRegex = new Regex(@"^\d\d:\d\d:\d\d.\d\d\d (Debug|Verbose|Info|Information|Warn|Warning|Error|Fatal) (.+)", RegexOptions.IgnoreCase);
            var logLevelRegex = new Regex(@"^(Debug|Verbose|Info|Information|Warn|Warning|Error|Fatal):(.+)", RegexOptions.IgnoreCase);
            var match = prefixRegex.Match(message);

            if (!match.Success)
            {
                match = logLevelRegex.Match(message);
            }

            if (match.Success)
            {
                message = match.Groups[2].Value.Trim();

                // ToUpper lets each level word reach its case whatever casing the script used.
                switch (match.Groups[1].Value.ToUpper())
                {
                    case "DEBUG":
                    case "VERBOSE":
                        return Logger.LogDebug(this, nameof(Log), ToString(), message);
                    case "INFO":
                    case "INFORMATION":
                        return Logger.LogInfo(this, nameof(Log), ToString(), message);
                    case "WARN":
                    case "WARNING":
                        return Logger.LogWarn(this, nameof(Log), ToString(), message);
                    case "ERROR":
                        return Logger.LogError(this, nameof(Log), ToString(), message);
                    case "FATAL":
                        return Logger.LogFatal(this, nameof(Log), ToString(), message);

                    default:
                        break;
                }
            }

            // Matches Error as a word at the start or after a space. For example, "Connection
            // Error" and "Error, retrying" both log as Error.
            if (Regex.IsMatch(message, @"(^Error[ ,;])|(.+ Error[ :,;])|(.+ Error$)", RegexOptions.IgnoreCase))
            {
                return Logger.LogError(this, nameof(Log), ToString(), message);
            }

            if (Regex.IsMatch(message, @"(^Warn[ ,;])|(.+ Warn[ :,;])|(.+ Warn)|(^Warning[ ,;])|(.+ Warning[ :,;])|(.+ Warning)", RegexOptions.IgnoreCase))
            {
                return Logger.LogWarn(this, nameof(Log), ToString(), message);
            }

            if (Regex.IsMatch(message, @"(^Debug[ ,;])|(.+ Debug[ :,;])|(.+ Debug)|(^Verbose[ ,;])|(.+ Verbose[ :,;])|(.+ Verbose)", RegexOptions.IgnoreCase))
            {
                return Logger.LogDebug(this, nameof(Log), ToString(), message);
            }

            return Logger.LogInfo(this, nameof(Log), ToString(), message);
        }

        /// <summary>
        /// Cuts text quoted in warnings and debug lines to 100 characters by default; shorter text
        /// is returned unchanged.
        /// </summary>
        private string TruncateMessage(string msg, int maxLength = 100)
        {
            if (msg.Length > maxLength)
            {
                return msg.Remove(maxLength);
            }
            return msg;
        }

        /// <summary>
        /// Splits on $ and drops empty segments, so an argument that encoded to nothing counts as
        /// not passed. More segments than parameters, or fewer than the non-optional ones, throws.
        /// Missing trailing arguments take their declared defaults: "callbackSetStatusOK$" leaves
        /// no segments and gives message = null.
        /// </summary>
        private object[] DeserializeCallbackParameters(ScriptCallbackFunction function, string base64)
        {
            var functionParameters = function.MethodInfo.GetParameters();
            var base64s = base64.Split(new char[] { '$' }, StringSplitOptions.RemoveEmptyEntries);

            if (base64s.Length > functionParameters.Length || base64s.Length < functionParameters.Count(p => !p.IsOptional))
            {
                throw new InvalidOperationException($"Callback Function {function.Name} must be called with {functionParameters.Length} parameters and not with {base64s.Length} parameters.");
            }

            var parameters = new object[functionParameters.Length];

            for (var i = 0; i < functionParameters.Length; i++)
            {
                if (i < base64s.Length)
                {
                    parameters[i] = DeserializeCallbackParameter(functionParameters[i].ParameterType, base64s[i]);
                }
                else
                {
                    parameters[i] = functionParameters[i].DefaultValue;
                }
            }

            return parameters;
        }

        /// <summary>
        /// Decodes the base64 as UTF-8 text, and empty input becomes an empty string. The text is
        /// then converted by type: strings are returned as they are, primitives go through
        /// Convert.ChangeType, JObject is parsed, and any other type is parsed as a JSON object and
        /// mapped to that type.
        /// </summary>
        private object DeserializeCallbackParameter(Type type, string base64)
        {
            var value = string.IsNullOrEmpty(base64) ? string.Empty : Encoding.UTF8.GetString(Convert.FromBase64String(base64));

            if (type == typeof(string))
            {
                return value;
            }
            else if (type.IsPrimitive)
            {
                return Convert.ChangeType(value, type);
            }
            else if (type == typeof(JObject))
            {
                return JObject.Parse(value);
            }
            else
            {
                return JObject.Parse(value).ToObject(type);
            }
        }

        /// <summary>
        /// Throws MainScriptMissing without calling Node when no script path is set. Otherwise it
        /// blocks until the export returns. A failure surfaces from Result wrapped in an
        /// AggregateException and then passes through ScriptException.FromException.
        /// </summary>
        public T ExecuteScriptFunction<T>(string function, params object[] parameters)
        {
            if (string.IsNullOrEmpty(MainScriptFilePath))
            {
                throw new ScriptException(ScriptErrorCodes.MainScriptMissing, "Main script not available.");
            }

            try
            {
                Logger.LogDebug(this, nameof(ExecuteScriptFunction), null, "Calling script export: " + MainScriptFilePath + " | " + function);
                return Task.Run(() => NodeServices.InvokeExportAsync<T>(MainScriptFilePath, function, parameters)).Result;
            }
            catch (Exception ex)
            {
                throw ScriptException.FromException(ex);
            }
        }

        /// <summary>
        /// Has the same checks as ExecuteScriptFunction but is awaited, so the export's exception
        /// reaches FromException unwrapped.
        /// </summary>
        public async Task<T> ExecuteScriptFunctionAsync<T>(string function, params object[] parameters)
        {
            if (string.IsNullOrEmpty(MainScriptFilePath))
            {
                throw new ScriptException(ScriptErrorCodes.MainScriptMissing, "Main script not available.");
            }

            try
            {
                Logger.LogDebug(this, nameof(ExecuteScriptFunctionAsync), null, "Calling script export: " + MainScriptFilePath + " | " + function);
                return await NodeServices.InvokeExportAsync<T>(MainScriptFilePath, function, parameters);
            }
            catch (Exception ex)
            {
                throw ScriptException.FromException(ex);
            }
        }

        /// <summary>
        /// Start treats a result of zero or less as meaning there is no process to attach.
        /// </summary>
        public int GetScriptProcessId()
        {
            return ExecuteScriptFunction<int>("onGetProcessId");
        }

        /// <summary>
        /// Every Logger call passes this as its context, so log lines are tagged with the script
        /// name.
        /// </summary>
        public override string ToString()
        {
            return ScriptName;
        }
    }
}
