/*
 * Normalises configured service URLs and runs web service calls so that failures leave as
 * ServiceException carrying a HpConnectorSubService.ServiceStatuses value. GetServiceUrl adds a
 * scheme, port and path where the URL lacks them, and reports any parsing failure as UriFormat.
 * PerformWebServiceCall runs the supplied delegate and maps endpoint, security, SOAP,
 * communication, timeout and HTTP errors to matching statuses. Some of these also get ErrorCode
 * 11150. An existing ServiceException passes through unchanged.
 */
using System;
using System.Net;
using System.Net.Security;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using Evtaria.Modules.HpSmConnector.Exceptions;

namespace Evtaria.Modules.HpSmConnector
{
    /// <summary>
    /// Web Service Client
    /// </summary>
    public class WebServiceClient
    {
        /// <summary>
        /// Sub service instance.
        /// </summary>
        public HpConnectorSubService SubService { get; set; }


        /// <summary>
        /// Completes the given service URL with scheme, default port and default path.
        /// </summary>
        /// <param name="serviceUrl">Configured service URL.</param>
        /// <param name="strDefaultPath">Path used if the URL has none.</param>
        /// <param name="iDefaultPort">Port used for http if the URL has none.</param>
        /// <returns>Completed service URL</returns>
        public string GetServiceUrl(string serviceUrl, string strDefaultPath, int iDefaultPort)
        {
            try
            {
                if (!serviceUrl.StartsWith("http://", StringComparison.InvariantCultureIgnoreCase) &&
                    !serviceUrl.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase))
                {
                    serviceUrl = "http://" + serviceUrl;
                }

                UriBuilder uri = new UriBuilder(serviceUrl);

                if (!serviceUrl.Contains(":" + uri.Port.ToString()))
                {
                    if (uri.Scheme == Uri.UriSchemeHttp)
                    {
                        // http, use default port
                        uri.Port = iDefaultPort;
                    }
                }

                if (String.IsNullOrEmpty(uri.Path) || uri.Path.Equals("/"))
                {
                    uri.Path = strDefaultPath;
                }

                serviceUrl = uri.ToString();
            }
            catch (Exception ex)
            {
                // Any failure here, including a null serviceUrl failing at StartsWith, is reported
                // as a UriFormat ServiceException with the original as inner exception.
                throw new ServiceException(StringTable.LOG_ERROR_SERVICE_URIFORMAT, HpConnectorSubService.ServiceStatuses.UriFormat, ex);
            }
            return serviceUrl;
        }

