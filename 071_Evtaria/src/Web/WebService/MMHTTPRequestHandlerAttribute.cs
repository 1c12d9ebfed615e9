using System;

namespace Evtaria.Web.WebService
{
    /// <summary>
    /// Marks a method of an HTTP interface page as a handler that a request may call by name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public class MMHTTPRequestHandlerAttribute : Attribute
    {
        /// <summary>
        /// A hidden handler is callable but not listed on the page.
        /// </summary>
        public bool Hidden { get; set; }

        public string ResponseContentType { get; set; } = "text/plain";

        /// <summary>
        /// Parameter names, separated by ';', that the page does not list.
        /// </summary>
        public string HiddenParameters { get; set; } = "";
    }
}
