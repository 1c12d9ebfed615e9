/*
 * Numbers webhook events in blocks of a hundred per area, so integer division by 100 gives the
 * area: 0 for none or the common test, 1 user, 2 alerts, 3 duty calendar, 4 license and 5 branch.
 */
namespace Evtaria.Node.Models.ToScript.Events
{
    public enum WebhookEventTypes
    {
        None = 0,

        #region Common
        /// <summary>
        /// WebhookTest is 1, the only common event, and shares block 0 with None.
        /// </summary>
        WebhookTest = 1,
        #endregion Common

        #region User
        UserActivated = 100,

        UserDeleted = 101,
        #endregion User

        #region Alerts
        AlertCreated = 200,

        AlertStatusChanged = 201,

        AlertBreached = 202,

        AlertAnnotated = 203,

        AlertEscalated = 204,
        #endregion Alerts

        #region On Duty Calendar
        DutyStarted = 300,

        DutyEnded = 301,

        DutyPunchIn = 302,

        DutyPunchOut = 303,

        DutyModeChanged = 304,
        #endregion On Duty Calendar

        #region License Management

        SubscriptionFeaturesChanged = 400,
        #endregion License Management

        #region Branch Management
        BranchFeaturesChanged = 500
        #endregion Branch Management
    }
}
