using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;

using Evtaria.Common.Logging;
using Evtaria.Models.Profiles;
using Evtaria.WebService.EAClientAPI.Logging;
using Evtaria.WebService.EAClientAPI.Mobile.Identity;

namespace Evtaria.WebService.EAClientAPI.Mobile.Controllers
{
	/// <summary>
	/// Base of the mobile API controllers: the signed-in profile, the logger and the error answer.
	/// </summary>
	public abstract class BaseController : ApiController
	{
		/// <summary>
		/// The profile that the sign-in (AuthorizeAttribute or OverrideIdentityAttribute) resolved;
		/// null for an anonymous request.
		/// </summary>
		protected UserInfo CurrentUser
		{
			get { return (RequestContext.Principal as ApiPrincipal)?.User; }
		}

		protected CTraceLogger Logger
		{
			get { return LogManager.Logger; }
		}

		/// <summary>
		/// Logs the exception and answers 500 with its message.
		/// </summary>
		protected HttpResponseMessage HandleException(Exception exception)
		{
			Logger.LogErrorFormat("Unexpected error while handling request '{0}'. Exception: {1}", Request?.RequestUri, Logger.FormatExceptionLogString(exception));
			return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, exception.Message);
		}
	}
}
