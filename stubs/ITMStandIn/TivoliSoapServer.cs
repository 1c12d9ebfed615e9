// Stands in for IBM Tivoli Monitoring's SOAP service (CT_SOAP on the hub monitoring server), which
// can't be had here. It keeps the monitoring server's situation status history, situation
// definitions and managed systems as tables in memory and answers the calls the ITM connector
// sends: CT_Get runs its SQL (SELECT columns or MAX(column) FROM table [WHERE ...] [AND FIRST(1)]
// [ORDER BY ...]) on those tables through ADO.NET's DataTable.Select and answers with the rows;
// CT_Acknowledge and CT_Reset record an acknowledgement or a closing in the status history; a
// remote system command is printed. User and password are not checked.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;

namespace ITMStandIn
{
    public sealed class TivoliSoapServer
    {
        private static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");

        private readonly HttpListener m_listener = new HttpListener();
        private readonly DataSet m_tables = new DataSet();
        // per table: the answer's element name of each column
        private readonly Dictionary<string, Dictionary<string, string>> m_attributes = new Dictionary<string, Dictionary<string, string>>();
        private long m_lLastTimestamp;
        private bool m_bGarbleNext;

        public TivoliSoapServer(string strUrl)
        {
            m_listener.Prefixes.Add(new Uri(strUrl).GetLeftPart(UriPartial.Authority) + "/");
            AddTable("O4SRV.TSITSTSH", "SITNAME=Name", "ORIGINNODE=Origin_Node", "ATOMIZE=Atomize", "GBLTMSTMP=Global_Timestamp",
                "NODE=Node", "DELTASTAT=Status", "RESULTS=Results");
            AddTable("O4SRV.TSITDESC", "SITNAME=Name", "TEXT=Text", "SITINFO=Situation_Info", "REEV_TIME=Sampling_Interval");
            AddTable("O4SRV.INODESTS", "NODE=Managed_System", "PRODUCT=Product", "O4ONLINE=Online");
        }

        private void AddTable(string strName, params string[] columns)
        {
            DataTable table = m_tables.Tables.Add(strName);
            m_attributes[strName] = new Dictionary<string, string>();
            foreach (string[] column in columns.Select(c => c.Split('=')))
            {
                table.Columns.Add(column[0], typeof(string)).DefaultValue = string.Empty;
                m_attributes[strName][column[0]] = column[1];
            }
        }

        public void Start()
        {
            m_listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            m_listener.Close();
        }

        /// <summary>
        /// Records a typed situation event; a raised situation's definition and managed system are
        /// added when unknown (a severity given replaces the definition's).
        /// </summary>
        public string Type(string strLine)
        {
            lock (m_tables)
            {
                if (strLine == "garble")
                {
                    m_bGarbleNext = true;
                    return "The next answer will be cut short.";
                }
                string[] parts = strLine.Split(';');
                if (parts.Length < 3)
                    return "Type STATUS;SITUATION;MANAGED SYSTEM[;DISPLAY ITEM[;SEVERITY[;RESULTS]]] or garble.";

                string strSituation = parts[1], strNode = parts[2];
                DataTable definitions = m_tables.Tables["O4SRV.TSITDESC"];
                DataRow definition = definitions.Rows.Cast<DataRow>().FirstOrDefault(r => (string)r["SITNAME"] == strSituation);
                if (definition == null)
                    definition = definitions.Rows.Add(strSituation, strSituation.Replace('_', ' '), "SEV=Critical", "000500");
                if (parts.Length > 4 && parts[4].Length > 0)
                    definition["SITINFO"] = "SEV=" + parts[4];

                DataTable nodes = m_tables.Tables["O4SRV.INODESTS"];
                if (!nodes.Rows.Cast<DataRow>().Any(r => (string)r["NODE"] == strNode))
                    nodes.Rows.Add(strNode, strNode.Substring(strNode.LastIndexOf(':') + 1), "Y");

                string strTimestamp = AddHistory(parts[0], strSituation, strNode, parts.Length > 3 ? parts[3] : string.Empty, parts.Length > 5 ? parts[5] : string.Empty);
                return string.Format("{0} {1} on {2} at {3}", parts[0], strSituation, strNode, strTimestamp);
            }
        }

        /// <summary>
        /// Adds a status history row at the next ITM timestamp (CYYMMDDHHMMSSmmm, C 1 for 20xx).
        /// </summary>
        private string AddHistory(string strStatus, string strSituation, string strNode, string strItem, string strResults)
        {
            long lNow = long.Parse("1" + DateTime.Now.ToString("yyMMddHHmmssfff"));
            m_lLastTimestamp = Math.Max(lNow, m_lLastTimestamp + 1);
            string strTimestamp = m_lLastTimestamp.ToString();
            m_tables.Tables["O4SRV.TSITSTSH"].Rows.Add(strSituation, strNode, strItem, strTimestamp, strNode, strStatus, strResults);
            return strTimestamp;
        }

        private void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = m_listener.GetContext(); }
                catch (Exception) { return; }

