using System.Reflection;
using System.Text;

namespace Evtaria.Xml.InfoMessages
{
    /// <summary>
    /// Symbols used in all components what will be generating info messages.
    /// </summary>
    public class Subjects
    {
        /// <summary>
        /// The Database sybsystem
        /// </summary>
        public const string DATABASE = "Database";

        /// <summary>
        /// A module
        /// </summary>
        public const string MODULE = "Module";

        /// <summary>
        /// The EA application
        /// </summary>
        public const string APPLICATION = "Application";

        /// <summary>
        /// The messaging subsystem
        /// </summary>
        public const string MESSAGING = "Messaging";

        /// <summary>
        /// The variouse connections (RAS, Sockets, OPCClients...).
        /// </summary>
        public const string CONNECTION = "Connection";

        /// <summary>
        /// The system
        /// </summary>
        public const string SYSTEM = "System";

        /// <summary>
        /// The license web service
        /// </summary>
        public const string LICENSING = "Licensing";

        /// <summary>
        /// The profile manager
        /// </summary>
        public const string PROFILING = "Profiling";

        /// <summary>
        /// The ticketing system
        /// </summary>
        public const string TICKETING = "Ticketing";

        /// <summary>
        /// The configuration
        /// </summary>
        public const string CONFIGURATION = "Configuration";

        /// <summary>
        /// The SNMP protocol
        /// </summary>
        public const string PROTOCOL = "Protocol";
    }

    /// <summary>
    /// A list of error codes used within the EA application
    /// </summary>
    public class ErrorCodes
    {
        /// <summary>
        /// An general, uncategorized error code
        /// </summary>
        public const int GeneralError = -1;
        /// <summary>
        /// Indicates "no error"
        /// </summary>
        public const int OK = 0;

        /// <summary>
        /// Returns a description for an error code
        /// </summary>
        /// <param name="nErrorCode">
        /// The code
        /// </param>
        /// <returns>A description string</returns>
        public static string ErrorCodeToString(int nErrorCode)
        {
            // Looks up the constant whose value equals the code and returns its field info. The
            // readable text is built from that field's name, so renaming a constant changes the
            // description that callers get.
            FieldInfo fi = DefinitionHelper.FindConstantByValue(typeof(ErrorCodes), nErrorCode);
            // A code with no matching constant falls through and gets an empty string.
            if (fi != null)
            {
                // split camel case
                StringBuilder sb = new StringBuilder(); 
                // Starts as true so that a capital right after the first letter is copied as-is.
                // This keeps leading acronyms intact, so "DBOpened" stays "DBOpened".
                bool wasUpper = true;
                // Only the member name is used, never its enclosing class. Codes in different
                // groups with the same name therefore read the same, for example every
                // "ConnectionError".
                string fieldName = fi.Name;

                // Handles one character per pass. A space goes in only where a capital follows a
                // lowercase letter.
                for (int i = 0; i < fieldName.Length; i++)
                {
                    // The first letter is always upper case, even if the constant name starts
                    // lower case.
                    if (i == 0) sb.Append(fieldName.Substring(0, 1).ToUpper()); // capitalize first letter
                    else if (char.IsUpper(fieldName[i]))
                    {
                        // Only a capital that ends a lowercase run starts a new word. Capitals in
                        // a row count as one acronym and are copied unchanged.
                        if (!wasUpper)
                        {
                            // Word break: "ModuleLoadError" becomes "Module load error". Every
                            // word after the first is lowercased, so "ServiceStarted" reads
                            // "Service started".
                            sb.Append(" ");
                            // The new word's capital is lowercased. Any capitals right after it
                            // stay upper, because wasUpper is now true: "TCPSessionOpened" gives
                            // "TCPSession opened".
                            sb.Append(fieldName.Substring(i, 1).ToLower());
                            // Marks a run of capitals so the next capital in it is not split off.
                            wasUpper = true;
                        }
                        else sb.Append(fieldName[i]);
                    }
                    else
                    {
                        // A lowercase letter or a non-letter (digit, underscore) ends the run of
                        // capitals. The next capital will then start a new word.
                        wasUpper = false;
                        // Lowercase characters and digits are copied unchanged.
                        sb.Append(fieldName[i]);
                    }
                }


                // Example: "TooManyDatabaseErrors" returns "Too many database errors".
                return sb.ToString();
            }
            // Callers cannot tell an unknown code from a constant with an empty name by the result
            // alone, so treat "" as "no description".
            return "";
        }

        /// <summary>
        /// Database errors
        /// </summary>
        public class Database
        {
            /// <summary>
            /// Sucessfully opened the connection to the database.
            /// </summary>
            public const int DBOpened = 1000;

            /// <summary>
            /// A general database exception occurred
            /// </summary>
            public const int DBException = 1001;

            /// <summary>
            /// Opening the database connection failed.
            /// </summary>
            public const int DBOpenError = 1002;

            /// <summary>
            /// Value got truncated when writing to the database.
            /// </summary>
            public const int DBValueTruncated = 1003;
        }

        /// <summary>
        /// MSMQ subsystem errors
        /// </summary>
        public class MSMQ
        {
            /// <summary>
            /// The connection to MSMQ could not be established
            /// (because of a system error)
            /// </summary>
            public const int ConnectError = 2000;

            /// <summary>
            /// 	Failed to retrieve a message from MSMQ.
            /// </summary>
            public const int ReadError = 2001;

            /// <summary>
            /// Couldn't write to MSMQ
            /// </summary>
            public const int WriteError = 2002;
        }

