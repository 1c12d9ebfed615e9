/*
 * Sends messages to an HTTP target whose request layout is defined by a loaded XSL stylesheet, and
 * turns the replies back into messages through the same stylesheet. LoadXSL has to succeed first,
 * because CreateWebRequest, HandleWebResponse and GetCommLinkMetaData all run the shared
 * m_XSLTransform. CreateWebRequest transforms the input message into an mm_webRequest document.
 * That document's attributes choose the method, body format, content type, attachment handling and
 * credentials, and its urlParam and param children supply query and form values. HandleWebResponse
 * wraps the reply body in mm_webResponse, transforms it, and fills missing header fields from the
 * original request. GetCommLinkMetaData feeds an empty mm_meta element through the stylesheet, so
 * one stylesheet must handle all three root elements.
 */
using System;
using System.Net;
using System.Xml.Xsl;
using Evtaria.Xml;
using System.IO;
using System.Text;
using System.Web;
using Evtaria.Web;
using System.Xml;
using System.Collections.Specialized;
using Evtaria.Modules;
using Evtaria.Modules.WebConnector;

namespace Evtaria.Web.WebRequester
{
	public class WebRequesterXSL : WebRequesterAsynchHttp, ICommLinkMetaProvider
	{
		/// <summary>
		/// Chosen by the encodeBinaryAttachments attribute; when that attribute is absent, Base64
		/// is used.
		/// </summary>
		public enum BinaryAttachmentEncoding
		{
			None = 0,
			Base64 = 1,
		}

		/// <summary>
		/// Chosen by the xslResultFormat attribute, default PlainText. Params builds the body from
		/// param children, and Soap adds a SOAPAction header in the multipart branch. Every other
		/// value uses the raw content of mm_webRequest.
		/// </summary>
		public enum XSLResultFormat
		{
			Params = 0,
			MIME = 1,
			XML = 2,
			Soap = 3,
			PlainText = 4,
		}

		/// <summary>
		/// Only two values change what CreateWebRequest does: FileUpload for multipart/form-data
		/// posts, and MultipartMime for multipart/mixed or multipart/related posts.
		/// </summary>
		public enum AttachmentFormat
		{
			None = 0,
			FileUpload= 1,
			MultipartMime = 2,
			Mimeparts = 3,
			Dime = 4
		}
		/// <summary>
		/// A single compiled stylesheet is shared by requests, responses and metadata. Each LoadXSL
		/// call replaces it for all three.
		/// </summary>
		private XslCompiledTransform m_XSLTransform = new XslCompiledTransform();

		//This methods loads the XSL File from the path indicated by the parameter strPathToXSLFile. If this Path does not exist or contains is no well
		//formed XSLT File an XSLException will be thrown.
		public  void LoadXSL(string strPathToXSLFile)
		{
			try
			{
				m_XSLTransform.Load(strPathToXSLFile);

			}
			catch(XsltException e)
			{
				// When the load error wraps another exception, both messages are joined into one
				// new XsltException that keeps the original as its inner exception.
				if(e.InnerException != null)
				{
					string errMsg = e.Message + " " + e.InnerException.Message;
					throw new XsltException(errMsg, e);
				}
				else
				{
					throw e;
				}

			}

		}

