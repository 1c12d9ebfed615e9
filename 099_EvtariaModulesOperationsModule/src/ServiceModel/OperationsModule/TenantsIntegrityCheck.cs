using System;
using System.Collections.Generic;
using System.Resources;
using System.Runtime.Serialization;
using Evtaria.Models.Tenants;

namespace Evtaria.ServiceModel.OperationsModule
{
    /// <summary>
    /// State of the operations module's tenants integrity check: when the last run started and
    /// ended, whether one runs now, and the error of a failed run.
    /// </summary>
    [Serializable]
    [DataContract()]
    public class TenantsIntegrityCheckStatus
    {
        [DataMember()]
        public DateTime? StartTime { get; set; }

        [DataMember()]
        public DateTime? EndTime { get; set; }

        [DataMember()]
        public bool IsRunning { get; set; }

        [DataMember()]
        public string ErrorMessage { get; set; }

        public void SetStart()
        {
            SetRunning(DateTime.UtcNow);
        }

        public void SetRunning(DateTime dtStartTime)
        {
            StartTime = dtStartTime;
            EndTime = null;
            IsRunning = true;
            ErrorMessage = null;
        }

        public void SetEnd()
        {
            EndTime = DateTime.UtcNow;
            IsRunning = false;
        }

        public void SetError(ResourceManager resourceManager, string strResourceKey)
        {
            SetEnd();
            ErrorMessage = resourceManager.GetString(strResourceKey) ?? strResourceKey;
        }

        public TenantsIntegrityCheckStatus Clone()
        {
            return (TenantsIntegrityCheckStatus)MemberwiseClone();
        }
    }

    /// <summary>
    /// Result of checking one entity: the inconsistencies found and when the check ended.
    /// </summary>
    [Serializable]
    [DataContract()]
    public class TenantsIntegrityCheckResult
    {
        [DataMember()]
        public DateTime? EndTime { get; set; }

        [DataMember()]
        public List<TenantInconsistencyInfo> Inconsistencies { get; set; }

        public void SetEnd(List<TenantInconsistencyInfo> listInconsistencies)
        {
            EndTime = DateTime.UtcNow;
            Inconsistencies = listInconsistencies;
        }
    }
}
