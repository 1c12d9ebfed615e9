using System;
using Microsoft.EnterpriseManagement.Common;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Internal;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Server
{
    /// <summary>
    /// Template for forwarding: the hooks run in the order timestamp, BeforeForward, relationship
    /// commit, AfterForward.
    /// </summary>
    abstract class WorkItemForwarder
    {
        internal abstract void MarkWorkItemAsPendingForward(EnterpriseManagementObject emoObjectToForward);

        private DataContext m_DataContext = null;
        protected DataContext Context
        {
            get { return m_DataContext; }
        }

        internal WorkItemForwarder(DataContext context)
            : base()
        {
            m_DataContext = context;
        }

        protected virtual void TagUniqueEventTimestamp(EnterpriseManagementObject emo)
        {
            // should be overridden by implementer if we need to tag unique event timestamp
        }

        protected virtual void SetLastModifiedSource(EnterpriseManagementObject emo)
        {
            // should be overridden by implementer if we need to set the last modified source
        }

        protected virtual void BeforeForward(EnterpriseManagementObject emo, ForwardArgs args)
        {
            // should be overridden by implementer if we need to perform custom 'before forward' operations
        }

        protected virtual void AfterForward(EnterpriseManagementObject emo, ForwardArgs args)
        {
            // should be overridden by implementer if we need to perform custom 'after forward' operations
        }

        internal void ForwardWorkItem(EnterpriseManagementObject emoObjectToForward, ForwardArgs args)
        {
            // A disabled connector stops forwarding before any change is written to the work item.
            if (((Boolean)m_DataContext.EmoEAConnector[Context.ClassEAConnector, "Enabled"].Value) == false)
            {
                Context.Logger.LogDebug("EA Connector not active, forwarding aborts here..");
                return;
            }

            Context.Logger.LogDebug("EA Connector active, tagging unique event timestamp..");
            // tag unique event timestamp
            TagUniqueEventTimestamp(emoObjectToForward);


            Context.Logger.LogDebug("Performing pre-forwading tasks..");
            // perform pre-forwarding tasks
            BeforeForward(emoObjectToForward, args);

            Context.Logger.LogDebug("Creating relationship between work item and EA Connector..");
            // create relationship between work item and in this case EA Conenctor            
            CreatableEnterpriseManagementRelationshipObject erObjectToPull = new CreatableEnterpriseManagementRelationshipObject(Context.Emg, Context.Relationship_ObjectsToPull);
            erObjectToPull.SetTarget(emoObjectToForward);
            erObjectToPull.SetSource(m_DataContext.EmoEAConnector);
            SetLastModifiedSource(emoObjectToForward);
            // AfterForward runs only after this commit succeeds, so a failed link leaves the
            // pending flag set.
            erObjectToPull.Commit();

            // perform post-forwarding tasks
            AfterForward(emoObjectToForward, args);
            Context.Logger.LogDebug("Performing post-forwarding tasks..");
        }
    }
}
