/*
 * Answers GET version with a VersionInfo whose feature flags combine a fixed base set, an optional
 * conference flag from a stored setting, and permission-dependent flags for the current user.
 */
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.Mobile.AccessControl;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Mobile.Common;
using Evtaria.WebService.EAClientAPI.Mobile.Caching;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;

namespace Evtaria.WebService.EAClientAPI.Mobile.Controllers
{
	[RoutePrefix("version")]
	public class VersionController : BaseController
	{
        /// <summary>
        /// Responses are cached for 60 s per authenticated user, so a change to that user's
        /// permissions or to the conference setting can take up to a minute to appear. Requests
        /// without an authenticated user are not cached.
        /// </summary>
        [HttpGet]
        [ApiUserResponseCache(60)]
        [ResponseType(typeof(VersionInfo))]
        public HttpResponseMessage Get()
		{
            EAFeatures eaFeatures = EAFeatures.VersionInfo | EAFeatures.Rooms | EAFeatures.MobileSharing;

            KeyValueCollection kvp_VoiceConferencingEnabled = KeyValueCollectionManager.GetValue("MobileAPI", "VoiceConferencingEnabled");
            // Conference is enabled only when the stored value is exactly "1"; a missing setting
            // or any other value leaves it off.
            if (kvp_VoiceConferencingEnabled != null && kvp_VoiceConferencingEnabled.Value == "1")
            {
                eaFeatures |= EAFeatures.Conference;
            }

            // Permission flags are considered only when there is a current user; without one, only
            // the base set and the conference flag can appear.
            if (this.CurrentUser != null)
            {
                bool isStatusPublicationAllowed =
                    RolesDataManager.CheckUserPermission(this.CurrentUser.Id, PermissionTypes.ViewSystemStatus, ScopeTypes.Tenant);

                if (isStatusPublicationAllowed)
                {
                    eaFeatures |= EAFeatures.StatusPublication;
                }

                bool isMessageCreationAllowed =
                    RolesDataManager.CheckUserPermission(this.CurrentUser.Id, PermissionTypes.SendMessage, ScopeTypes.Tenant);

                if (isMessageCreationAllowed)
                {
                    eaFeatures |= EAFeatures.MessageCreation;
                }
            }

            VersionInfo versionInfo =
				new VersionInfo("1", "2", "0", eaFeatures);

			return Request.CreateResponse(HttpStatusCode.OK, versionInfo);
		}
	}
}
