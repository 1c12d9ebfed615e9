/*
 * Contract for controllers. HandleEmo turns a Service Manager object into an IWorkItem.
 * AcknowledgeEmo receives that same kind of object together with a work item, such as the one
 * HandleEmo returned.
 */
using Microsoft.EnterpriseManagement.Common;
using Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.IncidentManagement;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Internal
{
    /// <summary>
    /// Common controller implementation
    /// </summary>
    internal interface IController
    {
        #region Method declarations

        IWorkItem HandleEmo(EnterpriseManagementObject emo);

        void AcknowledgeEmo(EnterpriseManagementObject emo, IWorkItem workItem);
        #endregion
    }
}