        /// <summary>
        /// License subsystem errors
        /// </summary>
        public class License
        {
            /// <summary>
            /// There is a licensed edition found.
            /// </summary>
            public const int LicensedEdition = 3000;

            /// <summary>
            /// Did not find any Email Alert product edition in the license file.
            /// </summary>
            public const int NoLicense = 3001;

            /// <summary>
            /// The maximum number of recipients licensed is reached.
            /// </summary>
            public const int NoMoreRecipients = 3002;

            /// <summary>
            /// The number of licensed recipients is near its limit.
            /// </summary>
            public const int SubscribersLeft = 3003;

            /// <summary>
            /// There are no more subscribers available
            /// </summary>
            public const int NoSubscribersLeft = 3004;

            /// <summary>
            /// The license throughput has been exceeded.
            /// </summary>
            public const int ThroughputThrottled = 3005;

            /// <summary>
            /// The media type for this message is not licensed.
            /// </summary>
            public const int MediaTypeNotLicensed = 3006;
            
            /// <summary>
            /// The alert policies were deactivated because the license does not allow them.
            /// </summary>
            public const int AlertPoliciesDeactivated = 3010;

            /// <summary>
            /// The remote action policies were deactivated because the license does not allow them.
            /// </summary>
            public const int RemoteActionPoliciesDeactivated = 3011;

            /// <summary>
            /// The number of alerts in the journal was reduced.
            /// </summary>
            public const int JournalReduced = 3012;
        }

        /// <summary>
        /// Modules subsystem errors
        /// </summary>
        public class Modules
        {
            /// <summary>
            /// Loading the module succeeded.
            /// </summary>
            public const int ModuleLoaded = 4000;

            /// <summary>
            /// The component could not be loaded.
            /// </summary>
            public const int ModuleLoadError = 4001;

            /// <summary>
            /// The component could not be initialized.
            /// </summary>
            public const int ModuleInitError = 4002;

            /// <summary>
            /// The component was started
            /// </summary>
            public const int ModuleStarted = 4003;

            /// <summary>
            /// The component was stopped.
            /// </summary>
            public const int ModuleStopped = 4004;

            /// <summary>
            /// The component could not be stopped.
            /// </summary>
            public const int ModuleStopError = 4005;

            /// <summary>
            /// An internal component (Queue, Logfile...) could not be initialized.
            /// </summary>
            public const int InternalComponentInitError = 4010;

            /// <summary>
            /// This module is not licensed.
            /// </summary>
            public const int ModuleNotLicensed = 4011;

            /// <summary>
            /// The configuration file contains unrecognized modules.
            /// </summary>
            public const int ModuleInvalid = 4012;

            /// <summary>
            /// Unspecified configuration error.
            /// </summary>
            public const int ConfigError = 4100;

            /// <summary>
            /// The configuration file could not be loaded.
            /// </summary>
            public const int ConfigLoadError = 4101;

            /// <summary>
            /// Saving the configuration to file failed.
            /// </summary>
            public const int ConfigSaveError = 4102;

            /// <summary>
            /// The service was successfully started.
            /// </summary>
            public const int ServiceStarted = 4200;

            /// <summary>
            /// The service was stopped.
            /// </summary>
            public const int ServiceStopped = 4201;

            /// <summary>
            /// The service could not be initialized.
            /// </summary>
            public const int ServiceInitError = 4202;

            /// <summary>
            /// Unable to stop the service
            /// </summary>
            public const int ServiceStopError = 4203;
            /// <summary>
            /// The status of the service has changed
            /// </summary>
            public const int ServiceStatusChanged = 4300;
        }

        /// <summary>
        /// Profiles subsystem errors
        /// </summary>
        public class Profiles
        {
            /// <summary>
            /// Deleting all unlicensed profiles.
            /// </summary>
            public const int DeleteUnlicensedProfiles = 5000;

            /// <summary>
            /// An error occurred while freeing licensed profiles.
            /// </summary>
            public const int DeleteUnlicensedProfilesError = 5001;

            /// <summary>
            /// Deactivating all profiles that are not configured to run in the standard config.
            /// </summary>
            public const int DeactivateUnlicensedProfiles = 5002;

            /// <summary>
            /// The profile is not active.
            /// </summary>
            public const int ProfileInactive = 5010;

            /// <summary>
            /// The profile was not found
            /// </summary>
            public const int ProfileNotFound = 5011;

            /// <summary>
            /// The password was incorrect
            /// </summary>
            public const int InvalidPassword = 5012;

            /// <summary>
            /// Access to this Email Alert system is denied because of license violations.
            /// </summary>
            public const int AccessDenied = 5100;

            /// <summary>
            /// The profile does not have enough credits for this message.
            /// </summary>
            public const int NoMoreCredits = 5101;

            /// <summary>
            /// The profile does not support the interface used.
            /// </summary>
            public const int InterfaceNotAllowed = 5102;

            /// <summary>
            /// The profile does not allow sending messages from this application.
            /// </summary>
            public const int ApplicationNotAllowed = 5103;

            /// <summary>
            /// The profile is not allowed to use the short ID.
            /// </summary>
            public const int ShortIDNotAllowed = 5104;

            /// <summary>
            /// The profile is not allowed to use the sender address of this message.
            /// </summary>
            public const int SenderNotAllowed = 5105;

            /// <summary>
            /// The configured throughput of the profile has been exceeded.
            /// </summary>
            public const int ThroughputExceeded = 5106;

            /// <summary>
            /// The profile is not allowed to send to this recipient.
            /// </summary>
            public const int RecipientNotAllowed = 5107;

            /// <summary>
            /// A new user profile was created.
            /// </summary>
            public const int Created = 5200;

