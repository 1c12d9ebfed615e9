/*
 * Gives the BlackBerry push service its device-token check and its parsing of the push server's
 * XML replies. IsValidMessage reads the recipient token from the message header and accepts only
 * the two token lengths. One ReadResponse overload reads the HTTP response body as UTF-8 and
 * passes the text to the other overload. That overload sorts the reply by which known element it
 * contains into a code, a description and a success flag. In both overloads the return value only
 * says whether the reply could be read; bSuccess says whether the push succeeded.
 */
using System;
using Evtaria.Xml;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.IO;
using System.Xml;
using System.Web;
using Evtaria.Messaging.HTTP;

namespace Evtaria.Modules.PushNotifications.Services.BlackBerry
{
	public class BBService : BasePushService
	{
		#region FIELDS

		/// <summary>
		/// IsBB10Token matches this prefix without regard to case.
		/// </summary>
		public const string BB10_DEVICE_TOKEN_PREFIX = "bb10-";

		#endregion FIELDS

		#region PROPERTIES

		public string PushDevice { get; set; }

		#endregion PROPERTIES

		#region METHODS

		public override bool IsValidMessage(CXMLMessage xmlMessage)
		{
			if (!base.IsValidMessage(xmlMessage))
				return false;

			// The token comes from the to attribute of the message header, and a missing or empty
			// value rejects the message.
			string strDeviceToken = xmlMessage.GetNodeValue("mm_message/mm_header/@to");

			if (string.IsNullOrEmpty(strDeviceToken))
				return false;

			// Length should be either 8 or 13, depending on the thumbprint for BBOS or BB10 push notification
			return (strDeviceToken.Length == 8) || (this.IsBB10Token(strDeviceToken) && (strDeviceToken.Length == 13));
		}

		/// <summary>
		/// Handling a response
		/// </summary>
		/// <param name="webResponse"></param>
		/// <param name="strResponseCode"></param>
		/// <param name="strResponseMessage"></param>
		/// <param name="bSuccess"></param>
		protected bool ReadResponse(HttpWebResponse webResponse, out string strResponseCode, out string strResponseMessage, out bool bSuccess)
		{
			// The outputs are set before anything can fail, so when the method returns false
			// callers get empty strings and false.
			strResponseCode = string.Empty;
			strResponseMessage = string.Empty;
			bSuccess = false;

			Stream webResponseStream = null;
			StreamReader streamReader = null;

			try
			{
				webResponseStream = webResponse.GetResponseStream();
				streamReader = new StreamReader(webResponseStream, Encoding.UTF8);

				string strResponse = streamReader.ReadToEnd();
				// A true result only means the body was read and parsed; the push outcome comes
				// back in bSuccess.
				return this.ReadResponse(strResponse, out strResponseCode, out strResponseMessage, out bSuccess);
			}
			catch (Exception exc)
			{
				this.Logger.LogError(this.Logger.FormatExceptionLogString(exc, true, 3));
				return false;
			}
			finally
			{
				// The reader is closed before the stream it wraps. Both are checked for null
				// because either stays unassigned if an earlier step throws.
				if (streamReader != null)
				{
					streamReader.Close();
					streamReader.Dispose();
				}

				if (webResponseStream != null)
				{
					webResponseStream.Close();
					webResponseStream.Dispose();
				}
			}
		}

		/// <summary>
		/// Handling a response
		/// </summary>
		/// <param name="objResponseData"></param>
		/// <param name="strResponseCode"></param>
		/// <param name="strResponseDescription"></param>
		/// <param name="bSuccess"></param>
		/// <returns>true/false (depending on success of response)</returns>
		protected bool ReadResponse(object objResponseData, out string strResponseCode, out string strResponseDescription, out bool bSuccess)
		{
			strResponseCode = string.Empty;
			strResponseDescription = string.Empty;
			bSuccess = false;

			if (objResponseData == null)
				return false;

			// An object that is not a string, or an empty string, counts as unreadable and returns
			// false.
			string strResponse = objResponseData as string;

			if (string.IsNullOrEmpty(strResponse))
				return false;

			try
			{
				XmlDocument xmlDoc = new XmlDocument();
				// With no resolver, LoadXml does not fetch external DTDs or entities referenced by
				// the reply.
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml(strResponse);

				// Success response
				if (xmlDoc.GetElementsByTagName("response-result").Count > 0)
				{
					// The tags are tested in a fixed order, so a reply containing several of them
					// is classified by the first match.
					strResponseCode = XmlHelper.GetAttributeValue(xmlDoc, "//response-result", "code");
					strResponseDescription = XmlHelper.GetAttributeValue(xmlDoc, "//response-result", "desc");
					bSuccess = true;
				}
				// Response with content notification
				else if (xmlDoc.GetElementsByTagName("resultnotification-response").Count > 0)
				{
					strResponseCode = XmlHelper.GetAttributeValue(xmlDoc, "//resultnotification-response", "code");
					strResponseDescription = XmlHelper.GetAttributeValue(xmlDoc, "//resultnotification-response", "desc");
					bSuccess = true;
				}
				// Faulty request
				else if (xmlDoc.GetElementsByTagName("badmessage-response").Count > 0)
				{
					// A bad-message reply still makes the method return true because the reply was
					// understood; only bSuccess reports the failure.
					strResponseCode = XmlHelper.GetAttributeValue(xmlDoc, "//badmessage-response", "code");
					strResponseDescription = XmlHelper.GetAttributeValue(xmlDoc, "//badmessage-response", "desc");
					bSuccess = false;
				}
				else
				{
					// Unknown response while calling the BlackBerry push service, maybe unformated response message
					strResponseCode = "Unknown";
					strResponseDescription = "Unable to evaluate push server response. Unknown response format received.";
					bSuccess = false;
				}

				return true;
			}
			catch
			{
				// Malformed XML ends up here and returns false with the outputs still empty.
				return false;
			}
		}

		/// <summary>
		/// Returns true if the given device token is a BB10 device token.
		/// </summary>
		/// <param name="strDeviceToken"></param>
		/// <returns></returns>
		protected bool IsBB10Token(string strDeviceToken)
		{
			// A null or whitespace token is never a BB10 token, and the prefix match ignores case,
			// so an upper-case prefix also qualifies.
			return !string.IsNullOrWhiteSpace(strDeviceToken) && strDeviceToken.StartsWith(BB10_DEVICE_TOKEN_PREFIX, StringComparison.OrdinalIgnoreCase);
		}

		#endregion METHODS
	}
}
