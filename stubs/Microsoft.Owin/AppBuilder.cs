// Plain stand-in for the OWIN host and its sign-in middlewares (the Owin, Microsoft.Owin,
// Microsoft.Owin.Host.SystemWeb and Microsoft.Owin.Security.* packages, not served by NuGet).
// OwinHttpModule starts the site's startup class (appSetting owin:appStartup) with an
// AppBuilder that keeps the middlewares' options; no identity provider is reached: a challenge
// answers 401 and a sign-out removes the sign-in cookie and the request's user.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web;

namespace Owin
{
    public enum PipelineStage
    {
        Authenticate,
        PostAuthenticate,
        Authorize,
        PostAuthorize,
        ResolveCache,
        PostResolveCache,
        MapHandler,
        PostMapHandler,
        AcquireState,
        PostAcquireState,
        PreHandlerExecute
    }

    public interface IAppBuilder
    {
        IDictionary<string, object> Properties { get; }

        IAppBuilder Use(object middleware, params object[] args);
    }

    /// <summary>
    /// Keeps each middleware with its options, in the order the startup adds them.
    /// </summary>
    public class AppBuilder : IAppBuilder
    {
        private readonly IDictionary<string, object> m_properties = new Dictionary<string, object>();
        private readonly List<KeyValuePair<object, object[]>> m_middlewares = new List<KeyValuePair<object, object[]>>();

        public IDictionary<string, object> Properties
        {
            get { return m_properties; }
        }

        public IList<KeyValuePair<object, object[]>> Middlewares
        {
            get { return m_middlewares; }
        }

        public IAppBuilder Use(object middleware, params object[] args)
        {
            m_middlewares.Add(new KeyValuePair<object, object[]>(middleware, args));
            return this;
        }
    }

    /// <summary>
    /// The module that starts the site's OWIN startup class once, as the System.Web host does.
    /// </summary>
    public class OwinHttpModule : IHttpModule
    {
        public const string APP_SETTING_STARTUP = "owin:appStartup";

        private static readonly object m_lock = new object();
        private static AppBuilder m_app;

        public static AppBuilder App
        {
            get { return m_app; }
        }

        public void Init(HttpApplication context)
        {
            lock (m_lock)
            {
                if (m_app != null)
                    return;
                string strStartup = ConfigurationManager.AppSettings[APP_SETTING_STARTUP];
                AppBuilder app = new AppBuilder();
                if (!String.IsNullOrEmpty(strStartup) && !String.Equals(strStartup, "false", StringComparison.OrdinalIgnoreCase))
                {
                    Type type = Type.GetType(strStartup, true);
                    object startup = Activator.CreateInstance(type);
                    type.GetMethod("Configuration").Invoke(startup, new object[] { app });
                }
                m_app = app;
            }
        }

        public void Dispose()
        {
        }
    }

    public static class AppBuilderExtensions
    {
        public const string PROPERTY_DEFAULT_SIGN_IN_TYPE = "SecurityConstants.DefaultSignInAsAuthenticationType";

        public static void SetDefaultSignInAsAuthenticationType(this IAppBuilder app, string strAuthenticationType)
        {
            app.Properties[PROPERTY_DEFAULT_SIGN_IN_TYPE] = strAuthenticationType;
        }

        public static IAppBuilder UseCookieAuthentication(this IAppBuilder app, Microsoft.Owin.Security.Cookies.CookieAuthenticationOptions options)
        {
            return app.Use(typeof(Microsoft.Owin.Security.Cookies.CookieAuthenticationOptions), options);
        }

        public static IAppBuilder UseOpenIdConnectAuthentication(this IAppBuilder app, Microsoft.Owin.Security.OpenIdConnect.OpenIdConnectAuthenticationOptions options)
        {
            return app.Use(typeof(Microsoft.Owin.Security.OpenIdConnect.OpenIdConnectAuthenticationOptions), options);
        }

        public static IAppBuilder UseWsFederationAuthentication(this IAppBuilder app, Microsoft.Owin.Security.WsFederation.WsFederationAuthenticationOptions options)
        {
            return app.Use(typeof(Microsoft.Owin.Security.WsFederation.WsFederationAuthenticationOptions), options);
        }

        public static IAppBuilder UseWsFederationAuthentication(this IAppBuilder app, string strWtrealm, string strMetadataAddress)
        {
            return app.UseWsFederationAuthentication(new Microsoft.Owin.Security.WsFederation.WsFederationAuthenticationOptions { Wtrealm = strWtrealm, MetadataAddress = strMetadataAddress });
        }
    }
}

namespace Microsoft.Owin.Extensions
{
    using IAppBuilder = global::Owin.IAppBuilder;
    using PipelineStage = global::Owin.PipelineStage;

    public static class MapExtensions
    {
        public const string PROPERTY_STAGE_MARKERS = "integratedpipeline.StageMarkers";

        public static IAppBuilder UseStageMarker(this IAppBuilder app, PipelineStage stage)
        {
            object markers;
            if (!app.Properties.TryGetValue(PROPERTY_STAGE_MARKERS, out markers))
                app.Properties[PROPERTY_STAGE_MARKERS] = markers = new List<PipelineStage>();
            ((List<PipelineStage>)markers).Add(stage);
            return app;
        }
    }
}
