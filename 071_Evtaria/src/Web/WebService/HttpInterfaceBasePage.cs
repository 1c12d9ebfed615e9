/*
 * Serves a reflection-driven HTTP interface. A derived page exposes public methods marked with
 * MMHTTPRequestHandlerAttribute, and the Handler request parameter picks which one runs. Page_Load
 * sends a Handler of Config to ProcessConfigRequest, which answers an XML config message read from
 * the request body. Otherwise it looks the handler up with FindMethod and then does one of two
 * things: it builds an HTML invoke form for the method when ShowMethodInfo is present, or it
 * converts request parameters into arguments, invokes the method and writes the return value as
 * the whole response. Without a matching handler it lists the visible handlers as links.
 * m_bRenderPage is cleared whenever a complete response has been written, and Render then skips
 * the page's own markup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Web;

using Evtaria.Common;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.XSP;
using Evtaria.Common.ModuleSettings;
using Evtaria.Common.Security;

using Evtaria.DataAccess.EA;

using Evtaria.Web.Services.WebService;

using Evtaria.Xml;

using EAWebService = Evtaria.WebService.EAWebService;

namespace Evtaria.Web.WebService
{
	#region HttpInterfaceBasePage

    /// <summary>
    /// Handler lookup runs against this.GetType(), so only public methods of the concrete derived
    /// page that carry the attribute can be reached; the derived page supplies MainModule.
    /// </summary>
    public abstract class HttpInterfaceBasePage : System.Web.UI.Page
	{
		/// <summary>
		/// Cleared by Page_Load after a plain-text, XML or config response has been written, so
		/// Render does not append page markup to that body.
		/// </summary>
		private bool m_bRenderPage = true;

        #region Public Properties

        /// <summary>
        /// Supplies the proxy used for logging and logon, the configuration update check and
        /// HandleConfigurationRequest; every request path reads it.
        /// </summary>
        public abstract MainModuleBase MainModule { get; }

        #endregion


        #region Public Methods

        #region Constructor

        protected HttpInterfaceBasePage() { }

        #endregion


        #region Constants

        /// <summary>
        /// Handler parameters carry these type prefixes while callers send the bare name.
        /// RemoveParameterPrefix tries them in this order and strips only the first match, e.g.
        /// strName becomes Name, bActive becomes Active and listItems becomes Items.
        /// </summary>
        protected static readonly string[] METHOD_PARAMETER_PREFIXES  = new string[] {"str"             ,
                                                                                      "n"               ,
                                                                                      "b" ,
                                                                                      "f" ,
                                                                                      "dt",
                                                                                      "dict",
                                                                                      "list" };
        /// <summary>
        /// Only the presence of this parameter matters, so ShowMethodInfo=0 still shows the invoke
        /// form instead of running the handler.
        /// </summary>
        private const string REQUEST_PARAM_KEY_SHOW_METHOD_INFO = "ShowMethodInfo";
        /// <summary>
        /// Also used as the ID of the hidden field in the invoke form, so a postback from that form
        /// selects the same handler again.
        /// </summary>
        private const string REQUEST_PARAM_KEY_HANDLER = "Handler";
        /// <summary>
        /// This Handler value bypasses the configuration update check and the method lookup
        /// entirely.
        /// </summary>
        private const string REQUEST_PARAM_VALUE_HANDLER_CONFIG = "Config";
        private const string INVOKE_BUTTON_ID = "Invoke";
        
        #endregion


		#region Demo Extensions

		/// <summary>
		/// Gets the default response text.
		/// </summary>
		/// <param name="nErrorCode">The error code.</param>
		/// <param name="strText">The text.</param>
		protected virtual string GetDefaultResponseText (int nErrorCode, string strText)
		{
            // Fills the HTTP_RESPONSE_ERROR resource pattern with the code and text. The postback
            // path HTML-encodes the text before calling this; the plain-text path passes it
            // unchanged.
            return string.Format(EAWebService.App_GlobalResources.StringTable.HTTP_RESPONSE_ERROR, nErrorCode, strText);
		}


        /// <summary>
        /// Creates the error response.
        /// </summary>
        /// <param name="exception">The exception.</param>
		protected virtual void CreateErrorResponse (MMHttpInterfaceException  exception)
		{
			// The error is the whole body, so it is sent as plain text and Page_Load then clears
			// m_bRenderPage.
			Response.ContentType = "text/plain";
			Response.Write (GetDefaultResponseText(exception.ErrorCode, exception.Message));
		}

        #endregion


        #endregion


        #region Private Methods

        /// <summary>
        /// Read from MainModule on every call, so it reflects whichever proxy the module holds at
        /// that moment.
        /// </summary>
        private MessageMasterProxy GetMessageMasterProxy()
        {
            return MainModule.MessageMasterProxy;
        }


        #region Page Load

        protected void Page_Load (object sender, System.EventArgs e)
		{
            // Declared before the try so the catch can log through the proxy and re-show the form
            // for the method when either was set before the failure.
            MessageMasterProxy  oMessageMasterProxy = null;
            MethodInfo          oMethodeToInvoke = null;
            string              strHandler = Request.Params[REQUEST_PARAM_KEY_HANDLER];
			
            try
			{
                // check for configuration request
                if (strHandler == REQUEST_PARAM_VALUE_HANDLER_CONFIG)
                {
                    // ProcessConfigRequest writes its own XML reply, including on error, so
                    // nothing else runs and the page is not rendered.
                    ProcessConfigRequest();
                    m_bRenderPage = false;
                    return;
                }

				// Runs before any handler lookup, so an exception here goes to the same catch and
				// error response as a handler failure, with the proxy still null.
				MainModule.CheckAndApplyConfigurationUpdates(false);

				oMessageMasterProxy = GetMessageMasterProxy();

				// A missing or empty Handler leaves oMethodeToInvoke null, which falls through to
				// the method list.
				if(strHandler != null && strHandler != string.Empty)
				{
					oMessageMasterProxy.Logger.LogDebug(this, "Page_Load", strHandler, "Request for handler " + strHandler + " received.");

					oMethodeToInvoke = FindMethod(strHandler);
				}
				
				if(oMethodeToInvoke != null)
				{
					if(Request.Params[REQUEST_PARAM_KEY_SHOW_METHOD_INFO] != null)
					{
						DisplayMethodInfoForExecute(oMethodeToInvoke);
					}
					else
					{
                        oMessageMasterProxy.Logger.LogDebug(this, "Page_Load", strHandler, "Parse parameters for handler " + strHandler + ".");
                        // Arguments are built in the method's declared order; a conversion error
                        // throws here, before the handler is invoked.
                        ArrayList oParams = CreateMethodParametersByRequestParams(oMethodeToInvoke);

						oMessageMasterProxy.Logger.LogDebug(this, "Page_Load", strHandler, "Invoke handler " + strHandler + ".");
                        InvokeMethodeAndWriteResponse(oMethodeToInvoke, oParams);
						m_bRenderPage = false;
					}
				}
				else
				{
					// Reached for a missing, unknown or unattributed handler name, so a mistyped
					// handler gets the list rather than an error.
					DisplayMethodList();
				}
			}
			catch(Exception exception)
			{
				// Every exception is turned into an MMHttpInterfaceException so that one error
				// code and message path serves all cases.
				MMHttpInterfaceException  oMMHttpInterfaceException = exception as MMHttpInterfaceException;
				
				if (oMMHttpInterfaceException == null)
				{
					if (exception is UnauthorizedAccessException)
					{
						// Access failures keep their message and get error code -1.
						oMMHttpInterfaceException = new MMHttpInterfaceException(exception.Message, -1);
					}
					else
					{
						if (exception is ArgumentException)
						{
							// The message names the prefixed parameter (for example strName),
							// while the caller sent Name. It is rewritten with the stripped name;
							// the new ArgumentException carries no ParamName.
							string strParameterName = (exception as ArgumentException).ParamName;
							
							if (strParameterName != null)
							{
								string strCorrectedParameterName = RemoveParameterPrefix(strParameterName);

								exception = new ArgumentException(exception.Message.Replace(strParameterName, strCorrectedParameterName));
							}
						}
						
						oMMHttpInterfaceException = new MMHttpInterfaceException(exception);
					}
				}

				// A postback with a resolved method came from the invoke form, so the encoded
				// error is shown above a fresh form and the page still renders. Every other
				// request gets a plain-text error body.
				if (this.IsPostBack && oMethodeToInvoke != null)
				{
					this.Form.Controls.Add(new System.Web.UI.LiteralControl(GetDefaultResponseText(oMMHttpInterfaceException.ErrorCode, 
																									HttpUtility.HtmlEncode(oMMHttpInterfaceException.Message))));
					this.Form.Controls.Add (CreateControlToInvokeMethod(oMethodeToInvoke));
				}
				else
				{
					CreateErrorResponse(oMMHttpInterfaceException);
					m_bRenderPage = false;
				}
				
				// The proxy is still null when the failure came from the configuration update
				// check, so such failures are not logged here.
				if (oMessageMasterProxy != null)
				{
					oMessageMasterProxy.Logger.LogError(this, "Page_Load", strHandler, oMessageMasterProxy.Logger.FormatExceptionLogString(oMMHttpInterfaceException));
				}
			}
		}
		
		#endregion

		/// <summary>
		/// Writes one link per non-hidden handler directly to the response, ahead of the rendered
		/// page markup, because m_bRenderPage stays set. Each link reopens this page with
		/// ShowMethodInfo=1. Only the first attribute instance is checked for Hidden.
		/// </summary>
		private void DisplayMethodList ()
		{
			// Lists all available methods
			foreach (MethodInfo oMethod in this.GetType().GetMethods())
			{
				object [] oHTTPRequestHandlerAttribute = oMethod.GetCustomAttributes(typeof(MMHTTPRequestHandlerAttribute), true);

				if (oHTTPRequestHandlerAttribute.Length > 0 && ((oHTTPRequestHandlerAttribute[0] as MMHTTPRequestHandlerAttribute).Hidden == false))
				{
					this.Response.Write("<ul>");
					this.Response.Write (string.Format("<li><a href={0}?Handler={1}&ShowMethodInfo=1>{1}</a></li>", Request.Url.AbsolutePath, oMethod.Name));
					this.Response.Write("</ul>");
				}
			}
		}
        
        
        #region Method Parameter Handling
		
        /// <summary>
        /// Each parameter reads the first value of the request parameter named after it without its
        /// prefix. An enum, int or DateTime with an empty value stays null, which MethodInfo.Invoke
        /// turns into the type's default, e.g. 0 for int. Any conversion error is rethrown as an
        /// invalid-parameter error with code -1.
        /// </summary>
        private ArrayList CreateMethodParametersByRequestParams(MethodInfo methodToInvoke)
		{
			ArrayList oParams = new ArrayList();

			foreach (ParameterInfo oParameter in methodToInvoke.GetParameters())
			{
				string strParameterName = RemoveParameterPrefix(oParameter.Name);
				string strParameterValue = null;

				// GetValues returns null when the parameter is absent, and only the first of
				// repeated values is used.
				string [] strValues = Request.Params.GetValues(strParameterName);

				if (strValues != null && strValues.Length > 0)
				{
					strParameterValue = strValues[0];
				}

				try
				{
					Object oParameterValue = null;

					if (oParameter.ParameterType.IsEnum)
					{
						if (strParameterValue != null && strParameterValue != string.Empty)
						{
							// Enum.Parse accepts a member name or a numeric string; an unknown
							// name throws and is reported as an invalid parameter.
							oParameterValue = Enum.Parse(oParameter.ParameterType, strParameterValue);
						}
					}   
					else if (oParameter.ParameterType == typeof(bool))
					{
						// Any non-empty text gives true, even "false"; an unchecked checkbox posts
						// nothing and so gives false.
						oParameterValue = (strParameterValue != null && strParameterValue != string.Empty) ? true : false;
					}
					else if (oParameter.ParameterType == typeof(int))
					{
						if(strParameterValue != null && strParameterValue != string.Empty)
						{
							oParameterValue = Int32.Parse(strParameterValue);
						}
					}
					else if (oParameter.ParameterType == typeof(DateTime))
					{
						if(strParameterValue != null && strParameterValue != string.Empty)
						{
							oParameterValue = DateTime.Parse(strParameterValue);
						}
					}
					
					else if (oParameter.ParameterType == typeof(HttpFileCollection))
					{
						// The request value is ignored and the handler receives every uploaded
						// file.
						oParameterValue = Request.Files;
					}
					
					else if (oParameter.ParameterType == typeof(Dictionary<string,string>))
					{
						Dictionary<string, string> oPropertyCollection = new Dictionary<string,string>();

						// Text form: one Name=Value per line, split at the first '=' only. For
						// example, "a=b=c" gives key a with value b=c, and a line without '=' maps
						// to an empty string. A repeated key makes Add throw, which is reported as
						// an invalid parameter.
						if (strParameterValue != null)
						{
							foreach (string strProperty in strParameterValue.Split(new string[] {Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries))
							{
								string [] strNameValue = strProperty.Split(new char[]{'='}, 2);
								string strName = strNameValue[0];
								string strValue = strNameValue.Length > 1?strNameValue[1] : "";
								oPropertyCollection.Add(strName, strValue);
							}
						}
						else
						{
							// When no such parameter was sent, every request parameter key is
							// copied, so the handler sees the whole request.
							foreach (string strName in Request.Params.Keys)
							{
								oPropertyCollection.Add(strName, Request.Params[strName]);
							}
						}

						oParameterValue = oPropertyCollection;
					}
					else if (strParameterValue != null)
					{
						// Any other type gets the raw string; a missing value stays null.
						oParameterValue = strParameterValue.ToString();
					}
					
					oParams.Add(oParameterValue);
				}
				catch(Exception ex)
				{
					throw new MMHttpInterfaceException(string.Format(EAWebService.App_GlobalResources.StringTable.ERROR_INVALID_PARAMETER, strParameterName, ex.Message), -1);
				}
			}
			
			return oParams;
		}

		/// <summary>
		/// The content type defaults to text/plain or takes the attribute's ResponseContentType. A
		/// CXMLMessage result overrides both with text/xml and its XML. Any other result goes
		/// through Convert.ToString, so a null or void return writes an empty body.
		/// </summary>
		private void InvokeMethodeAndWriteResponse(MethodInfo methodToInvoke, ArrayList listParameters)
		{
			try
			{
                string strResponseContentType = "text/plain";

                object[] oHTTPRequestHandlerAttribute = methodToInvoke.GetCustomAttributes(typeof(MMHTTPRequestHandlerAttribute), true);
                if (oHTTPRequestHandlerAttribute.Length > 0)
                {
                    strResponseContentType = (oHTTPRequestHandlerAttribute[0] as MMHTTPRequestHandlerAttribute).ResponseContentType;
                }

				object oReturn = methodToInvoke.Invoke(this, listParameters.ToArray());
				if(oReturn is CXMLMessage)
				{
					Response.ContentType="text/xml";
					Response.Write((oReturn as CXMLMessage).GetXml());
				}
				else
				{
                    Response.ContentType = strResponseContentType;
					Response.Write(Convert.ToString(oReturn));
				}
			}
			catch(TargetInvocationException error)
			{
				// Reflection wraps handler exceptions in TargetInvocationException. Rethrowing the
				// inner one lets Page_Load classify it by its real type, such as
				// UnauthorizedAccessException or ArgumentException.
				if(error.InnerException != null)
				{
					throw error.InnerException;
				}
				else
				{
					throw error;
				}
			}
		}
		
		private void DisplayMethodInfoForExecute (MethodInfo methodToInvoke)
		{
			// View state is off, so the invoke postback carries only the input values and the
			// hidden Handler field.
			this.Page.EnableViewState = false;
            this.Page.Title = string.Format(EAWebService.App_GlobalResources.StringTable.TITLE_INVOKE_METHOD, methodToInvoke.Name);
            this.Form.Controls.Add(CreateControlToInvokeMethod(methodToInvoke));
		}
		
		
		/// <summary>
		/// Gives each input control the prefix-stripped parameter name as its ID, which is the same
		/// name CreateMethodParametersByRequestParams reads back. The control type follows the
		/// parameter type the same way the parsing does.
		/// </summary>
		private System.Web.UI.Control CreateControlToInvokeMethod (MethodInfo methodToInvoke)
		{
			System.Web.UI.WebControls.Panel oMethodPanel = new System.Web.UI.WebControls.Panel();
			
			oMethodPanel.Controls.Add(new System.Web.UI.LiteralControl(string.Format ("<h2>{0}(): </h2>", methodToInvoke.Name)));
			
			List<string> oHiddenParameters = new List<string>();
				
			object [] oHTTPRequestHandlerAttribute = methodToInvoke.GetCustomAttributes(typeof(MMHTTPRequestHandlerAttribute), true);
			if (oHTTPRequestHandlerAttribute.Length > 0)
			{
				// HiddenParameters is semicolon-separated and matched case-sensitively against the
				// declared, still-prefixed name; for example, "strPassword;nId" removes those two
				// inputs.
				string[] strHiddenParameters = (oHTTPRequestHandlerAttribute[0] as MMHTTPRequestHandlerAttribute).HiddenParameters.Split(new char[]{';'}, StringSplitOptions.RemoveEmptyEntries);

				oHiddenParameters.AddRange(strHiddenParameters);
			}

			if(methodToInvoke.GetParameters().Length > 0)
			{
				System.Web.UI.WebControls.Table oParameterTable = new System.Web.UI.WebControls.Table();

				oParameterTable.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
				
				foreach(ParameterInfo oParameter in methodToInvoke.GetParameters())
				{
					if(! oHiddenParameters.Contains(oParameter.Name))
					{
						string strParameterName = RemoveParameterPrefix(oParameter.Name);
								
						System.Web.UI.WebControls.TableRow oRow = new System.Web.UI.WebControls.TableRow();
						oParameterTable.Rows.Add(oRow);
						
						System.Web.UI.WebControls.TableCell oCell = new System.Web.UI.WebControls.TableCell();
						oRow.Cells.Add(oCell);
						oCell.Text = strParameterName + ":";
						
						oCell = new System.Web.UI.WebControls.TableCell();
						oRow.Cells.Add(oCell);
						
						if(oParameter.ParameterType.IsEnum)
						{
							foreach (string strEnumValue in Enum.GetNames(oParameter.ParameterType))
							{
							}
						}
						else if(oParameter.ParameterType == typeof(bool))
						{
							// A checked box posts a non-empty value and an unchecked one posts
							// nothing, which is exactly how bool parameters are parsed.
							System.Web.UI.WebControls.CheckBox oCheckBox = new System.Web.UI.WebControls.CheckBox();
							oCheckBox.ID = strParameterName;
							oCell.Controls.Add(oCheckBox);
						}
						
						else if (oParameter.ParameterType == typeof(HttpFileCollection))
						{
							// The uploaded content reaches the handler through Request.Files
							// rather than through a named value.
							System.Web.UI.WebControls.FileUpload oFileUpload = new System.Web.UI.WebControls.FileUpload();
							oFileUpload.ID = strParameterName;
							oCell.Controls.Add(oFileUpload);
						}
						else if (oParameter.ParameterType == typeof(Dictionary<string,string>))
						{
							// Accepts the Name=Value lines that are parsed for Dictionary
							// parameters.
							System.Web.UI.WebControls.TextBox oPropertyBox = new System.Web.UI.WebControls.TextBox();
							oPropertyBox.TextMode = System.Web.UI.WebControls.TextBoxMode.MultiLine;
							oPropertyBox.Rows = 6;
							oPropertyBox.ID = strParameterName;
							oCell.Controls.Add(oPropertyBox);
							oCell.Controls.Add(new System.Web.UI.LiteralControl("Write one param per row and separate key and value with an \"=\"."));
						}
						
						else
						{
							System.Web.UI.WebControls.TextBox oTextBox = new System.Web.UI.WebControls.TextBox();
							oTextBox.ID = strParameterName;
							oCell.Controls.Add(oTextBox);
						}
					}
				}
				
				oMethodPanel.Controls.Add(oParameterTable);
			}
			
			// Posting the method name as Handler makes Page_Load resolve the same method on the
			// postback.
			System.Web.UI.WebControls.HiddenField oHandler = new System.Web.UI.WebControls.HiddenField();
			oHandler.ID = REQUEST_PARAM_KEY_HANDLER;
			oHandler.Value = methodToInvoke.Name;
			oMethodPanel.Controls.Add(oHandler);
			
			System.Web.UI.WebControls.Button oButton = new System.Web.UI.WebControls.Button();
            oButton.Text = EAWebService.App_GlobalResources.StringTable.LABEL_BUTTON_INVOKE;
			oButton.ID = INVOKE_BUTTON_ID;
			// AbsolutePath drops the query string, so ShowMethodInfo is not posted again and the
			// postback invokes the handler instead of showing the form.
			oButton.PostBackUrl = Request.Url.AbsolutePath;
			oMethodPanel.Controls.Add(oButton);
			
			return oMethodPanel;
		}
        #endregion

		#region Configuration Request

		/// <summary>
		/// Reads the whole request body and rejects it unless it loads, is valid and has header
		/// type config. The signature is then checked against the keystore; if that fails, it logs
		/// on with the header's username and password and checks for the Administrator role. Any
		/// failure is answered with an error config message.
		/// </summary>
		protected void ProcessConfigRequest()
        {
            MessageMasterProxy oMessageMasterProxy = GetMessageMasterProxy();
            // The error reply falls back to these values when the failure happens before the
            // header has been read.
            int nMessageIndex = 0;
            string strServiceFrom = "";

            try
            {
		        string strMessage;

		        strMessage = new System.IO.StreamReader(Request.InputStream).ReadToEnd();

                // parse config message
		        CXMLMessage oMessage = new CXMLMessage();

                if (oMessage.LoadFromString(strMessage)    == false
                 || oMessage.IsValid()                     == false
                 || oMessage.GetNodeValue("mm_message/mm_header/@type") != "config")
                {
                    throw new Exception(EAWebService.App_GlobalResources.StringTable.ERROR_INVALID_CONFIG_REQUEST);
                }

                nMessageIndex = oMessage.GetNodeIntValue("mm_message/mm_header/@index");
                strServiceFrom = oMessage.GetNodeValue("mm_message/mm_header/@service_from");

                // Verify crypt checksum
                CryptHelper oCryptHelper = new CryptHelper();
                if (oCryptHelper.VerifySignedMessageUsingKeystore(oMessage) == false)
                {
                    // A warning is logged only for a signed message whose signature failed;
                    // unsigned messages go straight to the credential check.
                    if (oCryptHelper.IsMessageSigned(oMessage))
                        oMessageMasterProxy.Logger.LogWarn(this, "ProcessConfigMessage", "", "Signature of config message could not be verified. Check username and password.");

                    // Credentials could perhaps not preloaded from CryptHelper, use user and password transmitted with message
                    MainModule.MessageMasterProxy.Logon(oMessage.GetNodeValue("mm_message/mm_header/@username"), oMessage.GetNodeValue("mm_message/mm_header/@password"));
                    // Administrator is the only role passed; an exception from the logon or this
                    // check ends in the error reply below.
                    MainModule.MessageMasterProxy.VerifyUserCredentials(new SystemRoles[] { SystemRoles.Administrator });
                }

				// do configuration
                CXMLMessage oResponse = MainModule.HandleConfigurationRequest(oMessage);

		        Response.Write(oResponse.GetXml());
            }
	        catch (Exception e)
	        {
		        // create error message
                CXMLMessage oResponse = CXMLMessage.CreateConfigMessage
                    (
                        nMessageIndex,
                        "outbound", 
                        MainModule.MessageMasterProxy.GetServiceFrom(), 
                        strServiceFrom, 
                        "result", 
                        "error", 
                        e.Message
                    );

		        Response.Write(oResponse.GetXml());

                // write event log
		        oMessageMasterProxy.Logger.LogError(this, "Configure", "", "Error processing config request: " + oMessageMasterProxy.Logger.FormatExceptionLogString(e));
	        }
        }

        #endregion


        #region Helper Methods

        /// <summary>
        /// Matches public methods case-insensitively under the current culture and returns the
        /// first same-named method that has the attribute, so overloads are not told apart.
        /// </summary>
        private MethodInfo FindMethod (string strName)
		{
			foreach (MethodInfo oMethod in this.GetType().GetMethods())
			{
				if (oMethod.Name.Equals(strName, StringComparison.CurrentCultureIgnoreCase))
				{
					object [] oHTTPRequestHandlerAttribute = oMethod.GetCustomAttributes(typeof(MMHTTPRequestHandlerAttribute), true);

					if (oHTTPRequestHandlerAttribute.Length > 0)
					{
						return oMethod;
					}
				}
			}
			
			return null;
		}

		/// <summary>
		/// Returns the name unchanged when no prefix matches.
		/// </summary>
		protected string RemoveParameterPrefix(string strParameter)
		{
			foreach (string strPrefix in METHOD_PARAMETER_PREFIXES)
			{
				if (strParameter.StartsWith(strPrefix))
				{
					return strParameter.Substring(strPrefix.Length);
				}
			}

			return strParameter;
		}

        /// <summary>
        /// Skipping base.Render keeps page markup out of responses that Page_Load has already
        /// written in full. The method list and the invoke form leave the flag set and render
        /// normally.
        /// </summary>
        protected override void Render(System.Web.UI.HtmlTextWriter writer)
        {
            if (this.m_bRenderPage)
            {
                base.Render(writer);
            }
        }
        
        #endregion

        #endregion
    }

	#endregion
}
