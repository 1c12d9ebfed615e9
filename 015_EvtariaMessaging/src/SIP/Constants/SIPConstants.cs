/*
 * Holds SIP protocol constants: numeric status codes with a lookup for their reason phrases, the
 * protocol version string, transport names and warning codes. SIPStatusText.GetText maps each
 * SIPStatusCodes member to its text through one switch. It throws InvalidOperationException for
 * any value without a case, so a new enum member needs a matching case there. The other classes
 * only hold constants and take no part in that lookup.
 */
using System;

namespace Evtaria.Messaging.SIP.Constants {
    /// <summary>
    /// Member values are the status numbers themselves, so (int)SIPStatusCodes.Busy_Here is 486 and
    /// casting 486 back gives Busy_Here. Casting a number with no member, such as 199, gives an
    /// unnamed value that GetText rejects. Members are grouped by hundreds from 100 to 606, with no
    /// 3xx entries.
    /// </summary>
    public enum SIPStatusCodes {
        Trying                               = 100, // [RFC3261]        
        Ringing                              = 180, // [RFC3261]        
        Call_Forwarded                       = 181, // [RFC3261]        
        Queued                               = 182, // [RFC3261]        
        Session_Progress                     = 183, // [RFC3261]        
        /// <summary>
        /// GetText writes this reason in capitals as OK, not as the member name.
        /// </summary>
        Ok                                   = 200, // [RFC3261]        
        Accepted                             = 202, // [RFC3893]        
        Bad_Request                          = 400, // [RFC3261]        
        Unauthorized                         = 401, // [RFC3261]        
        Forbidden                            = 403, // [RFC3261]        
        Not_Found                            = 404, // [RFC3261]        
        Method_Not_Allowed                   = 405, // [RFC3261]        
        Not_Acceptable                       = 406, // [RFC3261]        
        Proxy_Authentication_Required        = 407, // [RFC3261]        
        Request_Timeout                      = 408, // [RFC3261]        
        Gone                                 = 410, // [RFC3261]        
        Conditional_Request_Failed           = 412, // [RFC3903]        
        Request_Entity_Too_Large             = 413, // [RFC3261]        
        /// <summary>
        /// GetText hyphenates this reason as Request-URI Too Long.
        /// </summary>
        RequestURI_Too_Long                  = 414, // [RFC3261]        
        Unsupported_Media_Type               = 415, // [RFC3261]        
        Unsupported_URI_Scheme               = 416, // [RFC3261]        
        Unknown_Resource_Priority            = 417, // [RFC4412]        
        Bad_Extension                        = 420, // [RFC3261]        
        Extension_Required                   = 421, // [RFC3261]        
        Session_Interval_Too_Small           = 422, // [RFC4028]        
        Interval_Too_Brief                   = 423, // [RFC3261]        
        Use_Identity_Header                  = 428, // [RFC8224]        
        Provide_Referrer_Identity            = 429, // [RFC3892]        
        Bad_Identity_Info                    = 436, // [RFC8224]        
        Unsupported_Certificate              = 437, // [RFC8224]        
        Invalid_Identity_Header              = 438, // [RFC8224]        
        Temporarily_Unavailable              = 480, // [RFC3261]        
        Call_Transaction_Does_Not_Exist      = 481, // [RFC3261]        
        Loop_Detected                        = 482, // [RFC3261]        
        Too_Many_Hops                        = 483, // [RFC3261]        
        Address_Incomplete                   = 484, // [RFC3261]        
        Ambiguous                            = 485, // [RFC3261]        
        Busy_Here                            = 486, // [RFC3261]        
        Request_Terminated                   = 487, // [RFC3261]        
        Not_Acceptable_Here                  = 488, // [RFC3261]        
        Bad_Event                            = 489, // [RFC3265]        
        Request_Pending                      = 491, // [RFC3261]        
        Undecipherable                       = 493, // [RFC3261]        
        Security_Agreement_Required          = 494, // [RFC3329]        
        Server_Internal_Error                = 500, // [RFC3261]        
        Not_Implemented                      = 501, // [RFC3261]        
        Bad_Gateway                          = 502, // [RFC3261]        
        Service_Unavailable                  = 503, // [RFC3261]        
        /// <summary>
        /// This is 504; Request_Timeout above is the separate code 408. GetText returns Server
        /// Time-out for this one.
        /// </summary>
        Timeout                              = 504, // [RFC3261]        
        Version_Not_Supported                = 505, // [RFC3261]        
        Message_Too_Large                    = 513, // [RFC3261]        
        Precondition_Failure                 = 580, // [RFC3312]        
        Busy_Everywhere                      = 600, // [RFC3261]        
        Decline                              = 603, // [RFC3261]        
        Does_Not_Exist_Anywhere              = 604, // [RFC3261]        
        /// <summary>
        /// Suffixed with its number because Not_Acceptable already names 406. Both give the same
        /// text from GetText, so the reason phrase alone cannot tell them apart.
        /// </summary>
        Not_Acceptable_606                   = 606  // [RFC3261]        
    }

