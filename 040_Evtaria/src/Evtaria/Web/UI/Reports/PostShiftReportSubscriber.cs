/*
 * UI view of one subscriber: profile ID, mail, display name and a status byte.
 */
namespace Evtaria.Web.UI.Reports
{
    public class PostShiftReportSubscriber
    {
        public int Id { get; set; }
        public string Mail { get; set; }
        public string Name { get; set; }
        public byte Status { get; set; }
    }
}
