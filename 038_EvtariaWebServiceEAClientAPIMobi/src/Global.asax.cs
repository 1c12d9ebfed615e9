using System;
using System.Web;
using System.Web.Http;
using Evtaria.Net.Authentication;
using Evtaria.WebService.EAClientAPI.Mobile.Auth;
using Evtaria.WebService.EAClientAPI.Mobile.Identity;
using AuthorizeAttribute = Evtaria.WebService.EAClientAPI.Mobile.Auth.AuthorizeAttribute;
using Evtaria.WebService.EAClientAPI.Module;
using IdentityServer3.Core.Configuration;

namespace Evtaria.WebService.EAClientAPI.Mobile
{
	/// <summary>
	/// The site's start: the controllers' routes, the sign-in the setting "mapi:AuthMode" names
	/// (for IdentityServer the sign-in service under "identity/", whose users are MMEA's
	/// profiles), and the client API's module, started on the first request.
	/// </summary>
	public class Global : HttpApplication
	{
		protected void Application_Start(object sender, EventArgs e)
		{
			GlobalConfiguration.Configure(Register);
		}

		protected void Application_BeginRequest(object sender, EventArgs e)
		{
			ModuleManager.GetMainModule(HttpContext.Current, ModuleQueueNames.EAClientApi);
		}

		public static void Register(HttpConfiguration config)
		{
			config.MapHttpAttributeRoutes();
			config.Routes.MapHttpRoute("Default", "{controller}/{id}", new { id = RouteParameter.Optional });

			switch (AuthConfiguration.AuthenticationMode)
			{
				case AuthenticationModes.Adfs:
					config.Filters.Add(new AuthorizeAttribute(AuthConfiguration.ADFS.AuthorizeAttributeOptions));
					break;
				case AuthenticationModes.Aad:
					config.Filters.Add(new AuthorizeAttribute(AuthConfiguration.AzureAD.AuthorizeAttributeOptions));
					break;
				case AuthenticationModes.IdentityServer:
					var identityServer = new IdentityServerHandler(new IdentityServerOptions
					{
						Scopes = Scopes.Get(),
						UserService = new UserService(new UserServiceOptions
						{
							ClaimsForProfileID = AuthConfiguration.IdentityServer.ClaimsForProfileID,
							ClaimsForProfileName = AuthConfiguration.IdentityServer.ClaimsForProfileName
						}),
						AccessTokenLifetime = AuthConfiguration.IdentityServer.AccessTokenLifetime,
						RequireSsl = AuthConfiguration.IdentityServer.RequireSsl
					});
					config.Routes.MapHttpRoute("IdentityServer", "identity/{*path}", null, null, identityServer);
					config.MessageHandlers.Add(new BearerTokenHandler(identityServer));
					config.Filters.Add(new AuthorizeAttribute(AuthConfiguration.IdentityServer.AuthorizeAttributeOptions));
					break;
				default:
					config.Filters.Add(new OverrideIdentityAttribute());
					break;
			}
		}
	}
}