    /// <summary>
    /// Holds only a static method, so no instance is needed to look up a phrase.
    /// </summary>
    public class SIPStatusText {
        /// <summary>
        /// Gets string representing the status code based on RFC 3261, 3265, 3856, 4028
        /// </summary>
        /// <param name="statusCode">Status code to get text for (See RFC 3261)</param>
        /// <returns>Status text for status code</returns>
        public static string GetText(SIPStatusCodes statusCode) {
            // Cases follow the enum's order and hundreds grouping, and every member of the enum
            // has exactly one case.
            switch(statusCode) {
                case SIPStatusCodes.Trying:
                    return "Trying";
                case SIPStatusCodes.Ringing:
                    return "Ringing";
                // Text and member name differ here, so a member name cannot be turned into its
                // reason phrase by swapping underscores for spaces.
                case SIPStatusCodes.Call_Forwarded:
                    return "Call Is Being Forwarded";
                case SIPStatusCodes.Queued:
                    return "Queued";
                case SIPStatusCodes.Session_Progress:
                    return "Session Progress";

                case SIPStatusCodes.Ok:
                    return "OK";
                case SIPStatusCodes.Accepted:
                    return "Accepted";

                case SIPStatusCodes.Bad_Request:
                    return "Bad Request";
                case SIPStatusCodes.Unauthorized:
                    return "Unauthorized";
                case SIPStatusCodes.Forbidden:
                    return "Forbidden";
                case SIPStatusCodes.Not_Found:
                    return "Not Found";
                case SIPStatusCodes.Method_Not_Allowed:
                    return "Method Not Allowed";
                case SIPStatusCodes.Not_Acceptable:
                    return "Not Acceptable";
                case SIPStatusCodes.Proxy_Authentication_Required:
                    return "Proxy Authentication Required";
                case SIPStatusCodes.Request_Timeout:
                    return "Request Timeout";
                case SIPStatusCodes.Gone:
                    return "Gone";
                case SIPStatusCodes.Conditional_Request_Failed:
                    return "Conditional Request Failed";
                case SIPStatusCodes.Request_Entity_Too_Large:
                    return "Request Entity Too Large";
                case SIPStatusCodes.RequestURI_Too_Long:
                    return "Request-URI Too Long";
                case SIPStatusCodes.Unsupported_Media_Type:
                    return "Unsupported Media Type";
                case SIPStatusCodes.Unsupported_URI_Scheme:
                    return "Unsupported URI Scheme";
                // The text hyphenates Resource-Priority where the member name has an underscore.
                case SIPStatusCodes.Unknown_Resource_Priority:
                    return "Unknown Resource-Priority";
                case SIPStatusCodes.Bad_Extension:
                    return "Bad Extension";
                case SIPStatusCodes.Extension_Required:
                    return "Extension Required";
                case SIPStatusCodes.Session_Interval_Too_Small:
                    return "Session Interval Too Small";
                case SIPStatusCodes.Interval_Too_Brief:
                    return "Interval Too Brief";
                case SIPStatusCodes.Use_Identity_Header:
                    return "Use Identity Header";
                case SIPStatusCodes.Provide_Referrer_Identity:
                    return "Provide Referrer Identity";
                // The text hyphenates Identity-Info where the member name has an underscore.
                case SIPStatusCodes.Bad_Identity_Info:
                    return "Bad Identity-Info";
                case SIPStatusCodes.Unsupported_Certificate:
                    return "Unsupported Certificate";
                case SIPStatusCodes.Invalid_Identity_Header:
                    return "Invalid Identity Header";
                case SIPStatusCodes.Temporarily_Unavailable:
                    return "Temporarily Unavailable";
                // The text puts a slash between Call and Transaction.
                case SIPStatusCodes.Call_Transaction_Does_Not_Exist:
                    return "Call/Transaction Does Not Exist";
                case SIPStatusCodes.Loop_Detected:
                    return "Loop Detected";
                case SIPStatusCodes.Too_Many_Hops:
                    return "Too Many Hops";
                case SIPStatusCodes.Address_Incomplete:
                    return "Address Incomplete";
                case SIPStatusCodes.Ambiguous:
                    return "Ambiguous";
                case SIPStatusCodes.Busy_Here:
                    return "Busy Here";
                case SIPStatusCodes.Request_Terminated:
                    return "Request Terminated";
                case SIPStatusCodes.Not_Acceptable_Here:
                    return "Not Acceptable Here";
                case SIPStatusCodes.Bad_Event:
                    return "Bad Event";
                case SIPStatusCodes.Request_Pending:
                    return "Request Pending";
                case SIPStatusCodes.Undecipherable:
                    return "Undecipherable";
                case SIPStatusCodes.Security_Agreement_Required:
                    return "Security Agreement Required";
                case SIPStatusCodes.Server_Internal_Error:
                    return "Server Internal Error";
                case SIPStatusCodes.Not_Implemented:
                    return "Not Implemented";
                case SIPStatusCodes.Bad_Gateway:
                    return "Bad Gateway";
                case SIPStatusCodes.Service_Unavailable:
                    return "Service Unavailable";
                // Returns Server Time-out rather than the member name Timeout.
                case SIPStatusCodes.Timeout:
                    return "Server Time-out";
                case SIPStatusCodes.Version_Not_Supported:
                    return "Version Not Supported";
                case SIPStatusCodes.Message_Too_Large:
                    return "Message Too Large";
                case SIPStatusCodes.Precondition_Failure:
                    return "Precondition Failure";

                case SIPStatusCodes.Busy_Everywhere:
                    return "Busy Everywhere";
                case SIPStatusCodes.Decline:
                    return "Decline";
                case SIPStatusCodes.Does_Not_Exist_Anywhere:
                    return "Does Not Exist Anywhere";
                // Same text as the 406 case above.
                case SIPStatusCodes.Not_Acceptable_606:
                    return "Not Acceptable";

                // Reached only by cast values that have no member, e.g. (SIPStatusCodes)199. It
                // throws rather than returning a blank phrase.
                default:
                    throw new InvalidOperationException("Invalid Status Code");
            }
        }
    }

