/*
 * Decides whether the current user may take a given action on an alert. Each public check first
 * screens the alert's state (null, new, acknowledged, overdue). Only if that passes does it call
 * HasAlertPermission, which reads the current identity and asks TicketDataManager about one
 * permission for the alert id. Acknowledge and decline share a single rule. Resolve accepts either
 * the acknowledge permission, through CanEdit, or the close-other-alerts permission.
 */
using Evtaria.Models.AccessControl;
using Evtaria.Models.Alerts;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Alerts;
using Evtaria.Web.Security.EnterpriseAlert;

public class AlertPermissionsManager
{
    /// <summary>
    /// Returns false without any data lookup when there is no current identity or the identity
    /// carries no user info.
    /// </summary>
    private static bool HasAlertPermission(PermissionTypes permission, int nAlertId)
    {
        if (MMIdentity.Current == null || MMIdentity.Current.UserInfo == null)
            return false;

        int userID = MMIdentity.Current.ID;
        // Subscription users are checked under their own entity type, so the same numeric ID is
        // looked up as SubscriptionUser rather than User.
        EntityTypes entityType = MMIdentity.Current.UserInfo.IsSubscriptionUser ? EntityTypes.SubscriptionUser : EntityTypes.User;

        return TicketDataManager.HasAlertPermission(userID, entityType, permission, nAlertId);
    }

    public static bool CanDecline(Alert alert)
    {
        return CanAcknowledgeOrDecline(alert);
    }

    public static bool CanAcknowledgeOrDecline(Alert alert)
    {
        // Only alerts still in the new state can be acknowledged or declined, and both actions
        // require the AcknowledgeAlert permission.
        if (alert == null || !alert.IsNew)
            return false;

        return HasAlertPermission(PermissionTypes.AcknowledgeAlert, alert.Id);
    }

    public static bool CanAcknowledge(Alert alert)
    {
        return CanAcknowledgeOrDecline(alert);
    }

    public static bool CanCancel(Alert alert)
    {
        // Cancel is allowed from the new or acknowledged state; any other state returns false
        // before the permission lookup.
        if (alert == null || (!alert.IsNew && !alert.IsAcknowledged))
            return false;

        return HasAlertPermission(PermissionTypes.CancelAlert, alert.Id);
    }

    public static bool CanMoveOverdueToClosed(Alert alert)
    {
        if (alert == null || !alert.IsInOverdue)
            return false;

        return HasAlertPermission(PermissionTypes.MoveOverdueAlertToClosed, alert.Id);
    }

    public static bool CanResolve(Alert alert)
    {
        if (alert == null)
            return false;

        // The OR short-circuits, so when CanEdit succeeds the CloseOtherAlerts lookup is skipped;
        // holding either permission is enough to resolve.
        return CanEdit(alert) || HasAlertPermission(PermissionTypes.CloseOtherAlerts, alert.Id);
    }

    public static bool CanForward(Alert alert)
    {
        if (alert == null)
            return false;

        return HasAlertPermission(PermissionTypes.ForwardAlert, alert.Id);
    }

    private static bool CanEdit(Alert alert)
    {
        if (alert == null)
            return false;

        // Editing is governed by the AcknowledgeAlert permission, the same one used to acknowledge
        // and decline, but here without the new-state check.
        return HasAlertPermission(PermissionTypes.AcknowledgeAlert, alert.Id);
    }
}