                string strAnswer;
                using (var reader = new StreamReader(context.Request.InputStream, Latin1))
                    strAnswer = Answer(reader.ReadToEnd());
                byte[] bytes = Latin1.GetBytes(strAnswer);
                context.Response.ContentType = "text/xml";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        internal string Answer(string strRequest)
        {
            lock (m_tables)
            {
                string strAnswer;
                try
                {
                    var doc = new XmlDocument();
                    doc.LoadXml(strRequest);
                    XmlElement call = doc.DocumentElement["Body", "http://schemas.xmlsoap.org/soap/envelope/"].ChildNodes.OfType<XmlElement>().First();
                    Func<string, string> field = name => call[name] == null ? string.Empty : call[name].InnerText;
                    switch (call.LocalName)
                    {
                        case "CT_Get":
                            if (field("object") == "Remote_System_Command")
                            {
                                Console.WriteLine("Remote command on {0}: {1}", field("target"), field("afilter"));
                                strAnswer = Success(string.Empty);
                            }
                            else
                                strAnswer = Success(Select(field("sql")));
                            break;
                        case "CT_Acknowledge":
                            Console.WriteLine("Acknowledged: {0} on {1} ({2})", field("name"), field("source"), field("data"));
                            AddHistory("A", field("name"), field("source"), field("item"), string.Empty);
                            strAnswer = Success(string.Empty);
                            break;
                        case "CT_Reset":
                            Console.WriteLine("Reset: {0} on {1} ({2})", field("name"), field("source"), field("data"));
                            AddHistory("N", field("name"), field("source"), field("item"), string.Empty);
                            strAnswer = Success(string.Empty);
                            break;
                        default:
                            strAnswer = Fault("Unknown method " + call.LocalName + ".");
                            break;
                    }
                }
                catch (Exception e)
                {
                    strAnswer = Fault(e.Message);
                }

                if (m_bGarbleNext)
                {
                    m_bGarbleNext = false;
                    strAnswer = strAnswer.Substring(0, strAnswer.Length / 2);
                    Console.WriteLine("Answer cut short.");
                }
                return strAnswer;
            }
        }

        /// <summary>
        /// Runs a query of the monitoring server's SQL on the tables; the rows are written with
        /// the columns' element names.
        /// </summary>
        private string Select(string strSql)
        {
            Match query = Regex.Match(strSql, @"^\s*SELECT\s+(?<columns>.+?)\s+FROM\s+(?<table>\S+)(\s+WHERE\s+(?<where>.+?))?(\s+ORDER BY\s+(?<order>.+?))?\s*$",
                RegexOptions.Singleline | RegexOptions.IgnoreCase);
            if (!query.Success) throw new InvalidOperationException("SQL not understood: " + strSql);
            DataTable table = m_tables.Tables[query.Groups["table"].Value];
            if (table == null) throw new InvalidOperationException("Unknown table " + query.Groups["table"].Value + ".");
            Dictionary<string, string> attributes = m_attributes[table.TableName];

            string strWhere = query.Groups["where"].Value;
            bool bFirstOnly = strWhere.Contains(" AND FIRST(1)");
            strWhere = strWhere.Replace(" AND FIRST(1)", string.Empty);
            string[] columns = query.Groups["columns"].Value.Split(',').Select(c => c.Trim()).ToArray();
            Console.WriteLine("Query: {0}", strSql);

            var answer = new StringBuilder("<TABLE name=\"" + table.TableName + "\"><DATA>");
            Match max = Regex.Match(columns[0], @"^MAX\((?<column>\w+)\)$");
            if (max.Success)
            {
                object value = table.Compute("MAX(" + max.Groups["column"].Value + ")", strWhere);
                if (value != DBNull.Value)
                    answer.Append("<ROW>" + Element(attributes[max.Groups["column"].Value], (string)value) + "</ROW>");
            }
            else
            {
                IEnumerable<DataRow> rows = table.Select(strWhere, query.Groups["order"].Value);
                foreach (DataRow row in bFirstOnly ? rows.Take(1) : rows)
                    answer.Append("<ROW>" + string.Concat(columns.Select(c => Element(attributes[c], (string)row[c]))) + "</ROW>");
            }
            return answer.Append("</DATA></TABLE>").ToString();
        }

        private static string Element(string strName, string strValue)
        {
            return "<" + strName + ">" + SecurityElement.Escape(strValue) + "</" + strName + ">";
        }

        private static string Success(string strContent)
        {
            return "<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?><SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\"><SOAP-ENV:Body>"
                + "<SOAP-CHK:Success xmlns:SOAP-CHK=\"http://soaptest1/soaptest/\">" + strContent + "</SOAP-CHK:Success></SOAP-ENV:Body></SOAP-ENV:Envelope>";
        }

        private static string Fault(string strMessage)
        {
            Console.WriteLine("Fault: {0}", strMessage);
            return "<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?><SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\"><SOAP-ENV:Body>"
                + "<SOAP-ENV:Fault><faultcode>SOAP-ENV:Client</faultcode><faultstring>" + SecurityElement.Escape(strMessage) + "</faultstring></SOAP-ENV:Fault></SOAP-ENV:Body></SOAP-ENV:Envelope>";
        }
    }
}
