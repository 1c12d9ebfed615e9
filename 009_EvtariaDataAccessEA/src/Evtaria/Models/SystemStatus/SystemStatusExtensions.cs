/*
 * Turns database rows for system status and kernel instances into the model info objects,
 * converting stored values to enums through EnumHelper.ParseToEnum. ToObjectStatus fills
 * KernelInstance by calling ToKernelInstanceInfo on the row's related Instance.
 */
using Evtaria.Common.Conversion;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Kernel;
using Evtaria.Xml.Commands.ModuleSettings;

namespace Evtaria.Models.SystemStatus
{
    public static class SystemStatusExtensions
    {
        public static ObjectStatusInfo ToObjectStatus(this DataAccess.EA.Database.SystemStatus systemStatus)
        {

            // If the status row has no related Instance, KernelInstance ends up null because
            // ToKernelInstanceInfo handles a null receiver.
            return new ObjectStatusInfo()
            {
                KernelInstanceId = systemStatus.InstanceID,
                Object = EnumHelper.ParseToEnum(systemStatus.ObjectID, Evtaria.Kernel.SystemStatus.Objects.License),
                Status = EnumHelper.ParseToEnum(systemStatus.Status, Evtaria.Kernel.SystemStatus.Status.Error),
                Threshold = systemStatus.Threshold,
                Parameter = systemStatus.Parameter,
                Timestamp = systemStatus.Timestamp,
                KernelInstance = systemStatus.Instance.ToKernelInstanceInfo()
            };
        }

        public static KernelInstanceInfo ToKernelInstanceInfo(this Instance instance)
        {
            // As an extension method this can be called on a null Instance, so returning null here
            // keeps ToObjectStatus from throwing.
            if (instance == null)
            {
                return null;
            }
            // Status comes from the numeric StatusInt, while the stored Status text is copied
            // unchanged into StatusText.
            return new KernelInstanceInfo()
            {
                Id = instance.ID,
                HostName = instance.HostName,
                LastAliveTimestamp = instance.LastAliveTimestamp,
                Status = EnumHelper.ParseToEnum(instance.StatusInt, InstanceStatuses.Stopped),
                StatusText = instance.Status,
                PublicKey = instance.PublicKey,
                Options = EnumHelper.ParseToEnum(instance.Options, KernelOptions.IgnorePriorityOrKeepConnections)
            };
        }
    }
}
