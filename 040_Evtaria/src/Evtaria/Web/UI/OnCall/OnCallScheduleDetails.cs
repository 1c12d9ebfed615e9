using System;
using System.Collections.Generic;

using System.Web;

using Evtaria.Common;
using Evtaria.Models.OnCall;

using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.OnCall;

using Evtaria.AppLogic.OnCall;

namespace Evtaria.Web.UI.OnCall
{
    /// <summary>
    /// Details of an OnCall schedule
    /// </summary>
    public class OnCallDetails
    {
        public string OnCallTime { get; set; }
        public string TeamContactAddress { get; set; }
        public List<OnCallDetailsUser> Users { get; set; }
        public List<OnCallDetailsUser> Managers { get; set; }
    }

    /// <summary>
    /// OnCall Schedule user(manager) details
    /// </summary>
    public class OnCallDetailsUser
    {
        public string Name { get; set; }
        public string ImageData { get; set; }
        public string Addresses { get; set; }
        public bool HasAlertsOff { get; set; }
    }

    /// <summary>
    /// Class is used to get information on an oncall schedule for a specified time period.
    /// </summary>
    [Serializable]
    public class OnCallInformation
    {
        /// <summary>
        /// Basic Oncall information
        /// </summary>
        public OnCallPlanInfo PlanInfo { get; set; }

        /// <summary>
        /// List of Oncall users
        /// </summary>
        public List<OnCallUserInfo> UsersInfo { get; set; }
    }
}
