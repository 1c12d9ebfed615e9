/*
 * Serializable data contract that pairs an identifier with an ActionResult and a text description;
 * it holds data only.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.WebService.EAClientAPI.Models
{
    [Serializable]
    [DataContract]
    public class ActionResultInfo
    {
        #region Properties

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public ActionResult Result { get; set; }

        [DataMember]
        public string Description { get; set; }
        #endregion Properties
    }
}
