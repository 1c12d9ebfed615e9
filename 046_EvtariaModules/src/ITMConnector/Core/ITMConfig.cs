using System.IO;
using System.Xml;

using Evtaria.Modules.ITMConnector.Core.Exceptions;

namespace Evtaria.Modules.ITMConnector.Core
{
    /// <summary>
    /// Container for a configuration file for ITM Connector called parametermapping.xml.
    /// an instance of ITMConfig knows all tables in the configuration file, including parameters inside those tables.
    /// It can also load parameter mappings from a configguration file.
    /// </summary>
    internal sealed class ITMConfig
    {
        /// <summary>
        /// Array of Tables. Used to cache ITM Tables and the query that should be issued.
        /// </summary>
        private ITMTable[] m_itmTable;

        /// <summary>
        /// Instance of ITM Connector Service that created this object. Used for reporting errors.
        /// </summary>
        public ITMConnectorSubService m_subservice;

        /// <summary>
        /// Property to retreive the name of the root element
        /// </summary>
        public string RootElement { get; private set; }

        /// <summary>
        /// Property to retreive the pollingparameter
        /// </summary>
        public string PollingParameter { get; private set; }

        /// <summary>
        /// Retreive Acknowledged Criterion
        /// </summary>
        public string AcknowledgedCriterion { get; private set; }

        /// <summary>
        /// Retrieve Expired Criterion
        /// </summary>
        public string ExpiredCriterion { get; private set; }

        /// <summary>
        /// Reteive STarted Criterion
        /// </summary>
        public string StartedCriterion { get; private set; }

        /// <summary>
        /// Retreive Closed Criterion
        /// </summary>
        public string ClosedCriterion { get; private set; }

        public string StoppedCriterion { get; private set; }

        public string DeletedCriterion { get; private set; }

        public string RaisedCriterion { get; private set; }

        public string ReopenedCriterion { get; private set; }

        public string ErrorCriterion { get; private set; }

        /// <summary>
        /// Constructor of ITMConfig Class. Intializes m_subservice which is used to notify the service when erors occured.
        /// </summary>
        /// <param name="service">instance of a connector service</param>
        public ITMConfig(ITMConnectorSubService service)
        {
			m_subservice = service;
        }

        /// <summary>
        /// Adds a table to the local configuration
        /// </summary>
        /// <param name="tableNum">integer to identfy table</param>
        /// <param name="name">name of the table</param>
        /// <param name="parent">parent of the table (the table that contains the variable bindings)</param>
        private void AddTableNames(int tableNum, string name, string parent)
        {
            // tableNum must be 0 to 3. A fifth table element throws IndexOutOfRangeException,
            // which LoadConfig reports as an unknown XML file error.
            m_itmTable[tableNum].Name = name;
            m_itmTable[tableNum].Parent = parent;
        }

        /// <summary>
        /// Adds parameters to a given table
        /// </summary>
        /// <param name="tableNum">integer that idenfies the table</param>
        /// <param name="name">name of the parameter</param>
        /// <param name="sqlRequestName">native ITM name of the ID for the specific parameter</param>
        /// <param name="sqlResponseName">variable name for IW configuration</param>
        private void AddTableParameter(int tableNum, string name, string sqlRequestName, string sqlResponseName)
        {
            ITMTableParameter itmParam = new ITMTableParameter()
            {
                SqlRequestName = sqlRequestName,
                SqlResponseName = sqlResponseName
            };

            // Dictionary.Add throws on a duplicate or null parameter name within one table.
            // LoadConfig reports that as an unknown XML file error.
            m_itmTable[tableNum].DictParameters.Add(name, itmParam);
        }

        /// <summary>
        /// Retrieve an ITM Table
        /// </summary>
        /// <param name="tableNum"></param>
        /// <returns></returns>
        public ITMTable GetTable(int tableNum)
        {
            // Only valid after LoadConfig. Before that m_itmTable is null and this throws.
            return m_itmTable[tableNum];
        }

