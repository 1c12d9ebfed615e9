/*
 * Remote-actions page whose Tasks enum holds a single member, AddPermission.
 */
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models;
using Evtaria.Models.AccessControl;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls;

public class RemoteActionsPage : TabbedBasePage2
{
    public enum Tasks
    {
        AddPermission
    }
}
