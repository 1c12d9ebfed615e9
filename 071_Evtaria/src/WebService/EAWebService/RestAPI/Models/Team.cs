namespace Evtaria.WebService.EAWebService.RestAPI.Models
{
    /// <summary>A team as the REST API shows it</summary>
    public class Team
    {
        /// <summary>The team's id</summary>
        public int ID { get; set; }

        /// <summary>The team's name</summary>
        public string Name { get; set; }
    }
}
