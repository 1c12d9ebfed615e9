// Stand-in for Microsoft.Web.Services3 (WSE 3.0, not served by NuGet): the receiver that hands
// a SOAP request to a service object. It calls the public method named by the first element of
// the SOAP body, with the arguments read from that element's children by parameter name, and
// writes the result back as a SOAP response (or a SOAP fault).
using System;
using System.Globalization;
using System.Reflection;
using System.Security;
using System.Web;
using System.Xml;

namespace Microsoft.Web.Services3.Messaging
{
    public class WebServiceReceiver : IHttpHandler
    {
        private const string SOAP_NAMESPACE = "http://schemas.xmlsoap.org/soap/envelope/";

        private readonly object m_target;

        public WebServiceReceiver(object target)
        {
            m_target = target;
        }

        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/xml; charset=utf-8";
            string strResponseBody;
            try
            {
                XmlDocument request = new XmlDocument();
                request.Load(context.Request.InputStream);
                XmlNamespaceManager ns = new XmlNamespaceManager(request.NameTable);
                ns.AddNamespace("soap", SOAP_NAMESPACE);
                XmlElement call = request.SelectSingleNode("/soap:Envelope/soap:Body/*", ns) as XmlElement;
                if (call == null)
                    throw new ArgumentException("The request holds no SOAP body.");

                MethodInfo method = m_target.GetType().GetMethod(call.LocalName, BindingFlags.Public | BindingFlags.Instance);
                if (method == null)
                    throw new MissingMethodException(m_target.GetType().Name, call.LocalName);

                ParameterInfo[] parameters = method.GetParameters();
                object[] arguments = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    XmlElement argument = call[parameters[i].Name, call.NamespaceURI] ?? call[parameters[i].Name];
                    if (argument != null)
                        arguments[i] = Convert.ChangeType(argument.InnerText, parameters[i].ParameterType, CultureInfo.InvariantCulture);
                    else if (parameters[i].ParameterType.IsValueType)
                        arguments[i] = Activator.CreateInstance(parameters[i].ParameterType);
                }

                object result = method.Invoke(m_target, arguments);
                strResponseBody = String.Format("<{0}Response xmlns=\"{1}\"><{0}Result>{2}</{0}Result></{0}Response>",
                    call.LocalName, call.NamespaceURI, result == null ? "" : SecurityElement.Escape(Convert.ToString(result, CultureInfo.InvariantCulture)));
            }
            catch (Exception ex)
            {
                Exception inner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                context.Response.StatusCode = 500;
                strResponseBody = String.Format("<soap:Fault><faultcode>soap:Server</faultcode><faultstring>{0}</faultstring></soap:Fault>", SecurityElement.Escape(inner.Message));
            }
            context.Response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SOAP_NAMESPACE + "\"><soap:Body>" + strResponseBody + "</soap:Body></soap:Envelope>");
        }
    }
}
