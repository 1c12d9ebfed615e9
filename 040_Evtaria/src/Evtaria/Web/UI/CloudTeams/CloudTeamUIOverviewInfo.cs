/*
 * Flat view model for one cloud team in an overview list; ToCloudTeamUIOverviewInfo fills every
 * field except Url and uses the "users" icon.
 */
namespace Evtaria.Web.UI.CloudTeams
{
    public class CloudTeamUIOverviewInfo
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool Enabled { get; set; }

        public string Icon { get; set; }

        public string Url { get; set; }

        public bool Error { get; set; }

        public string ErrorText { get; set; }
    }
}