            /// <summary>
            /// A user profile was modified.
            /// </summary>
            public const int Modified = 5201;

            /// <summary>
            /// The profile has logged on successfully.
            /// </summary>
            public const int LoggedOn = 5202;

            /// <summary>
            /// Loading a single tenant failed
            /// </summary>
            public const int TenantLoadingFailed = 5301;

            /// <summary>
            /// Failed to assign a tenant to a user
            /// </summary>
            public const int TenantAssignmentFailed = 5302;

            /// <summary>
            /// Failed to remove the tenant assignment from a user
            /// </summary>
            public const int TenantUnassignmentFailed = 5303;

            /// <summary>
            /// Started an integrity check of the tenants
            /// </summary>
            public const int TenantsIntegrityCheckStarted = 5306;

            /// <summary>
            /// Completed an integrity check of the tenants (see event messages and results for details)
            /// </summary>
            public const int TenantsIntegrityCheckCompleted = 5307;

            /// <summary>
            /// An integrity check of the tenants was aborted (this happens if an admin performs a non-permitted action under a non-default tenant configuration, f.i. import users without tenant assignments while tenants are configured)
            /// </summary>
            public const int TenantsIntegrityCheckAborted = 5308;

            /// <summary>
            /// Could not perform an integrity check of the tenants
            /// </summary>
            public const int TenantsIntegrityCheckFailed = 5309;

            /// <summary>
            /// Found an integrity issue in the users' tenants
            /// </summary>
            public const int TenantInconsistency = 5310;
        }

        /// <summary>
        /// RemoteActions errors
        /// </summary>
        public class RemoteActions
        {
            /// <summary>
            /// Invoking a remote action started
            /// </summary>
            public const int JobExecutionStarted = 6000;

            /// <summary>
            /// A remote action job has been executed
            /// </summary>
            public const int JobExecuted = 6001;

            /// <summary>
            /// A remote action job has been created and placed for execution
            /// </summary>
            public const int JobCreated = 6002;

            /// <summary>
            /// Failed to create a remote action job for execution
            /// </summary>
            public const int JobCreationError = 6003;
        }

        /// <summary>
        /// Ticketing subsystem
        /// </summary>
        public class Ticketing
        {
            /// <summary>
            /// The ticket was opened.
            /// </summary>
            public const int TicketOpened = 7000;

            /// <summary>
            /// The ticket was accepted by one of the ticket members.
            /// </summary>
            public const int TicketAccepted = 7001;

            /// <summary>
            /// The ticket was declined by one of the ticket members.
            /// </summary>
            public const int TicketDeclined = 7002;

            /// <summary>
            /// The ticket was closed.
            /// </summary>
            public const int TicketClosed = 7003;

            /// <summary>
            /// The ticket was unanswered
            /// </summary>
            public const int TicketUnanswered = 7004;

            /// <summary>
            /// The ticket has responded with an error.
            /// </summary>
            public const int TicketError = 7005;

            /// <summary>
            /// The ticket has failed and delivery is stopped.
            /// </summary>
            public const int TicketFailed = 7006;

            /// <summary>
            /// The ticket was canceled by the user
            /// </summary>
            public const int TicketCanceled = 7007;

            /// <summary>
            /// The ticket was forwarded by one of the ticket members
            /// </summary>
            public const int TicketForwarded = 7008;

            /// <summary>
            /// A duplicate alert event was received and dismissed.
            /// </summary>
            public const int DuplicateAlert = 7010;

            /// <summary>
            /// An ORS module has handled a response.
            /// </summary>
            public const int AlertResponseHandled = 7020;

            /// <summary>
            /// An ORS module could not handle a response.
            /// </summary>
            public const int AlertResponseHandlingError = 7021;

            /// <summary>
            /// The alert was delayed by at least two minutes.
            /// </summary>
            public const int AlertDelayed = 7030;

            /// <summary>
            /// Delaying an alert failed.
            /// </summary>
            public const int AlertDelayingError = 7031;

            /// <summary>
            /// Delaying an alert was aborted because some other policy has overridden the delay (e.g. closed the alert).
            /// </summary>
            public const int AlertDelayingAborted = 7032;

            /// <summary>
            /// Execution of a flood policy begins.
            /// </summary>
            public const int FloodBegin = 7040;

            /// <summary>
            /// Executes a flood policy for the next matching event.
            /// </summary>
            public const int FloodNextMessage = 7041;

            /// <summary>
            /// Execution of a flood policy ended. Either no alerts were closed or the policy was aborted.
            /// </summary>
            public const int FloodEnd = 7042;
        }

        /// <summary>
        /// Application subsystem errors
        /// </summary>
        public class Application
        {
            /// <summary>
            /// A previously failed message will now be resend.
            /// </summary>
            public const int ResendMessage = 8000;

            /// <summary>
            /// Starting to load messages from the shortfall database.
            /// </summary>
            public const int LoadQueuedMessagesStarted = 8010;

            /// <summary>
            /// Finished loading messages from the shortfall database
            /// </summary>
            public const int LoadQueuedMessagesFinished = 8011;

            /// <summary>
            /// The SF table is healthy (not overly full)
            /// </summary>
            public const int SFTableOK = 8020;

            /// <summary>
            /// The SF table holds to many queued messages (could not move anything from there, sender service is inactive)
            /// </summary>
            public const int SFTableTooFull = 8021;

            /// <summary>
            /// Couldn't find a file specified within a policy.
            /// </summary>
            public const int ReadFileError = 8030;

            /// <summary>
            /// A policy rule matched an incoming event
            /// </summary>
            public const int RuleApplied = 8100;

