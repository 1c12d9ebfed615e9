// Stands in for the HP Operations Manager server's incident web service (Incident.svc: SOAP 1.2
// with WS-Addressing, WS-Management headers, WS-Eventing subscriptions delivered in pull mode; the
// product runs against a real HPOM server, which is not part of this code). A plain stand-in: it
// holds the incidents raised through it in memory and answers the calls the OM8 connector makes:
// Subscribe (with its forwarding filter), Renew, Unsubscribe, Pull (the changes since the last
// pull, waiting up to MaxTime, else the fault TimedOut), AddAnnotation, GetAnnotations, OwnMany
// and Close. Each change is queued for every subscription. Basic sign-in is checked against the
// user and password it was started with; another call gets a SOAP fault.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace HpOmStandIn
{
    public class IncidentWebService
    {
        private static readonly XNamespace Soap = "http://www.w3.org/2003/05/soap-envelope";
        private static readonly XNamespace Wsa = "http://schemas.xmlsoap.org/ws/2004/08/addressing";
        private static readonly XNamespace WsMan = "http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd";
        private static readonly XNamespace Wse = "http://schemas.xmlsoap.org/ws/2004/08/eventing";
        private static readonly XNamespace Wsen = "http://schemas.xmlsoap.org/ws/2004/09/enumeration";
        private static readonly XNamespace Inc = "http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident";
        private static readonly XNamespace Filter = "http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/IncidentFilter";

        private class AnnotationRecord
        {
            public string Id, Text, Author;
            public DateTime Date;
        }

        private class IncidentRecord
        {
            public string Id, Title, Description, Severity, Node, LifecycleState = "open", AssignedOperator;
            public DateTime Created, Changed;
            public List<AnnotationRecord> Annotations = new List<AnnotationRecord>();
        }

        private class Subscription
        {
            public string Identifier, Context;
            public bool? ForwardToNotification, ForwardToTroubleTicket;
            public Queue<XElement> Changes = new Queue<XElement>();
        }

        private readonly object m_lock = new object();
        private readonly List<IncidentRecord> m_listIncidents = new List<IncidentRecord>();
        private readonly List<Subscription> m_listSubscriptions = new List<Subscription>();
        private readonly string m_strUser, m_strPassword;
        private HttpListener m_listener;

        public string Url { get; private set; }

        public IncidentWebService(string strUser, string strPassword)
        {
            m_strUser = strUser;
            m_strPassword = strPassword;
        }

        /// <summary>Serves the incident web service at the given URL, e.g. http://127.0.0.1:13098/opr-webservice/Incident.svc</summary>
        public void Open(string strUrl)
        {
            Url = strUrl;
            m_listener = new HttpListener();
            m_listener.Prefixes.Add(strUrl.TrimEnd('/') + "/");
            m_listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Close()
        {
            m_listener.Close();
        }

        /// <summary>Raises an incident of the given severity (Critical, Major, Minor, Warning, Normal) and returns its id.</summary>
        public string RaiseIncident(string strSeverity, string strTitle, string strDescription, string strNode)
        {
            string strSeverityName = new[] { "Critical", "Major", "Minor", "Warning", "Normal" }.FirstOrDefault(s => s.Equals(strSeverity, StringComparison.OrdinalIgnoreCase));
            if (strSeverityName == null)
                throw new ArgumentException("Unknown severity: " + strSeverity);
            lock (m_lock)
            {
                var incident = new IncidentRecord { Id = Guid.NewGuid().ToString(), Title = strTitle, Description = strDescription, Severity = strSeverityName, Node = strNode };
                incident.Created = incident.Changed = DateTime.UtcNow;
                m_listIncidents.Add(incident);
                Changed(incident, "Created");
                return incident.Id;
            }
        }

        public string Describe(string strId)
        {
            lock (m_lock)
            {
                IncidentRecord i = Find(strId);
                return string.Format("{0} {1}: {2}, owned by '{3}', annotations: {4}", i.Id, i.Title, i.LifecycleState, i.AssignedOperator,
                    string.Join(" / ", i.Annotations.Select(a => a.Text)));
            }
        }

        private IncidentRecord Find(string strId)
        {
            IncidentRecord incident = m_listIncidents.FirstOrDefault(i => i.Id == strId);
            if (incident == null)
                throw new ArgumentException("Incident " + strId + " not found.");
            return incident;
        }

        private void Changed(IncidentRecord incident, string strChangeType)
        {
            incident.Changed = DateTime.UtcNow;
            foreach (Subscription subscription in m_listSubscriptions.Where(s => s.ForwardToNotification != true && s.ForwardToTroubleTicket != true))
                subscription.Changes.Enqueue(IncidentXml(incident, strChangeType));
            Monitor.PulseAll(m_lock);
        }

        private static XElement IncidentXml(IncidentRecord i, string strChangeType)
        {
            return new XElement(Inc + "Incident",
                new XElement(Inc + "Title", i.Title), new XElement(Inc + "Description", i.Description), new XElement(Inc + "IncidentID", i.Id),
                i.AssignedOperator == null ? null : new XElement(Inc + "AssignedOperator", new XElement(Inc + "PersonAttributes", i.AssignedOperator)),
                new XElement(Inc + "Severity", i.Severity), new XElement(Inc + "LifecycleState", i.LifecycleState), new XElement(Inc + "ChangeType", strChangeType),
                new XElement(Inc + "Object", i.Node), new XElement(Inc + "TimeCreated", XmlConvert.ToString(i.Created, XmlDateTimeSerializationMode.Utc)),
                new XElement(Inc + "TimeReceived", XmlConvert.ToString(i.Created, XmlDateTimeSerializationMode.Utc)),
                new XElement(Inc + "TimeStateChanged", XmlConvert.ToString(i.Changed, XmlDateTimeSerializationMode.Utc)));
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
                // a pull waits for changes, so each call has its own thread
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            try
            {
                if (context.Request.Headers["Authorization"] != "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(m_strUser + ":" + m_strPassword)))
                {
                    Console.WriteLine("Refused a call: wrong or no user name and password.");
                    context.Response.StatusCode = 401;
                    context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"HPOM\"");
                    context.Response.Close();
                    return;
                }
                XElement envelope = XElement.Load(context.Request.InputStream);
                XElement header = envelope.Element(Soap + "Header");
                string strAction = (string)header?.Element(Wsa + "Action") ?? "";
                XElement response = Answer(strAction.Substring(strAction.LastIndexOf('/') + 1), header, envelope.Element(Soap + "Body").Elements().ToList(),
                    (context.Request.Headers["Authorization"] != null) ? m_strUser : null);
                Write(context.Response, response != null && response.Name == Soap + "Fault" ? 500 : 200, response);
            }
            catch (Exception ex)
            {
                Write(context.Response, 500, Fault("Receiver", Wsman("InternalError"), ex.Message));
            }
        }

        private XElement Answer(string strOperation, XElement header, List<XElement> body, string strUser)
        {
            lock (m_lock)
            {
                switch (strOperation)
                {
                    case "Subscribe":
                    {
                        XElement filter = body.First().Element(Wse + "Filter")?.Element(Filter + "IncidentEventingFilter");
                        var subscription = new Subscription
                        {
                            Identifier = "uuid:" + Guid.NewGuid(), Context = "uuid:" + Guid.NewGuid(),
                            ForwardToNotification = (bool?)filter?.Element(Filter + "ForwardToNotification"),
                            ForwardToTroubleTicket = (bool?)filter?.Element(Filter + "ForwardToTroubleTicket")
                        };
                        m_listSubscriptions.Add(subscription);
                        Console.WriteLine("Subscribed {0}.", subscription.Identifier);
                        return new XElement(Wse + "SubscribeResponse",
                            new XElement(Wse + "SubscriptionManager", new XElement(Wsa + "Address", Url),
                                new XElement(Wsa + "ReferenceParameters", new XElement(Wse + "Identifier", subscription.Identifier))),
                            new XElement(Wsen + "EnumerationContext", subscription.Context));
                    }
                    case "Renew":
                        if (!m_listSubscriptions.Any(s => s.Identifier == (string)header.Element(Wse + "Identifier")))
                            return Fault("Receiver", Wse + "UnableToRenew", "No such subscription.");
                        return new XElement(Wse + "RenewResponse");
                    case "Unsubscribe":
                        m_listSubscriptions.RemoveAll(s => s.Identifier == (string)header.Element(Wse + "Identifier"));
                        Console.WriteLine("Unsubscribed {0}.", (string)header.Element(Wse + "Identifier"));
                        return null;
                    case "Pull":
                    {
                        XElement pull = body.First();
                        Subscription subscription = m_listSubscriptions.FirstOrDefault(s => s.Context == (string)pull.Element(Wsen + "EnumerationContext"));
                        if (subscription == null)
                            return Fault("Sender", Wsen + "InvalidEnumerationContext", "No such enumeration context.");
                        DateTime dtUntil = DateTime.UtcNow + (pull.Element(Wsen + "MaxTime") != null ? XmlConvert.ToTimeSpan((string)pull.Element(Wsen + "MaxTime")) : TimeSpan.Zero);
                        while (subscription.Changes.Count == 0 && DateTime.UtcNow < dtUntil)
                            Monitor.Wait(m_lock, dtUntil - DateTime.UtcNow);
                        if (subscription.Changes.Count == 0)
                            return Fault("Receiver", Wsman("TimedOut"), "No incident changed.");
                        int nMax = pull.Element(Wsen + "MaxElements") != null ? (int)pull.Element(Wsen + "MaxElements") : 1;
                        var items = new List<XElement>();
                        while (subscription.Changes.Count > 0 && items.Count < nMax)
                            items.Add(subscription.Changes.Dequeue());
                        Console.WriteLine("Pulled {0} incident change(s).", items.Count);
                        return new XElement(Wsen + "PullResponse", new XElement(Wsen + "EnumerationContext", subscription.Context), new XElement(Wsen + "Items", items));
                    }
                    case "AddAnnotation":
                    {
                        IncidentRecord incident = Find(SelectedId(header));
                        var annotation = new AnnotationRecord { Id = Guid.NewGuid().ToString(), Text = (string)body.First(), Author = strUser, Date = DateTime.UtcNow };
                        incident.Annotations.Add(annotation);
                        Changed(incident, "Annotation");
                        Console.WriteLine("Annotated {0}: {1}", incident.Id, annotation.Text);
                        return new XElement(Inc + "AnnotationId", annotation.Id);
                    }
                    case "GetAnnotations":
                        return new XElement(Inc + "Annotations", Find(SelectedId(header)).Annotations.Select(a => new XElement(Inc + "Annotation",
                            new XElement(Inc + "ID", a.Id), new XElement(Inc + "Text", a.Text), new XElement(Inc + "Author", a.Author),
                            new XElement(Inc + "Date", XmlConvert.ToString(a.Date, XmlDateTimeSerializationMode.Utc)))));
                    case "OwnMany":
                        foreach (string strId in body.First().Elements(Inc + "id").Select(e => (string)e))
                        {
                            IncidentRecord incident = Find(strId);
                            incident.AssignedOperator = strUser;
                            if (incident.LifecycleState == "open")
                                incident.LifecycleState = "work in progress";
                            Changed(incident, "Updated");
                            Console.WriteLine("Owned {0} by {1}.", incident.Id, strUser);
                        }
                        return null;
                    case "Close":
                    {
                        IncidentRecord incident = Find(SelectedId(header));
                        incident.LifecycleState = "closed";
                        Changed(incident, "Closed");
                        Console.WriteLine("Closed {0}.", incident.Id);
                        return null;
                    }
                    default:
                        return Fault("Sender", Wsa + "ActionNotSupported", "Unknown action: " + strOperation);
                }
            }
        }

        private static string SelectedId(XElement header)
        {
            return (string)header.Element(WsMan + "SelectorSet").Elements(WsMan + "Selector").First(s => (string)s.Attribute("Name") == "IncidentID");
        }

        private static XName Wsman(string strName)
        {
            return WsMan + strName;
        }

        private static XElement Fault(string strCode, XName subcode, string strReason)
        {
            return new XElement(Soap + "Fault",
                new XElement(Soap + "Code", new XElement(Soap + "Value", "s:" + strCode),
                    new XElement(Soap + "Subcode", new XElement(Soap + "Value", new XAttribute(XNamespace.Xmlns + "f", subcode.NamespaceName), "f:" + subcode.LocalName))),
                new XElement(Soap + "Reason", new XElement(Soap + "Text", new XAttribute(XNamespace.Xml + "lang", "en"), strReason)));
        }

        private static void Write(HttpListenerResponse response, int nStatus, XElement body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap.NamespaceName),
                new XElement(Soap + "Body", body)).ToString(SaveOptions.DisableFormatting));
            response.StatusCode = nStatus;
            response.ContentType = "application/soap+xml; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            using (Stream stream = response.OutputStream)
                stream.Write(bytes, 0, bytes.Length);
        }
    }
}
