/*
 * Gives console and workflow code one entry point to the service manager. It creates its
 * DataContext lazily and reads logging settings from the registry when constructed. It exposes
 * connect, forward, SLA lookup and connector enable/disable/delete operations. Callers construct
 * it in a using block and call Connect before any other operation, since those methods read
 * Context.Emg and the connector object from the context. Forwarding and SLA lookups log and
 * swallow failures, while Connect rethrows and MarkWorkItemAsPendingForward lets exceptions pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Internal;
using Microsoft.EnterpriseManagement.Configuration;
using Microsoft.EnterpriseManagement.Common;
using Evtaria.EnterpriseAlert.Interop.ITSM;
using Microsoft.Win32;
using Microsoft.EnterpriseManagement.ConnectorFramework;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Server
{
    public class ServerFramework : IDisposable
    {
        DataContext m_DataContext = null;
        /// <summary>
        /// Creates the DataContext on first access, so the logging settings and Connect share the
        /// same instance.
        /// </summary>
        protected DataContext Context
        {
            get
            {
                if (m_DataContext == null)
                {
                    m_DataContext = new DataContext();
                }

                return m_DataContext;
            }
        }

        public String LogfileFolder 
        {
            get { return Context.Logger.LogfileFolder; }
            set { Context.Logger.LogfileFolder = value; }
        }

        public LoggingLevels LogLevel
        {
            get { return Context.Logger.LoggingLevel; }
            set { Context.Logger.LoggingLevel = value; }
        }

        public ServerFramework()
            : base()
        {
            // get logging directory from registry..
            try
            {
                // Registry.GetValue returns null when the key itself is missing, which makes
                // ToString throw into the outer catch. It returns the empty default when only the
                // value is missing.
                String strLogDir = Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Evtaria\SCSM", "LoggingDirectory", "").ToString();
                String strLogLevel = Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Evtaria\SCSM", "LoggingLevel", "").ToString();

                // Both values must be present. A folder without a level, or a level without a
                // folder, leaves the logger's defaults unchanged.
                if ((!String.IsNullOrEmpty(strLogDir)) && (!String.IsNullOrEmpty(strLogLevel)))
                {
                    Context.Logger.LogfileFolder = strLogDir;

                    // An unknown level name makes Enum.Parse throw, and the inner catch keeps the
                    // folder already set and the current level.
                    try
                    {
                        Context.Logger.LoggingLevel = (LoggingLevels)Enum.Parse(typeof(LoggingLevels), strLogLevel);
                    }
                    catch (Exception){}

                }
            }
            catch (Exception){}
        }

        public void TryLog(String strMessage)
        {
            Context.Logger.LogDebug(strMessage);
        }

        public void Connect()
        {
            try
            {
                // EnsureWorkflowMP is switched off and ServerName is left null, and
                // DataContext.Connect decides how those values are used.
                ConnectionSettings cs = new ConnectionSettings() { EnsureWorkflowMP=false };
                Context.Connect(cs);
            }
            catch (Exception ex)
            {
                // Connection failures are logged and then passed on to the caller.
                Context.Logger.HandleException(ex);
                throw;
            }            
        }

        public void Connect(string strServerName)
        {
            try
            {
                ConnectionSettings cs = new ConnectionSettings() { EnsureWorkflowMP = false, ServerName = strServerName };
                Context.Connect(cs);
            }
            catch (Exception ex)
            {
                Context.Logger.HandleException(ex);
                throw;
            }
        }

        public void Reconnect()
        {
            try
            {
                // Unlike Connect, a failed reconnect is only logged and the caller is not told.
                Context.Emg.Reconnect();
            }
            catch (Exception ex)
            {
                Context.Logger.HandleException(ex);
            }
        }

        public void ForwardWorkItemToEA(ForwardArgs args)
        {
            try
            {
                Context.Logger.LogDebug(String.Format("Attempting to forward this work item to EA: {0}", args.WorkItemId.ToString()));
                EnterpriseManagementObject emoObjectToForward = Context.Emg.EntityObjects.GetObject<EnterpriseManagementObject>(args.WorkItemId, ObjectQueryOptions.Default);
                // A missing object is turned into an exception, so it reaches the logger through
                // the catch below instead of the caller.
                if (emoObjectToForward == null)
                    throw new Exception();

                // determine type of work item to forward..   
                if (emoObjectToForward.IsInstanceOf(Context.ClassIncident))
                {
                    Context.Logger.LogDebug("Work item has been recognised as incident..");
                    IncidentForwarder f = new IncidentForwarder(Context);                    
                    f.ForwardWorkItem(emoObjectToForward, args);
                }                
            }
            catch (Exception ex)
            {
                Context.Logger.HandleException(ex);
            }
        }

        public Guid GetWorkItemAffectedBySLA(Guid guidSLAObject)
        {
            try
            {
                // Single demands exactly one relationship whose target is the SLA object. Zero or
                // several matches throw, are logged, and yield Guid.Empty.
                EnterpriseManagementRelationshipObject<EnterpriseManagementObject> erWorkItem =
                    Context.Emg.EntityObjects.GetRelationshipObjectsWhereTarget<EnterpriseManagementObject>(guidSLAObject, Context.Relationship_WorkItemHasSLAInstanceInformation, DerivedClassTraversalDepth.Recursive, TraversalDepth.Recursive, ObjectQueryOptions.Default).Single(r => r.TargetObject.Id.Equals(guidSLAObject));

                return erWorkItem.SourceObject.Id;
            }
            catch (Exception ex)
            {
                Context.Logger.HandleException(ex);
            }
            return Guid.Empty;
        }

        public void MarkWorkItemAsPendingForward(Guid workItemId)
        {
            // There is no try block here, so a lookup failure or the exception for a missing
            // object reaches the caller.
            EnterpriseManagementObject emoObjectToForward = Context.Emg.EntityObjects.GetObject<EnterpriseManagementObject>(workItemId, ObjectQueryOptions.Default);
            if (emoObjectToForward == null)
                throw new Exception();

            if (emoObjectToForward.IsInstanceOf(Context.ClassIncident))
            {
                IncidentForwarder forwarder = new IncidentForwarder(Context);
                forwarder.MarkWorkItemAsPendingForward(emoObjectToForward);
            }
        }

        public void EAConnector_Delete(Guid guidConnectorID)
        {
            // Removal runs through an incremental discovery transaction committed against the
            // management group.
            IncrementalDiscoveryData idd = new IncrementalDiscoveryData();
            idd.Remove(Context.EmoEAConnector);
            idd.Commit(Context.Emg);
        }

        public void EAConnector_Enable(Guid guidConnectorID)
        {
            // WorkItemForwarder.ForwardWorkItem reads Enabled and stops forwarding while it is
            // false.
            Context.EmoEAConnector[Context.ClassEAConnector, "Enabled"].Value = true;
            Context.EmoEAConnector.Commit();
        }

        public void EAConnector_Disable(Guid guidConnectorID)
        {
            Context.EmoEAConnector[Context.ClassEAConnector, "Enabled"].Value = false;
            Context.EmoEAConnector.Commit();
        }

        public void Dispose()
        {
            if (Context == null)
                return;

            Context.Dispose();
            // Clearing the field lets a later Context access build a new DataContext instead of
            // returning the disposed one.
            m_DataContext = null;
        }
    }
}
