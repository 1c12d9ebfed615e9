/*
 * Bridges HTTP requests and the message-master messaging layer through a single compiled XSLT
 * stylesheet. LoadXSL must succeed first: it compiles the stylesheet and records its path, which
 * signature checking later rereads from disk. ProcessRequest turns the incoming request (form
 * fields, raw MIME parts or a plain body) into an mm_webRequest document and runs it through the
 * stylesheet to get a CXMLMessage. It then sends that message through the proxy and runs the reply
 * through the same stylesheet into an mm_webResponse, which is written to the HTTP response. The
 * metadata, event-provider and license queries transform fixed empty roots (mm_meta,
 * mm_eventprovider_meta, mm_license) with that same stylesheet, so one stylesheet has to answer
 * every one of these root elements.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Web;
using System.Xml;
using System.Xml.Xsl;

using ComMMTools;
using Evtaria.Common.CommLinks;
using Evtaria.Common.Logging;
using Evtaria.Common.Security;
using Evtaria.Messaging.Attachments;
using Evtaria.Modules;
using Evtaria.Web;
using Evtaria.Web.Services;
using Evtaria.Web.WebRequestHandler;
using Evtaria.Web.WebRequestHandler.EnterpriseAlert;
using Evtaria.Xml;

namespace Evtaria.Web.WebRequestHandler
{
   public class WebRequestHandlerXSL : IWebRequestHandler, ICommLinkMetaProvider, IEAEventProvider
   {
      /// <summary>
      /// result of XSL signature check
      /// </summary>
      public enum VerifySignatureResult
      {
         NotSigned,  //no signature found
         Valid,      //signature was found and is valid
         Invalid     //signature was found but is invalid
      }

      public enum XSLResultFormat
      {
         Params = 0,
         MIME = 1,
         XML = 2,
         PlainText = 3
      }

      private string m_strName;
      /// <summary>
      /// Every transform in this class, request, response, metadata and license, runs through this
      /// one instance, so whatever LoadXSL last compiled governs all of them.
      /// </summary>
      private XslCompiledTransform m_XSLTransform = new XslCompiledTransform();
      /// <summary>
      /// Stays empty until a load succeeds. VerifySignature reloads the stylesheet from this path
      /// as plain XML, so the signature is checked against the file as it is on disk at check time.
      /// </summary>
      private string m_strPathToXSLFile = "";
      private CTraceLogger m_Logger = new CTraceLogger();

      #region ctor

      /// <summary>
      /// standard constructor
      /// call LoadXSL with a path to the XSL file before calling ProcessRequest
      /// </summary>
      public WebRequestHandlerXSL()
      {
      }

      /// <summary>
      /// Loads an XSLT from file 
      /// </summary>
      /// <param name="strPathToXSLFile">path to the XSL file</param>
      public void LoadXSL(String strPathToXSLFile)
      {
         try
         {
            m_XSLTransform.Load(strPathToXSLFile);
         }
         catch (XsltException x)
         {
            // When loading fails, the inner exception's message is appended so the cause shows up
            // in a single message, and the original exception is kept as the inner exception.
            if (x.InnerException != null)
            {
               throw new XsltException(x.Message + " " + x.InnerException.Message, x);
            }
            else
            {
               throw x;
            }
         }
         // Set only after Load returned normally, so a failed load leaves the previously stored
         // path unchanged.
         m_strPathToXSLFile = strPathToXSLFile;
      }

      #endregion

      #region IWebRequestHandlerBase Members

      /// <summary>
      /// Runs in a fixed order: build the message from the request, complete its header, send it
      /// (one-way or with a reply), and then render the reply. Both transforms use the same
      /// stylesheet, so it must handle an mm_webRequest root and a message root.
      /// </summary>
      public void ProcessRequest(IMessageMasterProxy mmProxy, HttpContext httpContext)
      {
         //transform webrequest to xmlmessage maintaining attachments)
         CXMLMessage xmlRequest = this.TransformWebRequestToXMLMessage(mmProxy, httpContext.Request);
         // Drops every attribute from the first child node of the produced message document before
         // the header values below are filled in.
         xmlRequest.GetXmlDocument().FirstChild.Attributes.RemoveAll();

         #region normalize xml message

         // The proxy supplies routing values only when the stylesheet left these header attributes
         // absent, so a stylesheet can set its own service_opposite and service_from.
         if (xmlRequest.GetNodeValue("mm_message/mm_header/@service_opposite") == null)
         {
            xmlRequest.PutNode("mm_message/mm_header/@service_opposite", mmProxy.GetOppositeService(this));
         }
         if (xmlRequest.GetNodeValue("mm_message/mm_header/@service_from") == null)
         {
            xmlRequest.PutNode("mm_message/mm_header/@service_from", mmProxy.GetServiceFrom(this));
         }

         #endregion

         CXMLMessage xmlResponse = null;

         string strRequestType = xmlRequest.GetNodeValue("mm_message/mm_header/@type");
         //the request type decides which method we have to call
         if (strRequestType == "info" || strRequestType == "status")
         {
            // "info" and "status" messages are sent without waiting for an answer, so the sent
            // message itself becomes the input to the response transform.
            mmProxy.SendMessage(xmlRequest);
            xmlResponse = xmlRequest;
         }
         else
         {
            //send/receive -> option send
            XMLMessageSysOptions infoFlag = XMLMessageSysOptions.PRESERVE_SERVICE_FROM | XMLMessageSysOptions.SEND_RESPONSE_TO_OPPOSITE;

            //get result code if the message is not just a media command
            if (strRequestType != "command")
            {
               // Only types other than "command" ask for a result code. For example, type "user"
               // ends up with PRESERVE_SERVICE_FROM | SEND_RESPONSE_TO_OPPOSITE | REQUEST_STATUS,
               // while "command" keeps only the first two flags.
               infoFlag = infoFlag | XMLMessageSysOptions.REQUEST_STATUS;
            }

            // The combined flags are stored as their integer value in the sys_options header
            // attribute.
            xmlRequest.PutNode("mm_message/mm_header/@sys_options", ((int)infoFlag).ToString());

            // Blocks until the reply arrives and hands it back through the out parameter. That
            // reply replaces the request as the input to the response transform.
            mmProxy.SendAndReceiveMessage(xmlRequest, out xmlResponse);

            //copy all meta items to response
            NameValueCollection metaItems = xmlRequest.GetMetaItems();
            // The request's meta items are copied onto the reply so that the response stylesheet
            // can still read them.
            foreach (string strKey in metaItems.Keys)
            {
               xmlResponse.PutMetaItem(strKey, metaItems[strKey]);
            }
         }

         //transform response
         this.TransformXMLResponseToWebResponse(xmlResponse, httpContext.Response);
      }

      public string Name 
      {
         // Used as the context name when warnings are logged during request parsing.
         get { return m_strName; }
         set { m_strName = value; }
      }

      public CTraceLogger Logger 
      {
         // Warnings written by this class go to mmProxy.Logger, not to this logger.
         get { return m_Logger; }
         set { m_Logger = value; }
      }

      #endregion

      #region Helper Functions

      /// <summary>
      /// Parses the specified HttpWebRequest and
      /// transforms it to the specified XmlDocument.
      /// Files sent with the request will be saved in a unique attachments sub folder.
      /// </summary>
      /// <param name="httpRequest">the request</param>
      /// <returns>XML message representing the given HttpRequest</returns>
      private CXMLMessage TransformWebRequestToXMLMessage(IMessageMasterProxy mmProxy, HttpRequest httpRequest)
      {
         // Stays null until one of the content branches below sets it. A raw multipart body with
         // no text part leaves it null, which ends in the exception further down.
         string strRequestContent = null;

         // Filled only in the raw multipart branch. It becomes mm_body for "user" messages whose
         // transform produced no body.
         string strBody = "";
         // Lower-cased and trimmed so the StartsWith checks below match regardless of case or
         // surrounding spaces.
         string strRequestContentType = httpRequest.ContentType.ToLower().Trim();

         //create target folder for attachments
         string strFullPathToSubFolder = "";
         string strRelPathToSubFolder = "";
         if (httpRequest.Files.Count > 0)
         {
            // A subfolder is created only when uploaded files exist. The raw multipart branch
            // creates one later if it still needs it.
            strFullPathToSubFolder = mmProxy.CreateAttachmentsSubFolder(out strRelPathToSubFolder);
         }

         //destination attachment folder
         String strAttachmentFolder = "";
         // Saved files are listed as relative paths joined with ";". For example, a.txt and b.png
         // under relative folder "x/" give "x/a.txt;x/b.png". The folder string is concatenated
         // directly, so it must already end with a separator. Files of length zero are neither
         // saved nor listed.
         foreach (string strFile in httpRequest.Files.AllKeys)
         {
            HttpPostedFile httpFile = httpRequest.Files[strFile];
            if (httpFile.ContentLength > 0)
            {
               // Keeps only the file name part of the name the client sent, dropping any directory
               // part.
               string strFilename = System.IO.Path.GetFileName(httpFile.FileName);
               httpFile.SaveAs(strFullPathToSubFolder + strFilename);
               //update attachment folder string (will be interpreted by XSL)
               if (strAttachmentFolder.Length > 0)
               {
                  strAttachmentFolder += ";";
               }
               strAttachmentFolder += strRelPathToSubFolder + strFilename;
            }
         }

         //messages from an HTML form
         if (httpRequest.RequestType.ToUpper() == "GET" || strRequestContentType.StartsWith(CPostWebRequest.ContentTypes.URLENCODED) || strRequestContentType.StartsWith(CPostWebRequest.ContentTypes.MULTIPART_FORMDATA))
         {
            // GET requests, url-encoded posts and multipart/form-data posts all become param
            // elements built from HttpRequest.Params. Params merges query string, form, cookies
            // and server variables, and only the first value of each key is kept. For example,
            // ?a=1&a=2 yields <param name="a"><value>1</value></param>.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<mm_webRequest/>");
            //transform key/value pairs of the webform into attributes/value pairs
            foreach (string strKey in httpRequest.Params.AllKeys)
            {
               string strValue = "";
               String[] strVals = httpRequest.Params.GetValues(strKey);
               if (strVals != null && strVals.Length > 0)
               {
                  strValue = strVals[0];
               }
               XmlElement xmlParam = doc.CreateElement("param");
               XmlAttribute xmlNameAttrib = doc.CreateAttribute("name");
               xmlNameAttrib.Value = strKey;
               xmlParam.Attributes.Append(xmlNameAttrib);
               XmlElement xmlValue = doc.CreateElement("value");
               xmlValue.AppendChild(doc.CreateTextNode(strValue));
               xmlParam.AppendChild(xmlValue);
               doc.FirstChild.AppendChild(xmlParam);
            }

            strRequestContent = doc.OuterXml;
         }
         else if (strRequestContentType.StartsWith("multipart"))
         {
            //transform to a CMimeMessage object and a string (MIME representation of the whole message)
            AttachmentHelper ah = new AttachmentHelper(mmProxy.AttachmentFolder);
            // A Content-Type header and a blank line are put in front of the raw body so that the
            // parser receives a complete MIME message, including its boundary.
            string strContentTypeHeader = "Content-Type: " + httpRequest.ContentType + "\r\n\r\n";
            byte[] ctheadBytes = System.Text.Encoding.ASCII.GetBytes(strContentTypeHeader);
            // The buffer holds the ASCII header bytes followed by the whole request body.
            byte[] requestStream = new byte[httpRequest.InputStream.Length + ctheadBytes.Length];
            ctheadBytes.CopyTo(requestStream, 0);
            httpRequest.InputStream.Read(requestStream, ctheadBytes.Length, requestStream.Length - ctheadBytes.Length);

            // Each byte becomes two hex characters (0x0A gives "0A") because the MIME parser is
            // fed a hex string.
            StringBuilder sb = new StringBuilder(requestStream.Length * 2);
            foreach (byte bt in requestStream)
            {
               sb.Append(bt.ToString("X2"));
            }

            ComMimeMessage mime = new ComMimeMessage();
            mime.SetMimeMessageFromHex(sb.ToString());
            // A parse result of zero or less is treated as failure.
            if (mime.Parse() <= 0)
            {
               throw new ApplicationException(StringTable.ERROR_WEBHANDLER_XSL_REQUEST_MIME_PARSING);
            }

            //extract MIME Parts to files
            int iCount = mime.GetPartsCount();

            //find ALL files receivable already by multipart scan (not multipart/form-data which has already been handled) (may be multipart/mixed, ... or others)
            //take the first plaintext/text part for the rest
            int iFirstTextPart = -1;
            // Every part whose content type contains "text" (text/plain, text/xml, and so on)
            // rebuilds the request content. The last such part therefore wins, and iFirstTextPart
            // ends up holding its index.
            for (int i = 0; i < iCount; ++i)
            {
               if (mime.GetPartContentType(i).ToLower().IndexOf("text") >= 0)
               {
                  //assemble webRequest xml which will be the starting point for further transformation of the request
                  XmlDocument doc = new XmlDocument();
                  doc.LoadXml("<mm_webRequest/>");

                  String strPartBody = mime.GetPartBody(i);
                  //find encoding
                  try
                  {
                     // If decoding fails, a warning is logged and the undecoded body is kept.
                     strPartBody = ah.TextDecodeMimeBody(mime, mime.GetPartHeader(i), strPartBody);
                  }
                  catch (Exception ex)
                  {
                     mmProxy.Logger.LogWarn(this, "TransformWebRequestToXMLMessage", this.Name, mmProxy.Logger.FormatExceptionLogString(ex));
                  }

                  //include as XML or plain text
                  if (mime.GetPartContentType(i).IndexOf("xml") >= 0)
                  {
                     XmlDocument xmlDoc = new XmlDocument();
                     xmlDoc.XmlResolver = null;
                     try
                     {
                        xmlDoc.LoadXml(strPartBody);
                        // The XML declaration is removed because it cannot be placed inside
                        // another element through InnerXml.
                        if (xmlDoc.FirstChild is XmlDeclaration)
                        {
                           xmlDoc.RemoveChild(xmlDoc.FirstChild);
                        }
                        doc.FirstChild.InnerXml = xmlDoc.OuterXml;
                     }
                     catch
                     {
                        // A part labelled xml that does not parse is kept as escaped text instead.
                        doc.FirstChild.InnerText = strPartBody;
                     }
                  }
                  else
                  {
                     doc.FirstChild.InnerText = strPartBody;
                  }

                  strRequestContent = doc.OuterXml;
                  iFirstTextPart = i;
               }
            }

            //save additional attachments
            if (strRequestContent != null && strRequestContent != string.Empty && iCount > 1)
            {
               // Creates the attachments subfolder lazily when no uploaded file has created it
               // yet. This only happens when request content exists and the message has more than
               // one part.
               if (strFullPathToSubFolder.Length == 0)
               {
                  strFullPathToSubFolder = mmProxy.CreateAttachmentsSubFolder(out strRelPathToSubFolder);
               }
               // The chosen text part's index is passed along. The returned file list is appended
               // using the same ";" format as the uploaded files.
               string strFiles = ah.SaveMimePartsRecursive(mime, strRelPathToSubFolder, iFirstTextPart);

               //update attachment folder string (will be interpreted by XSL)
               if (strFiles.Length > 0)
               {
                  if (strAttachmentFolder.Length > 0)
                  {
                     strAttachmentFolder += ";";
                  }
                  strAttachmentFolder += strFiles;
               }

               //body text
               if (strBody.Length == 0)
               {
                  string strPartHeader = "";
                  string strPartBody = "";

                  // The text found is decoded in the same way as above. On failure a warning is
                  // logged and the undecoded text is kept as the body.
                  if (ah.FindFirstTextPart(mime, iFirstTextPart, out strPartHeader, out strPartBody))
                  {
                     strBody = strPartBody;

                     //find encoding
                     try
                     {
                        strBody = ah.TextDecodeMimeBody(mime, strPartHeader, strBody);
                     }
                     catch (Exception ex)
                     {
                        mmProxy.Logger.LogWarn(this, "TransformWebRequestToXMLMessage", this.Name, mmProxy.Logger.FormatExceptionLogString(ex));
                     }
                  }
               }
            }
         }
         else
         {
            //contenttype = text/xml or unknown -> just pipe it through
            String strInputStream = new System.IO.StreamReader(httpRequest.InputStream).ReadToEnd();
            // A body that parses as XML is inserted as markup under mm_webRequest; anything else
            // is escaped text. For example, "<a/>" gives <mm_webRequest><a /></mm_webRequest>, and
            // "a<b" gives <mm_webRequest>a&lt;b</mm_webRequest>.
            XmlDocument transparentReqDoc = new XmlDocument();
            transparentReqDoc.LoadXml("<mm_webRequest/>");

            try
            {
               //valid XML content will be used as is
               XmlDocument docTester = new XmlDocument();
               docTester.XmlResolver = null;
               docTester.LoadXml(strInputStream);
               transparentReqDoc.FirstChild.InnerXml = strInputStream;
            }
            catch
            {
               //otherweise, treat as PlainText
               transparentReqDoc.FirstChild.InnerText = strInputStream;
            }

            strRequestContent = transparentReqDoc.OuterXml;
         }

         //loaded request must be valid XML
         if (strRequestContent == null || strRequestContent == string.Empty)
         {
            // Reached when no branch produced content; the stylesheet is never run on an empty
            // input.
            throw new ApplicationException(StringTable.ERROR_WEBHANDLER_XSL_REQUEST_INVALID_CONTENT);
         }

         //create transform settings for the resulting webrequest
         //just full structure for transform process definition a webrequest
         XmlWriterSettings resultSettings = new XmlWriterSettings();
         resultSettings.OmitXmlDeclaration = false;
         resultSettings.ConformanceLevel = ConformanceLevel.Auto;
         resultSettings.Encoding = Encoding.ASCII;

         StringBuilder s = new StringBuilder();
         // The transform output is collected in s, which is later parsed as the outgoing message.
         XmlWriter resultWriter = XmlWriter.Create(s, resultSettings);

         MemoryStream objStream = new MemoryStream();
         StreamWriter objSWCache = new StreamWriter(objStream);
         objSWCache.Write(strRequestContent);
         objSWCache.Flush();
         // The stream is rewound after writing; without this the reader would start at the end and
         // see no content.
         objStream.Position = 0;

         //just full structure for transform process definition a webrequest
         XmlReaderSettings sourceSettings = new XmlReaderSettings();
         sourceSettings.ProhibitDtd = false;
         sourceSettings.XmlResolver = null;
         XmlReader sourceReader = XmlReader.Create(objStream, sourceSettings);

         //create final webrequest from webresponse
         try
         {
            m_XSLTransform.Transform(sourceReader, resultWriter);
         }
         catch (Exception x)
         {
            // Any transformation error is rethrown with its message formatted into the table text,
            // keeping the original as the inner exception.
            throw new ApplicationException(String.Format(StringTable.ERROR_WEBHANDLER_XSL_TRANSFORMATION, x.Message), x);
         }

         //create XMLMessage from transform result
         CXMLMessage xmlReq = new CXMLMessage();

         // The stylesheet output must both load and be a valid message; otherwise the exception
         // below is thrown. After attachments are added, a "user" message with no mm_body gets
         // strBody as its body.
         if (xmlReq.LoadFromString(s.ToString()) && xmlReq.IsValid())
         {
            if (strAttachmentFolder.Length > 0)
            {
               // All attachment paths go into a single item named "attachments" as one
               // ";"-separated value, typed PATH.
               xmlReq.AddNodeRecursive("mm_message/mm_attachments/item[@name=\"attachments\"]/value", strAttachmentFolder);
               xmlReq.PutNode("mm_message/mm_attachments/item/@type", "PATH");
            }

            //if it is a user type message (on-demand send) and the payload almost is void
            if (xmlReq.GetNodeValue("mm_message/mm_header/@type") == "user" && xmlReq.GetNodeValue("mm_message/mm_body") == null)
            {
               //take first plaintext body part if available
               xmlReq.PutNode("mm_message/mm_body", strBody);
            }
         }
         else
         {
            throw new ApplicationException(StringTable.ERROR_WEBHANDLER_XSL_INVALID_TRANSFORM_RESULT_XMLMESSAGE);
         }

         return xmlReq;
      }

      /// <summary>
      /// Transforms the CXMLMessage to a HttpResponse and sends it to the HttpResponse output stream.
      /// </summary>
      /// <param name="xmlResponse"></param>
      /// <param name="httpResponse"></param>
      private void TransformXMLResponseToWebResponse(CXMLMessage xmlResponse, HttpResponse httpResponse)
      {
         //create transform settings for the request
         XmlWriterSettings resultSettings = new XmlWriterSettings();
         resultSettings.OmitXmlDeclaration = false;
         resultSettings.ConformanceLevel = ConformanceLevel.Auto;
         resultSettings.Encoding = Encoding.ASCII;

         //just full structure for transform process definition a webrequest
         StringBuilder s = new StringBuilder();
         XmlWriter resultWriter = XmlWriter.Create(s, resultSettings);

         //full scructure for transform process
         MemoryStream objStream = new MemoryStream();
         StreamWriter objSWCache = new StreamWriter(objStream);
         // The reply is serialized and the stream rewound so the stylesheet reads it from the
         // start.
         objSWCache.Write(xmlResponse.GetXml());
         objSWCache.Flush();
         objStream.Position = 0;
         XmlReader sourceReader = XmlReader.Create(objStream);

         try
         {
            m_XSLTransform.Transform(sourceReader, resultWriter);
         }
         catch (Exception x)
         {
            throw new ApplicationException(String.Format(StringTable.ERROR_WEBHANDLER_XSL_TRANSFORMATION, x.Message), x);
         }

         // Closing the writer flushes any buffered output into s; reading s before this could miss
         // the tail of the result.
         objSWCache.Close();
         sourceReader.Close();
         resultWriter.Close();

         //create string representation of the result stream
         string strResult = s.ToString();

         //validate response
         XmlDocument docResult = new XmlDocument();
         try
         {
            // The stylesheet output must be well-formed XML.
            docResult.LoadXml(strResult);
         }
         catch (Exception x)
         {
            throw new ApplicationException(StringTable.ERROR_WEBHANDLER_XSL_INVALID_TRANSFORM_RESULT, x);
         }

         //check structure: mm_webResponse
         XmlNode xmlNodeRes = docResult.SelectSingleNode("mm_webResponse");
         // The document's root element must be mm_webResponse; any other root is rejected.
         if (xmlNodeRes == null)
         {
            throw new ApplicationException(StringTable.ERROR_WEBHANDLER_XSL_INVALID_TRANSFORM_RESULT);
         }

         // Defaults to text/plain when the stylesheet sets no contentType attribute.
         string strContentType = "text/plain";
         if (xmlNodeRes.Attributes["contentType"] != null)
         {
            strContentType = xmlNodeRes.Attributes["contentType"].Value;
         }
         string strAddAttachmentsAs = "url";
         if (xmlNodeRes.Attributes["addAttachmentsAs"] != null)
         {
            strAddAttachmentsAs = xmlNodeRes.Attributes["addAttachmentsAs"].Value;
         }

         //set content type
         httpResponse.ContentType = strContentType;
         //post response message
         if (xmlNodeRes.HasChildNodes)
         {
            // Child content is written as markup, not escaped. For example, <mm_webResponse
            // contentType="text/html"><p>hi</p></mm_webResponse> sends "<p>hi</p>" as text/html.
            httpResponse.Write(xmlNodeRes.InnerXml);
         }
         else
         {
            httpResponse.Write(xmlNodeRes.InnerText);
         }
      }

      #endregion

      #region ICommLinkMetaProvider Members

      /// <summary>
      /// Transforms an empty command response into meta information about a resource using the specified XSL
      /// </summary>
      /// <returns>metainformation (meta items) of the communication link, transformed by the specified XSL stylesheet</returns>
      public CommLinkMetaData GetCommLinkMetaData()
      {
         //full structure for transform process definition a webrequest
         XmlWriterSettings resultSettings = new XmlWriterSettings();
         resultSettings.OmitXmlDeclaration = false;
         resultSettings.ConformanceLevel = ConformanceLevel.Auto;
         resultSettings.Encoding = Encoding.Unicode;

         StringBuilder s = new StringBuilder();
         XmlWriter resultWriter = XmlWriter.Create(s, resultSettings);

         MemoryStream objStream = new MemoryStream();
         StreamWriter objSWCache = new StreamWriter(objStream);
         // The stylesheet receives a fixed empty mm_meta root, so its output depends only on the
         // stylesheet and not on any request.
         objSWCache.Write("<mm_meta />");
         objSWCache.Flush();
         objStream.Position = 0;

         //just full structure for transform process definition a webrequest
         XmlReader sourceReader = XmlReader.Create(objStream);

         try
         {
            //generate response meta structure from technical information transformed by the XSL
            m_XSLTransform.Transform(sourceReader, resultWriter);

            return CommLinkMetaData.FromXML(s.ToString());
         }
         catch
         {
         }
         finally
         {
            objSWCache.Close();
            sourceReader.Close();
            resultWriter.Close();
         }

         // Returned when the transform or the parsing throws, because the catch above discards the
         // exception.
         return null;
      }

      #endregion

      #region IEAEventProvider Members
      /// <summary>
      /// Transforms an empty command response into metainformation about a provider using the specified XSL
      /// </summary>
      /// <returns>metainformation of the event provider, transformed by the specified XSL stylesheet</returns>
      public EAEventProviderMetaData GetEventProviderMetaData()
      {
         //full structure for transform process definition a webrequest
         XmlWriterSettings resultSettings = new XmlWriterSettings();
         resultSettings.OmitXmlDeclaration = false;
         resultSettings.ConformanceLevel = ConformanceLevel.Auto;
         resultSettings.Encoding = Encoding.Unicode;

         StringBuilder s = new StringBuilder();
         XmlWriter resultWriter = XmlWriter.Create(s, resultSettings);

         MemoryStream objStream = new MemoryStream();
         StreamWriter objSWCache = new StreamWriter(objStream);
         // Same approach as the comm-link metadata, but with an mm_eventprovider_meta root.
         objSWCache.Write("<mm_eventprovider_meta />");
         objSWCache.Flush();
         objStream.Position = 0;

         //just full structure for transform process definition a webrequest
         XmlReader sourceReader = XmlReader.Create(objStream);

         try
         {
            //generate response meta structure from technical information transformed by the XSL
            m_XSLTransform.Transform(sourceReader, resultWriter);

            return EAEventProviderMetaData.FromXML(s.ToString());
         }
         catch
         {
         }
         finally
         {
            objSWCache.Close();
            sourceReader.Close();
            resultWriter.Close();
         }

         // Any transform or parse failure ends up here as null.
         return null;
      }

      public void ProcessRequest(IMessageMasterProxyEA mmProxy, HttpContext httpContext)
      {
         // Forwards only when the proxy also implements IMessageMasterProxy; any other proxy
         // throws NotImplementedException.
         if (mmProxy is IMessageMasterProxy)
         {
            ProcessRequest(mmProxy as IMessageMasterProxy, httpContext);
         }
         else
         {
            throw new NotImplementedException();
         }
      }
      #endregion

      #region IWebRequestHandlerBase Members

      /// <summary>
      /// Creates a license constant for License validation
      /// </summary>
      public string LicenseName
      {
         get
         {
            // Runs the whole license transform on each read, and returns null when the stylesheet
            // yields no license data.
            ProviderLicenseDataXsl licenseData = GetProviderLicenseData();
            if (licenseData != null)
            {
               return licenseData.LicenseName;
            }

            return null;
         }
      }

      /// <summary>
      /// Verifies if the signature within the license node is valid, returns if the whole xsl was signed an if the signature is valid.
      /// The signature type is analysed:
      /// By name: The license is directly signed (licensename is somewhere available in xsl code)
      /// By full document: The whole document has to be checked - all spaces/tabs and newlines have to be removed and the license node has to be removed
      /// - the XPath "xsl:stylesheet/xsl:template[@match='mm_license']" will be used to get this node.
      /// </summary>
      /// <param name="strPublicKeyBase64Blob">RSA Public key used to check the signature (base64 binary representation)</param>
      /// <returns>Valid if the file was not modified, Invalid if the file was modified since signing, NotSigned if no signature was found</returns>
      public VerifySignatureResult VerifySignature(string strPublicKeyBase64Blob)
      {
         ProviderLicenseDataXsl licenseData = GetProviderLicenseData();
         // No license data or no signature value means NotSigned. Every other outcome is Valid or
         // Invalid.
         if (licenseData == null || licenseData.Signature == null)
         {
            return VerifySignatureResult.NotSigned;
         }

         try
         {
            string strCheckData = "";
            CryptHelper crypto = new CryptHelper();

            if (licenseData.Signature.Type == ProviderLicenseDataXsl.SignatureType.LicenseName)
            {
               // With this signature type, only the license name string is checked against the
               // signature.
               strCheckData = licenseData.LicenseName;
            }
            else
            {
               //load the whole xsl file and remove white space before/after each xml tag
               XmlDocument xsl = new XmlDocument();
               XmlNamespaceManager nsmgr = new XmlNamespaceManager(xsl.NameTable);
               // Rereads the file from the stored path, so edits made on disk after LoadXSL change
               // the verification result.
               xsl.Load(m_strPathToXSLFile);

               //move namespaces of root node up to the new root node
               //these names may be needed in xpath expressions and NEED to be moved
               //for correct signature verification since this is the base the signature value
               //is generated from
               XmlHelper.AddAllNamespacesToManager(xsl, nsmgr);

               // The mm_license template is removed before checking, so the signed data is the
               // rest of the stylesheet.
               XmlElement licenseNode = xsl.SelectSingleNode("xsl:stylesheet/xsl:template[@match='mm_license']", nsmgr) as XmlElement;
               if (licenseNode != null)
               {
                  licenseNode.ParentNode.RemoveChild(licenseNode);
               }
                  
               //remove all whitespace chars from inside the xml
               strCheckData = xsl.OuterXml;
               // Spaces, tabs, CR and LF are stripped everywhere, including inside attribute
               // values and text. For example, <a b="x y"> becomes <ab="xy">, so the signer must
               // have normalized the data the same way.
               strCheckData = strCheckData.Replace(" ", string.Empty);
               strCheckData = strCheckData.Replace("\t", string.Empty);
               strCheckData = strCheckData.Replace("\r", string.Empty);
               strCheckData = strCheckData.Replace("\n", string.Empty);
            }

            //finally validate the signature value
            if (crypto.VerifySignature(strPublicKeyBase64Blob, strCheckData, licenseData.Signature.Value))
            {
               // Valid only when the check passes. A failed check or any exception inside the try
               // falls through to Invalid.
               return VerifySignatureResult.Valid;
            }
         }
         //ignore all exceptions
         catch
         {
         }

         return VerifySignatureResult.Invalid;
      }

      /// <summary>
      /// Transforms an empty license node into license information about the web request handler using the specified XSL
      /// </summary>
      public ProviderLicenseDataXsl GetProviderLicenseData()
      {
         //full structure for transform process definition a webrequest
         XmlWriterSettings resultSettings = new XmlWriterSettings();
         resultSettings.OmitXmlDeclaration = false;
         resultSettings.ConformanceLevel = ConformanceLevel.Auto;
         resultSettings.Encoding = Encoding.Unicode;

         StringBuilder s = new StringBuilder();
         XmlWriter resultWriter = XmlWriter.Create(s, resultSettings);

         MemoryStream objStream = new MemoryStream();
         StreamWriter objSWCache = new StreamWriter(objStream);
         // The stylesheet receives a fixed empty mm_license root; both LicenseName and
         // VerifySignature depend on what it produces here.
         objSWCache.Write("<mm_license />");
         objSWCache.Flush();
         objStream.Position = 0;

         //just full structure for transform process definition a webrequest
         XmlReader sourceReader = XmlReader.Create(objStream);

         try
         {
            //generate response meta structure from technical information transformed by the XSL
            m_XSLTransform.Transform(sourceReader, resultWriter);

            return ProviderLicenseDataXsl.FromXML(s.ToString());
         }
         catch
         {
         }
         finally
         {
            objSWCache.Close();
            sourceReader.Close();
            resultWriter.Close();
         }

         // Returned when the transform or the parsing throws.
         return null;
      }

      #endregion

   }
}
