// Stands in for the signaling part of Microsoft's Unified Communications Managed API (UCMA,
// Microsoft.Rtc.Signaling), which is not served here: the exceptions it reports, transport and
// authentication choices, addresses and the SIP URI parser.
using System;

namespace Microsoft.Rtc.Signaling
{
    public enum SipTransportType
    {
        None = 0,
        Tcp = 1,
        Tls = 2
    }

    [Flags]
    public enum SipAuthenticationProtocols
    {
        None = 0,
        Ntlm = 1,
        Kerberos = 2
    }

    public class RealTimeException : Exception
    {
        public RealTimeException(string message) : base(message) { }
        public RealTimeException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class ConnectionFailureException : RealTimeException
    {
        public ConnectionFailureException(string message, Exception innerException) : base(message, innerException) { }
    }

    public enum OperationFailureReason
    {
        Unknown = 0,
        InvalidState = 1
    }

    public class OperationFailureException : RealTimeException
    {
        public OperationFailureException(string message, OperationFailureReason reason) : base(message) { FailureReason = reason; }

        public OperationFailureReason FailureReason { get; private set; }
    }

    public class OperationTimeoutException : RealTimeException
    {
        public OperationTimeoutException(string message) : base(message) { }
    }

    /// <summary>The final SIP response that ended an operation.</summary>
    public class ResponseData
    {
        public ResponseData(int responseCode, string responseText)
        {
            ResponseCode = responseCode;
            ResponseText = responseText;
        }

        public int ResponseCode { get; private set; }
        public string ResponseText { get; private set; }
    }

    /// <summary>The ms-diagnostics header of a response: error code, source and reason.</summary>
    public class DiagnosticHeader
    {
        public DiagnosticHeader(int errorCode, string source, string reason)
        {
            ErrorCode = errorCode;
            Source = source;
            Reason = reason;
        }

        public int ErrorCode { get; private set; }
        public string Source { get; private set; }
        public string Reason { get; private set; }
    }

    public class FailureResponseException : RealTimeException
    {
        public FailureResponseException(string message, ResponseData responseData, DiagnosticHeader diagnosticInformation)
            : base(message)
        {
            ResponseData = responseData;
            DiagnosticInformation = diagnosticInformation;
        }

        public ResponseData ResponseData { get; private set; }
        public DiagnosticHeader DiagnosticInformation { get; private set; }
    }

    public class AuthenticationException : FailureResponseException
    {
        public AuthenticationException(string message, ResponseData responseData, string failureReason, SipAuthenticationProtocols supported)
            : base(message, responseData, null)
        {
            FailureReason = failureReason;
            SupportedAuthenticationProtocols = supported;
        }

        public string FailureReason { get; private set; }
        public SipAuthenticationProtocols SupportedAuthenticationProtocols { get; private set; }
    }

    public class RegisterException : FailureResponseException
    {
        public RegisterException(string message, ResponseData responseData, DiagnosticHeader diagnosticInformation, string deregisterReason)
            : base(message, responseData, diagnosticInformation)
        {
            DeregisterReason = deregisterReason;
        }

        public string DeregisterReason { get; private set; }
    }

    public class PublishSubscribeException : FailureResponseException
    {
        public PublishSubscribeException(string message, ResponseData responseData, string faultCode)
            : base(message, responseData, null)
        {
            FaultCode = faultCode;
        }

        public string FaultCode { get; private set; }
    }

    /// <summary>A SIP or tel address such as sip:alice@example.com.</summary>
    public class RealTimeAddress
    {
        public RealTimeAddress(string uri)
        {
            // Parsing checks the form; an address that is no SIP or tel URI is refused.
            new SipUriParser(uri);
            Uri = uri;
        }

        public string Uri { get; private set; }
    }

    /// <summary>
    /// Splits a URI into its parts: for sip: and sips: the authority (user@host[:port]), for any
    /// other scheme (tel:) the opaque part; URI parameters and headers are not part of either.
    /// </summary>
    public class SipUriParser
    {
        public SipUriParser(string uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            int nColon = uri.IndexOf(':');
            if (nColon <= 0 || nColon == uri.Length - 1)
            {
                throw new ArgumentException("The URI has no scheme or no address: " + uri, "uri");
            }

            Scheme = uri.Substring(0, nColon).ToLowerInvariant();
            string strRest = uri.Substring(nColon + 1);
            int nEnd = strRest.IndexOfAny(new[] { ';', '?' });
            if (nEnd >= 0)
            {
                strRest = strRest.Substring(0, nEnd);
            }

            if (strRest.Length == 0 || strRest.IndexOfAny(new[] { ' ', '<', '>', '"' }) >= 0)
            {
                throw new ArgumentException("The URI is not valid: " + uri, "uri");
            }

            switch (Scheme)
            {
                case "sip":
                case "sips":
                    if (strRest.StartsWith("@") || strRest.EndsWith("@"))
                    {
                        throw new ArgumentException("The URI has no user or no host: " + uri, "uri");
                    }
                    Authority = strRest;
                    OpaquePart = string.Empty;
                    break;
                case "tel":
                    Authority = string.Empty;
                    OpaquePart = strRest;
                    break;
                default:
                    throw new ArgumentException("The URI is no SIP or tel URI: " + uri, "uri");
            }
        }

        public string Scheme { get; private set; }
        public string Authority { get; private set; }
        public string OpaquePart { get; private set; }
    }
}
