/*
 * Exposes the channel host over WCF as a single service instance that handles one call at a time,
 * so its calls into the cloud bridge run one after another. It holds the ChannelHostMain module
 * passed to the constructor and reaches the logger and the cloud bridge through it. Its one
 * operation turns a missing bridge, an unknown team or an exception into an error CallResult with
 * an HTTP-like status code instead of throwing.
 */
using System;
using System.ServiceProcess;
using System.ServiceModel;
using Evtaria.Common;
using Evtaria.Common.Logging;
using Evtaria.Models;
using Evtaria.ServiceModel.ChannelHost;
using Evtaria.Common.Definitions;
using Evtaria.Modules.ChannelHost.CloudBridge;

namespace Evtaria.Modules.ChannelHost
{
    [ServiceBehavior(Name = "ChannelHost", ConfigurationName = "ChannelHost", ConcurrencyMode = ConcurrencyMode.Single, InstanceContextMode = InstanceContextMode.Single)]
    public class HostedService : IChannelHost
    {
        /// <summary>
        /// Read through ChannelHostMain on each access, so it always follows the logger the main
        /// module currently holds.
        /// </summary>
        protected CTraceLogger Logger
        {
            get
            {
                return ChannelHostMain.Logger; 
            }
        }

        protected ChannelHostMain ChannelHostMain { get; private set; }

        public HostedService(ChannelHostMain mainModule)
        {
            if (mainModule == null)
            {
                throw new ArgumentNullException("mainModule");
            }

            this.ChannelHostMain = mainModule;
        }

        /// <summary>
        /// Returns 500 with ERROR_SERVICE_NOT_AVAILABLE when there is no cloud bridge and 404 with
        /// ERROR_TEAM_NOT_EXISTS for an unknown team id. Otherwise it returns the team manager's
        /// own result.
        /// </summary>
        public CallResult<bool> CloudTeamHasRemoteActionsFromOtherEAInstance(int teamId)
        {
            try
            {
                var cloudBridge = ChannelHostMain?.CloudBridge;
                if(cloudBridge == null)
                {
                    return new CallResult<bool>(CallStatuses.Error, StringTable.ResourceManager, "ERROR_SERVICE_NOT_AVAILABLE")
                    {
                        StatusCode = 500
                    };
                }

                // Get the team manager for the team id
                var teamMgr = cloudBridge.GetTeamMangerById(teamId);
                if(teamMgr== null)
                {
                    return new CallResult<bool>(CallStatuses.Error, StringTable.ResourceManager, "ERROR_TEAM_NOT_EXISTS")
                    {
                        StatusCode = 404
                    };
                }

                // Call function from the team manager instance:
                return teamMgr.HasRemoteActionsFromOtherEAInstance();
            }
            catch (Exception e)
            {
                // An exception is logged with the team id and reported as a generic 500, so it
                // does not propagate to the WCF caller.
                Logger.LogError(this, "CloudTeamHasRemoteActionsFromOtherEAInstance", "", $"Error requesting Remote Actions for team {teamId}: " + this.Logger.FormatExceptionLogString(e));
                return new CallResult<bool>(CallStatuses.Error, StringTable.ResourceManager, "ERROR_GENERAL")
                {
                    StatusCode = 500
                }; 
            }
        }
    }
}
