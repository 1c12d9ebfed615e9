// Stands in for the HP NNM server's incident web service (IncidentBean, SOAP RPC/literal; the
// product runs against a real NNM server, which is not part of this code). A plain stand-in: it
// holds the incidents registered through it in memory and answers the calls the NNM9 connector
// makes: getIncidents with its filter (conditions on the incident fields and on the custom
// incident attributes' names and values, AND/OR/NOT expressions, the includeCias constraint),
// updateNotes, updateLifecycleState, updateAssignedTo and updateCias. Every change moves the
// incident's modified time. Credentials are not checked; another call gets a SOAP fault.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace NnmStandIn
{
    public class IncidentWebService
    {
        public const string LIFECYCLE = "com.hp.nms.incident.lifecycle.";
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";
        private static readonly XNamespace Incident = "http://incident.sdk.nms.ov.hp.com/";

        private class Cia
        {
            public string Name, Type, Value;
        }

        private class IncidentRecord
        {
            public string Id, Uuid, Name, Severity, LifecycleState, SourceNodeName, Notes = "", AssignedTo = "";
            public DateTime Created, Modified;
            public List<Cia> Cias = new List<Cia>();
        }

        private readonly object m_lock = new object();
        private readonly List<IncidentRecord> m_listIncidents = new List<IncidentRecord>();
        private HttpListener m_listener;
        private DateTime m_dtLastModified = DateTime.MinValue;

        public string Root { get; private set; }

        /// <summary>Serves the incident web service under the given root, e.g. http://127.0.0.1:8004/</summary>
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

        /// <summary>Registers an incident of the given severity (Critical, Major, Minor, Warning, Normal) and returns its id.</summary>
        public string AddIncident(string strSeverity, string strName, string strSourceNode)
        {
            string strSeverityName = new[] { "NORMAL", "WARNING", "MINOR", "MAJOR", "CRITICAL" }.FirstOrDefault(s => s.Equals(strSeverity, StringComparison.OrdinalIgnoreCase));
            if (strSeverityName == null)
                throw new ArgumentException("Unknown severity: " + strSeverity);
            lock (m_lock)
            {
                var incident = new IncidentRecord
                {
                    Id = (m_listIncidents.Count + 1).ToString(), Uuid = Guid.NewGuid().ToString(), Name = strName, Severity = strSeverityName,
                    LifecycleState = LIFECYCLE + "Registered", SourceNodeName = strSourceNode
                };
                incident.Created = incident.Modified = NextModified();
                m_listIncidents.Add(incident);
                return incident.Id;
            }
        }

        public void SetLifecycleState(string strId, string strState)
        {
            if (!new[] { "Registered", "InProgress", "Completed", "Closed" }.Contains(strState.Substring(LIFECYCLE.Length)))
                throw new ArgumentException("Unknown lifecycle state: " + strState);
            lock (m_lock)
                Change(strId, i => i.LifecycleState = strState);
        }

        public string Describe(string strId)
        {
            lock (m_lock)
            {
                IncidentRecord i = Find(strId);
                return string.Format("{0} {1}: {2}, assigned to '{3}', notes '{4}', attributes {5}", i.Id, i.Name, i.LifecycleState.Substring(LIFECYCLE.Length),
                    i.AssignedTo, i.Notes.Replace(Environment.NewLine, " / "), string.Join(", ", i.Cias.Select(c => c.Name + "=" + c.Value)));
            }
        }

        private IncidentRecord Find(string strId)
        {
            IncidentRecord incident = m_listIncidents.FirstOrDefault(i => i.Id == strId);
            if (incident == null)
                throw new ArgumentException("Incident with id=" + strId + " not found.");
            return incident;
        }

        private void Change(string strId, Action<IncidentRecord> change)
        {
            IncidentRecord incident = Find(strId);
            change(incident);
            incident.Modified = NextModified();
        }

        /// <summary>Now, at least a millisecond after the last change, so each change is seen after the one before.</summary>
        private DateTime NextModified()
        {
            DateTime dtNow = new DateTime(DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond * TimeSpan.TicksPerMillisecond, DateTimeKind.Utc);
            m_dtLastModified = dtNow > m_dtLastModified ? dtNow : m_dtLastModified.AddMilliseconds(1);
            return m_dtLastModified;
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
                    XElement response = context.Request.Url.AbsolutePath.TrimEnd('/').EndsWith("/IncidentBeanService/IncidentBean")
                        ? Answer(XDocument.Load(context.Request.InputStream).Descendants(Soap + "Body").Elements().First())
                        : Fault("No such service: " + context.Request.Url.AbsolutePath);
                    Write(context.Response, response.Name == Soap + "Fault" ? 500 : 200, response);
                }
                catch (Exception ex)
                {
                    Write(context.Response, 500, Fault(ex.Message));
                }
            }
        }

        private XElement Answer(XElement call)
        {
            string strOperation = call.Name.LocalName;
            Func<string, string> arg = strName => (string)call.Element(strName);
            lock (m_lock)
            {
                switch (strOperation)
                {
                    case "getIncidents":
                        XElement filter = call.Element("arg0");
                        bool bIncludeCias = Constraints(filter).Any(c => (string)c.Element("name") == "includeCias" && (string)c.Element("value") == "true");
                        return Response(strOperation, new XElement("return",
                            m_listIncidents.Where(i => filter == null || Matches(i, filter)).Select(i => ToXml(i, bIncludeCias))));
                    case "updateNotes":
                        Change(arg("arg0"), i => i.Notes = arg("arg1") ?? "");
                        break;
                    case "updateLifecycleState":
                        SetLifecycleState(arg("arg0"), arg("arg1"));
                        break;
                    case "updateAssignedTo":
                        Change(arg("arg0"), i => i.AssignedTo = arg("arg1") ?? "");
                        break;
                    case "updateCias":
                        List<Cia> cias = (call.Element("arg1") ?? new XElement("arg1")).Elements("item")
                            .Select(c => new Cia { Name = (string)c.Element("name"), Type = (string)c.Element("type"), Value = (string)c.Element("value") }).ToList();
                        Change(arg("arg0"), i => i.Cias = cias);
                        break;
                    default:
                        return Fault("Unknown operation: " + strOperation);
                }
                return Response(strOperation);
            }
        }

        private static string FilterType(XElement filter)
        {
            string strType = (string)filter.Attribute(Xsi + "type") ?? "";
            return strType.Substring(strType.IndexOf(':') + 1);
        }

        private static IEnumerable<XElement> Constraints(XElement filter)
        {
            if (filter == null)
                return Enumerable.Empty<XElement>();
            if (FilterType(filter) == "constraint")
                return new[] { filter };
            return filter.Elements("subFilters").SelectMany(Constraints);
        }

        private static bool Matches(IncidentRecord incident, XElement filter)
        {
            switch (FilterType(filter))
            {
                case "expression":
                    IEnumerable<bool> results = filter.Elements("subFilters").Select(f => Matches(incident, f));
                    switch ((string)filter.Element("operator") ?? "AND")
                    {
                        case "OR": return results.Any(r => r);
                        case "NOT": return !results.All(r => r);
                        default: return results.All(r => r);
                    }
                case "condition":
                    return Matches(incident, (string)filter.Element("name"), (string)filter.Element("operator") ?? "EQ", (string)filter.Element("value"));
                default:
                    // constraints shape the answer, they select nothing
                    return true;
            }
        }

        /// <summary>
        /// A field with several values (the attributes' names or values) matches when one of them
        /// does; NE and NOT_IN match when none is equal. Times are compared in milliseconds since
        /// 1970, as the client sends them.
        /// </summary>
        private static bool Matches(IncidentRecord incident, string strField, string strOperator, string strValue)
        {
            IEnumerable<string> values;
            switch (strField)
            {
                case "id": values = new[] { incident.Id }; break;
                case "uuid": values = new[] { incident.Uuid }; break;
                case "name": values = new[] { incident.Name }; break;
                case "lifecycleState": values = new[] { incident.LifecycleState }; break;
                case "severity": values = new[] { incident.Severity }; break;
                case "created": values = new[] { Milliseconds(incident.Created) }; break;
                case "modified": values = new[] { Milliseconds(incident.Modified) }; break;
                case "customIncidentAttribute.name": values = incident.Cias.Select(c => c.Name); break;
                case "customIncidentAttribute.value": values = incident.Cias.Select(c => c.Value); break;
                default: throw new ArgumentException("Unknown filter field: " + strField);
            }
            string[] listed = (strValue ?? "").Split(',');
            switch (strOperator)
            {
                case "NE": return !values.Any(v => v == strValue);
                case "NOT_IN": return !values.Any(v => listed.Contains(v));
                case "LIKE": return values.Any(v => v != null && v.IndexOf((strValue ?? "").Trim('%'), StringComparison.OrdinalIgnoreCase) >= 0);
                case "EQ": return values.Any(v => v == strValue);
                default:
                    int nSign = new Dictionary<string, int> { { "LT", -1 }, { "LE", -1 }, { "GT", 1 }, { "GE", 1 } }[strOperator];
                    bool bOrEqual = strOperator.EndsWith("E");
                    return values.Any(v => { int n = Math.Sign(long.Parse(v).CompareTo(long.Parse(strValue))); return n == nSign || (bOrEqual && n == 0); });
            }
        }

        private static string Milliseconds(DateTime dt)
        {
            return ((long)dt.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds).ToString(CultureInfo.InvariantCulture);
        }

        private static XElement ToXml(IncidentRecord i, bool bIncludeCias)
        {
            Func<DateTime, string> time = dt => dt.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
            return new XElement("item",
                new XElement("assignedTo", i.AssignedTo),
                bIncludeCias ? i.Cias.Select(c => new XElement("cias", new XElement("name", c.Name), new XElement("type", c.Type), new XElement("value", c.Value))) : null,
                new XElement("created", time(i.Created)),
                new XElement("duplicateCount", 0),
                new XElement("firstOccurrenceTime", time(i.Created)),
                new XElement("id", i.Id),
                new XElement("lastOccurrenceTime", time(i.Created)),
                new XElement("lifecycleState", i.LifecycleState),
                new XElement("modified", time(i.Modified)),
                new XElement("name", i.Name),
                new XElement("notes", i.Notes),
                new XElement("origin", "MANUALLYCREATED"),
                new XElement("priority", "com.hp.nms.incident.priority.None"),
                new XElement("rcaActive", "false"),
                new XElement("severity", i.Severity),
                new XElement("sourceNodeName", i.SourceNodeName),
                new XElement("uuid", i.Uuid));
        }

        private static XElement Response(string strOperation, params object[] content)
        {
            return new XElement(Incident + (strOperation + "Response"), new XAttribute(XNamespace.Xmlns + "ns2", Incident.NamespaceName), content);
        }

        private static XElement Fault(string strMessage)
        {
            return new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", strMessage));
        }

        private static void Write(HttpListenerResponse response, int nStatus, XElement body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap.NamespaceName),
                new XElement(Soap + "Body", body)).ToString(SaveOptions.DisableFormatting));
            response.StatusCode = nStatus;
            response.ContentType = "text/xml; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            using (Stream stream = response.OutputStream)
                stream.Write(bytes, 0, bytes.Length);
        }
    }
}
