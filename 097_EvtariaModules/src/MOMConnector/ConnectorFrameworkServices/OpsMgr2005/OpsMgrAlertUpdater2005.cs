/*
 * Sends changed MOM 2005 alerts back to the server through one of three channels: the MCF web
 * service, WMI on the server host, or ODBC commands against the MOM database. UpdateAlerts chooses
 * the channel from AlertUpdateMethod; in Auto mode it tries the web service, then WMI, then stored
 * procedures, moving on only when the previous channel throws. The WMI and database channels start
 * from CreateUpdateResults, which lists every input alert as failed, and move an alert to the
 * success list through MarkAlertUpdateAsSuccessful once its write has gone through. UpdateAlerts
 * then maps each reported id back to the input array and calls the success or failure handler once
 * per reported alert. ConnectorID, and for the database channels MOMDBConnectionString, must be
 * set before UpdateAlerts is called.
 */
using System;
using System.Collections.Generic;

using Evtaria.Modules.MOMConnector;
using Evtaria.Modules.MOMConnector.MCFWebService;
using Evtaria.Modules.MOMConnector.Alerts;
using Evtaria.Modules.MOMConnector.Exceptions;

using System.Data.Odbc;
using Evtaria.Modules;

namespace Evtaria.Modules.MOMConnector.ConnectorFrameworkServices.OpsMgr2005
{
    /// <summary>
    /// This class is responsible of sending the changes to the alerts back to OpsMgr using different methods.
    /// </summary>
    public class OpsMgrAlertUpdater2005
    {
        /// <summary>
        /// Defines the ways of modifying alerts in MOM.
        /// </summary>
        public enum AlertUpdateMethods : int
        {
            /// <summary>
            /// try to do it with web service, then with wmi and as last way with stored procedure
            /// </summary>
            Auto = 0,

            /// <summary>
            /// use MCF web service
            /// </summary>
            WebService,

            /// <summary>
            /// use WMI (native code)
            /// </summary>
            WMI,

            /// <summary>
            /// manipulate database (use stored procedure)
            /// </summary>
            Database
        }

        private Guid m_guidConnectorID = Guid.Empty;
        /// <summary>
        /// Web service proxy taken from the constructor. Its Url also supplies the host name that
        /// the WMI channel connects to, so this one object drives two of the three channels.
        /// </summary>
        private ConnectorServiceV2 m_mcfWebService = null;

        /// <summary>
        /// Channel selection read by UpdateAlerts; the default Auto runs the web service, WMI and
        /// stored procedure chain.
        /// </summary>
        private OpsMgrAlertUpdater2005.AlertUpdateMethods m_AlertUpdateMethod = AlertUpdateMethods.Auto;
        /// <summary>
        /// ODBC connection string used by both database methods; this default selects the SQL
        /// Native Client driver with Windows integrated authentication and can be replaced through
        /// MOMDBConnectionString.
        /// </summary>
        private string m_strMOMDBConnectionString = "Driver={SQL Native Client};Server=momdb.example;Database=OnePoint;Trusted_Connection=yes;";

        /// <summary>
        /// Initializes a new instance of the <see cref="OpsMgrAlertUpdater2005"/> class.
        /// </summary>
        public OpsMgrAlertUpdater2005(ConnectorServiceV2 mcfWebService)
        {
            // The proxy is stored as given and not checked. A null proxy makes
            // UpdateAlertsWebService throw a NullReferenceException, which in Auto mode passes the
            // update on to WMI with an empty machine name.
            m_mcfWebService = mcfWebService;
        }

        /// <summary>
        /// Gets the MCF web service object.
        /// </summary>
        /// <value>The MCF web service object.</value>
        private ConnectorServiceV2 MCFWebService
        {
            // Internal access point used by UpdateAlertsWebService and MOMMachineName, so both
            // channels read the same proxy.
            get { return m_mcfWebService; }
        }