		//This method creates and fills an instance of WebRequest dependent on the xsl transformation of the input CMessage with the Loaded XLS Template. This
		// No existing XSL Template will cause an Exception to be thrown.
		protected override WebRequest CreateWebRequest(CXMLMessage inputXmlMessage)
		{

			// Negative option values are clamped to 0, so none of the option bits test as set.
			int msgOptions = inputXmlMessage.GetNodeIntValue("mm_message/mm_header/@msg_options");
			if (msgOptions < 0)
			{
				msgOptions = 0;
			}

			// When the UCS2 bit is set, subject and body arrive as Unicode hex text. They are
			// decoded here, before the transform, so the stylesheet sees readable text.
			if ((msgOptions & (int)Evtaria.Xml.XMLMessageOptions.UCS2) == (int)Evtaria.Xml.XMLMessageOptions.UCS2)
			{
				// recreate message and decode unicode hex coded subject and body
				string strDecMessage = inputXmlMessage.XmlDocument.DocumentElement.OuterXml;
				inputXmlMessage.SetXml(strDecMessage);

				Common.Unicode.UnicodeHelper unicodeHelper = new Common.Unicode.UnicodeHelper();
				string strSubject = unicodeHelper.UnicodeHexToText(inputXmlMessage.GetNodeValue("mm_message/mm_header/@subject"));
				string strText = unicodeHelper.UnicodeHexToText(inputXmlMessage.GetNodeValue("mm_message/mm_body"));

				inputXmlMessage.PutNode("mm_message/mm_header/@subject", strSubject);
				inputXmlMessage.PutNode("mm_message/mm_body", strText);
			}

			// The transform output is collected as a string in builder. It is reparsed as an
			// XmlDocument only after the finally block has closed the writer.
			XmlWriterSettings writerSettings = new XmlWriterSettings();
			writerSettings.OmitXmlDeclaration = false;
			writerSettings.ConformanceLevel = ConformanceLevel.Auto;
			writerSettings.Encoding = System.Text.Encoding.Unicode;
			StringBuilder builder = new StringBuilder();
			XmlWriter xmlTransformationResult = XmlWriter.Create(builder, writerSettings);

			// The message is written into a memory stream and rewound to position 0; without the
			// rewind, the XmlReader would start at the end and read nothing.
			MemoryStream stream = new MemoryStream();                                         
			StreamWriter writer = new StreamWriter(stream);                                 
			writer.Write(inputXmlMessage.GetXml());                                             
			writer.Flush();                                                           
			stream.Position = 0;
			XmlReader xmlSource = XmlReader.Create(stream);

			// Closing xmlTransformationResult in finally flushes its buffered output into builder,
			// which is why builder is read only after this block.
			try
			{
				// Transform Message by XSL-File
				m_XSLTransform.Transform(xmlSource, xmlTransformationResult);
			}
			catch(Exception e)
			{
				throw new ApplicationException(string.Format(StringTable.ERROR_WEB_REQUESTER_XSL_TRANSFORMATION,e.Message), e);
			}
			finally
			{
				writer.Close();                                                           
				xmlSource.Close();
				xmlTransformationResult.Close();
			}

			// get Result of Transformation
			string strXMLTransResult = builder.ToString();                        

			XmlDocument xmlTransformResult = new XmlDocument();
			// LoadXml throws if the stylesheet produced empty or malformed output, so that error
			// comes before the mm_webRequest check.
			xmlTransformResult.LoadXml(strXMLTransResult);

			// The stylesheet's output root must be mm_webRequest; any other root is rejected here.
			XmlNode mmWebRequest = xmlTransformResult.SelectSingleNode("mm_webRequest");
			if(mmWebRequest == null)
			{
				throw new ApplicationException(StringTable.ERROR_WEB_REQUESTER_XSL_INVALID_TRANSFORM_RESULT);
			}

			// A missing method attribute means POST, and POST is also the fallback given to
			// ParseToEnum. Only GET takes the query-string branch below.
			RequestMethod method = mmWebRequest.Attributes["method"] == null ?
				RequestMethod.POST :
				(RequestMethod)Common.Conversion.EnumHelper.ParseToEnum(typeof(RequestMethod), mmWebRequest.Attributes["method"].Value, true, RequestMethod.POST);

			XSLResultFormat xslResultFormat = mmWebRequest.Attributes["xslResultFormat"] == null ? 
				XSLResultFormat.PlainText : 
				(XSLResultFormat)Common.Conversion.EnumHelper.ParseToEnum(typeof(XSLResultFormat), mmWebRequest.Attributes["xslResultFormat"].Value, true, XSLResultFormat.PlainText);

			// Without a contentType attribute, the request is sent URL-encoded.
			string contentType = mmWebRequest.Attributes["contentType"] != null ? 
				mmWebRequest.Attributes["contentType"].Value : 
				CPostWebRequest.ContentTypes.URLENCODED;

			AttachmentFormat attachmentFormat = mmWebRequest.Attributes["attachmentFormat"] == null ?
				AttachmentFormat.None :
				(AttachmentFormat)Common.Conversion.EnumHelper.ParseToEnum(typeof(AttachmentFormat), mmWebRequest.Attributes["attachmentFormat"].Value, true, AttachmentFormat.None);

			// The flags are set only by the exact text "true"; "True" or "1" leave them false.
			bool addMsgBodyAsAttachment = mmWebRequest.Attributes["addMsgBodyAsAttachment"] != null &&
				mmWebRequest.Attributes["addMsgBodyAsAttachment"].Value == "true";

			BinaryAttachmentEncoding encodeBinaryAttachments = mmWebRequest.Attributes["encodeBinaryAttachments"] == null ?
				BinaryAttachmentEncoding.Base64 :
				(BinaryAttachmentEncoding)Common.Conversion.EnumHelper.ParseToEnum(typeof(BinaryAttachmentEncoding), mmWebRequest.Attributes["encodeBinaryAttachments"].Value, true, BinaryAttachmentEncoding.Base64);

			bool addStartParam = mmWebRequest.Attributes["addStartParam"] != null &&
				mmWebRequest.Attributes["addStartParam"].Value == "true";

			string attachmentContentType = mmWebRequest.Attributes["attachmentContentType"] != null ?
				mmWebRequest.Attributes["attachmentContentType"].Value : "multipart/mixed";

			string transferEncodingParam = mmWebRequest.Attributes["transferEncodingParam"] != null ?
				mmWebRequest.Attributes["transferEncodingParam"].Value : "Transfer-Encoding";

			string httpUserName = mmWebRequest.Attributes["httpUserName"] != null ?
				mmWebRequest.Attributes["httpUserName"].Value : null;

			string httpPassword = mmWebRequest.Attributes["httpPassword"] != null ?
				mmWebRequest.Attributes["httpPassword"].Value : null;


			// The default SOAPAction value is a pair of double quotes, not an empty string.
			string soapAction = mmWebRequest.Attributes["soapAction"] != null ?
				mmWebRequest.Attributes["soapAction"].Value : "\"\"";
			
			string attachmentContentId = mmWebRequest.Attributes["attachmentContentID"] != null ?
				mmWebRequest.Attributes["attachmentContentID"].Value : "";

			// An empty or missing attachmentContentID falls back to an ID built from the message's
			// header index.
			if(attachmentContentId.Length == 0)
			{
				attachmentContentId = string.Format("MMSContentAttachment-{0}@evtaria.com",inputXmlMessage.GetNodeValue("mm_message/mm_header/@index"));
			}

			string target = this.Properties.TargetURI;

			// When one urlParam name appears twice, the collection joins the values with commas,
			// so a=1 and a=2 become "a=1,2". Names and values are appended as they are, without
			// URL encoding.
			NameValueCollection urlParameters = ParseURLParamsFromXSLResult(xmlTransformResult);
			string urlParams = "";

			foreach(string key in urlParameters.Keys)
			{
				string param = urlParameters[key];
				if(urlParams != "")
				{
					urlParams += "&";
				}
				urlParams = urlParams + key + "=" + param;		
			}

			
			// A target with no "?" gets "?" plus the parameters; otherwise it gets "&". A "?" at
			// index 0 counts as absent because of the > 0 test.
			if(urlParams.Length > 0)
			{
				target += target.IndexOf("?") > 0 ? "&" : "?";
				target += urlParams;
			}


			WebRequest newWebRequest = null;

			if(method == RequestMethod.GET)
			{
				this.Properties.Logger.LogDebug(this, "CreateWebRequest", "", "Create GET Request from xsl template");

				// Params turns the param children into query parameters. Every other format
				// appends the whitespace-stripped text of mm_webRequest to the URL instead.
				if(xslResultFormat == XSLResultFormat.Params)
				{
					CGetWebRequest getRequest = new CGetWebRequest(target);
					NameValueCollection parameters = ParseParamsFromXSLResult(xmlTransformResult);
					// The urlParam entries are already in the target, as appended above.
					getRequest.AddParameters(parameters, true);
					newWebRequest = getRequest.GenerateWebRequest();
				}
				else
				{
					string urlParamString = RemoveXMLFormattingCharacters(mmWebRequest.InnerText);

					if(urlParamString.Length > 0)
					{
						target += target.IndexOf("?") > 0 ? "&" : "?";
						target += urlParamString;
					}
					
					CGetWebRequest getRequest = new CGetWebRequest(target);
					newWebRequest = getRequest.GenerateWebRequest();
				}

			}
			else 
			{
				this.Properties.Logger.LogDebug(this, "CreateWebRequest", "", "Create Post Request from xsl template");
				// Form content types take either the parsed params or the raw inner text plus CRLF
				// as the body. Files are attached only when multipart/form-data is combined with
				// FileUpload.
				if(contentType == CPostWebRequest.ContentTypes.URLENCODED ||
					contentType == CPostWebRequest.ContentTypes.MULTIPART_FORMDATA)
				{
					CPostWebRequest postRequest = new CPostWebRequest(target, contentType);
					if(xslResultFormat == XSLResultFormat.Params)
					{
						NameValueCollection parameters = ParseParamsFromXSLResult(xmlTransformResult);
						postRequest.AddParameters(parameters, true);
					}
					else
					{
						postRequest.AddAsciiPostContent(mmWebRequest.InnerText + "\r\n");
					}
					if(contentType == CPostWebRequest.ContentTypes.MULTIPART_FORMDATA &&
						attachmentFormat == AttachmentFormat.FileUpload)
					{
						this.Properties.AttachmentHelper.AddFileAttachmentsToPostRequest(postRequest, inputXmlMessage, attachmentContentId, false, addMsgBodyAsAttachment);
					}
					newWebRequest = postRequest.GenerateWebRequest();
				}
				else if(contentType == CPostWebRequest.ContentTypes.MULTIPART_MIXED ||
					contentType == CPostWebRequest.ContentTypes.MULTIPART_RELATED)
				{
					// The MIME start boundary and content ID both carry the header index; for
					// example, index 7 gives the content ID Evtaria_Content_7.
					string startId = string.Format("-----=_Part_1_Evtaria_{0}",inputXmlMessage.GetNodeValue("mm_message/mm_header/@index"));
					string contentId = string.Format("Evtaria_Content_{0}", inputXmlMessage.GetNodeValue("mm_message/mm_header/@index"));
					string body = "";
					string resultContentType = "";

					// Any child node, including a plain text node, selects text/xml with the inner
					// markup. text/plain is used only when mm_webRequest is empty.
					if(mmWebRequest.HasChildNodes)
					{
						resultContentType = "text/xml";
						body = mmWebRequest.InnerXml + "\r\n";
					}
					else
					{
						resultContentType = "text/plain";
						body = mmWebRequest.InnerText + "\r\n";
					}

					
					// The stylesheet output always goes in as the first MIME part, encoded as
					// UTF-8. Attachment parts, if any, follow it.
					CPostWebRequest postRequest = new CPostWebRequest(target, contentType, startId, resultContentType);
					string header = string.Format("Content-Type: {0}; charset=\"utf-8\"\r\nContent-ID: <{1}>\r\nContent-Location: {1}",resultContentType, contentId);
					postRequest.AddMimePart(header, body, System.Text.Encoding.UTF8); 
					

					if(attachmentFormat == AttachmentFormat.MultipartMime)
					{
						// Passing null enables the start parameter and an empty string leaves it
						// out, depending on addStartParam. The last argument is true only when
						// attachment encoding is None.
						ComMMTools.ComMimeMessage mimeParts = this.Properties.AttachmentHelper.GetMimeAttachments(inputXmlMessage, attachmentContentId, addMsgBodyAsAttachment, attachmentContentType, addStartParam ? null : "", null, encodeBinaryAttachments == BinaryAttachmentEncoding.None);
						if(mimeParts != null && mimeParts.GetPartsCount() > 0) // mimeParts can be null, if the message does not contain message binary attachments and/or the message body should not be added
						{
							string bodyParts = "";
							string headerParts = "";
							mimeParts.GetHeaderAndBody(mimeParts.GetMimeMessage(), ref headerParts, ref bodyParts);
							// Transfer-Encoding headers inside the attachment parts are renamed to
							// the configured name, which by default is the same name, so nothing
							// changes.
							bodyParts = bodyParts.Replace("Transfer-Encoding:", transferEncodingParam + ":"); //Replace Transfer-EncodingHeader
							postRequest.AddMimePart(headerParts, bodyParts, System.Text.Encoding.Default);
							Properties.Logger.LogDebug(this, "CreateWebRequest", Properties.Name, "SendRequest: " + postRequest.ToString());
						}
					}

					newWebRequest = postRequest.GenerateWebRequest();

					// SOAPAction is added only in the multipart branch, and only for the Soap
					// format.
					if(xslResultFormat == XSLResultFormat.Soap )
					{
						newWebRequest.Headers.Add("SOAPAction", soapAction);
					}
				}
				else
				{
					// Any other content type, such as text/xml, posts the mm_webRequest content as
					// it is, followed by CRLF.
					CPostWebRequest postRequest = new CPostWebRequest(target, contentType);
					if(mmWebRequest.HasChildNodes)
					{
						postRequest.AddAsciiPostContent(mmWebRequest.InnerXml + "\r\n");
					}
					else
					{
						postRequest.AddAsciiPostContent(mmWebRequest.InnerText + "\r\n");
					}
					newWebRequest = postRequest.GenerateWebRequest();
				}

			}

			// Credentials are set only when both httpUserName and httpPassword are present.
			// PreAuthenticate sends them with the first request instead of waiting for a
			// challenge.
			if(newWebRequest != null && httpUserName != null && httpPassword != null)
			{
				newWebRequest.Credentials = new NetworkCredential(httpUserName, httpPassword);
				newWebRequest.PreAuthenticate = true;
			}
			
			return newWebRequest;
		}