            /// <summary>
            /// Some new rules have been loaded.
            /// </summary>
            public const int NewRulesAdded = 8101;

            /// <summary>
            /// 	Failed to apply an incoming event to a rule.
            /// </summary>
            public const int RuleApplyFailed = 8102;

            /// <summary>
            /// 	Rule took no action because of a duplicate in the event queue.
            /// </summary>
            public const int DuplicateEvent = 8103;

            /// <summary>
            /// Didn't check alert policies because the target team was in maintenance.
            /// </summary>
            public const int PolicyInMaintenance = 8104;

            /// <summary>
            /// A rule for a system event was executed
            /// </summary>
            public const int RuleAppliedForSystemEvent = 8105;

            /// <summary>
            /// A previously executed policy was reset, because otherwise it wouldn't run again
            /// </summary>
            public const int PreviouslyExecutedPolicyReset = 8106;

            /// <summary>
            /// The service routes for the module and team were added.
            /// </summary>
            public const int ServiceRoutesAdded = 8200;

            /// <summary>
            /// Couldn't add the service routes
            /// </summary>
            public const int ServiceRoutesAddFailed = 8201;

            /// <summary>
            /// The service routes for the module and team were deleted
            /// </summary>
            public const int ServiceRoutesDeleted = 8202;

            /// <summary>
            /// Couldn't delete the service routes
            /// </summary>
            public const int ServiceRoutesDeleteFailed = 8203;

            /// <summary>
            /// Couldn't run action after installation
            /// </summary>
            public const int InstallActionFailed = 8230;

            /// <summary>
            /// Couldn't run action after deinstallation
            /// </summary>
            public const int UninstallActionFailed = 8231;
            /// <summary>
            /// Loading services failed.
            /// </summary>
            public const int ServiceLoadingFailed = 8240;
            /// <summary>
            /// /// Creating an service failed.
            /// </summary>
            public const int ServiceCreationFailed = 8241;
            /// <summary>
            /// /// Copying an service failed.
            /// </summary>
            public const int ServiceCopyFailed = 8242;
            /// <summary>
            /// Starting an service failed.
            /// </summary>
            public const int ServiceStartFailed = 8243;
            /// <summary>
            /// Stopping an service failed.
            /// </summary>
            public const int ServiceStopFailed = 8244;
            /// <summary>
            /// Updating an service failed.
            /// </summary>
            public const int ServiceUpdateFailed = 8245;
            /// <summary>
            /// Deleting an service failed.
            /// </summary>
            public const int ServiceDeletingFailed = 8246;
            /// <summary>
            /// Loading templates failed.
            /// </summary>
            public const int TemplateLoadingFailed = 8250;
            /// <summary>
            /// Creating a template failed.
            /// </summary>
            public const int TemplateCreationFailed = 8251;
            /// <summary>
            /// Deleting a workflow failed.
            /// </summary>
            public const int WorkflowDeletingFailed = 8260;
            /// <summary>
            /// Workflow codes come in two sets of four. 8300–8303 are for the primary workflow
            /// instance, and 8304–8307 are for workflows in general, so each outcome sits 4 above
            /// its primary counterpart.
            /// </summary>
            public const int PrimaryWorkflowInstanceStarted = 8300;
            /// <summary>
            /// Reads "Primary workflow instance completed" through ErrorCodeToString.
            /// </summary>
            public const int PrimaryWorkflowInstanceCompleted = 8301;
            /// <summary>
            /// Reads "Primary workflow execution error"; its general counterpart is 8306.
            /// </summary>
            public const int PrimaryWorkflowExecutionError = 8302;
            /// <summary>
            /// Reads "Primary workflow instance unexpected terminated"; its general counterpart is
            /// 8307.
            /// </summary>
            public const int PrimaryWorkflowInstanceUnexpectedTerminated = 8303;
            /// <summary>
            /// 8304 marks a workflow started by an incoming message, in place of the "started" slot
            /// of the primary set.
            /// </summary>
            public const int WorkflowTriggeredByMessage = 8304;
            /// <summary>
            /// General counterpart of 8301.
            /// </summary>
            public const int WorkflowInstanceCompleted = 8305;
            /// <summary>
            /// General counterpart of 8302.
            /// </summary>
            public const int WorkflowExecutionError = 8306;
            /// <summary>
            /// General counterpart of 8303.
            /// </summary>
            public const int WorkflowInstanceUnexpectedTerminated = 8307;
            /// <summary>
            /// An external status change was detected.
            /// </summary>
            public const int ExternalStatusChange = 8500;
        }

        /// <summary>
        /// System subsystem messages.
        /// </summary>
        public class System
        {
            /// <summary>
            /// Getting the last message index from database failed.
            /// </summary>
            public const int GetLastMessageIndexFromDBError = 9001;

            /// <summary>
            /// Writing to the NT event log failed.
            /// </summary>
            public const int WriteToEventLogError = 9002;

            /// <summary>
            /// All essential services are being started up.
            /// </summary>
            public const int CoreServicesStarting = 9010;

            /// <summary>
            /// All essential services of the EA application have been launched.
            /// </summary>
            public const int CoreServicesStarted = 9011;

            /// <summary>
            /// Shutting down all essential core services.
            /// </summary>
            public const int CoreServicesStopping = 9012;

            /// <summary>
            /// All core services have been shut down.
            /// </summary>
            public const int CoreServicesStopped = 9013;

            /// <summary>
            /// The main application instance logged off and a trial instance was created.
            /// </summary>
            public const int FatalErrorInvalidInstance = 9014;

            /// <summary>
            /// The free memory of the system is very low! 
            /// </summary>
            public const int FreeSystemMemoryLow = 9015;

