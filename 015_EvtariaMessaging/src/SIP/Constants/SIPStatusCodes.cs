/*
 * Maps SIP response status names to their numeric codes, grouped by class: 1xx provisional, 2xx
 * success, 4xx client failure, 5xx server failure and 6xx global failure.
 */
namespace Evtaria.Messaging.SIP.Constants
{
    /// <summary>
    /// SIP status codes: RFC 3261 section 21.
    /// </summary>
    public enum SIPStatusCodes
    {
        /// <summary>
        /// Each value equals the code sent on the wire, so casting a received number gives the
        /// matching name; a code not listed here still casts, but it has no named member.
        /// </summary>
        Trying = 100,
        Ringing = 180,
        Call_Forwarded = 181,
        Queued = 182,
        Session_Progress = 183,


        /// <summary>
        /// Only 200 and 202 are named in the success class.
        /// </summary>
        Ok = 200,
        Accepted = 202,

        /// <summary>
        /// The 4xx values are not contiguous; for example 402, 409 and 411 are not listed.
        /// </summary>
        Bad_Request = 400,
        Unauthorized = 401,
        Forbidden = 403,
        Not_Found = 404,
        Method_Not_Allowed = 405,
        Not_Acceptable = 406,
        Proxy_Authentication_Required = 407,
        Request_Timeout = 408,
        Gone = 410,
        Conditional_Request_Failed = 412,
        Request_Entity_Too_Large = 413,
        RequestURI_Too_Long = 414,
        Unsupported_Media_Type = 415,
        Unsupported_URI_Scheme = 416,
        Unknown_Resource_Priority = 417,
        Bad_Extension = 420,
        Extension_Required = 421,
        Session_Interval_Too_Small = 422,
        Interval_Too_Brief = 423,
        Use_Identity_Header = 428,
        Provide_Referrer_Identity = 429,
        Bad_Identity_Info = 436,
        Unsupported_Certificate = 437,
        Invalid_Identity_Header = 438,
        Temporarily_Unavailable = 480,
        Call_Transaction_Does_Not_Exist = 481,
        Loop_Detected = 482,
        Too_Many_Hops = 483,
        Address_Incomplete = 484,
        Ambiguous = 485,
        Busy_Here = 486,
        Request_Terminated = 487,
        Not_Acceptable_Here = 488,
        Bad_Event = 489,
        Request_Pending = 491,
        Undecipherable = 493,
        Security_Agreement_Required = 494,


        Server_Internal_Error = 500,
        Not_Implemented = 501,
        Bad_Gateway = 502,
        Service_Unavailable = 503,
        Timeout = 504,
        Version_Not_Supported = 505,
        Message_Too_Large = 513,
        Precondition_Failure = 580,


        /// <summary>
        /// 6xx values are global failures, unlike the 4xx entries above.
        /// </summary>
        Busy_Everywhere = 600,
        Decline = 603,
        Does_Not_Exist_Anywhere = 604,
        /// <summary>
        /// The suffix is needed because Not_Acceptable already uses that name for 406, and enum
        /// member names must be unique.
        /// </summary>
        Not_Acceptable_606 = 606



    }
}
