/*
 * Routes each request to the connector server by its Handler parameter. Config and Command
 * requests carry an XML message in the body, which is parsed, checked and answered here. Any other
 * value is looked up as a web handler on the shared main module, and the request is forwarded to
 * it once configuration updates have been checked; Refresh re-initialises the module first and
 * forces that check. A handler that is not OK is re-initialised once, and if it still fails the
 * request ends with HTTP 500. When no handler is found, the response is an HTML table of every
 * installed handler, each linking back here with its name.
 */
using System;
using System.Web;
using System.IO;

using Evtaria.Common;
using Evtaria.Common.Definitions.XSP;
using Evtaria.Common.Security;
using Evtaria.Web.Services;
using Evtaria.Web.Services.WebService;
using Evtaria.Web.EnterpriseAlert;
using Evtaria.Xml;



namespace Evtaria.WebService.EAWebService
{
    /// <summary>
    /// Handles all requests made for the event connector server
    /// </summary>
    public class EventConnectorServer : System.Web.IHttpHandler
    {
        #region private constants


        /// <summary>
        /// These values of the Handler parameter are handled by this class itself and are not
        /// forwarded as handler names. They are compared ignoring case under the current culture,
        /// so "config" and "CONFIG" both select the configuration path.
        /// </summary>
        private const string REQUEST_PARAM_VALUE_HANDLER_CONFIG = "Config";
        /// <summary>
        /// Refresh is never looked up by name. It re-initialises the main module, then clears the
        /// name so that the handler is resolved from the HTTP context instead.
        /// </summary>
        private const string REQUEST_PARAM_VALUE_HANDLER_REFRESH = "Refresh";

        private const string REQUEST_PARAM_VALUE_HANDLER_COMMAND = "Command";
        #endregion

        #region public properties

        /// <summary>
        /// Every request goes through the single MainModuleEventConnectorServer instance, so
        /// handler lookup, configuration state and the message proxy are shared by all calls.
        /// </summary>
        public MainModuleTemplateSupport MainModule
        {
            get
            {
                return MainModuleEventConnectorServer.Instance ;
            }
        }

        #endregion

        #region private properties