        /// <summary>
        /// Do the real call to the web service.
        /// </summary>
        /// <param name="action">The method to execute to execute the web service request.</param>
        public virtual void PerformWebServiceCall(Action action)
        {
            try
            {
                // A null action makes the call a no-op.
                if (action != null)
                {
                    action();
                }
            }
            catch (EndpointNotFoundException ex)
            {
                // EndpointNotFoundException, MessageSecurityException and FaultException all
                // derive from CommunicationException, so their catches must come before the
                // CommunicationException catch to be reached.
                throw new ServiceException(StringTable.LOG_ERROR_SERVICE_ENDPOINT, HpConnectorSubService.ServiceStatuses.Endpoint, ex);
            }
            catch (MessageSecurityException ex)
            {
                throw new ServiceException(StringTable.LOG_ERROR_SERVICE_SECURITY, HpConnectorSubService.ServiceStatuses.Security, ex);
            }
            catch (FaultException ex)
            {
                // Faults with subcode "TimedOut" or "InvalidEnumerationContext" are swallowed, and
                // the method returns normally as if the call had succeeded.
                if ((ex.Code.SubCode != null) && ((ex.Code.SubCode.Name == "TimedOut") || (ex.Code.SubCode.Name == "InvalidEnumerationContext")))
                {
                    // ignore time out exception
                }
                else
                {
                    // The fault subcode appears both in the formatted message and in the argument
                    // array passed to ServiceException.
                    throw new ServiceException(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringTable.LOG_ERROR_SERVICE_SOAP, ex.Code.SubCode, ex.Message), HpConnectorSubService.ServiceStatuses.Soap, new object[] { ex.Code.SubCode }, ex);
                }
            }
            catch (CommunicationException ex)
            {
                ServiceException serviceException = new ServiceException(StringTable.LOG_ERROR_SERVICE_COMMUNICATION, HpConnectorSubService.ServiceStatuses.Protocol, ex);
                // Communication failures get ErrorCode 11150, as do the HTTP default and
                // protocol-error branches below.
                serviceException.ErrorCode = 11150;
                throw serviceException;
            }
            catch (TimeoutException ex)
            {
                throw new ServiceException(StringTable.LOG_ERROR_SERVICE_TIMEOUT, HpConnectorSubService.ServiceStatuses.Timeout, ex);
            }
            catch (WebException ex)
            {
                // When an HTTP response exists, its status code decides the mapping, and ex.Status
                // below is not consulted.
                HttpWebResponse response = ex.Response as HttpWebResponse;
                if (response != null)
                {
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                        case HttpStatusCode.Forbidden:
                            throw new ServiceException(StringTable.LOG_ERROR_SERVICE_SECURITY, HpConnectorSubService.ServiceStatuses.Security, ex);

                        case HttpStatusCode.RequestTimeout:
                        case HttpStatusCode.GatewayTimeout:
                            throw new ServiceException(StringTable.LOG_ERROR_SERVICE_TIMEOUT, HpConnectorSubService.ServiceStatuses.Timeout, ex);

                        default:
                            // Other HTTP status codes map to Http, with the response's status
                            // description as argument.
                            ServiceException httpException = new ServiceException(StringTable.LOG_ERROR_SERVICE_COMMUNICATION, HpConnectorSubService.ServiceStatuses.Http, new object[] { response.StatusDescription }, ex);
                            httpException.ErrorCode = 11150;
                            throw httpException;
                    }
                }

                // Without a response, the mapping depends on the WebException status alone.
                switch (ex.Status)
                {
                    case WebExceptionStatus.Timeout:
                        throw new ServiceException(StringTable.LOG_ERROR_SERVICE_TIMEOUT, HpConnectorSubService.ServiceStatuses.Timeout, ex);

                    case WebExceptionStatus.ProtocolError:
                    case WebExceptionStatus.ServerProtocolViolation:
                        ServiceException protocolException = new ServiceException(StringTable.LOG_ERROR_SERVICE_COMMUNICATION, HpConnectorSubService.ServiceStatuses.Protocol, ex);
                        protocolException.ErrorCode = 11150;
                        throw protocolException;

                    case WebExceptionStatus.UnknownError:
                        throw new ServiceException(StringTable.LOG_ERROR_SERVICE_UNKNOWN, HpConnectorSubService.ServiceStatuses.UnknownError, ex);

                    case WebExceptionStatus.ConnectFailure: // fatal error
                    case WebExceptionStatus.ConnectionClosed: // fatal error
                    case WebExceptionStatus.TrustFailure: // fatal error
                    case WebExceptionStatus.SecureChannelFailure: // fatal error
                    // Connection, trust and secure-channel failures and every unlisted status map
                    // to Endpoint.
                    default:
                        throw new ServiceException(StringTable.LOG_ERROR_SERVICE_ENDPOINT, HpConnectorSubService.ServiceStatuses.Endpoint, ex);
                }
            }
            catch (ServiceException)
            {
                // A ServiceException thrown inside the action is rethrown as it is, rather than
                // being rewrapped as UnknownError by the catch below.
                throw;
            }
            catch (Exception ex)
            {
                // Anything else whose message contains "unauthorized", in any letter case, is
                // treated as a security failure; all remaining exceptions become UnknownError.
                if (ex.Message.IndexOf("unauthorized", StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    throw new ServiceException(StringTable.LOG_ERROR_SERVICE_SECURITY, HpConnectorSubService.ServiceStatuses.Security, ex);
                }

                throw new ServiceException(StringTable.LOG_ERROR_SERVICE_UNKNOWN, HpConnectorSubService.ServiceStatuses.UnknownError, ex);
            }
        }
    }
}
