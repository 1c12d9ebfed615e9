/*
 * Builds client credentials for an OpenID Connect sign-in. GetJalrolio reads an AES-encrypted file
 * from the site's bin folder, decrypts it with the class's key and IV constants, and parses the
 * resulting JSON into OidClientConfig. It then adds the authority URL from ApplicationSettings, a
 * fixed scope list and a numeric log level mapped from the web logger's settings.
 */
using Evtaria.Common.Json;
using Evtaria.Common.Security;
using Newtonsoft.Json;
using System.IO;
using System.Web;

namespace Evtaria.Web.UI.CloudTeams
{
    /// <summary>
    /// Sign-in settings for the companion cloud service, built only through GetJalrolio; setters are
    /// private so values never change after construction.
    /// </summary>
    public class OidClientSettings
    {
        [JsonObject]
        class OidClientConfig
        {
            /// <summary>
            /// The decrypted JSON must carry the client id under "cid" and the secret under "cse"
            /// for these properties to be filled.
            /// </summary>
            [JsonProperty("cid")]
            public string ClientID {get; set;}

            [JsonProperty("cse")]
            public string ClientSecred { get; set; }

            internal static OidClientConfig FromJsonFile(string path)
            {
                return FromJson(File.ReadAllText(path));
            }

            internal static OidClientConfig FromJson(string json)
            {
                return new JsonHelper().Deserialize<OidClientConfig>(json);
            }
        }

        const string KEY = "<AES_KEY_PLACEHOLDER>";
        const string IV = "<AES_IV_PLACEHOLDER>";

        public string AuthorityRootUrl { get; private set; }
        public string ClientID { get; private set; }
        public string ClientSecred { get; private set; }
        public string Scopes { get; private set; }
        public int LogLevel { get; private set; }

        /// <summary>
        /// Needs a live request, because the file path is resolved through HttpContext.Current. A
        /// missing file throws from File.ReadAllBytes, and nothing here catches errors from
        /// decryption or parsing.
        /// </summary>
        internal static OidClientSettings GetJalrolio()
        {
            var helper = new CryptHelper();
            var encBytes = File.ReadAllBytes(HttpContext.Current.Server.MapPath("~/bin/Evtaria.OidS4.bin"));
            var cfg = OidClientConfig.FromJson(helper.DecryptTextFromBinaryAESUsingKey(KEY, IV, encBytes));

            return new OidClientSettings
            {
                AuthorityRootUrl = ApplicationSettings.Signl4AuthRootUrl,
                ClientID = cfg.ClientID,
                ClientSecred = cfg.ClientSecred,
                Scopes = "openid public_api_ea_manage",
                LogLevel = GetOidcLogLevel(),
            };
        }

        /// <summary>
        /// Returns 0 when logging is disabled. Otherwise DEBUG gives 1, INFO gives 2, OFF gives 4,
        /// and any other level falls back to 0.
        /// </summary>
        private static int GetOidcLogLevel()
        {
            if (!WebDiagnostics.Current.Logger.EnableLogging)
            {
                return 0;
            }

            switch (WebDiagnostics.Current.Logger.LoggingLevel)
            {
                case Common.Logging.CTraceLogger.ELoggingLevel.DEBUG:
                    return 1;
                case Common.Logging.CTraceLogger.ELoggingLevel.INFO:
                    return 2;
                case Common.Logging.CTraceLogger.ELoggingLevel.OFF:
                    return 4;
                default:
                    return 0;
            }
        }
    }
}
