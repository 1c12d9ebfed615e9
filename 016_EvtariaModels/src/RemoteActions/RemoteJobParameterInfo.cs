/*
 * Value given for one parameter of a remote job, optionally linked to the action parameter it
 * fills.
 */
namespace Evtaria.Models.RemoteActions
{
    public class RemoteJobParameterInfo
    {
        public int Id { get; set; }

        public int? ActionParameterId { get; set; }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string Value { get; set; }
    }
}
