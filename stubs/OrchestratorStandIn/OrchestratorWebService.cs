// Stands in for the System Center Orchestrator 2012 server's web service (Orchestrator.svc, an
// OData feed; the product runs against a real Orchestrator server, which is not part of this code).
// A plain stand-in: it holds runbooks, their activities and parameters in memory and serves them as
// Atom feeds, answering the queries the connector's data service client sends (entity sets with
// "eq ... and ..." filters and $top). A job posted to Jobs runs at once: it completes, and its
// runbook instance gets the job's input values back as output parameters. Every started job is
// printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace OrchestratorStandIn
{
    public class OrchestratorWebService
    {
        private const string TYPE_NAMESPACE = "Microsoft.SystemCenter.Orchestrator.WebService.";
        private static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";
        private static readonly XNamespace D = "http://schemas.microsoft.com/ado/2007/08/dataservices";
        private static readonly XNamespace M = "http://schemas.microsoft.com/ado/2007/08/dataservices/metadata";

        private static readonly Dictionary<string, string> s_entityTypes = new Dictionary<string, string>
        {
            { "Runbooks", "Runbook" }, { "Activities", "Activity" }, { "RunbookParameters", "RunbookParameter" },
            { "Jobs", "Job" }, { "RunbookInstances", "RunbookInstance" }, { "RunbookInstanceParameters", "RunbookInstanceParameter" },
        };

        private readonly object m_lock = new object();
        private readonly Dictionary<string, List<Dictionary<string, object>>> m_sets = new Dictionary<string, List<Dictionary<string, object>>>();
        private HttpListener m_listener;
        private string m_strRoot;

        public OrchestratorWebService()
        {
            foreach (string strSet in s_entityTypes.Keys)
                m_sets[strSet] = new List<Dictionary<string, object>>();
            Output = Console.Out;
        }

        /// <summary>Where started jobs are printed.</summary>
        public TextWriter Output { get; set; }

        /// <summary>Serves the web service at the given root, e.g. http://127.0.0.1:81/Orchestrator2012/Orchestrator.svc</summary>
        public void Open(string strRoot)
        {
            m_strRoot = strRoot.TrimEnd('/') + "/";
            m_listener = new HttpListener();
            m_listener.Prefixes.Add(m_strRoot);
            m_listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Close()
        {
            m_listener.Close();
        }

        /// <summary>
        /// Adds a runbook. With bFlagged it holds the integration pack's "Flag for Mobile Execution"
        /// activity, which offers it to the connector; each name in inputs becomes a string input.
        /// </summary>
        public Guid AddRunbook(string strName, bool bFlagged, params string[] inputs)
        {
            Guid runbookId = Guid.NewGuid();
            lock (m_lock)
            {
                m_sets["Runbooks"].Add(new Dictionary<string, object> { { "Id", runbookId }, { "FolderId", Guid.Empty }, { "Name", strName }, { "Description", strName }, { "Path", "\\" + strName } });
                m_sets["Activities"].Add(new Dictionary<string, object> { { "Id", Guid.NewGuid() }, { "RunbookId", runbookId }, { "Name", "Initialize Data" }, { "TypeName", "Initialize Data" } });
                if (bFlagged)
                    m_sets["Activities"].Add(new Dictionary<string, object> { { "Id", Guid.NewGuid() }, { "RunbookId", runbookId }, { "Name", "Flag for Mobile Execution" }, { "TypeName", "Flag for Mobile Execution" } });
                foreach (string strInput in inputs)
                    m_sets["RunbookParameters"].Add(new Dictionary<string, object> { { "Id", Guid.NewGuid() }, { "RunbookId", runbookId }, { "Name", strInput }, { "Type", "String" }, { "Direction", "In" } });
            }
            return runbookId;
        }

        /// <summary>The jobs started so far: runbook id and parameter XML.</summary>
        public KeyValuePair<Guid, string>[] Jobs
        {
            get
            {
                lock (m_lock)
                    return m_sets["Jobs"].Select(j => new KeyValuePair<Guid, string>((Guid)j["RunbookId"], (string)j["Parameters"])).ToArray();
            }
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
                    Answer(context);
                }
                catch (Exception ex)
                {
                    Write(context.Response, 500, "text/plain", ex.Message);
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string strPath = context.Request.Url.AbsolutePath;
            string strRootPath = new Uri(m_strRoot).AbsolutePath;
            string strResource = Uri.UnescapeDataString(strPath.Substring(Math.Min(strPath.Length, strRootPath.Length)));
            Match match = Regex.Match(strResource, @"^(\w+)(?:\((?:guid'([0-9a-fA-F-]+)')?\))?(/\$count)?$");
            if (!match.Success || !m_sets.ContainsKey(match.Groups[1].Value))
            {
                Write(context.Response, 404, "text/plain", "Resource not found: " + strResource);
                return;
            }
            string strSet = match.Groups[1].Value;

            if (context.Request.HttpMethod == "POST" && strSet == "Jobs")
            {
                XDocument posted = XDocument.Load(context.Request.InputStream);
                Dictionary<string, object> job = StartJob(posted.Descendants(M + "properties").First());
                context.Response.AddHeader("Location", m_strRoot + "Jobs(guid'" + job["Id"] + "')");
                Write(context.Response, 201, "application/atom+xml;type=entry;charset=utf-8", Entry(strSet, job).ToString());
                return;
            }

            IEnumerable<Dictionary<string, object>> entities;
            lock (m_lock)
                entities = m_sets[strSet].ToList();
            if (match.Groups[2].Success)
            {
                Guid id = new Guid(match.Groups[2].Value);
                Dictionary<string, object> entity = entities.FirstOrDefault(e => id.Equals(e["Id"]));
                if (entity == null)
                    Write(context.Response, 404, "text/plain", "Resource not found: " + strResource);
                else
                    Write(context.Response, 200, "application/atom+xml;type=entry;charset=utf-8", Entry(strSet, entity).ToString());
                return;
            }

            string strFilter = context.Request.QueryString["$filter"];
            if (!string.IsNullOrEmpty(strFilter))
            {
                foreach (string strClause in Regex.Split(strFilter, @"\s+and\s+"))
                {
                    Match clause = Regex.Match(strClause.Trim().Trim('(', ')'), @"^(\S+)\s+eq\s+(\S.*)$");
                    if (!clause.Success)
                    {
                        Write(context.Response, 400, "text/plain", "Filter not understood: " + strClause);
                        return;
                    }
                    string strLeft = clause.Groups[1].Value, strRight = clause.Groups[2].Value.Trim();
                    // Either side may be the property: "Direction eq 'In'" or "guid'...' eq RunbookId".
                    if (IsLiteral(strLeft))
                    {
                        string strSwap = strLeft;
                        strLeft = strRight;
                        strRight = strSwap;
                    }
                    object value = Literal(strRight);
                    entities = entities.Where(e => e.ContainsKey(strLeft) && Equals(e[strLeft], value)).ToList();
                }
            }
            int nTop;
            if (int.TryParse(context.Request.QueryString["$top"], out nTop))
                entities = entities.Take(nTop);
            if (match.Groups[3].Success)
            {
                Write(context.Response, 200, "text/plain;charset=utf-8", entities.Count().ToString());
                return;
            }

            var feed = new XElement(Atom + "feed",
                new XAttribute(XNamespace.Xml + "base", m_strRoot),
                new XAttribute(XNamespace.Xmlns + "d", D.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "m", M.NamespaceName),
                new XElement(Atom + "title", new XAttribute("type", "text"), strSet),
                new XElement(Atom + "id", m_strRoot + strSet),
                new XElement(Atom + "updated", DateTime.UtcNow.ToString("o")),
                new XElement(Atom + "link", new XAttribute("rel", "self"), new XAttribute("title", strSet), new XAttribute("href", strSet)),
                entities.Select(e => Entry(strSet, e)));
            Write(context.Response, 200, "application/atom+xml;type=feed;charset=utf-8", feed.ToString());
        }

        private static bool IsLiteral(string strToken)
        {
            return strToken.StartsWith("'") || strToken.StartsWith("guid'");
        }

        private static object Literal(string strToken)
        {
            if (strToken.StartsWith("guid'"))
                return new Guid(strToken.Substring(5).TrimEnd('\''));
            return strToken.Trim('\'').Replace("''", "'");
        }

        /// <summary>
        /// Runs a posted job: it completes at once, and its runbook instance returns each input value
        /// as an output parameter of the same name.
        /// </summary>
        private Dictionary<string, object> StartJob(XElement properties)
        {
            Guid runbookId = new Guid((string)properties.Element(D + "RunbookId"));
            string strParameters = (string)properties.Element(D + "Parameters") ?? "";
            var job = new Dictionary<string, object>
            {
                { "Id", properties.Element(D + "Id") != null ? new Guid((string)properties.Element(D + "Id")) : Guid.NewGuid() },
                { "RunbookId", runbookId }, { "Parameters", strParameters }, { "Status", "Completed" },
                { "CreatedBy", (string)properties.Element(D + "CreatedBy") ?? "" }, { "CreationTime", DateTime.UtcNow },
                { "LastModifiedBy", (string)properties.Element(D + "LastModifiedBy") ?? "" }, { "LastModifiedTime", DateTime.UtcNow },
            };
            Guid instanceId = Guid.NewGuid();
            lock (m_lock)
            {
                if (!m_sets["Runbooks"].Any(r => runbookId.Equals(r["Id"])))
                    throw new ArgumentException("The runbook does not exist.");
                m_sets["Jobs"].Add(job);
                m_sets["RunbookInstances"].Add(new Dictionary<string, object> { { "Id", instanceId }, { "RunbookId", runbookId }, { "JobId", job["Id"] }, { "Status", "Success" } });
                if (strParameters.Length > 0)
                {
                    foreach (XElement parameter in XElement.Parse(strParameters).Elements("Parameter"))
                    {
                        Guid parameterId = new Guid(((string)parameter.Element("ID")).Trim('{', '}'));
                        string strName = m_sets["RunbookParameters"].Where(p => parameterId.Equals(p["Id"])).Select(p => (string)p["Name"]).FirstOrDefault();
                        m_sets["RunbookInstanceParameters"].Add(new Dictionary<string, object> { { "Id", Guid.NewGuid() }, { "RunbookInstanceId", instanceId }, { "Name", strName }, { "Value", (string)parameter.Element("Value") }, { "Direction", "Out" } });
                    }
                }
            }
            lock (Output)
            {
                Output.WriteLine("Job started: runbook {0}, parameters {1}", runbookId, strParameters);
                Output.Flush();
            }
            return job;
        }

        private XElement Entry(string strSet, Dictionary<string, object> entity)
        {
            string strKey = strSet + "(guid'" + entity["Id"] + "')";
            return new XElement(Atom + "entry",
                new XElement(Atom + "id", m_strRoot + strKey),
                new XElement(Atom + "category", new XAttribute("term", TYPE_NAMESPACE + s_entityTypes[strSet]), new XAttribute("scheme", "http://schemas.microsoft.com/ado/2007/08/dataservices/scheme")),
                new XElement(Atom + "link", new XAttribute("rel", "edit"), new XAttribute("title", s_entityTypes[strSet]), new XAttribute("href", strKey)),
                new XElement(Atom + "title"),
                new XElement(Atom + "updated", DateTime.UtcNow.ToString("o")),
                new XElement(Atom + "author", new XElement(Atom + "name")),
                new XElement(Atom + "content", new XAttribute("type", "application/xml"),
                    new XElement(M + "properties", entity.Select(p => Property(p.Key, p.Value)))));
        }

        private static XElement Property(string strName, object value)
        {
            if (value is Guid)
                return new XElement(D + strName, new XAttribute(M + "type", "Edm.Guid"), value.ToString());
            if (value is DateTime)
                return new XElement(D + strName, new XAttribute(M + "type", "Edm.DateTime"), ((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss.fff"));
            if (value == null)
                return new XElement(D + strName, new XAttribute(M + "null", "true"));
            return new XElement(D + strName, value.ToString());
        }

        private static void Write(HttpListenerResponse response, int nStatus, string strContentType, string strBody)
        {
            byte[] body = Encoding.UTF8.GetBytes(strBody);
            response.StatusCode = nStatus;
            response.ContentType = strContentType;
            response.AddHeader("DataServiceVersion", "1.0;");
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.OutputStream.Close();
        }
    }
}
