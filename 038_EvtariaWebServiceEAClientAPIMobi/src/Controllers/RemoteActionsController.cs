/*
 * Exposes two POST routes, remoteactions/execute and remoteactions/execute/v2. They take the same
 * request body and differ only in the version number they pass to ExecuteBase, which produces the
 * response for both.
 */
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;

using Evtaria.Models.AccessControl;
using Evtaria.Models.Mobile.RemoteAction;

using ExecutableJobParameter = Evtaria.WebService.EAClientAPI.Models.RemoteActions.ExecutableJobParameter;

namespace Evtaria.WebService.EAClientAPI.Mobile.Controllers

{
	[RoutePrefix("remoteactions")]
	public partial class RemoteActionsController : BaseController
	{
		/// <summary>
		/// Executes with version 1
		/// </summary> 
		/// <param name="item">Different options needed for executing the remote action. <see cref="RemoteExecutionItem"/></param>
		/// <response code="200">OK</response>
		/// <returns>A remote job timeline item</returns> 
		[HttpPost]
		[Route("execute")]
		[ResponseType(typeof(RemoteJobTimelineItem))]
		public HttpResponseMessage ExecuteV1([FromBody] RemoteExecutionItem item)
		{
			// The route without a version suffix always maps to version 1.
			return ExecuteBase(item, 1);
		}

		/// <summary>
		/// Executes with version 2
		/// </summary> 
		/// <param name="item">Different options needed for executing the remote action. <see cref="RemoteExecutionItem"/></param>
		/// <response code="200">OK</response>
		/// <returns>A remote job timeline item</returns> 
		[HttpPost]
		[Route("execute/v2")]
		[ResponseType(typeof(RemoteJobTimelineItem))]
		public HttpResponseMessage ExecuteV2([FromBody] RemoteExecutionItem item)
		{
			return ExecuteBase(item, 2);
		}
	}
}