            /// <summary>
            /// Free space on the disk (F:) is very low and may cause Email Alert to go down. 
            /// </summary>
            public const int FreeDiskSpaceLow = 9016;

            /// <summary>
            /// The free space in the database is very low and may cause Email Alert to go down.
            /// </summary>
            public const int FreeDatabaseSpaceLow = 9017;

            /// <summary>
            /// Too many errors when writing to the database.
            /// </summary>
            public const int TooManyDatabaseErrors = 9018;

            /// <summary>
            /// The trial license expires.
            /// </summary>
            public const int TrialLicenseExpires = 9020;

            /// <summary>
            /// The time that new event messages needed to arrive into the Email Alert queue increased greatly.
            /// </summary>
            public const int MessageQueueTimeTooHigh = 9030;
        }

        /// <summary>
        /// Messaging subsystem
        /// </summary>
        public class Messaging
        {
            /// <summary>
            /// 18 ------------------ Messaging errors ------------------------------------
            /// The message received was networking noise
            /// </summary>
            public const int InvalidMessageReceived = 10000;

            /// <summary>
            /// The message is not supported at all (by any module).
            /// </summary>
            public const int MessageTypeNotSupported = 10001;

            /// <summary>
            /// Cretion of this message type failed.
            /// </summary>
            public const int MessageCreationError = 10002;

            /// <summary>
            /// 	A parameter supplied to create a message was wrong. ParameterName was omitted for a parameter, the type did not match or the value was out of range.
            /// </summary>
            public const int InvalidMessageParameter = 10003;

            /// <summary>
            /// The message already expired and will not be delivered.
            /// </summary>
            public const int MessageExpired = 10004;

            /// <summary>
            /// The service ID from the message does not exist.
            /// </summary>
            public const int ServiceInvalid = 10010;

            /// <summary>
            /// 	The service ID from the message is not active and can send nothing.
            /// </summary>
            public const int ServiceInactive = 10011;

            /// <summary>
            /// The destination module (given in the XML message) does not exists.
            /// </summary>
            public const int ModuleInvalid = 10012;

            /// <summary>
            /// Sits in the 10010 range with the other invalid-target codes from the XML message. It
            /// reads "Category invalid".
            /// </summary>
            public const int CategoryInvalid = 10014;

            /// <summary>
            /// The command send to Email Alert did execute successfully.
            /// </summary>
            public const int CommandExecuted = 10100;

            /// <summary>
            /// The command can not be processed by the destination module.
            /// </summary>
            public const int CommandNotSupported = 10101;

            /// <summary>
            /// The command was valid, but failed for some reason.
            /// </summary>
            public const int CommandFailed = 10102;

            /// <summary>
            /// 	A parameter supplied to the command was wrong. ParameterName was omitted for a parameter or the type did not match.
            /// </summary>
            public const int CommandInvalidParameter = 10103;

            /// <summary>
            /// The message could not be splitted (because it is too big for example) and may fail.
            /// </summary>
            public const int SplittingError = 10200;

            /// <summary>
            /// A message part could not be assigned to its other parts.
            /// </summary>
            public const int ReassemblingError = 10201;

            /// <summary>
            /// 	The parts of incomplete message have been removed because they were out of date.
            /// </summary>
            public const int RemoveBufferedParts = 10202;

            /// <summary>
            /// An error occurred during Fraud detection.
            /// </summary>
            public const int FraudDetectionError = 10210;

            /// <summary>
            /// The fraud detection check could not be made, because the Fraud Detection system did not respond.
            /// </summary>
            public const int FraudRequestTimeout = 10211;

            /// <summary>
            /// The message is recognized as SPAM and dismissed.
            /// </summary>
            public const int FraudRejectMessage = 10212;

            /// <summary>
            /// A delivery report was received, but no related message was found.
            /// </summary>
            public const int DeliveryReportNoMatch = 10220;

            /// <summary>
            /// A read report was received, but no related message was found.
            /// </summary>
            public const int ReadReportNoMatch = 10221;

            /// <summary>
            /// No delivery report has been received and the message times out.
            /// </summary>
            public const int DeliveryResponseTimeout = 10222;

            /// <summary>
            /// The message could not be transmitted because of a network timeout.
            /// </summary>
            public const int TransmisionTimeout = 10230;

            /// <summary>
            /// 	The recipient did not respond. The message will be resend.
            /// </summary>
            public const int UserResponseTimeout = 10231;

            /// <summary>
            /// Delivering an alert message to a user succeeded.
            /// </summary>
            public const int SendMessageToUserSuccess = 10300;

            /// <summary>
            /// 	Send a direct message to a user failed.
            /// </summary>
            public const int SendMessageToUserError = 10301;

            /// <summary>
            /// Recipients from a group were added to the message.
            /// </summary>
            public const int SendMessageToGroupSuccess = 10310;

            /// <summary>
            /// 	Send a message to a group failed.
            /// </summary>
            public const int SendMessageToGroupError = 10311;

            /// <summary>
            /// 	The group is not in schedule.
            /// </summary>
            public const int GroupNotInSchedule = 10312;

            /// <summary>
            /// Recipients from an escalation were added to the message.
            /// </summary>
            public const int SendMessageToEscalationSuccess = 10320;

            /// <summary>
            /// 	Send message to escalation failed.
            /// </summary>
            public const int SendMessageToEscalationError = 10321;

            /// <summary>
            /// 	The escalation is not in schedule.
            /// </summary>
            public const int EscalationNotInSchedule = 10322;

            /// <summary>
            /// 	Creating escalation alerts failed.
            /// </summary>
            public const int AddingAlertNotificationsError = 10323;

