/*
 * Starts a conference for the signed-in user. The request must name at least one user id and an
 * originator number; it is then handed with CurrentUser to ConferenceManager.InitializeConference.
 * Success returns a JSON object with the single key externalId, which callers use to join via
 * WebRTC. A blank id returns 500, and exceptions go through HandleException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;

using Evtaria.WebService.EAClientAPI.Conference;

using Evtaria.Models.Mobile.Conference;

namespace Evtaria.WebService.EAClientAPI.Mobile.Controllers
{
	[RoutePrefix("conference")]
	public class ConferenceController : BaseController
	{
		/// <summary>
		/// Starts conference with internal users and returns external conference id for joining conferences via WebRTC
		/// </summary> 
		/// <param name="initiation">Conference details for initiation</param>
		/// <response code="200">OK</response>
		/// <returns></returns> 
		[HttpPost]
		[ResponseType(typeof(string))]
		[Route("start")]
		public HttpResponseMessage Start(ConferenceInitiation initiation)
		{
			// The null-conditional covers both a missing body and a missing array, and an empty
			// array is rejected too. User ids are checked before the number, so a request missing
			// both reports the user ids.
			if (initiation?.UserIds == null || initiation.UserIds.Length == 0)
			{
				Logger.LogDebugFormat("No destination user ids received for conference, returning '{0}'.", HttpStatusCode.BadRequest.ToString());
				return Request.CreateErrorResponse(HttpStatusCode.BadRequest, new ArgumentException("No user ids provided."));
			}
			if (string.IsNullOrWhiteSpace(initiation.OriginatorNumber))
			{
				Logger.LogDebugFormat("No origin number received for conference, returning '{0}'.", HttpStatusCode.BadRequest.ToString());
				return Request.CreateErrorResponse(HttpStatusCode.BadRequest, new ArgumentException("No origin number provided."));
			}

			Logger.LogDebugFormat("Initializing conference OriginNr. {0} - UserIds: [{1}]", initiation.OriginatorNumber, string.Join(", ", initiation.UserIds));
			string sExternalId = null;
			try
			{
				sExternalId = ConferenceManager.InitializeConference(this.CurrentUser, initiation.UserIds, initiation.OriginatorNumber);

				// A blank id is treated as a failure even when no exception was thrown.
				if (string.IsNullOrWhiteSpace(sExternalId))
				{
					Logger.LogWarn("Conference not initialized successfully.");
					return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, "Conference not initialized, no external id received.");
				}

				Logger.LogDebugFormat("Conference initialized with following external id '{0}'.", sExternalId);
				// For example, an id of abc yields the body {"externalId":"abc"}.
				return Request.CreateResponse(HttpStatusCode.OK, new Dictionary<string, string> { { "externalId", sExternalId } });
			}
			catch (Exception exception)
			{
				return HandleException(exception);
			}
		}
	}
}
