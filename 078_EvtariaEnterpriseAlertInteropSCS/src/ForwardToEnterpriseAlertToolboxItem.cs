/*
 * Provides the toolbox entry for the activity. Each constructor sets the display name from the
 * resource string, including the one used when the item is deserialized. Dropping the entry onto a
 * designer creates exactly one new ForwardToEnterpriseAlert.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.Serialization;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;

namespace Evtaria.EnterpriseAlert.Interop.SCSM.WF.Activities
{
    [Serializable]
    internal sealed class ForwardToEnterpriseAlertToolboxItem : ActivityToolboxItem
    {
        public ForwardToEnterpriseAlertToolboxItem()
        {
            this.DisplayName = Resources.ACTIVITY_NAME_FORWARD_EA;
        }

        public ForwardToEnterpriseAlertToolboxItem(Type type)
            : base(type)
        {
            this.DisplayName = Resources.ACTIVITY_NAME_FORWARD_EA;
        }

        /// <summary>
        /// This is the deserialization constructor for a Serializable toolbox item, and the display
        /// name is reapplied after the base restores the stored state.
        /// </summary>
        public ForwardToEnterpriseAlertToolboxItem(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.DisplayName = Resources.ACTIVITY_NAME_FORWARD_EA;
        }

        protected override IComponent[] CreateComponentsCore(IDesignerHost host)
        {
            return new IComponent[] { new ForwardToEnterpriseAlert() };
        }
    }
}
