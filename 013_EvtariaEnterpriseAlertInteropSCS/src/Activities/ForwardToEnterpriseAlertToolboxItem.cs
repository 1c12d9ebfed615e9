using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Activities
{
    [Serializable]
    internal sealed class ForwardToEnterpriseAlertToolboxItem : ActivityToolboxItem
    {
        public ForwardToEnterpriseAlertToolboxItem()
        {
            // All three constructors set the same display name, so a deserialized item shows the
            // same label as a new one.
            this.DisplayName = Resources.ACTIVITY_NAME_FORWARD_EA;                
        }

        /// <summary>
        /// Constructor added to support the constructor chaining from ToolboxItem
        /// </summary>
        /// <param name="type">Represents class name of the activity ForwardToEnterpriseAlert</param>
        public ForwardToEnterpriseAlertToolboxItem(Type type)
            : base(type)
        {
            this.DisplayName = Resources.ACTIVITY_NAME_FORWARD_EA;                
        }

        /// <summary>
        /// Constructor implemented to support the base class constructor chaining for deserialization.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public ForwardToEnterpriseAlertToolboxItem(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            this.DisplayName = Resources.ACTIVITY_NAME_FORWARD_EA;
        }

        protected override IComponent[] CreateComponentsCore(IDesignerHost host)
        {
            // The new activity is returned without being named or added to the host here; its
            // constructor sets the default name.
            Activity activity = new ForwardToEnterpriseAlert();


            return new IComponent[] { activity };
        }



    }

}
