/*
 * Handles the console tasks on the Enterprise Alert connector view. ExecuteCommand checks the task
 * parameters and routes each task to a handler: create, edit, or the delete/disable/enable group.
 * The delete/disable/enable handler reads the selected node's ID and opens a ServerFramework
 * connection for one call, then asks the view to refresh. Parameters are checked in a fixed order,
 * so a set holding both "Create" and "Delete" only runs the create handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EnterpriseManagement.ConsoleFramework;
using System.Windows;

using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Server;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework;
using System.Windows.Forms;
using Microsoft.Win32;

using System.Security.Cryptography;
using Microsoft.EnterpriseManagement;
using Microsoft.EnterpriseManagement.Configuration;
using Evtaria.EnterpriseAlert.Interop.ITSM;
using Microsoft.EnterpriseManagement.Common;
using System.Linq.Expressions;
using Microsoft.EnterpriseManagement.UI.SdkDataAccess;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Console
{
    public class EAConnectorConsoleCommand : ConsoleCommand
    {
        public override void ExecuteCommand(IList<NavigationModelNodeBase> nodes, NavigationModelNodeTask task, ICollection<string> parameters)
        {
            if (parameters.Contains("Create"))
            {
                HandleCreateCommand(nodes, task, parameters);
                return;
            }
            if (parameters.Contains("Edit"))
            {
                HandleEditCommand(nodes, task, parameters);
                return;
            }
            if (parameters.Contains("Delete") || parameters.Contains("Disable") || parameters.Contains("Enable"))
            {

                HandleDeleteDisbaleEnableCommands(nodes, task, parameters);                
                return;
            }
        }

        private void HandleCreateCommand(IList<NavigationModelNodeBase> nodes, NavigationModelNodeTask task, ICollection<string> parameters)
        {
        }

        private void HandleEditCommand(IList<NavigationModelNodeBase> nodes, NavigationModelNodeTask task, ICollection<string> parameters)
        {
        }

        private void HandleDeleteDisbaleEnableCommands(IList<NavigationModelNodeBase> nodes, NavigationModelNodeTask task, ICollection<string> parameters)
        {
            String strConnectorID = "";

            // Keeps the $Id$ of the last node in the list, so earlier IDs are overwritten when
            // several nodes are selected. With no nodes the string stays empty, and the Guid
            // constructor below throws a FormatException.
            foreach (NavigationModelNodeBase node in nodes)
            {
                strConnectorID = node["$Id$"].ToString();
            }            
                        
            using (ServerFramework sf = new ServerFramework())
            {
                sf.Connect();

                Guid guidEAConnector = new Guid(strConnectorID);
                // If several of these parameters are present, Delete wins over Disable, and
                // Disable wins over Enable.
                if(parameters.Contains("Delete"))
                    sf.EAConnector_Delete(guidEAConnector);
                else if(parameters.Contains("Disable"))
                    sf.EAConnector_Disable(guidEAConnector);
                else if(parameters.Contains("Enable"))
                    sf.EAConnector_Enable(guidEAConnector);
            }
            // Runs after the using block, so the connection is disposed before the view reloads.
            this.RequestViewRefresh();
        }
    }
}
