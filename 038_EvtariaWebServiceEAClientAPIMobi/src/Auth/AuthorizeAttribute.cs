/*
 * Web API authorization filter that maps an authenticated claims identity onto an application user
 * and, on failure, tells the client how to authenticate. IsAuthorized first defers to the base
 * check, then requires a non-null, authenticated ClaimsIdentity. It resolves a UserInfo through
 * UserManager by AD object GUID or distinguished name, then by profile ID, then by profile name,
 * using the claim type lists in Options. A resolved user gets its device type from a request
 * header and replaces the request principal. When authorization fails, HandleUnauthorizedRequest
 * adds headers to the 401 response that describe the configured mode and endpoints.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Security.Principal;
using System.Web.Http;
using System.Web.Http.Controllers;
using Evtaria.Common.Conversion;
using Evtaria.Models.Profiles;
using Evtaria.Net.Authentication;
using Evtaria.WebService.EAClientAPI.Logging;
using Evtaria.WebService.EAClientAPI.Mobile.Identity;

namespace Evtaria.WebService.EAClientAPI.Mobile.Auth
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
	public class AuthorizeAttribute : System.Web.Http.AuthorizeAttribute
	{
		/// <summary>
		/// Contains configuration for authentication (e.g. Claims used to identify AD and userbase users).
		/// </summary>
		public AuthorizeAttributeOptions Options { get; set; }

		protected Evtaria.Common.Logging.CTraceLogger Logger
		{ get { return LogManager.Logger; } }

		/// <summary>
		/// Names of the custom response headers that tell the client which mode and endpoints to
		/// use. EvtariaDeviceType is the exception: it is read from the request.
		/// </summary>
		private static class Headers
		{
			/// <summary>
			/// Indicates the mode used for authentication. Value is one of <see cref="AuthenticationModes"/>.
			/// </summary>
			public const string EvtariaAuthenticationMode = "X-Evtaria-AuthenticationMode";

			/// <summary>
			/// Indicates the authority endpoint that should be called by the client.
			/// </summary>
			public const string EvtariaAuthorityUri = "X-Evtaria-AuthorityUri";

			/// <summary>
			/// Contains informaiton about the type of device that's sending the request. Value is one of <see cref="Evtaria.Models.Common.DeviceTypes"/>.
			/// </summary>
			public const string EvtariaDeviceType = "X-Evtaria-DeviceType";

			/// <summary>
			/// Indicates the endpoint that should be called by the client on log out.
			/// </summary>
			public const string EvtariaEndSessionUri = "X-Evtaria-EndSessionUri";

			public const string WwwAuthenticate = "WWW-Authenticate";
		}

		/// <summary>
		/// Options may be null. In that case HandleUnauthorizedRequest adds only the
		/// WWW-Authenticate header.
		/// </summary>
		public AuthorizeAttribute(AuthorizeAttributeOptions options)
		{
			Options = options;
		}

		protected override void HandleUnauthorizedRequest(HttpActionContext actionContext)
		{
			try
			{
				// The base call creates the 401 response, so Response is set when the headers
				// below are added.
				base.HandleUnauthorizedRequest(actionContext);

				var response = actionContext.Response;
				// TryAddWithoutValidation skips header format checks and returns false instead of
				// throwing when a header cannot be added.
				response.Headers.TryAddWithoutValidation(Headers.WwwAuthenticate, @"Bearer realm=""Identity Server""");

				if (Options == null)
				{
					Logger.LogWarn("Error while handling unauthorized request. Options is null. Could not add Evtaria authentication headers.");
					return;
				}

				// The mode is sent as the enum's ToString text, e.g. "IdentityServer".
				response.Headers.TryAddWithoutValidation(Headers.EvtariaAuthenticationMode, Options.AuthenticationMode.ToString());

				// Empty or whitespace endpoints are left out rather than sent blank.
				if (!string.IsNullOrWhiteSpace(Options.AuthorityEndpoint))
					response.Headers.TryAddWithoutValidation(Headers.EvtariaAuthorityUri, Options.AuthorityEndpoint);

				if (!string.IsNullOrWhiteSpace(Options.EndSessionEndpoint))
					response.Headers.TryAddWithoutValidation(Headers.EvtariaEndSessionUri, Options.EndSessionEndpoint);
			}
			catch (Exception ex)
			{
				// Errors are logged and swallowed, so the unauthorized response still goes out
				// with whatever headers were already added.
				Logger.LogErrorFormat("Unexpected error while handling unauthorized request. Exception: {0}", Logger.FormatExceptionLogString(ex));
			}
		}

		protected override bool IsAuthorized(HttpActionContext actionContext)
		{
			// Default sign-in.
			if (!base.IsAuthorized(actionContext))
			{
				// The base check failed, for example because there is no authenticated principal
				// or a Users/Roles rule did not match. If a response already exists, its reason
				// phrase is logged too.
				Logger.LogWarn("Couldn't authorize user. Base request is flagged as not authorized.");

				if (actionContext.Response != null && !string.IsNullOrWhiteSpace(actionContext.Response.ReasonPhrase))
					Logger.LogWarnFormat("Reason: {0}", actionContext.Response.ReasonPhrase);
				return false;
			}

			if (actionContext.RequestContext == null)
			{
				Logger.LogWarn("Couldn't authorize user. Request context is null.");
				return false;
			}

			if (actionContext.RequestContext.Principal == null)
			{
				Logger.LogWarn("Couldn't authorize user. The principal is null.");
				return false;
			}

			var identity = actionContext.RequestContext.Principal.Identity;

			if (identity == null)
			{
				Logger.LogWarn("Couldn't authorize user. The principal identity is null.");
				return false;
			}

			if (!identity.IsAuthenticated)
			{
				Logger.LogWarn("Couldn't authorize user. The principal identity is not authenticated.");
				return false;
			}
			
			// The claim lookups below need a ClaimsIdentity, so any other IIdentity type is
			// refused.
			if (!(identity is ClaimsIdentity))
			{
				Logger.LogWarn("Couldn't authorize user. The principal identity is not a claims identity.");
				return false;
			}

			UserInfo user = null;
			var claimsIdentity = identity as ClaimsIdentity;

			// The GUID is normalized to Guid string form, so Base64 and textual claims match the
			// same cached user. The DN is taken as it is.
			var guid = claimsIdentity.GetFirstClaimValue(Options.ClaimsForADObjectGuid, true);
			var distName = claimsIdentity.GetFirstClaimValue(Options.ClaimsForADDistinguishedName, false);

			// Either value is enough, because UserManager matches a user on the GUID or the DN.
			if (!string.IsNullOrEmpty(guid) || !string.IsNullOrEmpty(distName))
			{
				if (ApplicationSettings.AuthLogging)
					Logger.LogDebugFormat("Getting Active Directory user. GUID: {0} | DN: {1}", guid, distName);
				
				user = UserManager.GetADUser(guid, distName);

				if (ApplicationSettings.AuthLogging && user == null)
					Logger.LogDebugFormat("No matching Active Directory user found...");
			}

			// Fallback chain: the profile ID claim comes first, then the profile name, and each
			// step runs only when the previous one found no user. For example, an id claim "17"
			// with no user 17 falls through to the name claim.
			if (user == null)
			{
				var id = claimsIdentity.GetFirstClaimValueInt(Options.ClaimsForProfileID);

				if (id != null)
				{
					if (ApplicationSettings.AuthLogging)
						Logger.LogDebugFormat("Getting user from claims identity with Profile ID '{0}'.", id);

					if (id != null)
						user = UserManager.GetUser(id.Value);

					if (ApplicationSettings.AuthLogging && user == null)
						Logger.LogDebugFormat("No matching user found...");
				}

				if (user == null)
				{
					var name = claimsIdentity.GetFirstClaimValue(Options.ClaimsForProfileName, false);
					if (ApplicationSettings.AuthLogging)
						Logger.LogDebugFormat("Getting user from claims identity with Name '{0}'.", name);
					if (!string.IsNullOrEmpty(name))
						user = UserManager.GetUser(name);
				}
			}

			if (user != null)
			{
				if (ApplicationSettings.AuthLogging)
					Logger.LogDebugFormat("Authorized user. ID: {0} | Name: {1} | Full Name: {2}", user.Id, user.Name, user.FullName);

				// Check device type for special client handling.
				if (actionContext.Request.Headers.TryGetValues(Headers.EvtariaDeviceType, out var devices))
				{
					var device = devices.FirstOrDefault();
					
					// Case is ignored; an unknown value leaves the device type unset.
					if (!string.IsNullOrEmpty(device) && Enum.TryParse(device, true, out Evtaria.Models.Common.DeviceTypes deviceType))
						user.DeviceType = deviceType;
				}
				
				// Replacing the principal makes the resolved user available to later stages of the
				// pipeline for this request.
				actionContext.RequestContext.Principal = new ApiPrincipal(identity, user);

				return true;
			}

			// Reached when every lookup failed, including when no claim produced a usable key.
			Logger.LogWarnFormat("Couldn't authorize user. No user matching identy name '{0}' found.", identity.Name);

			return false;
		}
	}
}
