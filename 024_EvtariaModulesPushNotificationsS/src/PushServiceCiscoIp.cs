/*
 * Delivers push messages to Cisco IP phones. Push looks up the devices registered for the phone
 * number through a CucmDataManager and hands each device to PushToDevice. PushToDevice posts an
 * execute request to the device's addresses in turn until one succeeds. Push then merges the
 * per-device results into one PushResult and raises it through HandlePushResult.
 * BuildNotificationPayload assembles optional sound and vibration items plus an item that points
 * the phone at the client API URL, then serializes and form-encodes them. ReadResponse turns a
 * phone's HTTP reply into a PushResult by counting the executed items or mapping the phone's error
 * number to text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using Evtaria.Common;
using Evtaria.Messaging.Cisco;
using Evtaria.Messaging.Cisco.Serialization;
using Evtaria.Messaging.HTTP.Authentication;
using Evtaria.Xml;

namespace Evtaria.Modules.PushNotifications.Services
{
	public class PushServiceCiscoIp : BasePushService
	{
		#region FIELDS

		/// <summary>
		/// These are the error numbers a phone can return in its error reply. ReadResponse turns
		/// each one into readable text and reports any other number as Unknown.
		/// </summary>
		private enum CiscoIPPhoneErrorCodes
		{
			ErrorParsingCiscoIPPhoneExecute = 1,
			ErrorFramingCiscoIPPhoneResponse = 2,
			InternalFileError = 3,
			AuthenticationError = 4
		}

		/// <summary>
		/// The MessageManager property creates this on first access and reuses it afterwards.
		/// </summary>
		private IPPhoneMessageManager m_MessageManager = null;

		#endregion FIELDS

		#region PROPERTIES

		public string ApplicationDirectoryPath { get; set; }

		public string ClientAPIUrl { get; set; }

		public string CucmAuthPassword { get; set; }

		public string CucmAuthUsername { get; set; }

		public string DeviceAuthPassword { get; set; }

		public string DeviceAuthUsername { get; set; }

		public bool PlaySound { get; set; }

		public string PlaySoundFileName { get; set; }

		public string PushDevice { get; set; }

		public string RisPortUrl { get; set; }

		public bool Vibrate { get; set; }

		public int VibrateDuration { get; set; }

		public int VibrateDurationSilence { get; set; }

		public int VibrationCount { get; set; }

		#endregion PROPERTIES



		public PushServiceCiscoIp() : base()
		{
			// This default device label can be overwritten through the property.
			this.PushDevice = "CISCO";
		}



		#region METHODS

		public override bool Push(PushData pushData)
		{
			// Logger must be assigned before Push is called, because it is used without a null
			// check from the first line.
			this.Logger.LogDebug("CISCO IP PUSH START");

			PushResult pushResult = new PushResult();

			try
			{
				// A null pushData returns false without raising a result. Otherwise the outcome,
				// success or failure, is passed to HandlePushResult and the method returns true.
				if (pushData == null)
					return false;

				// Copy MessageIndex
				pushResult.MessageIndex = pushData.MessageIndex;

				#region Logging

				this.Logger.LogInfoFormat("MessageIndex: {0}", pushData.MessageIndex);
				this.Logger.LogDebugFormat("User: {0}", pushData.Username);
				this.Logger.LogDebugFormat("Subject: {0} | Message: {1}", pushData.MessageSubject, pushData.MessageText);
				this.Logger.LogDebugFormat("Phone number: {0}", pushData.DeviceToken);

				#endregion Logging

				try
				{
					this.Logger.LogDebug("Requesting device infos...");

					List<CucmDeviceInfo> deviceInfos = null;

					// The CUCM lookup uses its own credentials, separate from those sent to the
					// phones, and its device-info caching time is set to six hours.
					using (CucmDataManager cucmDataManager = new CucmDataManager(this.RisPortUrl))
					{
						cucmDataManager.Logger = this.Logger;
						cucmDataManager.AuthUsername = this.CucmAuthUsername;
						cucmDataManager.AuthPassword = this.CucmAuthPassword;
						cucmDataManager.CachingTimeDeviceInfos = TimeSpan.FromHours(6);

						try
						{
							deviceInfos = cucmDataManager.GetDeviceInfos(pushData.DeviceToken);
						}
						catch (WebException webExc)
						{
							// A web failure during the lookup becomes a result read from the error
							// response. The message index is copied again because ReadResponse
							// creates a fresh result, and the result is reported at once.
							pushResult = ReadResponse(webExc.Response as HttpWebResponse);
							pushResult.MessageIndex = pushData.MessageIndex;

							HandlePushResult(pushResult);

							return true;
						}
					}

					if (deviceInfos == null || deviceInfos.Count == 0)
						throw new ArgumentNullException(string.Format("No device infos found for phone number '{0}'.", pushData.DeviceToken));

					if (deviceInfos.Count == 1)
					{
						// With a single device, that device's result becomes the overall result
						// unchanged.
						pushResult = PushToDevice(pushData, deviceInfos[0]);
					}
					else if (deviceInfos.Count > 1)
					{
						// The push succeeds overall if at least one device succeeded, and null
						// device results are neither attempts nor failures. For example, three
						// devices with one failure give success, with a message reporting one
						// error.
						bool success = false;
						int iNumberOfSendFailures = 0;
						int iNumberOfPushAttempts = 0;

						foreach (CucmDeviceInfo deviceInfo in deviceInfos)
						{
							PushResult pushDeviceResult = PushToDevice(pushData, deviceInfo);

							if (pushDeviceResult != null)
							{
								success = success || pushDeviceResult.Success;

								if (!pushDeviceResult.Success)
								{
									iNumberOfSendFailures++;
								}
								iNumberOfPushAttempts++;
							}
						}
						// Copy Result
						pushResult.Success = success;

						// Zero attempts means every device result was null.
						if (iNumberOfPushAttempts == 0)
						{
							pushResult.Error = string.Format("The message could not be sent. See log file for further information.", iNumberOfSendFailures, iNumberOfPushAttempts);
						}
						else if (iNumberOfSendFailures > 0)
						{
							if (success)
							{
								pushResult.ResponseMessage = string.Format("{0} error(s) occured while sending the message to multiple devices, but at least one device received the message. See log file for further information.", iNumberOfSendFailures, iNumberOfPushAttempts);
							}
							else
							{
								pushResult.Error = string.Format("{0} error(s) occured while sending the message to multiple devices. None of the devices received the message. See log file for further information.", iNumberOfSendFailures, iNumberOfPushAttempts);
							}
						}
						else
						{
							pushResult.ResponseMessage = string.Format("The message was sent successfully to {0} devices.", iNumberOfPushAttempts);
						}
					}
				}
				catch (WebException webExc)
				{
					pushResult = ReadResponse(webExc.Response as HttpWebResponse);
				}
				catch (Exception exc)
				{
					// Any other failure, including the empty-lookup exception above, leaves the
					// result with the exception message as its error.
					pushResult.Error = exc.Message;
					this.Logger.LogError(this.Logger.FormatExceptionLogString(exc, true, 2));
				}

				this.HandlePushResult(pushResult);

				return true;
			}
			finally
			{
				this.Logger.LogDebug("CISCO IP PUSH END");
			}
		}

		public void SetCredentialsToWebRequest(WebRequest request, string userName, string userPassword)
		{
			// Without a user name no credentials are added at all, even if a password is set.
			if (string.IsNullOrEmpty(userName))
				return;

			// Add the basic authentication http request header
			BasicAuthenticationHelper.AddBasicAuthHeaderToWebRequest(request, userName, userPassword);

			// Besides the explicit Basic header, credentials are set and PreAuthenticate is
			// enabled, so later requests to the same URI send authorization without waiting for a
			// challenge.
			request.Credentials = new NetworkCredential(userName, userPassword);
			request.PreAuthenticate = true; // 'true' cause this is not a web browser but a network service
		}



		#region HELPERS

		private string CreateRequestURL(string strIPAddress)
		{
			// The IP address becomes the host of a plain-HTTP URL, and the execute request is
			// posted to this path.
			return string.Format("http://{0}/CGI/Execute", strIPAddress);
		}

		private PushResult PushToDevice(PushData pushData, CucmDeviceInfo deviceInfo)
		{
			try
			{
				this.Logger.LogDebug("PUSH TO DEVICE START");

				if (pushData == null)
				{
					this.Logger.LogError("Failed to send the push message to the device. The push data is NULL.");
					return null;
				}

				if (deviceInfo == null)
				{
					this.Logger.LogError("Failed to send the push message to the device. The device information is NULL.");
					return null;
				}

				this.Logger.LogInfoFormat("Sending push to device '{0}'...", deviceInfo.Name);
				PushResult pushResult = new PushResult();

				// Addresses are tried in order and the loop stops at the first success, so the
				// returned result belongs to the last address tried. Blank addresses are skipped,
				// and a device with no usable address returns the freshly created result.
				foreach (string strIpAddress in deviceInfo.IpAddresses)
				{
					if (string.IsNullOrWhiteSpace(strIpAddress))
						continue;

					this.Logger.LogDebugFormat("IP Address: {0}", strIpAddress);

					try
					{
						HttpWebRequest deviceWebRequest = WebRequest.Create(this.CreateRequestURL(strIpAddress)) as HttpWebRequest;

						deviceWebRequest.Method = "POST";

						if (!string.IsNullOrEmpty(this.DeviceAuthUsername))
						{
							this.SetCredentialsToWebRequest(deviceWebRequest, this.DeviceAuthUsername, this.DeviceAuthPassword);

							this.Logger.LogDebugFormat("Adding authentication information for user '{0}' to the request...", this.DeviceAuthUsername);
						}

						byte[] byRequestData = this.BuildNotificationPayload(pushData, deviceInfo);
						deviceWebRequest.ContentType = "application/x-www-form-urlencoded";
						// ContentLength must equal the number of bytes written to the request
						// stream below.
						deviceWebRequest.ContentLength = byRequestData.Length;

						using (Stream requestStream = deviceWebRequest.GetRequestStream())
						{
							requestStream.Write(byRequestData, 0, byRequestData.Length);
						}

						using (HttpWebResponse webResponse = (HttpWebResponse)deviceWebRequest.GetResponse())
						{
							pushResult = ReadResponse(webResponse);
						}
					}
					catch (WebException webExc)
					{
						// The error response is read for its status and body, then disposed. A
						// null response gives a result whose error is "Response is NULL.".
						using (HttpWebResponse errorResponse = webExc.Response as HttpWebResponse)
						{
							pushResult = ReadResponse(errorResponse);
						}
					}
					catch (Exception exc)
					{
						// Other failures are written into the current result object, which may be
						// the one left from a previous address.
						pushResult.Error = exc.Message;
						this.Logger.LogError(this.Logger.FormatExceptionLogString(exc, true, 2));
					}

					this.Logger.LogDebugFormat("Success: {0}", pushResult.Success);

					if (!pushResult.Success)
					{
						if (!string.IsNullOrWhiteSpace(pushResult.ResponseMessage))
							this.Logger.LogErrorFormat("Response: {0}", pushResult.ResponseMessage);

						if (!string.IsNullOrWhiteSpace(pushResult.Error))
							this.Logger.LogErrorFormat("Error: {0}", pushResult.Error);
					}

					if (pushResult.Success)
						break;
				}

				return pushResult;
			}
			finally
			{
				this.Logger.LogDebug("PUSH TO DEVICE END");
			}
		}

		private IPPhoneMessageManager MessageManager
		{
			get
			{
				// The manager is built on first access with the client API URL, and the XSL
				// template is loaded from ApplicationDirectoryPath before the manager is cached.
				if (m_MessageManager == null)
				{
					IPPhoneMessageManager newMessageManager = new IPPhoneMessageManager()
					{
						EAClientAPIBaseURI = GetClientAPIUrl()
					};

					string templatePath = Path.Combine(this.ApplicationDirectoryPath, "CiscoIPPhonePushMessageTransform.xsl");
					newMessageManager.LoadTemplateFile(templatePath);

					m_MessageManager = newMessageManager;
				}

				return m_MessageManager;
			}
		}

		private string BuildExecutionURL(PushData pushData, CucmDeviceInfo deviceInfo)
		{
			// For example, message index 42 and device name SEP1 give the client API URL followed
			// by /42?device=SEP1.
			return this.GetClientAPIUrl() + string.Format("/{0}?device={1}", pushData.MessageIndex, deviceInfo.Name);
		}

		/// <summary>
		/// builds a push message
		/// </summary>
		/// <param name="pushData"></param>
		/// <param name="deviceInfo"></param>
		/// <returns></returns>
		private byte[] BuildNotificationPayload(PushData pushData, CucmDeviceInfo deviceInfo)
		{
			if (pushData == null)
				throw new ArgumentNullException("pushData", "Error building push payload. Push data is null.");

			try
			{
				List<CiscoIPPhoneExecuteItemType> executionItems = new List<CiscoIPPhoneExecuteItemType>();

				// Items are added in this order: sound, then vibration, then the application URL,
				// which is always included. Every item has priority 0.
				if (this.PlaySound)
				{
					// Play sound alert
					CiscoIPPhoneExecuteItemType playSoundExecutionItem = new CiscoIPPhoneExecuteItemType()
					{
						Priority = 0,
						PrioritySpecified = true,
						URL = string.Format("Play:{0}", this.PlaySoundFileName)
					};
					executionItems.Add(playSoundExecutionItem);
				}

				if (this.Vibrate)
				{
					// Enable vibration
					CiscoIPPhoneExecuteItemType enableVibrationExecutionItem = new CiscoIPPhoneExecuteItemType()
					{
						Priority = 0,
						PrioritySpecified = true,
						URL = string.Format("Vibrate:{0}:{1}:{2}", this.VibrateDuration, this.VibrateDurationSilence, this.VibrationCount)
					};
					executionItems.Add(enableVibrationExecutionItem);
				}

				// Load application
				CiscoIPPhoneExecuteItemType executionItem = new CiscoIPPhoneExecuteItemType()
				{
					Priority = 0,
					PrioritySpecified = true,
					URL = this.BuildExecutionURL(pushData, deviceInfo)
				};
				executionItems.Add(executionItem);

				// Build type for object
				CiscoIPPhoneExecuteType execute = new CiscoIPPhoneExecuteType();
				execute.ExecuteItem = executionItems.ToArray();

				// Create object serialization options
				XmlObjectSerializerSettings objectSerializationSettings = new XmlObjectSerializerSettings() { OmmitDefaultNSAttributes = true, Encoding = new UTF8Encoding(false) };
				string strXML = XmlObjectSerializer.GetObjectXmlString(execute, objectSerializationSettings);
				this.Logger.LogDebugFormat("Payload XML: {0}", strXML);

				// The XML is URL-encoded and sent as the value of a form field named XML, which
				// matches the form-urlencoded content type set by PushToDevice.
				strXML = HttpUtility.UrlEncode(strXML, Encoding.ASCII);
				this.Logger.LogDebugFormat("Payload XML (URL Encoded): {0}", strXML);

				strXML = string.Format("XML={0}", strXML);

				return Encoding.ASCII.GetBytes(strXML);
			}
			catch (Exception exc)
			{
				// Failures are logged and produce null instead of an exception.
				this.Logger.LogError(this, "Push", string.Empty, this.Logger.FormatExceptionLogString(exc, true, 3));
				return null;
			}
		}

		/// <summary>
		/// Builds an alternative payload by transforming the push data's XML message through the
		/// XSL template held by MessageManager, encoded as UTF-8.
		/// </summary>
		private byte[] BuildNotificationPayloadFromXSL(PushData pushData)
		{
			if (pushData == null)
				throw new ArgumentNullException("pushData", "Error building push payload. Push data is null.");

			try
			{
				string strXML = this.MessageManager.CreateIPPhoneMessage(pushData.XMLMessage, string.Empty);
				this.Logger.LogDebugFormat("Payload: {0}", strXML);

				return Encoding.UTF8.GetBytes(strXML);
			}
			catch (Exception exc)
			{
				this.Logger.LogError(this, "Push", string.Empty, this.Logger.FormatExceptionLogString(exc, true, 3));
				return null;
			}
		}

		private string GetClientAPIUrl()
		{
			string strClientAPIUrl = this.ClientAPIUrl.TrimEnd(new char[] { '/' });

			if (!strClientAPIUrl.EndsWith("/ciscoipphone", StringComparison.CurrentCultureIgnoreCase))
			{
				strClientAPIUrl += "/ciscoipphone";
			}

			return strClientAPIUrl;
		}


		/// <summary>
		/// Handling a response
		/// </summary>
		/// <param name="webResponse"></param>
		/// <returns>the push result (depending on success of response)</returns>
		public PushResult ReadResponse(HttpWebResponse webResponse)
		{
			// Success becomes true only for HTTP 200, and it stays true unless the body parses as
			// a response with a failed item or as a phone error.
			PushResult pushResult = new PushResult();
			pushResult.Success = false;

			if (webResponse == null)
			{
				pushResult.Error = "Response is NULL.";
				pushResult.Success = false;
				return pushResult;
			}

			try
			{
				#region Response Status

				// Only status 200 counts as success. Any other status goes to the logging branch
				// below, even if the body holds a phone reply.
				if (webResponse.StatusCode == HttpStatusCode.OK)
				{
					pushResult.Success = true;
				}

				pushResult.ResponseMessage = webResponse.StatusDescription;
				pushResult.ResponseCode = webResponse.StatusCode.ToString();

				if (pushResult.Success)
				{
					this.Logger.LogDebugFormat("HTTP Status: {0} | Description: {1}", webResponse.StatusCode, webResponse.StatusDescription);

					using (StreamReader reader = new StreamReader(webResponse.GetResponseStream()))
					{
						string strResponseText = reader.ReadToEnd();

						this.Logger.LogDebugFormat("IP Phone Response: {0}", strResponseText);

						object responseObject = TryDeserializeXMLAsIPhoneResponse(strResponseText);

						// Check if we successfully deserialized the provided XML
						if (responseObject is CiscoIPhoneResponseType)
						{
							CiscoIPhoneResponseType responseMessage = responseObject as CiscoIPhoneResponseType;

							int iSuccessfulItemResponses = 0;

							// Iterate through all response items and count the number of successful items
							foreach (CiscoIPPhoneResponseItemType responseItem in responseMessage.ResponseItem)
							{
								this.Logger.LogDebugFormat("IP Phone execution status for Item='{0}': Status={1}, Data={2}", responseItem.URL, responseItem.Status, responseItem.Data);

								if (responseItem.Status == 0)
									iSuccessfulItemResponses++;
							}

							// Every item must report status 0. For example, statuses 0 and 1 give
							// "1 of 2" and a failed result.
							pushResult.Success = iSuccessfulItemResponses == responseMessage.ResponseItem.Length;

							pushResult.ResponseMessage = string.Format("{0} of {1} Items successfully executed by the IP Phone.", iSuccessfulItemResponses, responseMessage.ResponseItem.Length);
						}
						else if (responseObject is CiscoIPPhoneError)
						{
							int errorCode = (responseObject as CiscoIPPhoneError).Number;
							pushResult.Success = false;
							// The phone's error number replaces the HTTP status as the response
							// code.
							pushResult.ResponseCode = errorCode.ToString();
							pushResult.Error = "IP Phone Error: ";

							switch (errorCode)
							{
								case (int)CiscoIPPhoneErrorCodes.ErrorParsingCiscoIPPhoneExecute:
									pushResult.Error += string.Format("Parsing CiscoIPPhoneExecute object failed ({0})", errorCode);
									break;
								case (int)CiscoIPPhoneErrorCodes.ErrorFramingCiscoIPPhoneResponse:
									pushResult.Error += string.Format("Framing CiscoIPPhoneResponse object failed ({0})", errorCode);
									break;
								case (int)CiscoIPPhoneErrorCodes.InternalFileError:
									pushResult.Error += string.Format("Internal File Error ({0})", errorCode);
									break;
								case (int)CiscoIPPhoneErrorCodes.AuthenticationError:
									pushResult.Error += string.Format("Authentication failed ({0})", errorCode);
									break;
								default:
									pushResult.Error += string.Format("Unknown ({0})", errorCode);
									break;
							}
						}
					}
				}
				else
				{
					this.Logger.LogErrorFormat("HTTP Status: {0} | Description: {1}", webResponse.StatusCode, webResponse.StatusDescription);

					if (webResponse.ResponseUri != null)
					{
						this.Logger.LogErrorFormat("Response URI: {0}", webResponse.ResponseUri.ToString());
					}

					try
					{
						bool bFurtherErrors = false;

						// For other statuses the body is only logged. It is read only when a
						// positive content length is given, and it is decoded with the encoding
						// picked by GetHttpContentEncoding.
						if (webResponse.ContentLength > 0)
						{
							using (Stream responseStream = webResponse.GetResponseStream())
							{
								if (responseStream.CanRead)
								{
									string strContentType = webResponse.ContentType;

									Encoding encoding = this.GetHttpContentEncoding(webResponse);

									string strResponse = null;
									using (StreamReader reader = new StreamReader(responseStream, encoding))
									{
										strResponse = reader.ReadToEnd();
									}

									if (!string.IsNullOrWhiteSpace(webResponse.ContentType))
										this.Logger.LogErrorFormat("Response Type: {0}", webResponse.ContentType);

									if (!string.IsNullOrWhiteSpace(webResponse.ContentEncoding))
										this.Logger.LogErrorFormat("Response Encoding: {0}", webResponse.ContentEncoding);

									this.Logger.LogErrorFormat("Response Length: {0}", webResponse.ContentLength);

									this.Logger.LogErrorFormat("Response Content: {0}", strResponse);
								}
							}
						}

						if (bFurtherErrors)
						{
							pushResult.Error = "Further error information is available and has been logged.";
						}
						else
						{
							pushResult.Error = null;
						}
					}
					catch (Exception exc)
					{
						pushResult.Error = string.Format("Could not extract further error information. Exception: {0}", exc.Message);
					}
				}

				#endregion Response Status
			}
			catch (Exception exc)
			{
				pushResult.Error = string.Format("Error reading response. Exception: {0}", this.Logger.FormatExceptionLogString(exc));
				pushResult.Success = false;
			}

			return pushResult;
		}

		private Encoding GetHttpContentEncoding(HttpWebResponse response)
		{
			// UTF-8 is used unless the ContentEncoding header equals the web name of .NET's UTF-8,
			// UTF-16 or big-endian UTF-16 encoding, ignoring case. Any other value, or a missing
			// header, falls back to UTF-8.
			Encoding encoding = Encoding.UTF8; // Use UTF-8 as default encoding

			if (response == null)
				return encoding;

			string strContentEncoding = response.ContentEncoding;

			if (string.IsNullOrWhiteSpace(strContentEncoding))
				return encoding;

			// Try to use the encoding supplied in the HTTP response header
			if (Encoding.UTF8.WebName.Equals(strContentEncoding, StringComparison.OrdinalIgnoreCase))
			{
				return Encoding.UTF8;
			}
			else if (Encoding.Unicode.WebName.Equals(strContentEncoding, StringComparison.OrdinalIgnoreCase))
			{
				return Encoding.Unicode;
			}
			else if (Encoding.BigEndianUnicode.WebName.Equals(strContentEncoding, StringComparison.OrdinalIgnoreCase))
			{
				return Encoding.BigEndianUnicode;
			}

			return encoding;
		}

		/// <summary>
		/// Workaround for Cisco IP Phone response XML parsing issue.
		/// Trying to spearate phone response and parsing errors.
		/// </summary>
		/// <param name="strResponseText"></param>
		/// <returns></returns>
		private object TryDeserializeXMLAsIPhoneResponse(string strResponseText)
		{
			// The reply is first deserialized as a response and then as an error, and a failure in
			// either attempt is ignored. A null return means neither shape matched, and
			// ReadResponse then keeps the result based on the HTTP status.
			try
			{
				return (CiscoIPhoneResponseType)XmlObjectSerializer.GetObjectFromXmlString(strResponseText, typeof(CiscoIPhoneResponseType));
			}
			catch
			{
			}

			try
			{
				return (CiscoIPPhoneError)XmlObjectSerializer.GetObjectFromXmlString(strResponseText, typeof(CiscoIPPhoneError));
			}
			catch
			{
			}

			return null;
		}

		#endregion HELPERS

		#endregion METHODS
	}
}