		protected override CXMLMessage HandleWebResponse(CXMLMessage request, WebResponse webResponse)
		{
			XmlWriterSettings writerSettings = new XmlWriterSettings();
			writerSettings.OmitXmlDeclaration = false;
			writerSettings.ConformanceLevel = ConformanceLevel.Auto;
			writerSettings.Encoding = System.Text.Encoding.ASCII;

			StringBuilder builder = new StringBuilder();
			XmlWriter xmlTransformationResult = XmlWriter.Create(builder, writerSettings);
			
			// The whole response body is read into memory and the reader closed before the
			// transform starts.
			StreamReader reader = new StreamReader(webResponse.GetResponseStream());
			string strResponse = reader.ReadToEnd();
			reader.Close();
			XmlDocument inputDoc = new XmlDocument();
			inputDoc.LoadXml("<mm_webResponse/>");
			try
			{
				// The body is inserted as child markup only if it parses as a standalone XML
				// document. Otherwise it is stored as escaped text, so a reply of OK becomes
				// <mm_webResponse>OK</mm_webResponse>.
				XmlDocument test = new XmlDocument();
				test.LoadXml(strResponse);
				inputDoc.FirstChild.InnerXml = strResponse;
			}
			catch
			{
				inputDoc.FirstChild.InnerText = strResponse;
			}
			
			MemoryStream stream = new MemoryStream();                                         
			StreamWriter writer = new StreamWriter(stream);                                 
			writer.Write(inputDoc.OuterXml);                                             
			writer.Flush();                                                           
			stream.Position = 0;
			// The reader for the wrapped response refuses DTDs and has no resolver, so no external
			// resources are loaded while the transform reads it.
			XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
			xmlReaderSettings.DtdProcessing = DtdProcessing.Prohibit;
			xmlReaderSettings.XmlResolver = null;
			XmlReader xmlSource = XmlReader.Create(stream,xmlReaderSettings);
			

			try
			{
				// Transform Message by XSL-File
				m_XSLTransform.Transform(xmlSource, xmlTransformationResult);
			}
			catch(Exception e)
			{
				throw new ApplicationException(string.Format(StringTable.ERROR_WEB_REQUESTER_XSL_TRANSFORMATION,e.Message), e);
			}
			finally
			{
				writer.Close();                                                           
				xmlSource.Close();
				xmlTransformationResult.Close();
			}

			// get Result of Transformation
			string strTransformationResult = builder.ToString();  
			CXMLMessage result = new CXMLMessage();
			// The output must both load as a message and pass IsValid; if either fails, an
			// ApplicationException is thrown.
			if(result.LoadFromString(strTransformationResult)
				&& result.IsValid())
			{
				// remove mm_webRequest Attributes, MPx2DDS will not accept http Attributes in mm_webRequest
				result.GetXmlDocument().FirstChild.Attributes.RemoveAll();
				// Header fields the stylesheet left empty are copied from the request.
				// service_from and service_to are swapped, because the reply travels back the
				// other way.
				if(string.IsNullOrEmpty(result.GetNodeValue("mm_message/mm_header/@service_from")))
					result.PutNode("mm_message/mm_header/@service_from", request.GetNodeValue("mm_message/mm_header/@service_to"));
				if(string.IsNullOrEmpty(result.GetNodeValue("mm_message/mm_header/@service_to")))
					result.PutNode("mm_message/mm_header/@service_to", request.GetNodeValue("mm_message/mm_header/@service_from") );
				if(string.IsNullOrEmpty(result.GetNodeValue("mm_message/mm_header/@sessionid")))
					result.PutNode("mm_message/mm_header/@sessionid", request.GetNodeValue("mm_message/mm_header/@sessionid"));
				if(string.IsNullOrEmpty(result.GetNodeValue("mm_message/mm_header/@index")))
					result.PutNode("mm_message/mm_header/@index", request.GetNodeValue("mm_message/mm_header/@index"));
				if(string.IsNullOrEmpty(result.GetNodeValue("mm_message/mm_header/@to")))
					result.PutNode("mm_message/mm_header/@to", request.GetNodeValue("mm_message/mm_header/@to"));
				if(string.IsNullOrEmpty(result.GetNodeValue("mm_message/mm_header/@strref")))
					result.PutNode("mm_message/mm_header/@strref", request.GetNodeValue("mm_message/mm_header/@strref"));
				// For status replies, "transmitted" is changed to "buffered" when the request's
				// options carry the NOTIFICATION bit. reftype records the request's type, for
				// example "event".
				if(result.GetNodeValue("mm_message/mm_header/@type") == "status")
				{
					if(result.GetNodeValue("mm_message/mm_status/@status") == "transmitted")
					{
						Evtaria.Xml.XMLMessageOptions msgOptions = (Evtaria.Xml.XMLMessageOptions)Evtaria.Common.Conversion.EnumHelper.ParseToEnum(typeof(Evtaria.Xml.XMLMessageOptions), request.GetNodeValue("mm_message/mm_header/@msg_options"), Evtaria.Xml.XMLMessageOptions.NONE);
						if ((msgOptions & Evtaria.Xml.XMLMessageOptions.NOTIFICATION) > 0)
						{
							result.PutNode("mm_message/mm_status/@status", "buffered");
						}
					}
					result.PutNode("mm_message/mm_status/@reftype", request.GetNodeValue("mm_message/mm_header/@type"));
				}
				return result;
			}
			else
				throw new ApplicationException(StringTable.ERROR_WEB_REQUESTER_XSL_INVALID_TRANSFORM_RESULT_XMLMESSAGE);

		}


