/*
 * Defines the contract for clients that list, start and poll runbooks on an SCO server. In
 * SCOServiceClient2012, Initialize must come first: it stores the service root, credentials and
 * logger that every later call reads.
 */
using Evtaria.Modules.EA.RemoteActions;
using System;
using System.Collections.Generic;
using System.Net;

namespace Evtaria.Modules.SCOConnector.SCOServiceClients
{
    /// <summary>
    /// Interface for SCO clients.
    /// </summary>
    internal interface ISCOServiceClient
    {
        //Initialization
        void Initialize(string strServiceRoot, NetworkCredential credentials, SCOSubService subService);

        //Connection
        void CheckConnection();

        //Request methods
        bool CheckRunbookHasFlag(Guid runbookID);

        //Request methods
        JobExecutionStatus ExecuteRunbook(Job jobRemote, int nRetrys);
        /// <summary>
        /// In SCOServiceClient2012, nRetrys counts total attempts, with a two-second sleep between
        /// them, and the last failure is rethrown.
        /// </summary>
        List<ActionDefinition> GetRunbooksWithFlag(int nRetrys);
        JobExecutionStatus GetJobStatus(Job jobRemote, int nRetrys);
        Dictionary<string, string> GetRunbookInformation(Guid activityID);
    }
}
