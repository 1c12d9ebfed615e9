/*
 * Holds one callout's display fields (numeric ID, icon URL, color, code, name and description)
 * with no logic of its own.
 */
namespace Evtaria.Web.UI.Callouts
{
    public class CalloutData
    {
        public int ID { get; set; }
        public string IconUrl { get; set; }
        public string Color { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