        /// <summary>
        /// The logger and the info messages used below come through this proxy. The cast only holds
        /// while the main module instance derives from MainModuleBase.
        /// </summary>
        protected MessageMasterProxy MessageMasterProxy
        {
            get
            {
                return ((MainModuleBase)MainModule).MessageMasterProxy;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// handles requests for the event connector servers
        /// it verrifies if the request is meant for a webhandler or ist a configurtion request
        /// if the request is for a webhandler the handing over of the request is done by the mainmodul
        /// configurationrequests are processed here
        /// </summary>
        /// <param name="httpContext">The HttpContext is used to process the request</param>
        public void ProcessRequest(HttpContext httpContext)
        {
            // HttpRequest.Params merges query string, form, cookies and server variables, so the
            // name may come from any of them. A missing parameter gives null, which matches none
            // of the constants.
            string strRequestedHandler = httpContext.Request.Params["Handler"];

            // Config and Command return right after their own processing, so they never reach the
            // configuration update check or the handler lookup below.
            if (REQUEST_PARAM_VALUE_HANDLER_CONFIG.Equals(strRequestedHandler, 
                StringComparison.CurrentCultureIgnoreCase))
            {
                this.ProcessConfigRequest(httpContext);
                return;
            }else if (REQUEST_PARAM_VALUE_HANDLER_COMMAND.Equals(strRequestedHandler, 
                StringComparison.CurrentCultureIgnoreCase))
            {
                this.ProcessCommandRequest(httpContext);
                return;
            }
            else if (REQUEST_PARAM_VALUE_HANDLER_REFRESH.Equals
                (strRequestedHandler, StringComparison.CurrentCultureIgnoreCase))
            {
                ((MainModuleBase)this.MainModule).Init();
                // Clearing the name sends the lookup below down the HttpContext branch. After
                // Init, the update check is then run with true, where every other forwarded
                // request passes false.
                strRequestedHandler = null;
                ((MainModuleBase)MainModule).CheckAndApplyConfigurationUpdates(true);
            }
            else
            {
                ((MainModuleBase)MainModule).CheckAndApplyConfigurationUpdates(false);
            }
            

            MMWebHandler wHandler = null;
            // A non-empty name selects the handler by name; otherwise the main module resolves one
            // from the HttpContext. A null result from either call leads to the handler listing.
            if (strRequestedHandler != null && strRequestedHandler != string.Empty)
            {
                wHandler = this.MainModule.GetWebHandler(strRequestedHandler);
            }
            else
            {
                wHandler = this.MainModule.GetWebHandler(httpContext);
            }

            if (wHandler != null)
            {
                // A handler not in OK status gets exactly one re-initialisation with Init(false)
                // before the request is forwarded. A second failure is logged and reported to the
                // client; it is not retried.
                if (wHandler.Status != MMWebHandler.ServiceStatus.OK)
                {
                    wHandler.Init(false);

                    //verify the status
                    if (wHandler.Status != MMWebHandler.ServiceStatus.OK)
                    {
                        this.MessageMasterProxy.Logger.LogError(this, "ProcessRequest", "",
                            "Handler " + wHandler.Name + " has invalid handler status: " + wHandler.StatusAsString + ".");

                        // The same formatted resource text, carrying the handler's status string,
                        // is used for both the HTTP status description and the response body.
                        httpContext.Response.StatusCode = 500;//an error occured on the server
                        httpContext.Response.StatusDescription = string.Format(App_GlobalResources.StringTable.ERROR_WEBHANDLER_GENERIC_INVALID_HANDLER_STATUS, wHandler.StatusAsString);
                        httpContext.Response.Write(string.Format(App_GlobalResources.StringTable.ERROR_WEBHANDLER_GENERIC_INVALID_HANDLER_STATUS, wHandler.StatusAsString));
                        return;
                    }
                }
                
                // For handlers resolved from the context, strRequestedHandler is null or empty at
                // this point, so the logged message carries no handler name.
                this.MessageMasterProxy.Logger.LogDebug(this, "ProcessRequest", "",
                    "Handler " + strRequestedHandler + " found. Forward request...");
                try
                {
                    //pass the event
                    wHandler.ProcessRequest(httpContext);
                }
                catch (Exception ex)
                {
                    // A failing handler is reported twice: as an info message sent through the
                    // proxy under the handler's name, and as an error log entry with the formatted
                    // exception. The exception is then thrown again, so the request still fails.
                    this.MessageMasterProxy.SendInfoMessage(this, wHandler.Name, "error", ex.Message, 12002);
                    this.MessageMasterProxy.Logger.LogError(this, "ProcessRequest", wHandler.Name, "" + this.MessageMasterProxy.Logger.FormatExceptionLogString(ex));
                    throw ex ;
                }
            }
            else
            {
                // default document
                httpContext.Response.Write(
                    String.Format("<h3>{0}</h3>",
                        String.Format(App_GlobalResources.StringTable.EVENT_CONNECTOR_SERVER_INSTALLED_HANDLERS, ((MainModuleBase)MainModuleEventConnectorServer.Instance).ModuleInformation.AssemblyVersion.ToString(3))));

                // Builds the listing by hand. The header row takes its name, description and
                // status captions from the resource table, and the loop below then adds one row
                // per handler.
                httpContext.Response.Write("<table width=\"80%\" cellpadding=\"4\" style=\"border: 1px solid black\">");
                httpContext.Response.Write("<tr>");
                httpContext.Response.Write("<td><b>");
                httpContext.Response.Write(App_GlobalResources.StringTable.GENERIC_INTERFACE_HANDLER_NAME);
                httpContext.Response.Write("</b></td>");
                httpContext.Response.Write("<td><b>");
                httpContext.Response.Write(App_GlobalResources.StringTable.GENERIC_INTERFACE_HANDLER_DESCRIPTION);
                httpContext.Response.Write("</b></td>");
                httpContext.Response.Write("<td><b>");
                httpContext.Response.Write(App_GlobalResources.StringTable.GENERIC_INTERFACE_HANDLER_STATUS);
                httpContext.Response.Write("</b></td>");
                httpContext.Response.Write("</tr>");

                foreach (MMWebHandler handler in this.MainModule.GetAllWebHandler())
                {
                    httpContext.Response.Write("<tr>");
                    httpContext.Response.Write("<td>");
                    // Each name links to the current path with ?Handler=name. For a handler named
                    // Mail, this produces href "/path?Handler=Mail", so clicking the link repeats
                    // the request against that handler.
                    httpContext.Response.Write(string.Format("<a href=\"{0}?Handler={1}\">{1}</a>", httpContext.Request.Url.AbsolutePath, handler.Name));
                    httpContext.Response.Write("</td>");
                    httpContext.Response.Write("<td>");
                    httpContext.Response.Write(handler.Description);
                    httpContext.Response.Write("</td>");
                    httpContext.Response.Write("<td>");
                    httpContext.Response.Write(handler.StatusAsString);
                    httpContext.Response.Write("</td>");
                    httpContext.Response.Write("</tr>");
                }
                httpContext.Response.Write("</table>");
            }
        }

        /// <summary>
        /// the for web server maintaining httpmodul :-). implement IsReusable as being told to
        /// </summary>
        public bool IsReusable
        {
            // Returning false makes ASP.NET create a new instance for each request. This class
            // keeps no fields; all state lives in the main module.
            get { return false; }
        }

        /// <summary>
        /// Reads the whole request body as an XML config message and rejects it unless it loads,
        /// validates and has header type config. It then authenticates the message and writes the
        /// main module's XML response. Every failure, authentication included, is answered with an
        /// XML error message in the body rather than an HTTP error status, so callers must inspect
        /// the body.
        /// </summary>
        public void ProcessConfigRequest(HttpContext httpContext)
        {
            // These are declared outside the try so that the error reply can echo the message
            // index and sender. If parsing fails before they are read, the reply goes out with
            // index 0 and an empty service_from.
            int nIndex = 0;
            string strServiceFrom = "";
            try
            {
                string strMessage = new StreamReader(httpContext.Request.InputStream).ReadToEnd();

                //load configration message
                CXMLMessage configMessage = new CXMLMessage();
                if (!configMessage.LoadFromString(strMessage))
                    throw new Exception(App_GlobalResources.StringTable.ERROR_INVALID_CONFIG_REQUEST);
                
                if ((!configMessage.IsValid())
                    ||
                    (configMessage.GetNodeValue("mm_message/mm_header/@type") != "config"))
                {
                    throw new Exception(App_GlobalResources.StringTable.ERROR_INVALID_CONFIG_REQUEST);
                }

                nIndex = configMessage.GetNodeIntValue("mm_message/mm_header/@index");
                strServiceFrom = configMessage.GetNodeValue("mm_message/mm_header/@service_from");

                CryptHelper cryptHelper = new CryptHelper();
                // A message whose signature verifies against the keystore skips the credential
                // check. Otherwise the username and password in the header must log on and hold
                // the Administrator role. The warning is logged only when a signature is present
                // but fails; an unsigned message goes straight to the credential check.
                if (!cryptHelper.VerifySignedMessageUsingKeystore(configMessage))
                {
                    if (cryptHelper.IsMessageSigned(configMessage))
                    {
                        this.MessageMasterProxy.Logger.LogWarn(this, "ProcessRequest", "", "Signature of config message could not be verified. Check username and password.");
                    }

                    ((MainModuleBase)this.MainModule).MessageMasterProxy.Logon(
                        configMessage.GetNodeValue("mm_message/mm_header/@username"),
                        configMessage.GetNodeValue("mm_message/mm_header/@password"));
                    ((MainModuleBase)this.MainModule).MessageMasterProxy.VerifyUserCredentials(
                        new SystemRoles[] { SystemRoles.Administrator });
                }

                // HandleConfigurationRequest is reached only after the signature check or the
                // logon and role check above has returned without throwing.
                CXMLMessage configResponse = ((MainModuleBase)this.MainModule).HandleConfigurationRequest(configMessage);
                
                httpContext.Response.Write(configResponse.GetXml());
            }
            catch (Exception ex)
            {
                // The error reply is an outbound result message from this service back to the
                // sender, with status error and the exception text. It is written before the error
                // is logged.
                CXMLMessage configResponse =
                    CXMLMessage.CreateConfigMessage(nIndex,
                        "outbound",
                         ((MainModuleBase)this.MainModule).MessageMasterProxy.GetServiceFrom(),
                        strServiceFrom,
                        "result",
                        "error",
                        ex.Message);
                httpContext.Response.Write(configResponse.GetXml());
                this.MessageMasterProxy.Logger.LogError(this, "ProcessRequest", "", "Error processing request: " + this.MessageMasterProxy.Logger.FormatExceptionLogString(ex));
            }
        }

        /// <summary>
        /// Follows the same pattern as ProcessConfigRequest, but requires header type command and
        /// passes the message directly to HandleCommandRequest. Errors come back as a failed status
        /// message, not a config result.
        /// </summary>
        public void ProcessCommandRequest(HttpContext httpContext)
        {
            // Index, session id, sender and strref are read before the module call, so a failed
            // status can echo them and the caller can match it to its request. Each keeps its 0 or
            // empty value if the failure happens before it is read.
            int nIndex = 0;
            int nSessionID = 0;
            String strServiceFrom = "";
            String strRef = "";
            try
            {
                string strMessage = new StreamReader(httpContext.Request.InputStream).ReadToEnd();

                //load configration message
                CXMLMessage commandMessage = new CXMLMessage();
                // An unloadable command message, or one of the wrong type, is rejected with the
                // same invalid config request text used by the config path.
                if (!commandMessage.LoadFromString(strMessage))
                    throw new Exception(App_GlobalResources.StringTable.ERROR_INVALID_CONFIG_REQUEST);

                if ((!commandMessage.IsValid())
                    ||
                    (commandMessage.GetNodeValue("mm_message/mm_header/@type") != "command"))
                {
                    throw new Exception(App_GlobalResources.StringTable.ERROR_INVALID_CONFIG_REQUEST);
                }

                nIndex = commandMessage.GetNodeIntValue("mm_message/mm_header/@index");
                nSessionID = commandMessage.GetNodeIntValue("mm_message/mm_header/@sessionid");

                strServiceFrom = commandMessage.GetNodeValue("mm_message/mm_header/@service_from");
                strRef = commandMessage.GetNodeValue("mm_message/mm_header/@strref");
                CXMLMessage statusResponse = ((MainModuleBase)this.MainModule).HandleCommandRequest(commandMessage);
                
                httpContext.Response.Write(statusResponse.GetXml());
            }
            catch (Exception ex)
            {
                // The failed status is stamped with the current UTC time and carries back the
                // session id and strref read from the request header.
                CXMLMessage responseMessage =
                    CXMLMessage.CreateStatusMessage(nIndex,
                         ((MainModuleBase)this.MainModule).MessageMasterProxy.GetServiceFrom(),
                        strServiceFrom,
                        "failed",
                        -1,
                        ex.Message,
                        DateTime.UtcNow,
                        nSessionID, strRef);
                httpContext.Response.Write(responseMessage.GetXml());
                this.MessageMasterProxy.Logger.LogError(this, "ProcessRequest", "", "Error processing request: " + this.MessageMasterProxy.Logger.FormatExceptionLogString(ex));
            }
        }
        #endregion
    }
}