            /// <summary>
            /// 	The people who are on call were added to the message.
            /// </summary>
            public const int SendMessageToOnCallSuccess = 10330;

            /// <summary>
            /// 	Send a message to the people who are on call failed.
            /// </summary>
            public const int SendMessageToOnCallError = 10331;

            /// <summary>
            /// 	No on call plan found (no-one is on call).
            /// </summary>
            public const int NoOnCallPlan = 10332;

            /// <summary>
            /// No user found in the on call schedule.
            /// </summary>
            public const int NoUserInOnCallSchedule = 10333;

            /// <summary>
            /// 	A team was not allowed to be on call (on call times).
            /// </summary>
            public const int TeamNotInOnCallTimes = 10334;

            /// <summary>
            /// 	Checking on call times failed.
            /// </summary>
            public const int TeamOnCallTimeCheckError = 10335;

            /// <summary>
            /// A team is not in its business hours.
            /// </summary>
            public const int TeamNotInBusinessHours = 10340;

            /// <summary>
            /// Checking business hours failed.
            /// </summary>
            public const int TeamBusinessHoursCheckError = 10341;

            /// <summary>
            /// A team is not allowed to be outside its business hours.
            /// </summary>
            public const int TeamNotOutsideBusinessHours = 10342;

            /// <summary>
            /// The specified CloudTeam received a message.
            /// </summary>
            public const int SendMessageToCloudTeamSuccess = 10350;

            /// <summary>
            /// Sending alerts to a CloudTeam failed.
            /// </summary>
            public const int SendMessageToCloudTeamError = 10351;

            /// <summary>
            /// Establishing a RAS connection to a GSM provider is started.
            /// </summary>
            public const int RasConnecting = 11000;

            /// <summary>
            /// 	Establishing a RAS connection to a GSM provider failed.
            /// </summary>
            public const int RasConnectError = 11001;

            /// <summary>
            /// 	A RAS connection to a GSM provider was established succesfully.
            /// </summary>
            public const int RasConnected = 11002;

            /// <summary>
            /// 	A RAS connection to a GSM provider was disconnected.
            /// </summary>
            public const int RasDisconnected = 11003;

            /// <summary>
            /// 	Disconnecting a RAS connection failed.
            /// </summary>
            public const int RasDisconnectError = 11004;

            /// <summary>
            /// 	Connection (server/client) has been established.
            /// </summary>
            public const int SocketConnected = 11010;

            /// <summary>
            /// 	Connection could not be established.
            /// </summary>
            public const int SocketConnectError = 11011;

            /// <summary>
            /// 	The socket was closed.
            /// </summary>
            public const int SocketClosed = 11012;

            /// <summary>
            /// 	The Email Alert server is listening on the specified port.
            /// </summary>
            public const int SocketListening = 11013;

            /// <summary>
            /// 	Initializing the RAW socket failed.
            /// </summary>
            public const int SocketInitError = 11014;

            /// <summary>
            /// The client has accepted the connection.
            /// </summary>
            public const int SocketAccepted = 11015;

            /// <summary>
            /// 	The peer (client) has disconnected.
            /// </summary>
            public const int SocketClientDisconnected = 11016;

            /// <summary>
            /// 	A SMPP session has been bound successfully.
            /// </summary>
            public const int ProtocolConnected = 11020;

            /// <summary>
            /// Connecting SMPP session failed.
            /// </summary>
            public const int ProtocolConnectError = 11021;

            /// <summary>
            /// 	SMPP session has been unbound.
            /// </summary>
            public const int ProtocolClosed = 11022;

            /// <summary>
            /// The modem has connected.
            /// </summary>
            public const int ModemConnected = 11030;

            /// <summary>
            /// 	Connecting the modem has failed.
            /// </summary>
            public const int ModemConnectError = 11031;

            /// <summary>
            /// Disconnected from the modem.
            /// </summary>
            public const int ModemDisconnected = 11032;

            /// <summary>
            /// Wrong PIN wad configured.
            /// </summary>
            public const int ModemWrongPin = 11033;

            /// <summary>
            /// Checking the modem PIN failed.
            /// </summary>
            public const int ModemPinError = 11034;

            /// <summary>
            /// Initializing the modem failed.
            /// </summary>
            public const int ModemInitError = 11035;

            /// <summary>
            /// No GPRS available in this region.
            /// </summary>
            public const int ModemNoGprs = 11036;

            /// <summary>
            /// Successfully logged into the SMPP server
            /// </summary>
            public const int SessionOpened = 11100;

            /// <summary>
            /// 	Error occurred while opening a session with the SMPP server
            /// </summary>
            public const int SessionOpenError = 11101;

            /// <summary>
            /// 	The session with the SMPP server has closed.
            /// </summary>
            public const int SessionClosed = 11102;

            /// <summary>
            /// Successfully opened a TCP session with the TCP server
            /// </summary>
            public const int TCPSessionOpened = 11110;

            /// <summary>
            /// 	Error occurred while opening a TCP session with the TCP server
            /// </summary>
            public const int TCPSessionOpenError = 11111;

            /// <summary>
            /// 	The TCP session has closed.
            /// </summary>
            public const int TCPSessionClosed = 11112;

            /// <summary>
            /// The call was halted by the interface
            /// </summary>
            public const int CallDroped = 11120;

            /// <summary>
            /// The call was not answered within the timeout period.
            /// </summary>
            public const int CallPickupTimeout = 11121;

            /// <summary>
            /// A general connection error has occured
            /// </summary>
            public const int ConnectionError = 11150;