		/// <summary>
		/// urlParam nodes without a name attribute, or with an empty name, are skipped. A missing
		/// value child adds the name with an empty value.
		/// </summary>
		public NameValueCollection ParseURLParamsFromXSLResult(XmlDocument xslResult)
		{
			NameValueCollection urlParams = new NameValueCollection();
			XmlNodeList cParams = xslResult.SelectNodes("mm_webRequest/urlParam");
			if(cParams != null)
			{
				foreach(XmlNode cParam in cParams)
				{
					if(cParam.Attributes["name"] != null)
					{
						string name = cParam.Attributes["name"].Value;
						if(name != null && name != String.Empty)
						{
							string val = "";
							XmlNode value = cParam.SelectSingleNode("value");
							if(value != null)
							{
								val = RemoveXMLFormattingCharacters(value.InnerText);
							}
							urlParams.Add(name, val);
						}
					}
				}
			}
			return urlParams;
		}

		/// <summary>
		/// A param of type xml, compared case-insensitively, keeps the value's inner markup as it
		/// is. Every other type, text by default, is stripped of whitespace.
		/// </summary>
		public NameValueCollection ParseParamsFromXSLResult(XmlDocument xslResult)
		{
			NameValueCollection cHashParams = new NameValueCollection();
			XmlNodeList cParams = xslResult.SelectNodes("mm_webRequest/param");
			if(cParams != null)
			{
				foreach(XmlNode cParam in cParams)
				{
					if(cParam.Attributes["name"] != null)
					{
						string name = cParam.Attributes["name"].Value;
						if(name != null && name != String.Empty)
						{
							string type = cParam.Attributes["type"] == null ? "text" : cParam.Attributes["type"].Value;
							string val = "";
							XmlNode value = cParam.SelectSingleNode("value");
							if(value != null)
							{
								if(type.ToLower() == "xml")
								{
									val = value.InnerXml;
								}
								else
								{
									val = RemoveXMLFormattingCharacters(value.InnerText);
								}
							}
							cHashParams.Add(name, val);
						}
					}
				}
			}
			return cHashParams;
		}

