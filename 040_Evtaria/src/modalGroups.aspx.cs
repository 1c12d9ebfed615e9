/*
 * Empty abstract base for service-team pages, adding nothing to TabbedBasePage.
 */
using System.Web.Services;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls;
using Evtaria.Web.UI.Roles;
using Evtaria.DataAccess.EA;

public abstract class ServiceTeamsPage : TabbedBasePage
{
}
