/*
 * Base for handlers that serve a WSE web service. A subclass supplies the service object, and each
 * request builds a WebServiceReceiver around it and lets that receiver answer the HTTP context.
 * Name is stored here, while the logger and description are left to subclasses.
 */
using System;
using System.Web;
using Microsoft.Web.Services3.Messaging;

using Evtaria.Common.Logging;

namespace Evtaria.Web.WebRequestHandler
{
    /// <summary>
    /// Abstract Wrapper class for common Evtaria Web Services
    /// </summary>
    public abstract class WebServiceRequestHandler : IWebRequestHandler
    {
        #region WSE implementation
        abstract protected Object TargetWebServiceInstance 
        {
            get;
        }
        #endregion

        #region instance member properties
        private IMessageMasterProxy m_mmProxy;
        public IMessageMasterProxy MessageMasterProxy
        {
            get { return m_mmProxy; }

            set { m_mmProxy = value; }
        }
        #endregion

        public virtual void ProcessRequest(IMessageMasterProxy mmProxy, HttpContext httpContext)
        {
            // create a receiver for the target service
            WebServiceReceiver receiver = new WebServiceReceiver(TargetWebServiceInstance);

            // Clears any output already buffered in the response, so only the receiver's reply is
            // sent.
            httpContext.Response.Clear();

            // process request
            receiver.ProcessRequest(httpContext);
        }

        #region properties
        private string m_strName;
        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        abstract public CTraceLogger Logger
        {
            get; set;
        }

        abstract public string Description
        {
            get;
        }
        #endregion
    }
}
