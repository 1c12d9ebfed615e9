/*
 * Reads the current license state from server configuration, and takes in new license files
 * uploaded through a web form or fetched from a URL, then passes them to the kernel to be decoded
 * or installed. For an uploaded .zip, the first .lic entry is unpacked. The raw bytes are
 * size-checked and Base64-encoded into an UploadedFileInfo. DecodeLicense or SendLicenseToKernel
 * then turns that into a command message for the Internal Security Manager and maps the reply to a
 * DecodeLicenseResult or HeaderMessage. GetLicenseInfo shares a throttle timestamp in application
 * state across all requests, so it forces a configuration refresh at most about once a minute.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using Evtaria.Common.Conversion;
using Evtaria.Common.Logging;
using Evtaria.Configuration.Items;
using Evtaria.DataAccess.EA.Feeds;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Resources;
using Evtaria.Xml;
using static Evtaria.Xml.Commands.SecurityManager.InstallLicense;
using ICSharpCode.SharpZipLib.Zip;
using System.Net;


namespace Evtaria.Web.UI.License
{
    public static class LicenseManager
    {
        #region Constants
        /// <summary>
        /// Public so other code can read or reset the throttle timestamp stored under this key in
        /// application state; the value stored there is a UTC DateTime.
        /// </summary>
        public const string APPLICATIONSTATE_KEY_NEXT_LICENSE_UPDATE = "NEXT_LICENSE_UPDATE";
        private const string INFO_KEY_VALIDITY_CODE = "LicenseValidityCode";
        /// <summary>
        /// Upper limit in bytes, checked against the URL Content-Length header, the posted file
        /// length, or the unzipped .lic length; a larger file is rejected before any of its bytes
        /// are read into the license buffer.
        /// </summary>
        private const int MAX_FILE_SIZE = 4000;

        public const int CRITICAL_EXPIRATION_IN_DAYS = 4;
        public const int CRITICAL_PERCENTAGE_OF_CALS = 10;
        #endregion Constants

        #region Properties
        /// <summary>
        /// Uses the logger of the current request's diagnostics when there is one; otherwise a new
        /// CTraceLogger is created on every access, so calls outside a request still log.
        /// </summary>
        public static CTraceLogger Logger
        {
            get
            {
                if (WebDiagnostics.Current != null)
                {
                    return WebDiagnostics.Current.Logger;
                }
                return new CTraceLogger();
            }

        }

        /// <summary>
        /// Needs a current HttpContext. When nothing is stored yet, or the stored value is not a
        /// DateTime, the getter returns the current UTC time, so the first GetLicenseInfo call
        /// always forces a refresh.
        /// </summary>
        public static DateTime NextLicenseUpdate
        {
            get
            {
                var hasValue = HttpContext.Current.Application[APPLICATIONSTATE_KEY_NEXT_LICENSE_UPDATE] as DateTime?;
                if (!hasValue.HasValue)
                {
                    return DateTime.UtcNow;
                }
                return hasValue.Value;
            }
            set 
            {
                HttpContext.Current.Application[APPLICATIONSTATE_KEY_NEXT_LICENSE_UPDATE] = value;
            }
        }
        #endregion Properties

        /// <summary>
        /// Returns null when the configuration manager cannot be initialised or no global items
        /// come back. Otherwise it builds LicenseKeyInfos from the configuration items, filling in
        /// profile and subscription-user counts from the data layer when configuration lacks usable
        /// numbers.
        /// </summary>
        public static LicenseKeyInfos GetLicenseInfo()
        {
            using (var configManager = new ConfigManager())
            {
                if (configManager.Init("mmserver-cfg", false))
                {
                    // A refresh is forced once the throttle time has passed; for example, a call
                    // at 10:00:30 after a forced read at 10:00:00 sees NextLicenseUpdate at
                    // 10:01:00 and does not force.
                    var forceUpdate = NextLicenseUpdate <= DateTime.UtcNow;
                    // The configuration manager is given 20 seconds to deliver the items.
                    var result = configManager.GetConfigGlobalItems("Internal Information Manager", forceUpdate, new TimeSpan(0, 0, 20));

                    if (result != null)
                    {
                        if (forceUpdate)
                        {
                            // The next forced read is pushed one minute out only after a forced
                            // read returns items; if the read returns null, the throttle stays
                            // expired and the next call forces again.
                            NextLicenseUpdate = DateTime.UtcNow.AddMinutes(1);
                        }

                        var ciEditions = result["Edition"];
                        var cimainKeyEdition = result["MainKeyEdition"];
                        var cimainKeyDescription = result["MainKeyDescription"];
                        var ciAddOns = result["AddOns"];
                        var ciCalAmount = result["ClientCount"];
                        var ciNumberOfProfiles = result["NumberOfProfiles"];
                        var ciSubScriptionUserCount = result["SubscriptionUsersCount"];
                        var ciNumberOfSubscriptionUsers = result["NumberOfSubscriptionUsers"];
                        var cimainKeyValidUntil = result["MainKeyValidUntil"];
                        // The validity code is optional; when the key is absent it becomes 0 and
                        // is cast to StatusResponseCodes below, while the other keys are read
                        // without a ContainsKey check.
                        var validityCode = (result.ContainsKey(LicenseManager.INFO_KEY_VALIDITY_CODE) ? Convert.ToInt32(result[LicenseManager.INFO_KEY_VALIDITY_CODE].Value) : 0);

                        int validValue;

                        // An empty or non-integer profile count is replaced with the live number
                        // of profiles and written back into the item, so the Convert.ToInt32 below
                        // gets a number; for example, "" becomes the current profile count.
                        if (ciNumberOfProfiles == null || string.IsNullOrEmpty(ciNumberOfProfiles.Value) || !int.TryParse(ciNumberOfProfiles.Value, out validValue))
                        {
                            ciNumberOfProfiles.Value = ProfileDataManager.GetNumberOfProfiles().ToString();
                        }

                        // Same rule for subscription users: unusable text is replaced with the
                        // live subscription user count.
                        if (ciNumberOfSubscriptionUsers == null || string.IsNullOrEmpty(ciNumberOfSubscriptionUsers.Value) || !int.TryParse(ciNumberOfSubscriptionUsers.Value, out validValue))
                        {
                            ciNumberOfSubscriptionUsers.Value = SubscriptionsDataManager.GetUserCount().ToString();
                        }

                        // Always read live from the subscription store, as no configuration item
                        // supplies it.
                        var subscrUsersCountWithoutSubscription = SubscriptionsDataManager.GetUserCountWithoutSubscription();

                        // Editions and AddOns are semicolon-separated lists with empty entries
                        // dropped, so "A;;B;" yields A and B. The CAL and count values are
                        // converted with Convert.ToInt32, which throws on non-numeric text.
                        return new LicenseKeyInfos
                        {
                            Editions = ciEditions.Value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList(),
                            EditionMain = cimainKeyEdition.Value,
                            EditionMainDescription = cimainKeyDescription.Value,
                            AddOns = ciAddOns.Value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList(),
                            UserCALs = Convert.ToInt32(ciCalAmount.Value),
                            UserCount = Convert.ToInt32(ciNumberOfProfiles.Value),
                            SubscriptionUserCALs = Convert.ToInt32(ciSubScriptionUserCount.Value),
                            SubscriptionUserCount = Convert.ToInt32(ciNumberOfSubscriptionUsers.Value),
                            SubscriptionUsersWithoutSubscription = subscrUsersCountWithoutSubscription,
                            ValidUntilText = cimainKeyValidUntil.Value,
                            ValidityCode = (StatusResponseCodes)validityCode
                        };
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Copies the first entry whose name ends with .lic (any case) from the zip read off
        /// inputStream into memoryStream and returns that entry's name, or null when no such entry
        /// exists. Later .lic entries are ignored. The caller owns memoryStream and must rewind it,
        /// because the copy leaves its position at the end.
        /// </summary>
        public static String UnzipLicenseFromStream(MemoryStream memoryStream, Stream inputStream)
        {
            Logger.LogDebug("Unzipping License.");
            using (var zipStream = new ZipInputStream(inputStream))
            {
                var entry = zipStream.GetNextEntry();
                while (entry != null)
                {
                    var fileName = entry.Name;
                    if (!fileName.EndsWith(".lic", StringComparison.InvariantCultureIgnoreCase))
                    {
                        entry = zipStream.GetNextEntry();
                        continue;
                    }

                    // The password is set only for encrypted entries; unencrypted entries are read
                    // without one.
                    if (entry.IsCrypted)
                    {
                        zipStream.Password = "<license-zip-password>";
                    }

                    int BUFFER_SIZE = 4096;
                    var buffer = new byte[BUFFER_SIZE];

                    // Streams the whole decompressed entry through a 4 KB buffer, whatever its
                    // size; MAX_FILE_SIZE is checked only afterwards by the caller.
                    ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(zipStream, memoryStream, buffer);

                    return fileName;
                }
            }
            return null;
        }

        /// <summary>
        /// Turns a posted .lic or .zip file into an UploadedFileInfo holding the Base64 content and
        /// a bare file name, or an error Message. FileData stays null on every failure, which
        /// DecodeLicense and SendLicenseToKernel report as an empty file.
        /// </summary>
        public static UploadedFileInfo ReadLicenseFromPostedFile(HttpPostedFile postedFile)
        {
            var fileInfo = new UploadedFileInfo();

            var postedFileC = postedFile;
            var stream = postedFileC.InputStream;
            var contentLength = postedFileC.ContentLength;
            MemoryStream zipDataDestinationBuffer = null;
            string fileName = postedFileC.FileName;

            // For the browser reported as "IE", the posted name can carry a client path, so only
            // the part after the last backslash is kept; for example, C:\keys\a.lic becomes a.lic.
            if (HttpContext.Current.Request.Browser.Browser.ToUpper() == "IE")
            {
                var arrWords = postedFileC.FileName.Split('\\');
                fileName = arrWords[arrWords.Length - 1];
            }

            //file type validation
            bool containsZipFile = false;
            try
            {
                // The extension test uses the original posted name; fileName is replaced by the
                // zip entry name when unzipping succeeds.
                if (postedFileC.FileName.EndsWith(".zip", StringComparison.InvariantCultureIgnoreCase))
                {
                    zipDataDestinationBuffer = new MemoryStream();
                    try
                    {
                        // On success the rest of the method reads from the unzipped buffer instead
                        // of the request stream, and contentLength becomes the unzipped size.
                        if ((fileName = UnzipLicenseFromStream(zipDataDestinationBuffer, stream)) != null)
                        {
                            stream = zipDataDestinationBuffer;
                            stream.Seek(0, SeekOrigin.Begin);
                            contentLength = (int)zipDataDestinationBuffer.Length;
                            containsZipFile = true;
                        }
                        else
                        {
                            Logger.LogError(StringTable.PRODUCT_LICENSE_ZIP_NOLIC_FILE);
                            fileInfo.Message = new HeaderMessage { Message = StringTable.PRODUCT_LICENSE_ZIP_NOLIC_FILE, MessageType = HeaderTypes.Error };
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.LogErrorFormat("Error unzipping provided license file: {0}", Logger.FormatExceptionLogString(e));
                        fileInfo.Message = new HeaderMessage { Message = string.Format(StringTable.PRODUCT_LICENSE_ZIP_ERROR, e.Message), MessageType = HeaderTypes.Error };
                    }
                }
                // Reached for a zip that yielded a .lic entry, or for a posted .lic file. A zip
                // without one skips this block and keeps the error message set above;
                // containsZipFile is also still false after an unzip exception.
                if (containsZipFile || postedFileC.FileName.EndsWith(".lic", StringComparison.InvariantCultureIgnoreCase))
                {
                    // For example, a 4001-byte license exceeds the 4000-byte limit, so the error
                    // is returned and nothing is read from the stream.
                    if (contentLength > MAX_FILE_SIZE)
                    {
                        Logger.LogDebug("Uploaded file is to big.");
                        fileInfo.Message = new HeaderMessage { Message = StringTable.LICENSE_ERROR_FILE_TO_BIG, MessageType = HeaderTypes.Error };
                        return fileInfo;
                    }

                    var fileData = ReadLicenseDataFromStream(stream, contentLength);
                    if (!string.IsNullOrEmpty(fileData))
                    {
                        fileInfo.FileData = fileData;

                        Logger.LogInfoFormat("License file name: {0}", fileName);
                        Logger.LogInfoFormat("License file length: {0}", fileData.Length);

                        fileInfo.FileData = fileData;
                        // Path.GetFileName removes any directory part left in the name, such as a
                        // folder inside the zip, and then spaces and line breaks are trimmed.
                        fileInfo.FileName = Path.GetFileName(fileName).Trim().Trim(new[] { '\r', '\n' });
                        return fileInfo;
                    }
                    else
                    {
                        fileInfo.Message = new HeaderMessage { Message = StringTable.PRODUCT_LICENSE_INVALID_FILE, MessageType = HeaderTypes.Error };
                        return fileInfo;
                    }
                }
                // Any other extension gets the invalid-file error; a .zip keeps the message
                // already set above.
                if (!postedFileC.FileName.EndsWith(".zip", StringComparison.InvariantCultureIgnoreCase))
                {
                    Logger.LogError(StringTable.PRODUCT_LICENSE_INVALID_FILE);
                    fileInfo.Message = new HeaderMessage { Message = StringTable.PRODUCT_LICENSE_INVALID_FILE, MessageType = HeaderTypes.Error };
                }
            }
            finally
            {
                // Runs only after the content has been read and encoded, because stream may point
                // at this buffer.
                if (zipDataDestinationBuffer != null)
                    zipDataDestinationBuffer.Dispose();
            }



            return fileInfo;
        }

        /// <summary>
        /// Applies the same size and encoding rules as the upload path, but accepts only names
        /// ending in .lic and takes the size from the Content-Length header; a response without
        /// that header is rejected as invalid. Exceptions from GetResponse are not caught here.
        /// </summary>
        public static UploadedFileInfo ReadLicenseFromURL(string url)
        {
            url = url.Trim().Trim(new[] { '\r', '\n' });

            var fileInfo = new UploadedFileInfo();
            // The file name is taken from the last segment of the URL text itself, not from any
            // response header.
            var fileName = Path.GetFileName(url);
            // Changes the process-wide protocol setting, so all later connections made through
            // ServicePointManager are limited to TLS 1.2 and 1.3.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
            var request = WebRequest.CreateHttp(url);
            var response = request.GetResponse();
            var stream = response.GetResponseStream();

            int contentLength = 0;
            if (!int.TryParse(response.Headers.Get("Content-Length"), out contentLength) || !fileName.EndsWith(".lic", StringComparison.InvariantCultureIgnoreCase))
            {
                Logger.LogError(StringTable.PRODUCT_LICENSE_INVALID_FILE);
                fileInfo.Message = new HeaderMessage { Message = StringTable.PRODUCT_LICENSE_INVALID_FILE, MessageType = HeaderTypes.Error };
                return fileInfo;
            }

            if (contentLength > MAX_FILE_SIZE)
            {
                Logger.LogDebug("Uploaded file is to big.");
                fileInfo.Message = new HeaderMessage { Message = StringTable.LICENSE_ERROR_FILE_TO_BIG, MessageType = HeaderTypes.Error };
                return fileInfo;
            }

            var fileData = ReadLicenseDataFromStream(stream, contentLength);
            if (!string.IsNullOrEmpty(fileData))
            {
                fileInfo.FileData = fileData;

                Logger.LogInfoFormat("License file name: {0}", fileName);
                Logger.LogInfoFormat("License file length: {0}", fileData.Length);

                fileInfo.FileData = fileData;
                fileInfo.FileName = Path.GetFileName(fileName).Trim().Trim(new[] { '\r', '\n' });
            }
            else
            {
                fileInfo.Message = new HeaderMessage { Message = StringTable.PRODUCT_LICENSE_INVALID_FILE, MessageType = HeaderTypes.Error };
            }
            return fileInfo;
        }

        /// <summary>
        /// Loops because Stream.Read may return fewer bytes than requested, and stops at end of
        /// stream. The whole array is encoded, so if the stream ends early the unread tail is
        /// encoded as zero bytes. An empty string comes back only when nothing was read, for
        /// example with a zero length or an empty stream.
        /// </summary>
        private static string ReadLicenseDataFromStream(Stream stream, int nContentLength)
        {
            Logger.LogInfo("WebPortal", "Reading license file");

            var arrData = new Byte[nContentLength];
            int totalRead = 0;
            int bytesRead;
            while (totalRead < nContentLength && (bytesRead = stream.Read(arrData, totalRead, nContentLength - totalRead)) > 0)
                totalRead += bytesRead;
            if (totalRead > 0)
                return Convert.ToBase64String(arrData);
            return "";
        }

        /// <summary>
        /// Asks the kernel to decode a license without installing it, and returns the key details
        /// together with live user counts to compare against. Every failure, including exceptions,
        /// yields a result with MessageType Error instead of throwing.
        /// </summary>
        public static DecodeLicenseResult DecodeLicense(UploadedFileInfo fileInfo)
        {
            try
            {
                Logger.LogDebug("Sending license data to kernel for decoding...");

                using (var cm = ComponentManager.GetInstance())
                {
                    var fileData = fileInfo.FileData;
                    var fileName = fileInfo.FileName;
                    if (String.IsNullOrEmpty(fileData) || String.IsNullOrEmpty(fileName))
                    {
                        Logger.LogError("Uploaded license file is empty.");

                        return new DecodeLicenseResult
                        {
                            MessageType = HeaderTypes.Error,
                            Message = StringTable.LICENSE_ERROR_FILE_EMPTY
                        };

                    }

                    // Command from the WebPortal module of mmserver-cfg to the Internal Security
                    // Manager; the file name and Base64 content travel as command parameters.
                    var msg = CXMLMessage.CreateCommandMessage(0,
                                                               CXMLMessage.CreateModuleAddress("mmserver-cfg", "WebPortal"),
                                                               CXMLMessage.CreateModuleAddress("Internal Security Manager"),
                                                               "DecodeLicense");

                    msg.PutCommandParameter("LicenseFileName", fileName);
                    msg.PutCommandParameter("LicenseContent", fileData);

                    CXMLMessage responseMessage;
                    // Only a timeout gets its own message; any other transport failure maps to the
                    // unknown-error text.
                    if (!cm.SendAndReceiveMessage(msg, out responseMessage))
                    {
                        //
                        // this error can be: ConfigManger.TimeOut, MessageQueue.NoMessageReceived
                        //
                        var errorType = cm.LastErrorType;
                        Logger.LogErrorFormat("Error while waiting for kernel response. Type: {0} | Message: {1}", cm.LastErrorType, cm.LastError);
                        if (errorType == ConfigManager.ErrorType.Timeout)
                        {
                            return new DecodeLicenseResult
                            {
                                MessageType = HeaderTypes.Error,
                                Message = StringTable.LICENSE_ERROR_TIMEOUT
                            };
                        }
                        return new DecodeLicenseResult
                        {
                            MessageType = HeaderTypes.Error,
                            Message = StringTable.LICENSE_ERROR_UNKNOWN
                        };
                    }

                    // The reply is either a command carrying the decoded key or a status carrying
                    // an error code. Any other header type, or a command other than
                    // DecodeLicenseResponse, falls through to the unknown-error result.
                    var strMessageType = responseMessage.GetNodeValue("mm_message/mm_header/@type");
                    if (strMessageType == "command")
                    {
                        //
                        // valid message received from kernel. license file is valid.
                        //
                        var strCommand = responseMessage.GetCommandName();
                        var cmdParams = responseMessage.GetCommandParameters();

                        if (strCommand == "DecodeLicenseResponse")
                        {
                            // IsMainKey is true only for the exact text "1". MaxUsers and
                            // MaxSubscriptionUsers go through int.Parse, so a non-numeric value
                            // throws and ends in the catch block's unknown-error result.
                            return new DecodeLicenseResult
                            {
                                MessageType = HeaderTypes.OK,
                                Message = StringTable.LICENSE_VALID,
                                LicenseKeyInfo = new LicenseKeyInfo
                                {
                                    IsMainKey = (cmdParams["IsMainKey"] == "1") ? true : false,
                                    EditionMain = cmdParams["Edition"],
                                    EditionMainDescription = cmdParams["Description"],
                                    UserCALs = int.Parse(cmdParams["MaxUsers"]),
                                    SubscriptionUserCALs = int.Parse(cmdParams["MaxSubscriptionUsers"]),
                                    ValidUntilText = cmdParams["ValidUntil"],
                                    ValidityCode = StatusResponseCodes.OK
                                },
                                UserCount = ProfileDataManager.GetNumberOfProfiles(),
                                SubscriptionUserCount = SubscriptionsDataManager.GetUserCount(),
                                SubscriptionUsersWithoutSubscription = SubscriptionsDataManager.GetUserCountWithoutSubscription()
                            };
                        }
                    }
                    else if (strMessageType == "status")
                    {
                        var strStatus = responseMessage.GetNodeValue("mm_message/mm_status/@status");
                        var resultCode = responseMessage.GetNodeIntValue("mm_message/mm_status/@resultcode");
                        // A result code that matches no StatusResponseCodes member becomes
                        // UnknownError.
                        var responseCode = EnumHelper.ParseToEnum<StatusResponseCodes>(resultCode, StatusResponseCodes.UnknownError);
                        var strResponseMessage = responseMessage.GetNodeValue("mm_message/mm_status/description");

                        Logger.LogErrorFormat("License error received from kernel. Code: {0} | Status: {1} | Description: {2}", resultCode, strStatus, strResponseMessage);

                        // Only ValidityCode is set on the key info, so callers can tell why the
                        // license was refused.
                        return new DecodeLicenseResult
                        {
                            MessageType = HeaderTypes.Error,
                            Message = GetErrorStatusDescription(responseCode, strResponseMessage),
                            LicenseKeyInfo = new LicenseKeyInfo
                            {
                                ValidityCode = responseCode
                            }
                        };
                    }

                    return new DecodeLicenseResult
                    {
                        MessageType = HeaderTypes.Error,
                        Message = StringTable.LICENSE_ERROR_UNKNOWN
                    };
                }
            }
            catch (Exception e)
            {
                Logger.LogErrorFormat("Unexpected error while decoding license file. Exception: {0}", Logger.FormatExceptionLogString(e));
                // default message if to error occured.
                return new DecodeLicenseResult
                {
                    MessageType = HeaderTypes.Error,
                    Message = StringTable.LICENSE_ERROR_UNKNOWN
                };
            }
            finally
            {
                Logger.LogDebug("Finished sending license data to kernel for decoding");
            }
        }

        /// <summary>
        /// Performs the same exchange as DecodeLicense, but with the InstallLicense command.
        /// Success is judged only from the status element, and every failure is returned as an
        /// Error HeaderMessage instead of an exception.
        /// </summary>
        public static HeaderMessage SendLicenseToKernel(UploadedFileInfo fileInfo)
        {
            try
            {
                Logger.LogDebug("Sending license data to kernel for installing...");

                using (var cm = ComponentManager.GetInstance())
                {
                    var fileData = fileInfo.FileData;
                    var fileName = fileInfo.FileName;
                    if (String.IsNullOrEmpty(fileData) || String.IsNullOrEmpty(fileName))
                    {
                        Logger.LogError("Uploaded license file is empty.");

                        return new HeaderMessage
                        {
                            MessageType = HeaderTypes.Error,
                            Message = StringTable.LICENSE_ERROR_FILE_EMPTY
                        };
                    }

                    var msg = CXMLMessage.CreateCommandMessage(0, CXMLMessage.CreateModuleAddress("mmserver-cfg", "WebPortal"), CXMLMessage.CreateModuleAddress("Internal Security Manager"), "InstallLicense");
                    msg.PutCommandParameter("LicenseFileName", fileName);
                    msg.PutCommandParameter("LicenseContent", fileData);

                    CXMLMessage responseMessage;
                    if (!cm.SendAndReceiveMessage(msg, out responseMessage))
                    {
                        //
                        // this error can be: ConfigManger.TimeOut, MessageQueue.NoMessageReceived
                        //
                        var errorType = cm.LastErrorType;
                        Logger.LogErrorFormat("Error while waiting for kernel response. Type: {0} | Message: {1}", cm.LastErrorType, cm.LastError);
                        if (errorType == ConfigManager.ErrorType.Timeout)
                        {
                            return new HeaderMessage
                            {
                                MessageType = HeaderTypes.Error,
                                Message = StringTable.LICENSE_ERROR_TIMEOUT
                            };
                        }
                        return new HeaderMessage
                       {
                           MessageType = HeaderTypes.Error,
                           Message = StringTable.LICENSE_ERROR_UNKNOWN
                       };
                    }

                    var strStatus = responseMessage.GetNodeValue("mm_message/mm_status/@status");
                    var resultCode = responseMessage.GetNodeIntValue("mm_message/mm_status/@resultcode");
                    var responseCode = EnumHelper.ParseToEnum<StatusResponseCodes>(resultCode, StatusResponseCodes.UnknownError);

                    // Both conditions are needed; for example, status executed with code
                    // LicenseExpired is treated as a refused license and mapped to a localized
                    // message.
                    if ("executed".Equals(strStatus, StringComparison.OrdinalIgnoreCase) && responseCode == StatusResponseCodes.OK)
                    {
                        //
                        // valid message received from kernel. license file is valid.
                        //
                        return new HeaderMessage
                        {
                            MessageType = HeaderTypes.OK,
                            Message = StringTable.LICENSE_INSTALL_OK
                        };
                    }
                    else
                    {
                        //
                        // valid message received from kernel. license file is invalid.
                        //
                        var strResponseMessage = responseMessage.GetNodeValue("mm_message/mm_status/description");

                        Logger.LogErrorFormat("License error received from kernel. Code: {0} | Status: {1} | Description: {2}", resultCode, strStatus, strResponseMessage);
                        var responseError = GetErrorStatusDescription(responseCode, strResponseMessage);
                        return new HeaderMessage
                        {
                            MessageType = HeaderTypes.Error,
                            Message = responseError
                        };
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogErrorFormat("Unexpected error while validating license file. Exception: {0}", Logger.FormatExceptionLogString(e));
                // default message if to error occured.
                return new HeaderMessage
                {
                    MessageType = HeaderTypes.Error,
                    Message = StringTable.LICENSE_ERROR_UNKNOWN
                };
            }
            finally
            {
                Logger.LogDebug("Finished sending license data to kernel");
            }
        }

        /// <summary>
        /// Maps known refusal codes to localized texts. Any other code, including UnknownError,
        /// gives the generic unknown-error text, a space, and the kernel's own description.
        /// </summary>
        private static string GetErrorStatusDescription(StatusResponseCodes responseCode, string responseMessage)
        {
            switch (responseCode)
            {
                case StatusResponseCodes.LicenseInvalid: return StringTable.LICENSE_ERROR_INVALID;
                case StatusResponseCodes.LicenseExpired: return StringTable.LICENSE_ERROR_EXPIRED;
                case StatusResponseCodes.WrongProduct: return StringTable.LICENSE_ERROR_WRONG_PRODUCT;
                case StatusResponseCodes.WrongHardware: return StringTable.LICENSE_ERROR_WRONG_HARDWARE;
                case StatusResponseCodes.NoExistingMainKey: return StringTable.LICENSE_ERROR_NO_MAIN_KEY;
                case StatusResponseCodes.NotForAzure: return StringTable.LICENSE_ERROR_NOT_FOR_AZURE;
                case StatusResponseCodes.ForAzureOnly: return StringTable.LICENSE_ERROR_FOR_AZURE_ONLY;
                case StatusResponseCodes.NotForAws: return StringTable.LICENSE_ERROR_NOT_FOR_AWS;
                case StatusResponseCodes.ForAwsOnly: return StringTable.LICENSE_ERROR_FOR_AWS_ONLY;
                default: return String.Format("{0} {1}", StringTable.LICENSE_ERROR_UNKNOWN, responseMessage);
            }
        }

        #region Nested Types
        /// <summary>
        /// Carries data between the read methods and the kernel calls: FileData is the Base64
        /// content, FileName the bare name, and Message the error set in place of data.
        /// </summary>
        public class UploadedFileInfo
        {
            #region Properties
            public string FileName
            {
                get;
                set;
            }

            public string FileData
            {
                get;
                set;
            }

            public HeaderMessage Message
            {
                get;
                set;
            }
            #endregion Properties
        }

        public class HeaderMessage
        {
            #region Properties
            public string Message
            {
                get;
                set;
            }

            public HeaderTypes MessageType
            {
                get;
                set;
            }
            #endregion Properties
        }

        /// <summary>
        /// The count properties can be set only within this assembly, and hold live counts read
        /// when the result was built rather than values from the license.
        /// </summary>
        public class DecodeLicenseResult
        {
            #region Properties
            public LicenseKeyInfo LicenseKeyInfo { get; set; }
            public string Message { get; set; }
            public HeaderTypes MessageType { get; set; }
            public int UserCount { get; internal set; }
            public int SubscriptionUserCount { get; internal set; }
            public int SubscriptionUsersWithoutSubscription { get; internal set; }
            #endregion Properties
        }
        #endregion Nested Types
    }
}
