/*
 * Supplies the incident-specific steps of the forwarding sequence that
 * WorkItemForwarder.ForwardWorkItem runs. It stamps a UTC timestamp and sets the workflow flag and
 * the automation task list. After the relationship to the connector is committed, it clears the
 * pending flag. Every save calls SetLastModifiedSource first, so each overwrite marks Enterprise
 * Alert as the change source. MarkWorkItemAsPendingForward is a separate entry point that raises
 * the same flag AfterForward lowers.
 */
using System;
using System.Linq;
using Microsoft.EnterpriseManagement.Configuration;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Internal;
using Microsoft.EnterpriseManagement.Common;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Server
{
    class IncidentForwarder : WorkItemForwarder
    {
        internal IncidentForwarder(DataContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Only sets the value in memory. It reaches the store with the next Overwrite, in
        /// BeforeForward or at the latest in AfterForward.
        /// </summary>
        protected override void TagUniqueEventTimestamp(EnterpriseManagementObject emo)
        {
            DateTime dtNow = DateTime.Now.ToUniversalTime();
            emo[Context.ClassEAIncidentExtension, "ForwardTimestamp"].Value = dtNow;
            Context.Logger.LogDebug(String.Format("Timestamp {0} tagged as unique event timestamp.",dtNow.ToLongTimeString()));
        }

        protected override void SetLastModifiedSource(EnterpriseManagementObject emo)
        {
            ManagementPackEnumeration mpIncidentSourceEA = Context.Emg.EntityTypes.GetEnumeration("IncidentSourceEnum.EnterpriseAlert", Context.ManagementPackEvtariaLib);
            emo[Context.ClassIncident, "LastModifiedSource"].Value = mpIncidentSourceEA;
            Context.Logger.LogDebug("LastModifiedSource set to EA..");
        }

        protected override void BeforeForward(EnterpriseManagementObject emo, ForwardArgs args)
        {
            // The cast throws InvalidCastException for plain ForwardArgs, so this forwarder needs
            // IncidentForwardArgs.
            IncidentForwardArgs iea = (IncidentForwardArgs)args;
            Context.Logger.LogDebug(String.Format("Tagging {0} as EANotificationWorkflow to the work item..", iea.EANotificationWorkflow));
            Boolean bSaveIncident = false;            

            if (!String.IsNullOrEmpty(iea.EANotificationWorkflow))
            {
                // The workflow name is used directly as the name of a Boolean property on the
                // incident extension class.
                emo[Context.ClassEAIncidentExtension, iea.EANotificationWorkflow].Value = true;
                bSaveIncident = true;
            }

            if (!String.IsNullOrEmpty(iea.AutomationTask))
            {
                // AutomationTasks is a list separated and wrapped by semicolons. For example, an
                // empty value becomes ";" and adding NewEvent gives ";NewEvent;". A second
                // NewEvent is skipped because ";NewEvent;" is already contained.
                String strRunAutomationTasks = (String)emo[Context.ClassEAIncidentExtension, "AutomationTasks"].Value;
                if (String.IsNullOrEmpty(strRunAutomationTasks))
                    strRunAutomationTasks = ";";

                if(!strRunAutomationTasks.Contains(String.Format(";{0};",iea.AutomationTask)))
                {
                    strRunAutomationTasks = strRunAutomationTasks + iea.AutomationTask + ";";
                    emo[Context.ClassEAIncidentExtension, "AutomationTasks"].Value = strRunAutomationTasks;
                    bSaveIncident = true;
                }
            }

            // Saves only when a flag or task was added, and that save also stores the timestamp
            // tagged earlier.
            if (bSaveIncident)
            {   
                SetLastModifiedSource(emo);
                emo.Overwrite();
            }

            Context.Logger.LogDebug("Notification workflow tagged to work item.");                            
        }

        protected override void AfterForward(EnterpriseManagementObject emo, ForwardArgs args)
        {
            emo[Context.ClassEAIncidentExtension, "ForwardToEnterpriseAlert"].Value = false;
            SetLastModifiedSource(emo);
            emo.Overwrite();
            Context.Logger.LogDebug("Incident property 'ForwardToEnterpriseAlert' set to False.");
        }

        internal override void MarkWorkItemAsPendingForward(EnterpriseManagementObject emoObjectToForward)
        {
            emoObjectToForward[Context.ClassEAIncidentExtension, "ForwardToEnterpriseAlert"].Value = true;
            SetLastModifiedSource(emoObjectToForward);
            emoObjectToForward.Overwrite();
            Context.Logger.LogDebug("Incident property 'ForwardToEnterpriseAlert' set to True.");
        }
    }
}
