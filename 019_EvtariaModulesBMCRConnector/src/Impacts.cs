/*
 * Impact labels: each is ImpactType's XML text without its leading digit and dash.
 */
namespace Evtaria.Modules.BMCRConnector
{
    public class Impacts
    {
        public static string Minor = "Minor/Localized";
        public static string Moderate = "Moderate/Limited";
        public static string Significant = "Significant/Large";
        public static string Extensive = "Extensive/Widespread";
    }
}