            /// <summary>
            /// The connection to some endpoint (server) has ended with a timeout.
            /// </summary>
            public const int ConnectionTimeout = 11151;

            /// <summary>
            /// A message was received form an external interface.
            /// </summary>
            public const int MessageReceived = 12000;

            /// <summary>
            /// Invalid data was received that could not be interpreted.
            /// </summary>
            public const int InvalidDataReceived = 12001;

            /// <summary>
            /// Processing the received asynchronous message failed.
            /// </summary>
            public const int ReceivedMessageProcessingFailed = 12002;

            /// <summary>
            /// An unexpected error occurred while receiving.
            /// </summary>
            public const int ReceiveError = 12003;

            /// <summary>
            /// Receiving messages via this interface is not allowed.
            /// </summary>
            public const int ReceivingDisabled = 12004;

            /// <summary>
            /// Receiving MMS messages via this interface is not allowed.
            /// </summary>
            public const int MMSDisabled = 12005;

            /// <summary>
            /// Timeout waiting for a bind response (from some server).
            /// </summary>
            public const int BindResponseTimeout = 12010;

            /// <summary>
            /// Unexpected bind response (from some client).
            /// </summary>
            public const int BindIncorrect = 12011;

            /// <summary>
            /// A client is binding to the server (return code OK was send).
            /// </summary>
            public const int BindReceived = 12012;

            /// <summary>
            /// A client was binding twice: the first unbinding it.
            /// </summary>
            public const int BindReceivedTwice = 12013;

            /// <summary>
            /// A client has unbound voluntarily.
            /// </summary>
            public const int UnbindReceived = 12014;

            /// <summary>
            /// A negative response from the receiving modem/server/provider
            /// </summary>
            public const int NackReceived = 12015;

            /// <summary>
            /// Login to some server succeeded.
            /// </summary>
            public const int LogOnSuccess = 12100;

            /// <summary>
            /// 	Login error occurred while connecting to a server.
            /// </summary>
            public const int LogOnFailed = 12101;

            /// <summary>
            /// Logon is being verified.
            /// </summary>
            public const int CheckLogon = 12102;

            /// <summary>
            /// 	Transmission of sending a message failed because of throttling
            /// </summary>
            public const int ThrottlingError = 12200;

            /// <summary>
            /// 	Transmission of sending a message failed
            /// </summary>
            public const int TransmissionError = 12201;

            /// <summary>
            /// 	Fetching message status from the server
            /// </summary>
            public const int QueryMsgStatus = 12202;

            /// <summary>
            /// 	Fetching messages from the server
            /// </summary>
            public const int FetchMessages = 12203;

            /// <summary>
            /// 	Removing (deleting) messages from the remote server
            /// </summary>
            public const int DeleteMessages = 12204;

            /// <summary>
            /// 	Transmission of sending a message failed.
            /// </summary>
            public const int DeliveryTransmissionError = 12205;

            /// <summary>
            /// The Email Alert service was occupied at time of receiving a message (throttling).
            /// </summary>
            public const int RejectInboundBecauseBusy = 12206;
        }

        /// <summary>
        /// OPC subsystem errors
        /// </summary>
        public class OPC
        {
            /// <summary>
            /// The connection to a OPC server could not be established.
            /// </summary>
            public const int ConnectionError = 13001;

            /// <summary>
            /// Subscribing to an OPC item failed.
            /// </summary>
            public const int SubscriptionError = 13002;

            /// <summary>
            /// 	Failed to refresh the refresh items of a subscription.
            /// </summary>
            public const int RefreshError = 13004;

            /// <summary>
            /// 	Failed to read the value of a single item.
            /// </summary>
            public const int ReadError = 13005;
        }

        /// <summary>
        /// SNMP protocol subsystem errors
        /// </summary>
        public class SNMP
        {
            /// <summary>
            /// 18 ------------------ SNMP Errors -------------------------------
            /// An general SNMP error occurred.
            /// </summary>
            public const int SnmpError = 14000;

            /// <summary>
            /// The SNMP component could not be initiated.
            /// </summary>
            public const int AgentInitError = 14010;

            /// <summary>
            /// 	Fatal error while shutting down the SNMP agent.
            /// </summary>
            public const int AgentStopError = 14011;

            /// <summary>
            /// 	Error occurred while reading variables.
            /// </summary>
            public const int DataReadError = 14020;

            /// <summary>
            /// 	Error occurred while reading the EventDB.
            /// </summary>
            public const int DatabaseReadError = 14021;

            /// <summary>
            /// 	Error occurred while reading from file.
            /// </summary>
            public const int FileReadError = 14022;

            /// <summary>
            /// 	Error occurred while reading the EventLog.
            /// </summary>
            public const int EventLogReadError = 14023;

            /// <summary>
            /// 	Error writing variables.
            /// </summary>
            public const int DataWriteError = 14030;

            /// <summary>
            /// 	Error while writing the EventDB.
            /// </summary>
            public const int DatabaseWriteError = 14031;

            /// <summary>
            /// 	Error writing to file.
            /// </summary>
            public const int FileWriteError = 14032;

            /// <summary>
            /// 	Failed to process a request.
            /// </summary>
            public const int RequestError = 14040;

            /// <summary>
            /// 	Error while sending a trap.
            /// </summary>
            public const int TrapError = 14050;

            /// <summary>
            /// 	Unrecognized SNMP event.
            /// </summary>
            public const int EventMessageError = 14060;
        }

        /// <summary>
        /// WebPortal errors
        /// </summary>
        public class WebPortal
        {
            /// <summary>
            /// An unexpected error occurred within the WebPortal
            /// </summary>
            public const int UnexpectedWebPortalError = 15000;

