/*
 * Holds the fully qualified incident category identifiers as string constants, seven under the
 * com.hp.nms prefix and four under a jp.co.Hitachi prefix. Each value is a complete dotted
 * identifier rather than a short name, so any comparison against incident data needs the whole
 * string.
 */
namespace Evtaria.Modules.HpNnmConnector.Connectors.NNM9
{
    internal static class Categories
    {
        internal const string Accounting = "com.hp.nms.incident.category.Accounting";
        internal const string Alert = "com.hp.nms.incident.category.Alert";
        internal const string Status = "com.hp.nms.incident.category.Status";
        internal const string Security = "com.hp.nms.incident.category.Security";
        internal const string Performance = "com.hp.nms.incident.category.Performance";
        internal const string Fault = "com.hp.nms.incident.category.Fault";
        internal const string Config = "com.hp.nms.incident.category.Config";

        // Hitachi stuff
        internal const string Resource = "jp.co.Hitachi.soft.jp1.sso.incident.category.Resource";
        internal const string Proccess = "jp.co.Hitachi.soft.jp1.sso.incident.category.Proccess";
        internal const string Service = "jp.co.Hitachi.soft.jp1.sso.incident.category.Service";
        internal const string Application = "jp.co.Hitachi.soft.jp1.sso.incident.category.Application";
    }
}
