/*
 * Carries a REST reply on top of BaseResponse: the raw body text, a typed Result, cookies, headers
 * and the last-modified time.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace Evtaria.Net.Rest
{
    public class RestResponse<T> : BaseResponse
    {
        public CookieCollection Cookies { get; set; }
        public Dictionary<string, string> Headers { get; set; }
        public DateTimeOffset? LastModified { get; set; }
        public string ResponseContents { get; set; }
        public T Result { get; set; }
    }
}