		/// <summary>
		/// Every carriage return, line feed, tab and space is removed, including those inside
		/// values, so "a b" becomes "ab".
		/// </summary>
		public string RemoveXMLFormattingCharacters(string strInputXML)
		{
			strInputXML = strInputXML.Replace("\r", "");
			strInputXML = strInputXML.Replace("\n", "");
			strInputXML = strInputXML.Replace("\t", "");
			strInputXML = strInputXML.Replace(" ", "");
			return strInputXML;
		}

		/// <summary>
		/// The stylesheet is run on an empty mm_meta element and its output is parsed as comm-link
		/// metadata. Any exception is swallowed and the method returns null.
		/// </summary>
		public Common.CommLinks.CommLinkMetaData GetCommLinkMetaData()
		{
			XmlWriterSettings writerSettings = new XmlWriterSettings();
			writerSettings.OmitXmlDeclaration = false;
			writerSettings.ConformanceLevel = ConformanceLevel.Auto;
			writerSettings.Encoding = System.Text.Encoding.Unicode;
			StringBuilder builder = new StringBuilder();
			XmlWriter xmlTransformationResult = XmlWriter.Create(builder, writerSettings);
						
			MemoryStream stream = new MemoryStream();                                         
			StreamWriter writer = new StreamWriter(stream);
		
			writer.Write("<mm_meta />");                                             
			writer.Flush();                                                           
			stream.Position = 0;
			XmlReader xmlSource = XmlReader.Create(stream);

			try
			{
				// Transform Message by XSL-File
				m_XSLTransform.Transform(xmlSource, xmlTransformationResult);
				string metaData = builder.ToString();                        
				return Common.CommLinks.CommLinkMetaData.FromXML(metaData);
			}
			catch
			{
			}
			finally
			{
				writer.Close();                                                           
				xmlSource.Close();
				xmlTransformationResult.Close();
			}
			return null;
		}
	}
}