            /// <summary>
            /// Error while using the auto provisioning service
            /// </summary>
            public const int ErrorAutoProvisioningService = 15001;
        }

        /// <summary>
        /// Errors for the Active Directory Management Service Module
        /// </summary>
        public class ActiveDirectory
        {
            /// <summary>
            /// Account synchronization failed with an unhandled exception.
            /// </summary>
            public const int GeneralError = 16000;

            /// <summary>
            /// An IIS error occurred. 
            /// </summary>
            public const int IISError = 16001;

            /// <summary>
            /// Some action(s) for the synchronized user were skipped.
            /// </summary>
            public const int ActionsSkipped = 16010;

            /// <summary>
            /// The amount of CALs available on your AD server has been reached.
            /// </summary>
            public const int CALLimitReached = 16020;

            /// <summary>
            /// One or more phone numbers are no valid numbers. 
            /// </summary>
            public const int InvalidPhoneNumbers = 16030;

            /// <summary>
            /// Account synchronization summary.
            /// </summary>
            public const int SyncSummary = 16100;

            /// <summary>
            /// Account synchronization Started.
            /// </summary>
            public const int SyncStarted = 16101;

            /// <summary>
            /// Account synchronization Completed.
            /// </summary>
            public const int SyncCompleted = 16102;

            /// <summary>
            /// Some user(s) were deleted during AD synchronization.
            /// </summary>
            public const int UsersDeleted = 16200;

            /// <summary>
            /// Deletion of one or more user(s) failed due to not coming to the account synchronization process. This may impact the user's service! 
            /// </summary>
            public const int UsersDeletedCritical = 16201;

        }

        /// <summary>
        /// Errors for the Log file cleaner module
        /// </summary>
        public class LogFileCleaner
        {
            /// <summary>
            /// Log file cleanup failed due to unknown error
            /// </summary>
            public const int GeneralError = 17000;

            /// <summary>
            /// Insufficient Local Permissions to run the Log File Cleaner
            /// </summary>
            public const int InsufficientPermissions = 17001;
            
            /// <summary>
            /// Error reading log files in directory 
            /// </summary>
            public const int FileReadError = 17002;

        }

        /// <summary>
        /// Errors for the Connector for BMC Remedy Action Request System service
        /// </summary>
        public class BMCRConnector
        {
            /// <summary>
            /// General HTTP Connection Error
            /// </summary>
            public const int ConnectionError = 18000;

            /// <summary>
            /// SSL Exception occurred 
            /// </summary>
            public const int SSLError = 18001;

            /// <summary>
            /// An HTTP request has timed out.
            /// </summary>
            public const int TimeoutError = 18002;

            /// <summary>
            /// Authentication error from BMC Remedy
            /// </summary>
            public const int AuthError = 18010;

            /// <summary>
            /// A date value has an invalid format
            /// </summary>
            public const int InvalidDateFormat = 18020;

            /// <summary>
            /// Error sending RemoteAction to BMC Remedy
            /// </summary>
            public const int RemoteActionError = 18030;

            /// <summary>
            /// An unknown SQL related error
            /// </summary>
            public const int UnknownSqlError = 18040;

            /// <summary>
            /// A BMC Remedy DB related error
            /// </summary>
            public const int DatabaseError = 18041;

            /// <summary>
            /// Version of BMC Remedy is not compatible
            /// </summary>
            public const int IncompatibleWebService = 18042;
        }

        /// <summary>
        /// Errors for the Connector for BMC Remedy Business Process Monitor service
        /// </summary>
        public class BMCBPPMConnector
        {
            /// <summary>
            /// General HTTP Connection Error
            /// </summary>
            public const int ConnectionError = 19000;

            /// <summary>
            /// Unknown Error Occured with EM Query Processor on BMC BPPM
            /// </summary>
            public const int UnknownEMQueryError = 19001;

            /// <summary>
            /// SSL Exception occurred 
            /// </summary>
            public const int SSLError = 19002;

            /// <summary>
            /// An HTTP request has timed out.
            /// </summary>
            public const int TimeoutError = 19003;

            /// <summary>
            /// Authentication error from BMC BPPM
            /// </summary>
            public const int AuthError = 19010;

            /// <summary>
            /// Error sending RemoteAction to BMC BPPM
            /// </summary>
            public const int RemoteActionError = 19030;

            /// <summary>
            /// An unknown SQL related error
            /// </summary>
            public const int UnknownSqlError = 19040;

            /// <summary>
            /// A BMC BPPM DB related error
            /// </summary>
            public const int DatabaseError = 19041;

            /// <summary>
            /// Error while processing the supplied query
            /// </summary>
            public const int InvalidQuery = 19050;
        }
    }

    /// <summary>
    /// A category for an event (used on NT servers only)
    /// </summary>
    public class EventCategory
    {
        /// <summary>
        /// Returns the ID of a event category.
        /// </summary>
        /// <param name="nErrorCode">The error index of the event</param>
        /// <returns>The ID of the category</returns>
        public static EventCategories EventCategoryFromErrorCode(int nErrorCode)
        {
            // The error code is mapped to a category by its numeric value, so a category member
            // must carry the same number as the code it stands for.
            try
            {
                // Enum.Parse accepts a numeric string and returns that value even when no member
                // of that value is named. So an unmatched code comes back as an unnamed category
                // number, not as General.
                return (EventCategories)System.Enum.Parse(typeof(EventCategories), nErrorCode.ToString());
            }
            catch
            {
                // Any parse failure falls back to General, so this method never throws.
                return EventCategories.General;
            }
        }
    }
}
