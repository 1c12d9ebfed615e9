/*
 * Action filter that replaces the request principal on each decorated action. It uses one
 * ApiPrincipal built from a default ApiIdentity and that identity's user record.
 */
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using Evtaria.Common.Logging;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Models.Profiles;
using Evtaria.WebService.EAClientAPI.Logging;

namespace Evtaria.WebService.EAClientAPI.Mobile.Identity
{
	public class OverrideIdentityAttribute : ActionFilterAttribute
	{
		/// <summary>
		/// Static, so one principal is shared by all requests and filter instances. Once loaded it
		/// is never refreshed, so later changes to the user record are not seen by this process.
		/// </summary>
		private static ApiPrincipal _principal;

		public override void OnActionExecuting(HttpActionContext actionContext)
		{
			base.OnActionExecuting(actionContext);
			if (_principal == null)
			{
				_principal = LoadPrincipal();
			}
			actionContext.RequestContext.Principal = _principal;
		}

		private ApiPrincipal LoadPrincipal()
		{
			var identity = new ApiIdentity();
			var user = UserDataManager.GetUserInfoById(identity.Id);
			return new ApiPrincipal(identity, user);
		}
	}
}
