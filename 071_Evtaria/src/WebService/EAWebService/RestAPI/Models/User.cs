namespace Evtaria.WebService.EAWebService.RestAPI.Models
{
    /// <summary>A user as the REST API shows it</summary>
    public class User
    {
        /// <summary>The profile's id; 0 for a name that no profile holds</summary>
        public int ID { get; set; }

        /// <summary>The user name</summary>
        public string UserName { get; set; }

        /// <summary>The name shown for the user</summary>
        public string DisplayName { get; set; }
    }
}
