/*
 * Asks the SMS gateway over HTTP for the delivery state of one sent message and maps the reply to
 * a MessageStatusCheckResults. CheckMessageStatus sends the query through its own
 * SMSFinderHttpSender while holding a lock object supplied by the caller. It then splits the text
 * reply into key/value pairs with SMSFinderResponseParser and decides Delivered or Failed from the
 * ID, Err and Status keys. IP, Port, Username and Password can be changed after construction and
 * are read again on every check.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace Evtaria.Modules.SMSFinder
{
    public class SMSFinderHttpMessageStatusChecker : MessageStatusChecker<SMSFinderModuleMain, SMSFinderSubService>
    {
        /// <summary>
        /// Anyone who passes in the same object shares this lock, so gateway calls made under it
        /// run one at a time.
        /// </summary>
        private object m_objCommunicationLock;
        private SMSFinderHttpSender m_httpSender;
        private string m_strIP;
        private int m_iPort;
        private string m_strUsername;
        private string m_strPassword;
        
        public string IP
        {
            get { return m_strIP; }
            set { m_strIP = value; }
        }

        public int Port
        {
            get { return m_iPort; }
            set { m_iPort = value; }
        }

        public string Username
        {
            get { return m_strUsername; }
            set { m_strUsername = value; }
        }

        public string Password
        {
            get { return m_strPassword; }
            set { m_strPassword = value; }
        }

        public SMSFinderHttpMessageStatusChecker(SMSFinderSubService subService, string strIP, int iPort, string strUsername, string strPassword, object objCommunicationLock)
            : base(subService)
        {
            m_objCommunicationLock = objCommunicationLock;
            m_httpSender = new SMSFinderHttpSender(subService);
            m_strIP = strIP;
            m_iPort = iPort;
            m_strUsername = strUsername;
            m_strPassword = strPassword;
        }

        /// <summary>
        /// Some paths set no status and return the result as its constructor left it: a non-OK HTTP
        /// code, a reply that cannot be parsed, a mismatched ID, or a Status value outside the
        /// recognised ones.
        /// </summary>
        protected override MessageStatusCheckResults CheckMessageStatus(string strMessageId)
        {
            MessageStatusCheckResults checkResults = new MessageStatusCheckResults();
            HttpRequestResponse response;
            // Only the HTTP exchange is held under the lock; parsing and logging run after it is
            // released.
            lock (m_objCommunicationLock)
            {
                response = m_httpSender.QueryMessageStatus(m_strIP, m_iPort, m_strUsername, m_strPassword, strMessageId);
            }
            if (response.StatusCode == HttpStatusCode.OK)
            {
                string strError;
                Dictionary<string, string> parsedResponse = SMSFinderResponseParser.ParseResponse(response.Response, out strError);
                if (strError != null) LogError(strError);
                if (parsedResponse != null)
                {
                    if (parsedResponse.ContainsKey(SMSFinderResponseParser.KEY_ID))
                    {
                        string strIdAsRecognizedByServer = parsedResponse[SMSFinderResponseParser.KEY_ID];

                        // Both sides are trimmed because the parser splits only on colon, space
                        // and newline, so a value can still carry a trailing carriage return.
                        if (!strIdAsRecognizedByServer.Trim().Equals(strMessageId.Trim()))
                        {
                            LogErrorFormat("Queried message id returned does not match: {0} versus {1}.", strMessageId, strIdAsRecognizedByServer);
                            return checkResults;
                        }

                        // An Err key next to a matching ID counts as a failed delivery, and its
                        // value goes into the description.
                        if (parsedResponse.ContainsKey(SMSFinderResponseParser.KEY_ERR))
                        {
                            checkResults.Status = MessageStatusCheckResults.Statuses.Failed;
                            checkResults.StatusDescription = string.Format(StringTable.DELIVERY_FAILURE_ERROR_CODE, parsedResponse[SMSFinderResponseParser.KEY_ERR]);
                            return checkResults;
                        }

                        if (parsedResponse.ContainsKey(SMSFinderResponseParser.KEY_STATUS))
                        {
                            string strStatus = parsedResponse[SMSFinderResponseParser.KEY_STATUS].Trim();
                            // "0" maps to Delivered, while "1", "4", "5" and "7" map to Failed
                            // with the code in the description; any other value falls through.
                            if (strStatus.Equals("0"))
                            {
                                checkResults.Status = MessageStatusCheckResults.Statuses.Delivered;
                                return checkResults;
                            }
                            else if (strStatus.Equals("1") || strStatus.Equals("4") || strStatus.Equals("5") || strStatus.Equals("7"))
                            {
                                checkResults.Status = MessageStatusCheckResults.Statuses.Failed;
                                checkResults.StatusDescription = string.Format(StringTable.DELIVERY_FAILURE_ERROR_CODE, strStatus);
                                return checkResults;
                            }
                        }
                    }
                    else if (parsedResponse.ContainsKey(SMSFinderResponseParser.KEY_ERR))
                    {
                        LogErrorFormat("Error querying message status: {0}", parsedResponse[SMSFinderResponseParser.KEY_ERR]);
                    }
                }
            }
            return checkResults;
        }
    }
}