        /// <summary>
        /// Loads some configuration parameters from an XML file.
        /// </summary>
        /// <param name="filename">Name of the configuration file (parametermapping.xml)</param>
        public void LoadConfig(string filename)
        {
            // Exactly four table slots. Unused slots stay as empty ITMTable instances.
            m_itmTable = new ITMTable[4];

            for (int k = 0; k < 4; k++)
            {
                m_itmTable[k] = new ITMTable();
            }

            XmlTextReader reader = null;

            // Starts at -1 so the first table element goes into slot 0.
            int tableCount = -1;

            try
            {
                reader = new XmlTextReader(filename);
                // No resolver, so external DTDs and entities named in the file are not fetched.
                reader.XmlResolver = null;

                // Each ReadToFollowing only moves forward, so these elements must appear in the
                // order read here. If one is missing, the reader runs to the end and every later
                // value, including all tables, comes out null or empty.
                reader.ReadToFollowing("pollingparameter");
                PollingParameter = reader.GetAttribute("name");

                reader.ReadToFollowing("startedcriterion");
                StartedCriterion = reader.GetAttribute("value");

                reader.ReadToFollowing("stoppedcriterion");
                StoppedCriterion = reader.GetAttribute("value");

                reader.ReadToFollowing("errorcriterion");
                ErrorCriterion = reader.GetAttribute("value");

                reader.ReadToFollowing("deletedcriterion");
                DeletedCriterion = reader.GetAttribute("value");

                reader.ReadToFollowing("closedcriterion");
                ClosedCriterion = reader.GetAttribute("value");

                reader.ReadToFollowing("raisedcriterion");
                RaisedCriterion = reader.GetAttribute("value");

                reader.ReadToFollowing("reopenedcriterion");
                ReopenedCriterion = reader.GetAttribute("value");

                reader.ReadToFollowing("acknowledgedcriterion");
                AcknowledgedCriterion = reader.GetAttribute("value");

                reader.ReadToFollowing("expiredcriterion");
                ExpiredCriterion = reader.GetAttribute("value");

                reader.ReadToFollowing("itmtables");

                RootElement = reader.GetAttribute("rootelement");

                XmlReader subReader = null;

                while (reader.ReadToFollowing("table"))
                {
                    ++tableCount;

                    AddTableNames(tableCount, reader.GetAttribute("name"), reader.GetAttribute("parent"));

                    // The subtree reader confines the search to the current table, so
                    // event_parameter elements of the next table are not consumed here.
                    subReader = reader.ReadSubtree();

                    while (subReader.ReadToFollowing("event_parameter"))
                    {

                        // The subtree reader shares its position with reader, so reader's
                        // attributes are those of the current event_parameter.
                        AddTableParameter(tableCount, reader.GetAttribute("name"), reader.GetAttribute("sqlrequestname"),
                            reader.GetAttribute("sqlresponsename"));
                    }

                    // Closing the subtree leaves reader on the table's end tag, which lets the
                    // outer loop find the next table.
                    subReader.Close();
                    subReader = null;

                }
            }
            catch (FileNotFoundException e)
            {
                // Only a missing file maps to ErrorXMLFile. A missing directory is a different
                // exception and lands in the general case below.
                throw new ITMServiceException(StringTable.LOG_ERROR_FILE_NOT_FOUND,
                    ITMConnectorSubService.ServiceStatuses.ErrorXMLFile, e);
            }
            catch (System.Exception e)
            {
                throw new ITMServiceException(StringTable.LOG_ERROR_EXCEPTION_UNKNOWN_XMLFILE,
                    ITMConnectorSubService.ServiceStatuses.ErrorUnknownXMLFile, e);
            }
            finally
            {
                // Closes the file handle on both success and failure.
                if (reader != null)
                    reader.Close();
            }
        }
    }
}
