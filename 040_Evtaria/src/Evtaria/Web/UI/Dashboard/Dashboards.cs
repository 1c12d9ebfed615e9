/*
 * Dashboard kinds. None is 0, then Personal 1 through Live 5 implicitly.
 */
namespace Evtaria.Web.UI.Dashboard
{
    public enum Dashboards
    {
        None = 0, Personal, Configuration, AlertTags, OnCallPlans, Live
    }
}