    /// <summary>
    /// const values are copied into calling code at compile time, so another assembly keeps the old
    /// string until it is rebuilt.
    /// </summary>
    public class SIPVersions {
        public const string VERSION_20 = "SIP/2.0";
    }

    /// <summary>
    /// Transport names are upper-case constants, and ordinary string equality is case-sensitive, so
    /// udp does not match UDP.
    /// </summary>
    public class SIPTransports {
        public const string UDP = "UDP";
        public const string TCP = "TCP";
        public const string TLS = "TLS";
    }

    /// <summary>
    /// Warning codes sit in a nested enum, referenced as SIPWarnings.SIPWarningCodes. Their 3xx
    /// numbers belong to a different type from SIPStatusCodes, so they cannot be passed to GetText
    /// without a cast.
    /// </summary>
    public class SIPWarnings {
        public enum SIPWarningCodes {
            /// <summary>
            /// Codes 300 to 307 are consecutive, then the list jumps to 330, 331, 370 and 399. Any
            /// number in the gaps has no member.
            /// </summary>
            IncompatibleNetworkProtocol = 300,
            IncompatibleNetworkAddressFormats = 301,
            IncompatibleTransportProtocol = 302,
            IncompatibleBandwidthUnits = 303,
            MediaTypeNotAvailable = 304,
            IncompatibleMediaFormat = 305,
            AttributeNotUnderstood = 306,
            SDPParameterNotUnderstood = 307,
            MulticastNotAvailable = 330,
            UnicastNotAvailable = 331,
            InsufficientBandwidth = 370,
            /// <summary>
            /// 399 is the highest value listed.
            /// </summary>
            MiscellaneousWarning = 399,
        }
    }
}
