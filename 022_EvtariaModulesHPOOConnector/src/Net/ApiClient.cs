/*
 * Wraps the server's REST calls. Each method builds a relative path, sends it through the
 * inherited GetAsync or PostAsync, and deserializes the response body into a model from this
 * namespace. Library items are gathered by walking the tree one level per request, a flow can pick
 * up its inputs with a second request, and an execution summary or log is read by execution ID.
 * ApiClientV2 changes only how a run is started: it sends the newer body format and takes the
 * execution ID from the raw response text instead of from JSON.
 */
namespace Evtaria.Modules.HPOOConnector.Net
{
    using Evtaria.Common.Logging;
    using Evtaria.Modules.HPOOConnector.Models;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;

    internal class ApiClient : RestClient
    {
        #region Get
        /// <summary>
        /// Sends GET /version. Here string.Format has no arguments, so it just returns the literal.
        /// </summary>
        internal async Task<VersionInfo> GetVersion()
        {
            string strPostfix = string.Format("/version");

            RestResponse response = await GetAsync(strPostfix);
            return JsonConvert.DeserializeObject<VersionInfo>(response.Content);
        }

        /// <summary>
        /// Returns a flattened, depth-first list in which each folder is followed by all of its
        /// descendants. Every folder costs one awaited request, made one after another. For
        /// example, the path Library/My Flows is sent as path=Library/My%20Flows, and a null path
        /// is sent with an empty value.
        /// </summary>
        internal async Task<LibraryItem[]> GetLibraryItems(string strPath)
        {
            // The path is escaped before it goes into the query string; its slashes stay as they are.
            string strPostfix = string.Format("/flows/tree/level?path={0}", Uri.EscapeDataString(strPath ?? string.Empty).Replace("%2F", "/"));

            CTraceLogger.CreateNewDefaultLogger().LogDebugFormat("Gettings items for path: {0}", strPath);

            RestResponse response = await GetAsync(strPostfix);
            LibraryItem[] items = JsonConvert.DeserializeObject<LibraryItem[]>(response.Content);

            List<LibraryItem> lstOutputItems = new List<LibraryItem>();

            // Each item is added before the contents of its subfolders, which keeps a parent ahead
            // of its children in the result.
            foreach (LibraryItem item in items)
            {
                lstOutputItems.Add(item);

                // recursive to folders
                if (!item.IsLeaf)
                {
                    LibraryItem[] subItems = await GetLibraryItems(item.Path);
                    lstOutputItems.AddRange(subItems);
                }
            }

            return lstOutputItems.ToArray();
        }

        /// <summary>
        /// Requests /flows/{id}, then also requests /flows/{id}/inputs unless bIncludeInputs is
        /// false. The second reply replaces Flow.Inputs.
        /// </summary>
        internal async Task<Flow> GetFlow(string strId, bool bIncludeInputs = true)
        {
            string strFlowPath = string.Format("/flows/{0}", strId);
            string strInputPath = string.Format("/flows/{0}/inputs", strId);

            RestResponse response = await GetAsync(strFlowPath);
            Flow flow = JsonConvert.DeserializeObject<Flow>(response.Content);

            if (bIncludeInputs)
            {
                response = await GetAsync(strInputPath);
                flow.Inputs = JsonConvert.DeserializeObject<FlowInput[]>(response.Content);
            }

            return flow;
        }

        #endregion [ Get ]

        #region Execution

        /// <summary>
        /// Serializes the FlowExecutable as-is, with the keys uuid, runName, logLevel and inputs,
        /// and expects a JSON ExecutionResult in reply. It is virtual so that ApiClientV2 can send
        /// its own body format.
        /// </summary>
        internal virtual async Task<ExecutionResult> ExecuteFlow(FlowExecutable flow)
        {
            if (flow == null)
            {
                throw new ArgumentNullException("flow", "No executable flow provided.");
            }

            string postfix = "/executions";

            string strBody = JsonConvert.SerializeObject(flow);

            RestResponse response = await PostAsync(postfix, strBody);
            return JsonConvert.DeserializeObject<ExecutionResult>(response.Content);
        }

        /// <summary>
        /// Rejects null, empty or whitespace IDs before making any request. The server replies with
        /// a JSON array; only its first entry is returned, and null is returned when the array is
        /// empty or the body deserializes to null.
        /// </summary>
        internal async Task<ExecutionSummary> GetFlowExecutionSummary(string strExecutionId)
        {
            if (string.IsNullOrWhiteSpace(strExecutionId))
            {
                throw new ArgumentNullException("strExecutionId", "No valid execution ID provided.");
            }

            string postfix = "/executions/" + strExecutionId + "/summary";

            RestResponse response = await GetAsync(postfix);
            List<ExecutionSummary> result = JsonConvert.DeserializeObject<List<ExecutionSummary>>(response.Content);

            return result?.FirstOrDefault();
        }

        /// <summary>
        /// Validates the ID in the same way as GetFlowExecutionSummary, then deserializes the whole
        /// execution-log reply.
        /// </summary>
        internal async Task<ExecutionLog> GetFlowExecutionLog(string strExecutionId)
        {
            if (string.IsNullOrWhiteSpace(strExecutionId))
            {
                throw new ArgumentNullException("strExecutionId", "No valid execution ID provided.");
            }

            string postfix = "/executions/" + strExecutionId + "/execution-log";

            RestResponse response = await GetAsync(postfix);
            return JsonConvert.DeserializeObject<ExecutionLog>(response.Content);
        }

        #endregion [ Execution ]
    }

    /// <summary>
    /// Talks to the newer API. Every call except starting a run is inherited unchanged.
    /// </summary>
    internal class ApiClientV2 : ApiClient
    {
        #region Execution

        internal override async Task<ExecutionResult> ExecuteFlow(FlowExecutable flow)
        {
            if (flow == null)
            {
                throw new ArgumentNullException("flow", "No executable flow provided.");
            }

            // Only DEBUG maps to EXTENDED; INFO and ERROR both become STANDARD, so the newer body
            // cannot tell those two apart.
            FlowExecutableV2 flowExecutable = new FlowExecutableV2
            {
                Id = flow.Id,
                Inputs = flow.Inputs,
                RunName = flow.RunName,
                LogLevel = flow.LogLevel == FlowExecutable.LogLevels.DEBUG ? FlowExecutableV2.LogLevels.EXTENDED : FlowExecutableV2.LogLevels.STANDARD
            };

            string postfix = "/executions";

            string strBody = JsonConvert.SerializeObject(flowExecutable);

            RestResponse response = await PostAsync(postfix, strBody);

            // Either 200 or 201 counts as success. The body is taken as the bare execution ID, and
            // ErrorCode holds the status name, such as OK or Created, instead of a numeric code.
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
                ExecutionResult result = new ExecutionResult()
                {
                    ErrorCode = response.StatusCode.ToString(),
                    ExecutionId = response.Content
                };

                return result;
            }

            // Any other status raises an ApplicationException that names the status.
            throw new ApplicationException(string.Format("Server responded with Code {0}.", response.StatusCode));
        }
        #endregion [ Execution ]
    }
}
