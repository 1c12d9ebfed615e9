// Stands in for the HP Service Manager server's IncidentManagement web service (document/literal
// SOAP 1.1, at SM/7/IncidentManagement and, in ServiceCenter 6.2's namespace, at
// sc62server/PWS/IncidentManagement; the product runs against a real server, which is not part of
// this code). A plain stand-in: it holds the incidents registered or created through it in memory
// and answers Create, Update, Reopen and Retrieve: an update sets the fields it carries and adds
// its journal lines. Basic sign-in is checked against the user and password it was started with
// (401 otherwise); an unknown incident gets the status FAILURE.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace HpSmStandIn
{
    public class IncidentWebService
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly string[] Fields = { "Title", "Category", "Status", "Assignee", "AssignmentGroup", "Service", "Area", "Subarea", "Urgency", "Impact", "ClosureCode", "AlertStatus", "Contact" };

        private class IncidentRecord
        {
            public Dictionary<string, string> Fields = new Dictionary<string, string>();
            public List<string> Description = new List<string>(), Journal = new List<string>(), Solution = new List<string>();
        }

        private readonly object m_lock = new object();
        private readonly Dictionary<string, IncidentRecord> m_incidents = new Dictionary<string, IncidentRecord>();
        private readonly string m_strUser, m_strPassword;
        private HttpListener m_listener;
        private int m_nNextId = 10001;

        public string Root { get; private set; }

        public IncidentWebService(string strUser, string strPassword)
        {
            m_strUser = strUser;
            m_strPassword = strPassword;
        }

        public void Open(string strRoot)
        {
            Root = strRoot.TrimEnd('/') + "/";
            m_listener = new HttpListener();
            m_listener.Prefixes.Add(Root);
            m_listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Close()
        {
            m_listener.Close();
        }

        public void Register(string strId, string strTitle, string strStatus)
        {
            lock (m_lock)
            {
                var incident = new IncidentRecord();
                incident.Fields["IncidentID"] = strId;
                incident.Fields["Title"] = strTitle;
                incident.Fields["Status"] = strStatus;
                m_incidents[strId] = incident;
            }
        }

        public string Describe(string strId)
        {
            lock (m_lock)
            {
                IncidentRecord incident;
                if (!m_incidents.TryGetValue(strId, out incident))
                    return "No incident " + strId + ".";
                return string.Format("{0} {1}: {2}, assignee '{3}', journal: {4}; solution: {5}", strId, Get(incident, "Title"), Get(incident, "Status"),
                    Get(incident, "Assignee"), string.Join(" / ", incident.Journal), string.Join(" / ", incident.Solution));
            }
        }

        private static string Get(IncidentRecord incident, string strField)
        {
            string strValue;
            return incident.Fields.TryGetValue(strField, out strValue) ? strValue : "";
        }

        private void Listen()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    string strPath = context.Request.Url.AbsolutePath.TrimEnd('/');
                    XNamespace ns = strPath.EndsWith("/sc62server/PWS/IncidentManagement") ? "http://servicecenter.peregrine.com/PWS"
                        : strPath.EndsWith("/SM/7/IncidentManagement") ? "http://schemas.hp.com/SM/7" : null;
                    if (ns == null)
                        Write(context.Response, 404, null);
                    else if (context.Request.Headers["Authorization"] != "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(m_strUser + ":" + m_strPassword)))
                    {
                        Console.WriteLine("Refused a call: wrong or no user name and password.");
                        context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"HPSM\"");
                        Write(context.Response, 401, null);
                    }
                    else
                        Write(context.Response, 200, Answer(ns, XDocument.Load(context.Request.InputStream).Descendants(Soap + "Body").Elements().First()));
                }
                catch (Exception ex)
                {
                    Write(context.Response, 500, new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", ex.Message)));
                }
            }
        }

        private XElement Answer(XNamespace ns, XElement request)
        {
            string strOperation = request.Name.LocalName.Replace("Request", "");
            XElement model = request.Element(ns + "model");
            string strId = (string)model?.Element(ns + "keys")?.Element(ns + "IncidentID");
            XElement instance = model?.Element(ns + "instance");
            lock (m_lock)
            {
                IncidentRecord incident;
                if (strOperation == "CreateIncident")
                {
                    strId = "IM" + m_nNextId++;
                    incident = new IncidentRecord();
                    incident.Fields["IncidentID"] = strId;
                    incident.Fields["Status"] = "Open";
                    m_incidents[strId] = incident;
                }
                else if (strId == null || !m_incidents.TryGetValue(strId, out incident))
                    return Response(ns, strOperation, "FAILURE", "No (more) records found", null);

                switch (strOperation)
                {
                    case "CreateIncident":
                    case "UpdateIncident":
                        foreach (string strField in Fields.Where(f => instance?.Element(ns + f) != null))
                            incident.Fields[strField] = (string)instance.Element(ns + strField);
                        incident.Description.AddRange(Lines(instance, ns, "Description"));
                        incident.Journal.AddRange(Lines(instance, ns, "JournalUpdates"));
                        incident.Solution.AddRange(Lines(instance, ns, "Solution"));
                        break;
                    case "ReopenIncident":
                        incident.Fields["Status"] = "Open";
                        break;
                    case "RetrieveIncident":
                        break;
                    default:
                        return Response(ns, strOperation, "FAILURE", "Not supported", null);
                }
                Console.WriteLine("{0}: {1}", strOperation, Describe(strId));
                return Response(ns, strOperation, "SUCCESS", "Success", new XElement(ns + "model", new XElement(ns + "keys", new XElement(ns + "IncidentID", strId)),
                    new XElement(ns + "instance", incident.Fields.Select(f => new XElement(ns + f.Key, f.Value)),
                        new XElement(ns + "Description", incident.Description.Select(l => new XElement(ns + "Description", l))),
                        new XElement(ns + "JournalUpdates", incident.Journal.Select(l => new XElement(ns + "JournalUpdates", l))))));
            }
        }

        private static IEnumerable<string> Lines(XElement instance, XNamespace ns, string strField)
        {
            return instance?.Element(ns + strField)?.Elements(ns + strField).Select(e => (string)e) ?? Enumerable.Empty<string>();
        }

        private static XElement Response(XNamespace ns, string strOperation, string strStatus, string strMessage, XElement model)
        {
            return new XElement(ns + (strOperation + "Response"), new XAttribute("status", strStatus), new XAttribute("message", strMessage),
                new XAttribute("returnCode", strStatus == "SUCCESS" ? "0" : "9"), model);
        }

        private static void Write(HttpListenerResponse response, int nStatus, XElement body)
        {
            byte[] bytes = body == null ? new byte[0] : Encoding.UTF8.GetBytes(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap.NamespaceName),
                new XElement(Soap + "Body", body)).ToString(SaveOptions.DisableFormatting));
            response.StatusCode = nStatus;
            response.ContentType = "text/xml; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            using (Stream stream = response.OutputStream)
                stream.Write(bytes, 0, bytes.Length);
        }
    }
}