        /// <summary>
        /// Gets the machine name of the MOM computer to which this MOM connector is forwarding alerts to.
        /// </summary>
        public string MOMMachineName
        {
            get
            {
                // Without a proxy there is no Url to read a host from, so an empty string is
                // returned instead of throwing.
                if (MCFWebService != null)
                {
                    // System.Uri throws if Url is null or not an absolute URI, so a malformed Url
                    // surfaces here and, through UpdateAlertsWMI, counts as a WMI failure.
                    System.Uri mcfWebServiceUri = new System.Uri(MCFWebService.Url);

                    // Only the host part is kept; scheme, port and path are dropped. A service Url
                    // whose host is momserver yields momserver, which UpdateAlertsWMI turns into
                    // the scope \\momserver\root\MOM.
                    return mcfWebServiceUri.Host;
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Gets or sets the connector ID.
        /// </summary>
        /// <value>The connector ID.</value>
        [ConfigurationParam()]
        public Guid ConnectorID
        {
            get
            {
                return m_guidConnectorID;
            }
            set
            {
                m_guidConnectorID = value;
            }
        }

        /// <summary>
        /// Gets or sets the way of updating MOM 2005 alerts.
        /// </summary>
        /// <value>The AlertUpdateMethod.</value>
        [ConfigurationParam()]
        public OpsMgrAlertUpdater2005.AlertUpdateMethods AlertUpdateMethod
        {
            // UpdateAlerts tests this value in four separate if blocks, so for each of the four
            // defined members exactly one channel branch runs.
            get {return m_AlertUpdateMethod;}
            set { m_AlertUpdateMethod = value;}
        }

        /// <summary>
        /// Gets or sets the connection string for the databases.
        /// </summary>
        /// <value>The connection string for the databases.</value>
        [ConfigurationParam()]
        public string MOMDBConnectionString
        {
            // Read each time a database method opens its connection, so a new value takes effect
            // on the next UpdateAlerts call.
            get {return m_strMOMDBConnectionString;}
            set { m_strMOMDBConnectionString = value; }
        }

        /// <summary>
        /// Updates the alerts.
        /// </summary>
        /// <param name="arrayAlertsToUpdate">The alert updates.</param>
        /// <param name="successfulUpdateHandler">The successful update handler.</param>
        /// <param name="failedUpdateHandler">The failed update handler.</param>
        public void UpdateAlerts(
            AlertOpsMgr2005[] arrayAlertsToUpdate,
            ConnectorService.EventHandlerAlertUpdateResultHandler successfulUpdateHandler,
            ConnectorService.EventHandlerAlertUpdateResultHandler failedUpdateHandler
            )
        {
            // Filled by exactly one of the channel branches below and then read by both
            // notification loops.
            UpdateAlertsResults updateResult = null;

            // Each nested catch moves to the next channel, so a channel is tried only after the
            // previous one threw. A channel that returns normally ends the chain even when its
            // result lists every alert as failed.
            if (AlertUpdateMethod == AlertUpdateMethods.Auto)
            {
                try
                {
                    // Any exception from the web service call, including one from a null proxy,
                    // starts the WMI attempt.
                    updateResult = this.UpdateAlertsWebService(arrayAlertsToUpdate);
                }
                catch(Exception)
                {
                    try
                    {
                        // WMI saves each alert with Put as it goes, so if it throws partway some
                        // alerts may already be written on the server when the database channel is
                        // run for the whole array.
                        updateResult = UpdateAlertsWMI(arrayAlertsToUpdate);
                    }
                    catch(Exception)
                    {
                        try
                        {
                            // The stored procedure method catches connection and execution errors
                            // itself and reports them as failed alerts, so this catch sees only
                            // exceptions raised outside those handlers, such as while building the
                            // commands.
                            updateResult = this.UpdateAlertsDatabaseByStoredProcedure(arrayAlertsToUpdate);
                        }
                        catch(Exception e)
                        {
                            // Only the database exception is kept as the inner exception; the web
                            // service and WMI exceptions caught above are discarded.
                            throw new ConnectorServiceAlertUpdateException("Alerts could not be updated. WebSrv- , WMI- and DB update failed.", e);
                        }
                    }
                }
            }

            // The explicit modes call one channel with no fallback and let its exceptions go
            // straight to the caller.
            if (AlertUpdateMethod == AlertUpdateMethods.WebService)
            {
                updateResult = this.UpdateAlertsWebService(arrayAlertsToUpdate);
            }

            // WMI-only mode: an exception from the remote connection, the instance enumeration or
            // a Put ends UpdateAlerts without any handler being called.
            if (AlertUpdateMethod == AlertUpdateMethods.WMI)
            {
                updateResult = this.UpdateAlertsWMI(arrayAlertsToUpdate);
            }

            // Database-only mode: connection and command errors are reported as failed alerts
            // rather than thrown, so the failure handler still runs for them.
            if (AlertUpdateMethod == AlertUpdateMethods.Database)
            {
                updateResult = this.UpdateAlertsDatabaseByStoredProcedure(arrayAlertsToUpdate);
            }

            // notify successfull updates
            foreach (Guid updatedAlertId in updateResult.UpdatedAlerts)
            {
                // Each id reported as updated is mapped back to the alert object from the input
                // array, which is what the handler receives.
                AlertOpsMgr2005 updatedAlert = AlertOpsMgr.GetAlertById<AlertOpsMgr2005>(arrayAlertsToUpdate, updatedAlertId);

                // An id that is not in the input array aborts notification with an exception;
                // handlers already called for earlier ids are not undone, and no failure handler
                // runs.
                if (updatedAlert == null)
                {
                    throw new ConnectorServiceAlertUpdateException("An alert was not found in array after update.");
                }

                // A null handler skips only the notification; the lookup above still runs, so an
                // unknown id still throws.
                if(successfulUpdateHandler != null)
                {
                    // Successful updates carry an empty message.
                    successfulUpdateHandler(updatedAlert, "");
                }
            }

            // notify failed updates
            foreach (FailedAlertUpdate failedAlertUpdate in updateResult.FailedUpdatedAlerts)
            {
                // The same lookup rule applies to failures. For the WMI and database channels
                // these entries come from CreateUpdateResults, so their ids are taken from the
                // input array itself.
                AlertOpsMgr2005 updatedAlert = AlertOpsMgr.GetAlertById<AlertOpsMgr2005>(arrayAlertsToUpdate, failedAlertUpdate.FailedAlertId);

                if (updatedAlert == null)
                {
                    throw new ConnectorServiceAlertUpdateException("An alert was not found in array after update.");
                }

                if (failedUpdateHandler != null)
                {
                    string error = "";
                    string errorDetail = "";

                    error = failedAlertUpdate.Error.ToString();

                    // ErrorDetail may be null; the detail text then stays empty.
                    if (failedAlertUpdate.ErrorDetail != null)
                    {
                        errorDetail = failedAlertUpdate.ErrorDetail.ToString();
                    }
                    
                    // The message has the form error, colon, detail; with a null ErrorDetail it
                    // ends in a colon and a space, for example an error text X gives "X: ".
                    failedUpdateHandler(updatedAlert, String.Format("{0}: {1}", error, errorDetail));
                }
            }
        }

        /// <summary>
        /// Updates the alerts by webservice.
        /// </summary>
        /// <param name="arrayUpdates">The array alert updates.</param>
        /// <returns></returns>
        private UpdateAlertsResults UpdateAlertsWebService(AlertOpsMgr2005[] arrayUpdates)
        {
            // create alert objects
            AlertUpdate[] arrayAlertUpdates = AlertOpsMgr.ConvertToAlertObjectCollection<AlertUpdate, AlertOpsMgr2005>(arrayUpdates);

            // update alerts with MCF
            UpdateAlertsResults updateResult = this.MCFWebService.UpdateAlerts(this.ConnectorID, arrayAlertUpdates, false);

            // The service result is returned unchanged. Unlike the WMI and database methods, no
            // all-failed baseline is built here, so an alert the service leaves out of both lists
            // gets no callback in UpdateAlerts.
            return updateResult;
        }

        /// <summary>
        /// Updates the alerts by WMI.
        /// </summary>
        /// <param name="arrayUpdates">The array alert updates.</param>
        /// <returns></returns>
        private UpdateAlertsResults UpdateAlertsWMI(AlertOpsMgr2005[] arrayUpdates)
        {
            // create results
            UpdateAlertsResults results = CreateUpdateResults(arrayUpdates);

            // create managed object
            // Network path (\\server\namespace:classname.key1=x,key2=y)
            string computerName = this.MOMMachineName;
            // The namespace begins with a backslash so it can be appended directly after \\host
            // when the scope string is built.
            string namespaceName = @"\root\MOM";
            // Class whose instances are enumerated and written back below.
            string className = @"MSFT_Alert";

            // create options for remote access
            System.Management.ConnectionOptions options = new System.Management.ConnectionOptions();
            // Impersonate lets the provider act with the caller's Windows identity, and
            // PacketPrivacy asks DCOM to encrypt the data of each call.
            options.Impersonation = System.Management.ImpersonationLevel.Impersonate;
            options.Authentication = System.Management.AuthenticationLevel.PacketPrivacy;
            // No extra Windows privileges are enabled on the connection.
            options.EnablePrivileges = false;

            // the class management object for the remote class
            // path of remote class
            string scopeName = string.Format(@"\\{0}{1}", computerName, namespaceName);
            
            // The scope and class objects only describe the target; the remote connection is made
            // when GetInstances is called below.
            System.Management.ManagementScope scope = new System.Management.ManagementScope(scopeName, options);
            System.Management.ManagementPath path = new System.Management.ManagementPath(className);
            // Arguments are no context, a TimeSpan.MaxValue timeout and amended qualifiers turned
            // on, so fetching the class waits without a time limit.
            System.Management.ObjectGetOptions getOptions = new System.Management.ObjectGetOptions(null, System.TimeSpan.MaxValue, true);
            
            System.Management.ManagementClass alertClass = new System.Management.ManagementClass(scope, path, getOptions);

            if (alertClass == null)
            {
                throw new Exception("WMI management class could not be created, the object is null.");
            }

            // get instances to determine if alerts exists and to get their GUID
            System.Management.ManagementObjectCollection colAlerts = alertClass.GetInstances();
            
            // Every alert instance on the server is enumerated and matched to the input by GUID,
            // so the work grows with the number of server alerts, not input alerts. Input alerts
            // with no matching instance stay in the failed list.
            foreach (System.Management.ManagementObject propertyBag in colAlerts)
            {
                System.Management.PropertyData guidProperty = propertyBag.Properties["GUID"];

                if (guidProperty == null)
                {
                    // WMI Alert object does not contain a property GUID!
                    WindowsService.GetInstance().GetModule<MOMConnectorMainModule>().Logger.LogError(this, "UpdateAlertsWMI", "", "WMI Alert object does not contain a property GUID!");
                    // An instance without a GUID property is logged and skipped, since it cannot
                    // be matched to any input alert.
                    continue;
                }

                // new Guid throws FormatException if the text is not a GUID; that exception leaves
                // the method and, in Auto mode, sends the whole array to the database channel.
                Guid alertId = new Guid(guidProperty.Value.ToString());

                // get alert from alert array
                AlertOpsMgr2005 alertToBeUpdate = AlertOpsMgr.GetAlertById<AlertOpsMgr2005>(arrayUpdates, alertId);
                
                // Server instances whose GUID is not among the input alerts are left untouched.
                if (alertToBeUpdate != null)
                {
                    // Only the first history entry is used: its comment becomes
                    // AlertHistoryComment, and its offsets adjust the timestamps below. An alert
                    // with no history entries writes no comment and uses no offset.
                    if(alertToBeUpdate.AlertHistory.Length > 0)
                    {
                        // update alert history
                        propertyBag["AlertHistoryComment"] = alertToBeUpdate.AlertHistory[0].Comment;   // asumption there is only one alert update at a time
                    }
                    
                    // Resolution state and its modification time move together: both are written
                    // only when the caller supplies a new state, and the state is sent as an
                    // Int32.
                    if (alertToBeUpdate.ResolutionStateUseExisting == false)
                    {
                        // update alert
                        propertyBag["ResolutionState"] = System.Convert.ToInt32(alertToBeUpdate.ResolutionState);
                        
                        // The timestamp starts from the current UTC time, not from a time stored
                        // on the alert, and is shifted only by the optional hour offset.
                        DateTime lastTimeStateModified = DateTime.UtcNow;
                        
                        // The offset is read from AlertHistory[0] only when the alert carries at
                        // least one history entry.
                        if (alertToBeUpdate.AlertHistory.Length > 0 && alertToBeUpdate.AlertHistory[0].TimeResolutionStateLastModifiedOffsetSpecified == true)
                        {
                            // The offset counts whole hours: an offset of 2 at 10:00 UTC gives
                            // 12:00, and -1 gives 09:00.
                            lastTimeStateModified = lastTimeStateModified.Add(new TimeSpan(alertToBeUpdate.AlertHistory[0].TimeResolutionStateLastModifiedOffset, 0, 0));
                        }
                        
                        propertyBag["LastTimeStateModified"] = lastTimeStateModified;
                    }


                    // TimeResolved is written only when it has a value; a null leaves the server's
                    // property as it was.
                    if (alertToBeUpdate.TimeResolved.HasValue)
                    {
                        propertyBag["TimeResolved"] = alertToBeUpdate.TimeResolved;
                    }

                    // Each UseExisting flag that is true keeps the server's current value; only
                    // flags that are false lead to a property write. Severity goes out as its
                    // integer value.
                    if (alertToBeUpdate.SeverityUseExisting == false)
                    {
                        propertyBag["Severity"] = (int)alertToBeUpdate.Severity;
                    }

                    // Custom fields are copied one by one under their own flags, so a caller can
                    // change CustomField2 alone and leave the others as the server has them.
                    if (alertToBeUpdate.CustomField1UseExisting == false)
                    {
                        propertyBag["CustomField1"] = alertToBeUpdate.CustomField1;
                    }

                    if (alertToBeUpdate.CustomField2UseExisting == false)
                    {
                        propertyBag["CustomField2"] = alertToBeUpdate.CustomField2;
                    }

                    if (alertToBeUpdate.CustomField3UseExisting == false)
                    {
                        propertyBag["CustomField3"] = alertToBeUpdate.CustomField3;
                    }

                    if (alertToBeUpdate.CustomField4UseExisting == false)
                    {
                        propertyBag["CustomField4"] = alertToBeUpdate.CustomField4;
                    }

                    if (alertToBeUpdate.CustomField5UseExisting == false)
                    {
                        propertyBag["CustomField5"] = alertToBeUpdate.CustomField5;
                    }

                    if (alertToBeUpdate.TicketIdUseExisting == false)
                    {
                        propertyBag["CustomField1"] = alertToBeUpdate.TicketId;
                    }

                    if (alertToBeUpdate.OwnerNameUseExisting == false)
                    {
                        propertyBag["OwnerName"] = alertToBeUpdate.OwnerName;
                    }

                    // LastModifiedBy is written to the WMI property named ModifiedBy.
                    if (alertToBeUpdate.LastModifiedByUseExisting == false)
                    {
                        propertyBag["ModifiedBy"] = alertToBeUpdate.LastModifiedBy;
                    }

                    // ResolvedBy has no UseExisting flag; any non-null value is written.
                    if (alertToBeUpdate.ResolvedBy != null)
                    {
                        propertyBag["ResolvedBy"] = alertToBeUpdate.ResolvedBy;
                    }

                    // Repeat count and the first and last event times follow the same flag rule as
                    // the fields above.
                    if (alertToBeUpdate.RepeatCountUseExisting == false)
                    {
                        propertyBag["RepeatCount"] = alertToBeUpdate.RepeatCount;    
                    }
                    
                    if (alertToBeUpdate.TimeOfFirstEventUseExisting == false)
                    {
                        propertyBag["TimeofFirstEvent"] = alertToBeUpdate.TimeOfFirstEvent;
                    }
                    
                    if (alertToBeUpdate.TimeOfLastEventUseExisting == false)
                    {
                        propertyBag["TimeofLastEvent"] = alertToBeUpdate.TimeOfLastEvent;
                    }

                    // TimeLastModified is written for every matched alert regardless of the flags,
                    // as current UTC plus the first history entry's TimeModifiedOffset hours when
                    // that offset is specified.
                    DateTime lastTimeModified = DateTime.UtcNow;
                    
                    // The offset is read from the first history entry only when one exists.
                    if (alertToBeUpdate.AlertHistory.Length > 0 && alertToBeUpdate.AlertHistory[0].TimeModifiedOffsetSpecified == true)
                    {
                        lastTimeModified = lastTimeModified.Add(new TimeSpan(alertToBeUpdate.AlertHistory[0].TimeModifiedOffset, 0, 0));
                    }

                    propertyBag["TimeLastModified"] = lastTimeModified;

                    if (alertToBeUpdate.TimeResolved.HasValue)
                    {
                        propertyBag["TimeResolved"] = alertToBeUpdate.TimeResolved.Value;
                    }

                    // save remote object
                    propertyBag.Put();

                    // mark update as successfull
                    results = MarkAlertUpdateAsSuccessful(results, alertToBeUpdate.AlertId);
                }
            }

            // An alert is marked successful only after its Put returns; an exception from Put ends
            // the method, so alerts later in the enumeration are not tried.
            return results;
        }

        /// <summary>
        /// Updates the alerts by direct database manipulation by stored procedure.
        /// </summary>
        /// <param name="arrayUpdates">The array alert updates.</param>
        /// <returns></returns>
        /// <remarks>
        /// The stored procedure must have the following input:
        /// 
        ///  in           nvarchar(128),	-- useExising(nvarchar(5)) , "false"
        ///  in           nvarchar(256),	-- ownername , "DOMAIN\USER"
        ///  in           nvarchar(128),	-- useExising(nvarchar(5)) , "false"
        ///in           int,		--resolutionstate , "1"
        ///  in           nvarchar(128),	-- useExising(nvarchar(5)) , "false"
        ///  in           nvarchar(2048),	-- customfield1 , "abc"
        ///  in           nvarchar(128),	-- useExising(nvarchar(5)),  "false" 
        ///  in           nvarchar(2048),	-- customfield2 , "NULL"
        ///  in           nvarchar(128),	-- useExising(nvarchar(5)) , "false"
        ///  in           nvarchar(2048),	-- customfield3 , "NULL"
        ///  in           nvarchar(128),	-- useExising(nvarchar(5)) , "false"
        ///  in           nvarchar(2048),	-- customfield4 , "NULL"
        ///  in           nvarchar(128),	-- useExising(nvarchar(5)) , "false"
        ///  in           nvarchar(2048),	-- customfield5 , "NULL"
        ///  in           nvarchar(128),	-- useExising(nvarchar(5)) , "false"
        ///  in           int,		-- repeatedcount , "1"
        ///  in           datetime,	-- LastModified 
        ///  in           nvarchar(128),	-- useExising(nvarchar(5)) , "false"
        ///  in           int,		-- alertlevel , "2"
        ///  in           nvarchar(128),	-- useExising(nvarchar(5)) , "false"
        ///  in           nvarchar(256),	-- LastModifiedBy , "NULL"
        ///  in           nvarchar(128),	-- useExising(nvarchar(5)) , "false"
        ///  in           nvarchar(128),	-- LastTimeStateWasModified, "NULL"
        ///  in           nvarchar(128),	-- useExising(nvarchar(5)) , "false"
        ///  in           nvarchar(2048),	-- ticketid , "NULL"
        ///  in           nvarchar(128),	-- useExising(nvarchar(5)) , "false"
        ///  in           datetime,		-- TimeOfFirstEvent , "NULL"
        ///  in           nvarchar(128),	-- useExising(nvarchar(5)) , "false"
        ///  in           datetime,		-- TimeOfLastEvent , "NULL"
        ///  in           nvarchar(128),	-- useExising(nvarchar(5)) , "false"
        ///  in           datetime,           -- SnapshotTime , "New snapshot start"
        ///  in           nvarchar(128),      -- useExisting(nvarchar(5)) , "false"
        ///  in           int,                -- Problem State , "0"
        ///  in           uniqueidentifier    -- uniqueidentifier for the Alert
        /// 
        /// 
        /// Please implement the following command in MCF_DoUpdateAlertHistory:
        /// INSERT INTO AlertHistory(idAlert,TimeHistoryOccured,HistoryType,BackPointer,SnapshotTime,CustomField1,CustomField2,CustomField3,CustomField4,CustomField5,Owner,ModifiedBy,Comments,TicketID) VALUES(Alert.idAlert, ?, ?, ?, ?, ?, '', '', '', '', ?, ?, ?, ?) 'ID'
        /// 
        ///  in           nvarchar(128),		-- useExising(nvarchar(5)) , 'false'
        ///  in           nvarchar(256),	-- ownername , 'DOMAIN\USER'
        ///  in           nvarchar(128),		-- useExising(nvarchar(5)) , 'false'
        ///  in           nvarchar(2048),	-- alert comment , 'The comment....'
        ///  in           nvarchar(128),	-- useExising(nvarchar(5)) , 'false'
        ///  in           int,		-- resolutionstate , '1'
        ///  in           nvarchar(128),	-- useExising(nvarchar(5)) , 'false'
        ///  in           nvarchar(2048),	-- customfield1 , 'abc'
        ///  in           nvarchar(128),	-- useExising(nvarchar(5)) , 'false'
        ///  in           nvarchar(2048),	-- customfield2 , ''
        ///  in           nvarchar(128),	-- useExising(nvarchar(5)) , 'false'
        ///  in           nvarchar(2048),	-- customfield3 , ''
        ///  in           nvarchar(128),	-- useExising(nvarchar(5)) , 'false'
        ///  in           nvarchar(2048),	-- customfield4 , ''
        ///  in           nvarchar(128),	-- useExising(nvarchar(5)) , 'false'
        ///  in           nvarchar(2048),	-- customfield5 , ''
        ///  in           nvarchar(128),	-- useExising(nvarchar(5)) , 'false'
        ///  in           nvarchar(128),	-- modified by, 'NULL', 'DOMAIN\USER'
        ///  in           nvarchar(128),	-- ticketid, 'NULL', ''
        ///  in           datetime, 		-- SnapshotTime, 'NULL', new Date(0)
        /// 
        /// </remarks>
        private UpdateAlertsResults UpdateAlertsDatabaseByStoredProcedure(AlertOpsMgr2005[] arrayUpdates)
        {
            // create results
            UpdateAlertsResults results = CreateUpdateResults(arrayUpdates);

            // With no alerts there is nothing to send, so no connection is opened and the empty
            // baseline is returned.
            if (arrayUpdates.Length <= 0)
            {
                // empty input, empty result
                return results;
            }

            // create commands
            List<OdbcCommand[]> commandTransactions = new List<OdbcCommand[]>();
            
            // Commands are grouped per alert: one MCF_DoUpdateAlert call followed by one
            // MCF_DoUpdateAlertHistory call per history entry. Each group later runs inside its
            // own transaction.
            foreach (AlertOpsMgr2005 alertUpdate in arrayUpdates)
            {
                // Collects this alert's commands; it becomes one array in commandTransactions, in
                // execution order.
                List<OdbcCommand> currentCommandTransaction = new List<OdbcCommand>();

                // update alert command
                OdbcCommand commandUpdateAlert = new OdbcCommand();

                commandUpdateAlert.CommandType = System.Data.CommandType.StoredProcedure;
                // ODBC fills the ? markers by position, not by name, so the Parameters.Add calls
                // below must stay in the procedure's argument order. The names are labels only,
                // apart from @AlertId, which the execution loop looks up.
                commandUpdateAlert.CommandText = "EXEC MCF_DoUpdateAlert ?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?";
		
		        // Adding all the parameters to the command object in the right order
                commandUpdateAlert.Parameters.Add("@forwardeeId", System.Data.Odbc.OdbcType.UniqueIdentifier).Value = ConnectorID;
                // The execution loop reads this parameter to learn which alert a transaction
                // belongs to.
                commandUpdateAlert.Parameters.Add("@AlertId", System.Data.Odbc.OdbcType.UniqueIdentifier).Value = alertUpdate.AlertId;
                // Each UseExisting flag goes out as a bit: Convert.ToUInt16 turns true into 1 and
                // false into 0. Unlike the INSERT method, every value is always sent together with
                // its flag rather than left out.
                commandUpdateAlert.Parameters.Add("@OwnerNameUseExisting", System.Data.Odbc.OdbcType.Bit).Value = Convert.ToUInt16(alertUpdate.OwnerNameUseExisting);
                commandUpdateAlert.Parameters.Add("@OwnerName", OdbcType.NVarChar).Value = alertUpdate.OwnerName;
                commandUpdateAlert.Parameters.Add("@ResolutionStateUseExisting", OdbcType.Bit).Value = Convert.ToUInt16(alertUpdate.ResolutionStateUseExisting);
                // ResolutionState is declared as TinyInt, so the value must fit that column type.
                commandUpdateAlert.Parameters.Add("@ResolutionState", OdbcType.TinyInt).Value = alertUpdate.ResolutionState;
                commandUpdateAlert.Parameters.Add("@CustomField1UseExisting", OdbcType.Bit).Value = Convert.ToUInt16(alertUpdate.CustomField1UseExisting);
                commandUpdateAlert.Parameters.Add("@CustomField1", OdbcType.NVarChar).Value = alertUpdate.CustomField1;
                commandUpdateAlert.Parameters.Add("@CustomField2UseExisting", OdbcType.Bit).Value = Convert.ToUInt16(alertUpdate.CustomField2UseExisting);
                commandUpdateAlert.Parameters.Add("@CustomField2", OdbcType.NVarChar).Value = alertUpdate.CustomField2;
                commandUpdateAlert.Parameters.Add("@CustomField3UseExisting", OdbcType.Bit).Value = Convert.ToUInt16(alertUpdate.CustomField3UseExisting);
                commandUpdateAlert.Parameters.Add("@CustomField3", OdbcType.NVarChar).Value = alertUpdate.CustomField3;
                commandUpdateAlert.Parameters.Add("@CustomField4UseExisting", OdbcType.Bit).Value = Convert.ToUInt16(alertUpdate.CustomField4UseExisting);
                commandUpdateAlert.Parameters.Add("@CustomField4", OdbcType.NVarChar).Value = alertUpdate.CustomField4;
                commandUpdateAlert.Parameters.Add("@CustomField5UseExisting", OdbcType.Bit).Value = Convert.ToUInt16(alertUpdate.CustomField5UseExisting);
                commandUpdateAlert.Parameters.Add("@CustomField5", OdbcType.NVarChar).Value = alertUpdate.CustomField5;
                commandUpdateAlert.Parameters.Add("@RepeatCountUseExisting", OdbcType.Bit).Value = Convert.ToUInt16(alertUpdate.RepeatCountUseExisting);
                commandUpdateAlert.Parameters.Add("@RepeatCount", OdbcType.Int).Value = alertUpdate.RepeatCount;
                commandUpdateAlert.Parameters.Add("@LastModified ", OdbcType.DateTime).Value = alertUpdate.TimeLastModified;
                commandUpdateAlert.Parameters.Add("@SeverityUseExisting", OdbcType.Bit).Value = Convert.ToUInt16(alertUpdate.SeverityUseExisting);
                // Severity is cast to int and sent as TinyInt, matching the AlertLevel column it
                // updates.
                commandUpdateAlert.Parameters.Add("@Severity", OdbcType.TinyInt).Value = (int)alertUpdate.Severity;
                commandUpdateAlert.Parameters.Add("@LastModifiedByUseExisting", OdbcType.Bit).Value = Convert.ToUInt16(alertUpdate.LastModifiedByUseExisting);
                commandUpdateAlert.Parameters.Add("@LastModifiedBy", OdbcType.NVarChar).Value = alertUpdate.LastModifiedBy;
                commandUpdateAlert.Parameters.Add("@TicketIDUseExisting", OdbcType.Bit).Value = Convert.ToUInt16(alertUpdate.TicketIdUseExisting);
                commandUpdateAlert.Parameters.Add("@TicketID", OdbcType.NVarChar).Value = alertUpdate.TicketId;
                commandUpdateAlert.Parameters.Add("@TimeOfFirstEventUseExisting", OdbcType.Bit).Value = Convert.ToUInt16(alertUpdate.TimeOfFirstEventUseExisting);
                commandUpdateAlert.Parameters.Add("@TimeOfFirstEvent", OdbcType.DateTime).Value = alertUpdate.TimeOfFirstEvent;
                commandUpdateAlert.Parameters.Add("@TimeOfLastEventUseExisting", OdbcType.Bit).Value = Convert.ToUInt16(alertUpdate.TimeOfLastEventUseExisting);
                commandUpdateAlert.Parameters.Add("@TimeOfLastEvent", OdbcType.DateTime).Value = alertUpdate.TimeOfLastEvent;
                commandUpdateAlert.Parameters.Add("@ProblemStateUseExisting", System.Data.Odbc.OdbcType.Bit).Value = Convert.ToUInt16(alertUpdate.ProblemStateUseExisting);
                commandUpdateAlert.Parameters.Add("@ProblemState", System.Data.Odbc.OdbcType.Int).Value = (int)alertUpdate.ProblemState;
                // TimeSnapshot, like the other DateTime values here, is sent as given unless it
                // equals DateTime.MinValue, which the pass below replaces with the current UTC
                // time.
                commandUpdateAlert.Parameters.Add("@SnapshotTime", System.Data.Odbc.OdbcType.DateTime).Value = alertUpdate.TimeSnapshot;

                // The alert update is always the first command of the group, so it runs before any
                // history rows.
                currentCommandTransaction.Add(commandUpdateAlert);
                
                // generate add. history commands for each history entry
                foreach (Alerts.AlertHistoryEntry historyEntry in alertUpdate.AlertHistory)
                {
                    OdbcCommand commandAddHistory = new OdbcCommand();
                    
                    commandAddHistory.CommandType = System.Data.CommandType.StoredProcedure;
                    // The history call takes its arguments by position too, so the order of the
                    // Add calls below is part of the procedure's contract.
                    commandAddHistory.CommandText = "EXEC MCF_DoUpdateAlertHistory ?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?";

		            // Adding all the parameters to the command object in the right order
                commandAddHistory.Parameters.Add("@forwardeeId", System.Data.Odbc.OdbcType.UniqueIdentifier).Value = ConnectorID;
                // The history row's alert id comes from the entry itself, not from the enclosing
                // alert.
                commandAddHistory.Parameters.Add("@AlertId", System.Data.Odbc.OdbcType.UniqueIdentifier).Value = historyEntry.AlertId;
                commandAddHistory.Parameters.Add("@OwnerNameUseExisting", System.Data.Odbc.OdbcType.Bit).Value = Convert.ToUInt16(historyEntry.OwnerNameUseExisting);
                commandAddHistory.Parameters.Add("@OwnerName", OdbcType.NVarChar).Value = historyEntry.OwnerName;
                commandAddHistory.Parameters.Add("@commentUseExisting", System.Data.Odbc.OdbcType.Bit).Value = Convert.ToUInt16(historyEntry.CommentUseExisting);
                commandAddHistory.Parameters.Add("@Comment", OdbcType.NVarChar).Value = historyEntry.Comment;
                commandAddHistory.Parameters.Add("@ResolutionStateUseExisting", OdbcType.Bit).Value = Convert.ToUInt16(historyEntry.ResolutionStateUseExisting);
                commandAddHistory.Parameters.Add("@ResolutionState", OdbcType.TinyInt).Value = historyEntry.ResolutionState;
                commandAddHistory.Parameters.Add("@CustomField1UseExisting", OdbcType.Bit).Value = Convert.ToUInt16(historyEntry.CustomField1UseExisting);
                commandAddHistory.Parameters.Add("@CustomField1", OdbcType.NVarChar).Value = historyEntry.CustomField1;
                commandAddHistory.Parameters.Add("@CustomField2UseExisting", OdbcType.Bit).Value = Convert.ToUInt16(historyEntry.CustomField2UseExisting);
                commandAddHistory.Parameters.Add("@CustomField2", OdbcType.NVarChar).Value = historyEntry.CustomField2;
                commandAddHistory.Parameters.Add("@CustomField3UseExisting", OdbcType.Bit).Value = Convert.ToUInt16(historyEntry.CustomField3UseExisting);
                commandAddHistory.Parameters.Add("@CustomField3", OdbcType.NVarChar).Value = historyEntry.CustomField3;
                commandAddHistory.Parameters.Add("@CustomField4UseExisting", OdbcType.Bit).Value = Convert.ToUInt16(historyEntry.CustomField4UseExisting);
                commandAddHistory.Parameters.Add("@CustomField4", OdbcType.NVarChar).Value = historyEntry.CustomField4;
                commandAddHistory.Parameters.Add("@CustomField5UseExisting", OdbcType.Bit).Value = Convert.ToUInt16(historyEntry.CustomField5UseExisting);
                commandAddHistory.Parameters.Add("@CustomField5", OdbcType.NVarChar).Value = historyEntry.CustomField5;

                // The history timestamp is current UTC plus TimeModifiedOffset hours when that
                // offset is specified; offset 3 at 08:00 UTC gives 11:00.
                DateTime lastTimeModified = DateTime.UtcNow;
                
                if (historyEntry.TimeModifiedOffsetSpecified == true)
                {
                    lastTimeModified = lastTimeModified.Add(new TimeSpan(historyEntry.TimeModifiedOffset, 0, 0));
                }

                commandAddHistory.Parameters.Add("@TimeModified ", OdbcType.DateTime).Value = lastTimeModified;
                commandAddHistory.Parameters.Add("@ModifiedByUseExisting", OdbcType.Bit).Value = Convert.ToUInt16(historyEntry.ModifiedByUseExisting);
                commandAddHistory.Parameters.Add("@ModifiedBy", OdbcType.NVarChar).Value = historyEntry.ModifiedBy;
                commandAddHistory.Parameters.Add("@TicketIDUseExisting", OdbcType.Bit).Value = Convert.ToUInt16(historyEntry.TicketIdUseExisting);
                commandAddHistory.Parameters.Add("@TicketID", OdbcType.NVarChar).Value = historyEntry.TicketId;
                // new DateTime(0) equals DateTime.MinValue, so the replacement pass below turns
                // this snapshot time into the current UTC time.
                commandAddHistory.Parameters.Add("@SnapshotTime", OdbcType.DateTime).Value = new DateTime(0);
                
                currentCommandTransaction.Add(commandAddHistory);
                }

                // One array per alert, so a failure in one alert's commands does not affect
                // another alert's transaction.
                commandTransactions.Add(currentCommandTransaction.ToArray());
            }
            
            // replace the datetime and text empty values
            // replace unspecified values
            foreach (OdbcCommand[] commands in commandTransactions)
            {
                // Every parameter of every command is checked before execution; the pass changes
                // only parameter values, never the command text.
                foreach (OdbcCommand command in commands)
                {
                    foreach (OdbcParameter param in command.Parameters)
                    {
                        // A DateTime equal to DateTime.MinValue counts as unspecified and becomes
                        // the UTC time of this pass. Other DateTime values are kept.
                        if (param.Value is DateTime)
                        {
                            DateTime minValue = (DateTime)param.Value;
                            
                            if (minValue == DateTime.MinValue)
                            {
                                param.Value = DateTime.UtcNow;
                            }

                            // DateTime values are done after this check and skip the null test
                            // below.
                            continue;
                        }
                        
                        // A null NVarChar value becomes an empty string; null values of other
                        // types are left as they are.
                        if (param.Value == null)
                        {
                            // could be string
                            if (param.OdbcType == System.Data.Odbc.OdbcType.NVarChar)
                            {
                                param.Value = "";
                            }
                        }
                    }
                }
            }
            
            // Create odbc connection
            OdbcConnection odbcConnection = null;

            try
            {
                // execute commands
                odbcConnection = new OdbcConnection(this.MOMDBConnectionString);
                // One connection serves all groups. If opening fails, the outer catch reports it
                // and every alert stays in the failed list, and the method still returns normally
                // instead of throwing.
                odbcConnection.Open();

                foreach (OdbcCommand[] commands in commandTransactions)
                {
                    // create transaction
                    OdbcTransaction transaction = odbcConnection.BeginTransaction();

                    try
                    {
                        // Stays empty until a command carrying @AlertId is seen; the first such
                        // command is the MCF_DoUpdateAlert call.
                        Guid alertIdUpdated = Guid.Empty;
                        
                        // Commands run in group order: the alert update first, then its history
                        // rows.
                        foreach (OdbcCommand command in commands)
                        {
                            // memorize alert id to find out if alert could be updated
                            if ((alertIdUpdated == Guid.Empty) && (command.Parameters != null) && (command.Parameters.Contains("@AlertId")))
                            {
                                alertIdUpdated = (Guid)command.Parameters["@AlertId"].Value; 
                            }

                            // Each command is bound to the shared connection and this group's
                            // transaction just before it runs.
                            command.Connection = odbcConnection;
                            command.Transaction = transaction;

                            // A failing command throws into the catch below, which rolls back the
                            // whole group, so an alert's update and its history rows succeed or
                            // fail together.
                            command.ExecuteNonQuery();
                        }

                        // The alert is marked successful only after the commit returns.
                        transaction.Commit();

                        transaction.Dispose();


                        // check if alert could be updated
                        if (alertIdUpdated == Guid.Empty)
                        {
                            // Could not determine alert id from updated commands. Therefore, this update is considered to be failed.
                            WindowsService.GetInstance().GetModule<MOMConnectorMainModule>().Logger.LogError(this, "UpdateAlertsDatabaseByStoredProcedure", "", "Could not determine alert id from update commands. Therefore, this update is considered to be failed.");
                            // The committed changes stay in the database, but the alert remains in
                            // the failed list because its id could not be read.
                            continue;
                        }

                        // mark as succesfull
                        results = MarkAlertUpdateAsSuccessful(results, alertIdUpdated);
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            // roll-back
                            WindowsService.GetInstance().GetModule<MOMConnectorMainModule>().HandleException(new MOMConnectorException("An exception occured while trying to update alert using the MCF stored procedure!", e), ExceptionLevel.Error, ExceptionFlags.None, -1, null);
                            // Rollback runs after the exception is reported; errors from the
                            // rollback itself are swallowed, and the loop goes on with the next
                            // alert.
                            transaction.Rollback();
                        }
                        catch
                        {
                            // rollback error
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // database error
                WindowsService.GetInstance().GetModule<MOMConnectorMainModule>().HandleException(new MOMConnectorException("An exception occured while trying to update alert using the MCF stored procedure!", e), ExceptionLevel.Error, ExceptionFlags.None, -1, null);
            }
            finally
            {
                // close database
                if (odbcConnection != null)
                {
                    // The connection is closed whether the loop finished or stopped on a
                    // connection-level error.
                    odbcConnection.Close();
                }
            }

            // The result holds every alert whose transaction committed in the success list and all
            // others in the failed list.
            return results;
        }

        /// <summary>
        /// Updates the alerts by db by insert.
        /// </summary>
        /// <param name="arrayUpdates">The array alert updates.</param>
        /// <returns></returns>
        /// <remarks>
        /// The alert history table structure:
        /// [IdAlert] [uniqueidentifier] NOT NULL,
        /// [IdAlertHistory] [uniqueidentifier] ROWGUIDCOL  NOT NULL CONSTRAINT [DF_AlertHistory_IdAlertHistory]  DEFAULT (newid()),
        /// [ResolutionState] [tinyint] NOT NULL CONSTRAINT [DF_AlertHistory_ResolutionState]  DEFAULT (1),
        /// [TimeHistoryOccured] [datetime] NOT NULL ,
        /// [HistoryType] [int] NULL ,
        /// [BackPointer] [int] NULL ,
        /// [SnapshotTime] [datetime] NOT NULL,
        /// [CustomField1] [nvarchar] (2048) COLLATE SQL_Latin1_General_CP1_CI_AS NULL ,
        /// [CustomField2] [nvarchar] (2048) COLLATE SQL_Latin1_General_CP1_CI_AS NULL ,
        /// [CustomField3] [nvarchar] (2048) COLLATE SQL_Latin1_General_CP1_CI_AS NULL ,
        /// [CustomField4] [nvarchar] (2048) COLLATE SQL_Latin1_General_CP1_CI_AS NULL ,
        /// [CustomField5] [nvarchar] (2048) COLLATE SQL_Latin1_General_CP1_CI_AS NULL ,
        /// [Owner] [nvarchar] (256) COLLATE SQL_Latin1_General_CP1_CI_AS NOT NULL CONSTRAINT [DF_AlertHistory_Owner]  DEFAULT (''),
        /// [ModifiedBy] [nvarchar] (256) COLLATE SQL_Latin1_General_CP1_CI_AS NOT NULL CONSTRAINT [DF_AlertHistory_LastModifiedBy]  DEFAULT (''),
        /// [Comments] [nvarchar] (2048) COLLATE SQL_Latin1_General_CP1_CI_AS NULL ,
        /// [TicketID] [nvarchar] (2048) COLLATE SQL_Latin1_General_CP1_CI_AS NULL CONSTRAINT [DF_AlertHistory_TicketID]  DEFAULT ('')
        /// 
        /// 
        /// The alert table structure:
        /// [idAlert] [uniqueidentifier] ROWGUIDCOL  NOT NULL CONSTRAINT [DF_Alert_idAlert]  DEFAULT (newid()),
        /// [ResolutionState] [tinyint] NOT NULL CONSTRAINT [DF_Alert_ResolutionState]  DEFAULT (0),
        /// [Owner] [nvarchar] (256) COLLATE SQL_Latin1_General_CP1_CI_AS NOT NULL CONSTRAINT [DF_Alert_Owner]  DEFAULT (''),
        /// [CustomField3] [nvarchar] (2048) COLLATE SQL_Latin1_General_CP1_CS_AI NULL CONSTRAINT [DF_Alert_CustomField3]  DEFAULT (''),
        /// [CustomField1] [nvarchar] (2048) COLLATE SQL_Latin1_General_CP1_CS_AI NULL CONSTRAINT [DF_Alert_CustomField1]  DEFAULT (''),
        /// [CustomField2] [nvarchar] (2048) COLLATE SQL_Latin1_General_CP1_CS_AI NULL CONSTRAINT [DF_Alert_CustomField2]  DEFAULT (''),
        /// [CustomField4] [nvarchar] (2048) COLLATE SQL_Latin1_General_CP1_CS_AI NULL CONSTRAINT [DF_Alert_CustomField4]  DEFAULT (''),
        /// [CustomField5] [nvarchar] (2048) COLLATE SQL_Latin1_General_CP1_CS_AI NULL CONSTRAINT [DF_Alert_CustomField5]  DEFAULT (''),
        /// [SnapshotTime] [datetime] NOT NULL ,
        /// [AlertDbLiveTime] [datetime] NOT NULL ,
        /// [TimeOfFirstEvent] [datetime] NOT NULL ,
        /// [TimeOfLastEvent] [datetime] NULL ,
        /// [SearchField1] [nvarchar] (50) COLLATE SQL_Latin1_General_CP1_CI_AS NULL ,
        /// [RepeatCount] [int] NOT NULL CONSTRAINT [DF_Alert_RepeatCount]  DEFAULT (0),
        /// [LastModified] [datetime] NOT NULL CONSTRAINT [DF_Alert_LastModified]  DEFAULT (getutcdate()),
        /// [AlertLevel] [tinyint] NOT NULL CONSTRAINT [DF_Alert_AlertLevel]  DEFAULT (0),
        /// [LastModifiedBy] [nvarchar] (256) COLLATE SQL_Latin1_General_CP1_CI_AS NOT NULL CONSTRAINT [DF_Alert_LastModifiedBy]  DEFAULT (''),
        /// [TicketID] [nvarchar] (2048) COLLATE SQL_Latin1_General_CP1_CS_AI NULL CONSTRAINT [DF_Alert_TicketID]  DEFAULT (''),
        /// [LastTimeStateWasModified] [datetime] NOT NULL CONSTRAINT [DF_Alert_LastTimeStateWasModified]  DEFAULT (getutcdate()),
        /// [TimeResolved] [datetime] NULL 
        /// </remarks>
        private UpdateAlertsResults UpdateAlertsDatabaseByInsert(AlertOpsMgr2005[] arrayUpdates)
        {
            // create results
            UpdateAlertsResults results = CreateUpdateResults(arrayUpdates);

            // As in the stored procedure method, an empty input returns the empty baseline without
            // touching the database.
            if (arrayUpdates.Length <= 0)
            {
                // empty input, empty result
                return results;
            }

            // create commands
            List<OdbcCommand[]> commandTransactions = new List<OdbcCommand[]>();

            // Same per-alert grouping as the stored procedure method, but with SQL built from only
            // the fields the caller wants to change.
            foreach (AlertOpsMgr2005 alertUpdate in arrayUpdates)
            {
                List<OdbcCommand> currentCommandTransaction = new List<OdbcCommand>();

                // update alert command
                OdbcCommand commandUpdateAlert = new OdbcCommand();
                
                // The UPDATE always sets LastModified, then appends one assignment per field whose
                // UseExisting flag is false, with placeholders and parameters in the same order.
                // With only OwnerNameUseExisting false the text becomes UPDATE Alert SET
                // LastModified = ?, Owner = ? WHERE idAlert = ? with three parameters in that
                // order.
                commandUpdateAlert.CommandText = "UPDATE Alert SET LastModified = ?";
                commandUpdateAlert.Parameters.Add(
                    new OdbcParameter("LastModified", OdbcType.DateTime, 0, System.Data.ParameterDirection.Input,
					                0, 0, "LastModified", System.Data.DataRowVersion.Current, false, alertUpdate.TimeLastModified)
                    );

                if (alertUpdate.OwnerNameUseExisting == false)
                {
                    commandUpdateAlert.CommandText += ", Owner = ?";
                    commandUpdateAlert.Parameters.Add(
                        new OdbcParameter("Owner", OdbcType.NVarChar, 0, System.Data.ParameterDirection.Input,
					                    0, 0, "Owner", System.Data.DataRowVersion.Current, false, alertUpdate.OwnerName)
                        );
                }

                if (alertUpdate.CustomField1UseExisting == false)
                {
                    commandUpdateAlert.CommandText += ", CustomField1 = ?";
                    commandUpdateAlert.Parameters.Add(
                        new OdbcParameter("CustomField1", OdbcType.NVarChar, 0, System.Data.ParameterDirection.Input,
					                    0, 0, "CustomField1", System.Data.DataRowVersion.Current, false, alertUpdate.CustomField1)
                        );
                }
                
                if (alertUpdate.CustomField2UseExisting == false)
                {
                    commandUpdateAlert.CommandText += ", CustomField2 = ?";
                    commandUpdateAlert.Parameters.Add(
                        new OdbcParameter("CustomField2", OdbcType.NVarChar, 0, System.Data.ParameterDirection.Input,
					                    0, 0, "CustomField2", System.Data.DataRowVersion.Current, false, alertUpdate.CustomField2)
                        );
                }
                
                if (alertUpdate.CustomField3UseExisting == false)
                {
                    commandUpdateAlert.CommandText += ", CustomField3 = ?";
                    commandUpdateAlert.Parameters.Add(
                        new OdbcParameter("CustomField3", OdbcType.NVarChar, 0, System.Data.ParameterDirection.Input,
					                    0, 0, "CustomField3", System.Data.DataRowVersion.Current, false, alertUpdate.CustomField3)
                        );
                }
                
                if (alertUpdate.CustomField4UseExisting == false)
                {
                    commandUpdateAlert.CommandText += ", CustomField4 = ?";
                    commandUpdateAlert.Parameters.Add(
                        new OdbcParameter("CustomField4", OdbcType.NVarChar, 0, System.Data.ParameterDirection.Input,
					                    0, 0, "CustomField4", System.Data.DataRowVersion.Current, false, alertUpdate.CustomField4)
                        );
                }
                
                if (alertUpdate.CustomField5UseExisting == false)
                {
                    commandUpdateAlert.CommandText += ", CustomField5 = ?";
                    commandUpdateAlert.Parameters.Add(
                        new OdbcParameter("CustomField5", OdbcType.NVarChar, 0, System.Data.ParameterDirection.Input,
					                    0, 0, "CustomField5", System.Data.DataRowVersion.Current, false, alertUpdate.CustomField5)
                        );
                }
                
                if (alertUpdate.LastModifiedByUseExisting == false)
                {
                    commandUpdateAlert.CommandText += ", LastModifiedBy = ?";
                    commandUpdateAlert.Parameters.Add(
                        new OdbcParameter("LastModifiedBy", OdbcType.NVarChar, 0, System.Data.ParameterDirection.Input,
					                    0, 0, "LastModifiedBy", System.Data.DataRowVersion.Current, false, alertUpdate.LastModifiedBy)
                        );
                }

                if (alertUpdate.ProblemStateUseExisting == false)
                {
                    commandUpdateAlert.CommandText += ", ProblemState = ?";
                    commandUpdateAlert.Parameters.Add(
                        new OdbcParameter("ProblemState", OdbcType.Int, 0, System.Data.ParameterDirection.Input,
					                    0, 0, "ProblemState", System.Data.DataRowVersion.Current, false, (int)alertUpdate.ProblemState)
                        );
                }

                if (alertUpdate.RepeatCountUseExisting == false)
                {
                    commandUpdateAlert.CommandText += ", RepeatCount = ?";
                    commandUpdateAlert.Parameters.Add(
                        new OdbcParameter("RepeatCount", OdbcType.Int, 0, System.Data.ParameterDirection.Input,
					                    0, 0, "RepeatCount", System.Data.DataRowVersion.Current, false, alertUpdate.RepeatCount)
                        );
                }
                
                // A new resolution state also sets LastTimeStateWasModified from
                // TimeStateLastModified, and TimeResolved is written only inside this branch.
                if (alertUpdate.ResolutionStateUseExisting == false)
                {
                    commandUpdateAlert.CommandText += ", ResolutionState = ?";
                    commandUpdateAlert.CommandText += ", LastTimeStateWasModified = ?";
                    // ResolutionState is added before LastTimeStateWasModified to match the order
                    // in which the two placeholders were appended above.
                    commandUpdateAlert.Parameters.Add(
                        new OdbcParameter("ResolutionState", OdbcType.TinyInt, 0, System.Data.ParameterDirection.Input,
					                    0, 0, "ResolutionState", System.Data.DataRowVersion.Current, false, alertUpdate.ResolutionState)
                        );
                    commandUpdateAlert.Parameters.Add(
                        new OdbcParameter("LastTimeStateWasModified", OdbcType.DateTime, 0, System.Data.ParameterDirection.Input,
					                    0, 0, "LastTimeStateWasModified", System.Data.DataRowVersion.Current, false, alertUpdate.TimeStateLastModified)
                        );

                    if (alertUpdate.TimeResolved.HasValue)
                    {
                        commandUpdateAlert.CommandText += ", TimeResolved = ?";
                        commandUpdateAlert.Parameters.Add(
                            new OdbcParameter("TimeResolved", OdbcType.DateTime, 0, System.Data.ParameterDirection.Input,
					                        0, 0, "TimeResolved", System.Data.DataRowVersion.Current, false, alertUpdate.TimeResolved)
                            );
                    }
                }
                
                if (alertUpdate.SeverityUseExisting == false)
                {
                    // Severity is written to the AlertLevel column as an int.
                    commandUpdateAlert.CommandText += ", AlertLevel = ?";
                    commandUpdateAlert.Parameters.Add(
                        new OdbcParameter("AlertLevel", OdbcType.TinyInt, 0, System.Data.ParameterDirection.Input,
					                    0, 0, "AlertLevel", System.Data.DataRowVersion.Current, false, (int)alertUpdate.Severity)
                        );
                }

                if (alertUpdate.TicketIdUseExisting == false)
                {
                    commandUpdateAlert.CommandText += ", TicketID = ?";
                    commandUpdateAlert.Parameters.Add(
                        new OdbcParameter("TicketID", OdbcType.NVarChar, 0, System.Data.ParameterDirection.Input,
					                    0, 0, "TicketID", System.Data.DataRowVersion.Current, false, alertUpdate.TicketId)
                        );
                }

                if (alertUpdate.TimeOfFirstEventUseExisting == false)
                {
                    commandUpdateAlert.CommandText += ", TimeOfFirstEvent = ?";
                    commandUpdateAlert.Parameters.Add(
                        new OdbcParameter("TimeOfFirstEvent", OdbcType.DateTime, 0, System.Data.ParameterDirection.Input,
					                    0, 0, "TimeOfFirstEvent", System.Data.DataRowVersion.Current, false, alertUpdate.TimeOfFirstEvent)
                        );
                }

                if (alertUpdate.TimeOfLastEventUseExisting == false)
                {
                    commandUpdateAlert.CommandText += ", TimeOfLastEvent = ?";
                    commandUpdateAlert.Parameters.Add(
                        new OdbcParameter("TimeOfLastEvent", OdbcType.DateTime, 0, System.Data.ParameterDirection.Input,
					                    0, 0, "TimeOfLastEvent", System.Data.DataRowVersion.Current, false, alertUpdate.TimeOfLastEvent)
                        );
                }

                // where part
                commandUpdateAlert.CommandText += " WHERE idAlert = ?";
                // idAlert is added last to match the WHERE placeholder, and its parameter name is
                // what the execution loop searches for.
                commandUpdateAlert.Parameters.Add(
                    new OdbcParameter("idAlert", OdbcType.UniqueIdentifier, 0, System.Data.ParameterDirection.Input,
					                0, 0, "idAlert", System.Data.DataRowVersion.Current, false, alertUpdate.AlertId)
                    );

                currentCommandTransaction.Add(commandUpdateAlert);

                // generate add. history commands for each history entry
                foreach (Alerts.AlertHistoryEntry historyEntry in alertUpdate.AlertHistory)
                {
                    OdbcCommand commandAddHistory = new OdbcCommand();
                    // The column list and the VALUES list grow in step: each optional column
                    // appends a name to CommandText and a ? here, so both lists always hold the
                    // same number of items.
                    string sqlAddValuesPart = ") VALUES(?";

                    // idAlert is always the first column and the first parameter.
                    commandAddHistory.CommandText = "INSERT INTO AlertHistory(idAlert";
                    commandAddHistory.Parameters.Add(
                        new OdbcParameter("idAlert", OdbcType.UniqueIdentifier, 0, System.Data.ParameterDirection.Input,
					                    0, 0, "idAlert", System.Data.DataRowVersion.Current, false, historyEntry.AlertId)
                        );

                    if (historyEntry.OwnerNameUseExisting == false)
                    {
                        commandAddHistory.CommandText += ",Owner";
                        commandAddHistory.Parameters.Add(
                            new OdbcParameter("Owner", OdbcType.NVarChar, 0, System.Data.ParameterDirection.Input,
					                        0, 0, "Owner", System.Data.DataRowVersion.Current, false, historyEntry.OwnerName)
                            );
                        sqlAddValuesPart += ",?";
                    }

                    if (historyEntry.CommentUseExisting == false)
                    {
                        commandAddHistory.CommandText += ",Comments";
                        commandAddHistory.Parameters.Add(
                            new OdbcParameter("Comments", OdbcType.NVarChar, 0, System.Data.ParameterDirection.Input,
					                        0, 0, "Comments", System.Data.DataRowVersion.Current, false, historyEntry.Comment)
                            );
                        sqlAddValuesPart += ",?";
                    }

                    if (historyEntry.ResolutionStateUseExisting == false)
                    {
                        commandAddHistory.CommandText += ",ResolutionState";
                        commandAddHistory.Parameters.Add(
                            new OdbcParameter("ResolutionState", OdbcType.TinyInt, 0, System.Data.ParameterDirection.Input,
					                        0, 0, "ResolutionState", System.Data.DataRowVersion.Current, false, historyEntry.ResolutionState)
                            );
                        sqlAddValuesPart += ",?";
                    }

                    if (historyEntry.CustomField1UseExisting == false)
                    {
                        commandAddHistory.CommandText += ",CustomField1";
                        commandAddHistory.Parameters.Add(
                            new OdbcParameter("CustomField1", OdbcType.NVarChar, 0, System.Data.ParameterDirection.Input,
					                        0, 0, "CustomField1", System.Data.DataRowVersion.Current, false, historyEntry.CustomField1)
                            );
                        sqlAddValuesPart += ",?";
                    }

                    if (historyEntry.CustomField2UseExisting == false)
                    {
                        commandAddHistory.CommandText += ",CustomField2";
                        commandAddHistory.Parameters.Add(
                            new OdbcParameter("CustomField2", OdbcType.NVarChar, 0, System.Data.ParameterDirection.Input,
					                        0, 0, "CustomField2", System.Data.DataRowVersion.Current, false, historyEntry.CustomField2)
                            );
                        sqlAddValuesPart += ",?";
                    }

                    if (historyEntry.CustomField3UseExisting == false)
                    {
                        commandAddHistory.CommandText += ",CustomField3";
                        commandAddHistory.Parameters.Add(
                            new OdbcParameter("CustomField3", OdbcType.NVarChar, 0, System.Data.ParameterDirection.Input,
					                        0, 0, "CustomField3", System.Data.DataRowVersion.Current, false, historyEntry.CustomField3)
                            );
                        sqlAddValuesPart += ",?";
                    }

                    if (historyEntry.CustomField4UseExisting == false)
                    {
                        commandAddHistory.CommandText += ",CustomField4";
                        commandAddHistory.Parameters.Add(
                            new OdbcParameter("CustomField4", OdbcType.NVarChar, 0, System.Data.ParameterDirection.Input,
					                        0, 0, "CustomField4", System.Data.DataRowVersion.Current, false, historyEntry.CustomField4)
                            );
                        sqlAddValuesPart += ",?";
                    }

                    if (historyEntry.CustomField5UseExisting == false)
                    {
                        commandAddHistory.CommandText += ",CustomField5"; 
                        commandAddHistory.Parameters.Add(
                            new OdbcParameter("CustomField5", OdbcType.NVarChar, 0, System.Data.ParameterDirection.Input,
					                        0, 0, "CustomField5", System.Data.DataRowVersion.Current, false, historyEntry.CustomField5)
                            );
                        sqlAddValuesPart += ",?";
                    }

                    if (historyEntry.ModifiedByUseExisting == false)
                    {
                        commandAddHistory.CommandText += ",ModifiedBy";
                        commandAddHistory.Parameters.Add(
                            new OdbcParameter("ModifiedBy", OdbcType.NVarChar, 0, System.Data.ParameterDirection.Input,
					                        0, 0, "ModifiedBy", System.Data.DataRowVersion.Current, false, historyEntry.ModifiedBy)
                            );
                        sqlAddValuesPart += ",?";
                    }

                    DateTime lastTimeModified = DateTime.UtcNow;
                    
                    if (historyEntry.TimeModifiedOffsetSpecified == true)
                    {
                        lastTimeModified = lastTimeModified.Add(new TimeSpan(historyEntry.TimeModifiedOffset, 0, 0));
                    }
                    
                    // Modified is the only column apart from idAlert that every INSERT includes.
                    commandAddHistory.CommandText += ",Modified";
                    commandAddHistory.Parameters.Add(
                        new OdbcParameter("Modified", OdbcType.DateTime, 0, System.Data.ParameterDirection.Input,
					                    0, 0, "Modified", System.Data.DataRowVersion.Current, false, lastTimeModified)
                        );
                    
                    sqlAddValuesPart += ",?";

                    if (historyEntry.TicketIdUseExisting == false)
                    {
                        commandAddHistory.CommandText += ",TicketID";
                        commandAddHistory.Parameters.Add(
                            new OdbcParameter("TicketID", OdbcType.NVarChar, 0, System.Data.ParameterDirection.Input,
					                        0, 0, "TicketID", System.Data.DataRowVersion.Current, false, historyEntry.TicketId)
                            );
                        sqlAddValuesPart += ",?";
                    }

                    // With only CommentUseExisting false the text becomes INSERT INTO
                    // AlertHistory(idAlert,Comments,Modified) VALUES(?,?,?).
                    commandAddHistory.CommandText += (sqlAddValuesPart + ")");

                    currentCommandTransaction.Add(commandAddHistory);
                }

                // Each alert's UPDATE and INSERTs form one group that commits or rolls back
                // together.
                commandTransactions.Add(currentCommandTransaction.ToArray());
            }


            // Create odbc connection
            OdbcConnection odbcConnection = null;

            // Unlike the stored procedure method, no pass replaces DateTime.MinValue or null
            // strings here, so values reach the driver as the alert holds them.
            try
            {
                // execute commands
                odbcConnection = new OdbcConnection(this.MOMDBConnectionString);
                odbcConnection.Open();

                foreach (OdbcCommand[] commands in commandTransactions)
                {
                    // create transaction
                    OdbcTransaction transaction = odbcConnection.BeginTransaction();

                    try
                    {
                        Guid alertIdUpdated = Guid.Empty;
                        
                        // The UPDATE comes first in each group, so its idAlert parameter supplies
                        // the alert id.
                        foreach (OdbcCommand command in commands)
                        {
                            // memorize alert id to find out if alert could be updated
                            if ((alertIdUpdated == Guid.Empty) && (command.Parameters != null) && (command.Parameters.Contains("idAlert")))
                            {
                                // The value is the alert's AlertId, added as the last parameter of
                                // the UPDATE.
                                alertIdUpdated = (Guid)command.Parameters["idAlert"].Value; 
                            }

                            command.Connection = odbcConnection;
                            command.Transaction = transaction;
                            
                            // A failing statement throws into the catch below, which rolls back
                            // the whole group.
                            command.ExecuteNonQuery();
                        }

                        // The alert is marked successful only after the commit returns.
                        transaction.Commit();

                        transaction.Dispose();

                        // check if alert could be updated
                        if (alertIdUpdated == Guid.Empty)
                        {
                            // Could not determine alert id from updated commands. Therefore, this update is considered to be failed.
                            WindowsService.GetInstance().GetModule<MOMConnectorMainModule>().Logger.LogError(this, "UpdateAlertsDatabaseByInsert", "", "Could not determine alert id from update commands. Therefore, this update is considered to be failed.");
                            // The committed changes stay, but the alert remains in the failed list
                            // because its id could not be read.
                            continue;
                        }

                        // mark as succesfull
                        results = MarkAlertUpdateAsSuccessful(results, alertIdUpdated);
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            // roll-back
                            WindowsService.GetInstance().GetModule<MOMConnectorMainModule>().HandleException(new MOMConnectorException("An exception occured while trying to update alert using a database INSERT operation!", e), ExceptionLevel.Error, ExceptionFlags.None, -1, null);
                            // Rollback runs after the exception is reported; errors from the
                            // rollback itself are swallowed, and the next alert is still
                            // processed.
                            transaction.Rollback();
                        }
                        catch
                        {
                            // rollback error
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // database error
                WindowsService.GetInstance().GetModule<MOMConnectorMainModule>().HandleException(new MOMConnectorException("An exception occured while trying to update alert using a database INSERT!", e), ExceptionLevel.Error, ExceptionFlags.None, -1, null);
            }
            finally
            {
                // close database
                if (odbcConnection != null)
                {
                    // The connection is closed whether the loop finished or stopped on a
                    // connection-level error.
                    odbcConnection.Close();
                }
            }

            // Alerts whose transaction committed are in the success list; all others remain
            // failed.
            return results;
        }

        /// <summary>
        /// Creates the update results and initializes them with not all updates successful.
        /// </summary>
        /// <param name="arrayAlertUpdates">The array alert updates.</param>
        private UpdateAlertsResults CreateUpdateResults(AlertOpsMgr2005[] arrayAlertUpdates)
        {
            // The result starts pessimistic: every input alert is listed as failed with its
            // position, and the success list is empty. Callers remove entries as writes succeed,
            // so an alert that is never confirmed is reported as failed.
            UpdateAlertsResults results = new UpdateAlertsResults();
            List<FailedAlertUpdate> failedAlertUpdates = new List<FailedAlertUpdate>();

            // mark all alerts as failed
            int index = 0;
            foreach (AlertOpsMgr2005 a in arrayAlertUpdates)
            {
                FailedAlertUpdate failedAlertUpdate = new FailedAlertUpdate();

                failedAlertUpdate.FailedAlertId = a.AlertId;
                // Indices are zero-based input positions; three alerts get 0, 1 and 2, and each
                // index stays with its entry when other entries are removed.
                failedAlertUpdate.AlertUpdateIndex = index;

                failedAlertUpdates.Add(failedAlertUpdate);
                index++;
            }

            results.FailedUpdatedAlerts = failedAlertUpdates.ToArray();
            // An empty array rather than null, so MarkAlertUpdateAsSuccessful can copy it into a
            // list.
            results.UpdatedAlerts = new Guid[] { };

            return results;
        }

        /// <summary>
        /// Marks an alert update as successful.
        /// </summary>
        /// <param name="updateResults">The update results.</param>
        /// <param name="alertId">The alert id.</param>
        /// <returns></returns>
        private UpdateAlertsResults MarkAlertUpdateAsSuccessful(UpdateAlertsResults updateResults, Guid alertId)
        {
            // remove update error
            List<FailedAlertUpdate> failedUpdatedAlertsList = new List<FailedAlertUpdate>();

            // Removes every failed entry with this id, not only the first, so repeated ids in the
            // input are all cleared by one call. With failed ids A, B and C and B succeeding, A
            // and C remain, still at indices 0 and 2.
            foreach (FailedAlertUpdate f in updateResults.FailedUpdatedAlerts)
            {
                if (f.FailedAlertId != alertId)
                {
                    failedUpdatedAlertsList.Add(f);
                }
            }

            updateResults.FailedUpdatedAlerts = failedUpdatedAlertsList.ToArray();

            // mark successful update
            List<Guid> updateAlertsList = new List<Guid>(updateResults.UpdatedAlerts);
            // The id is appended without a duplicate check, so two calls with the same id list it
            // twice.
            updateAlertsList.Add(alertId);
            updateResults.UpdatedAlerts = updateAlertsList.ToArray();

            // The object passed in is changed in place and returned; callers reassign it, but the
            // reference is the same one.
            return updateResults;
        }
    }
}
