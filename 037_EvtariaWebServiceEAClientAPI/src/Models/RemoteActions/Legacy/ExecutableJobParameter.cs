using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

using Evtaria.DataAccess.EA.Database;

namespace Evtaria.WebService.EAClientAPI.Models.RemoteActions.Legacy
{
    [Serializable]
    [DataContract]
    public class ExecutableJobParameter
    {
        [DataMember(IsRequired = true)]
        [Required]
        public int ActionParameterID { get; set; }

        [DataMember]
        public string Value { get; set; }

        /// <summary>
        /// Converts the job parameter to a remote job parameter objec.
        /// </summary>
        /// <param name="job">The job.</param>
        /// <returns></returns>
        public RemoteJobParameter ToRemoteJobParameter (RemoteJob job)
        {
            // JobID is copied from the job, which is still 0 before insertion.
            return new RemoteJobParameter () { ActionParameterID = ActionParameterID, JobID = job.ID, Value = Value };
        }
    }
}
