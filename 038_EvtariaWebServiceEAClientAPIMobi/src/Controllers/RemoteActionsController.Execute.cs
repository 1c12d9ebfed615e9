using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security;

using Evtaria.Models.Mobile.Alerts;
using Evtaria.Models.Mobile.RemoteAction;
using Evtaria.Models.RemoteActions;
using Evtaria.WebService.EAClientAPI.Data;
using Evtaria.WebService.EAClientAPI.Models.RemoteActions;

using ExecutableJobParameter = Evtaria.WebService.EAClientAPI.Models.RemoteActions.ExecutableJobParameter;

namespace Evtaria.WebService.EAClientAPI.Mobile.Controllers
{
	public partial class RemoteActionsController
	{
		/// <summary>
		/// Stores a job of the item's action for the signed-in user and answers it as a timeline
		/// item of the alert. Version 1 clients send the PIN as plain digits, version 2 clients
		/// send it MD5-hashed.
		/// </summary>
		private HttpResponseMessage ExecuteBase(RemoteExecutionItem item, int nVersion)
		{
			if (item == null)
			{
				const string strMsg = "Couldn't execute remote action. No remote execution item was sent.";
				Logger.LogError(strMsg);
				return Request.CreateErrorResponse(HttpStatusCode.BadRequest, strMsg);
			}

			try
			{
				var user = CurrentUser;
				var profile = DataManager.GetUserProfile(user.Id);

				var job = new ExecutableJob
				{
					ActionID = item.ActionId,
					ReferenceID = item.AlertId?.ToString(),
					Parameters = item.Parameters?.Select(p => new ExecutableJobParameter { ActionParameterID = p.ActionParameterId, Value = p.Value }).ToList()
				};

				if (nVersion == 1)
				{
					int nPIN;
					int.TryParse(item.Pin, out nPIN);
					job.RemoteActionPIN = nPIN;
				}
				else
				{
					job.RemoteActionPINHashed = item.Pin;
				}

				var status = JobManager.Execute(profile, user.Name, job);
				if (status.Status == RemoteJobStatus.Error)
				{
					Logger.LogWarnFormat("Remote action '{0}' not executed: {1}", item.ActionId, status.StatusDescription);
					return Request.CreateErrorResponse(status.ErrorType == JobExecutionStatus.ErrorTypes.RemoteActionNotFound ? HttpStatusCode.NotFound : HttpStatusCode.Forbidden, status.StatusDescription);
				}

				var timelineItem = new RemoteJobTimelineItem
				{
					AlertID = item.AlertId ?? 0,
					ReferenceID = status.JobID,
					ReferenceType = AlertTimelineItemType.RemoteAction,
					Timestamp = DateTimeOffset.UtcNow,
					UserID = user.Id,
					UserName = user.Name,
					UserDisplayName = user.FullName,
					Status = (Evtaria.Models.Mobile.RemoteAction.Enumerations.RemoteJobStatus)status.Status
				};

				return Request.CreateResponse(HttpStatusCode.OK, timelineItem);
			}
			catch (SecurityException exception)
			{
				Logger.LogWarnFormat("Remote action '{0}' not executed: {1}", item.ActionId, exception.Message);
				return Request.CreateErrorResponse(HttpStatusCode.Forbidden, exception.Message);
			}
			catch (Exception exception)
			{
				return HandleException(exception);
			}
		}
	}
}
