/*
 * Runs the console tasks for connector objects. ExecuteCommand picks a handler from the task's
 * parameter strings. It either creates a connector through a wizard dialog, or deletes, disables
 * or enables the selected connector through a FrameworkClient bound to the server named in the
 * user's console settings. Each handler ends by asking the view to refresh so the list shows the
 * change.
 */
namespace Evtaria.EnterpriseAlert.Interop.SCSM.Console
{
    using Microsoft.EnterpriseManagement.ConsoleFramework;
    using Microsoft.EnterpriseManagement.UI.SdkDataAccess;
    using Microsoft.EnterpriseManagement.UI.WpfWizardFramework;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Resources;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Console task handler that the console calls with the selected navigation nodes and the
    /// parameter strings configured for the task.
    /// </summary>
    public class EAConnectorConsoleCommand : ConsoleCommand
    {
        public override void ExecuteCommand(IList<NavigationModelNodeBase> nodes, NavigationModelNodeTask task, ICollection<string> parameters)
        {
            // The checks run in order, so a parameter set holding both "Create" and "Delete" only
            // creates. A set with none of the recognised words does nothing.
            if (parameters.Contains("Create"))
            {
                HandleCreateCommand(nodes, task, parameters);
            }
            else if (parameters.Contains("Edit"))
            {
                HandleEditCommand(nodes, task, parameters);
            }
            else if (parameters.Contains("Delete") || parameters.Contains("Disable") || parameters.Contains("Enable"))
            {
                HandleDeleteDisbaleEnableCommands(nodes, task, parameters);
            }
        }


        /// <summary>
        /// Builds a one-step wizard around a shared EAConnectorWizardData object and shows it
        /// modally. The data object outlives the window, so its WizardResult can be read after
        /// ShowDialog returns.
        /// </summary>
        private void HandleCreateCommand(IList<NavigationModelNodeBase> nodes, NavigationModelNodeTask task, ICollection<string> parameters)
        {
            var wizardStory = new WizardStory();

            //Load image as icon in wizard window
            var rm = new ResourceManager("Evtaria.EnterpriseAlert.Interop.SCSM.Resources", typeof(Resources).Assembly);
            // The "Alarm" resource is cast to a System.Drawing.Bitmap and converted through a GDI
            // bitmap handle into a WPF BitmapSource, the image type the wizard story takes.
            var icon = rm.GetObject("Alarm");
            var bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                ((System.Drawing.Bitmap)icon).GetHbitmap(), 
                IntPtr.Zero, 
                Int32Rect.Empty, 
                BitmapSizeOptions.FromEmptyOptions());
            wizardStory.StoryImage = bitmapSource;

            wizardStory.WizardWindowTitle = Resources.WIZARD_CREATE_TITLE;

            var wizardData = new EAConnectorWizardData();
            // The same data instance is handed to the welcome step below, so the page and this
            // method work on one object.
            wizardStory.WizardData = wizardData;

            // Add wizard steps
            wizardStory.AddLast(new WizardStep("Welcome", typeof(EAConnectorWelcomePage), wizardStory.WizardData));

            // Create the wizard window and start the wizard
            var wizardWindow = new WizardWindow(wizardStory);
            // Cast to Window so the Windows Forms keyboard interop and the modal ShowDialog call
            // can be applied.
            var window = (Window)wizardWindow;

            // Make GUI keyboard accessible
            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(window);
            // Show the wizard window as a dialog
            window.ShowDialog();

            // Signal to the view that the wizard is complete
            // this refreshes the view to show the latest view
            if (wizardData.WizardResult == WizardResult.Success)
                RequestViewRefresh();

            RequestViewRefresh();
        }

        private void HandleEditCommand(IList<NavigationModelNodeBase> nodes, NavigationModelNodeTask task, ICollection<string> parameters)
        {
        }

        /// <summary>
        /// Applies one of Delete, Disable or Enable to the selected connector, identified by the
        /// "$Id$" value of its navigation node.
        /// </summary>
        private void HandleDeleteDisbaleEnableCommands(IList<NavigationModelNodeBase> nodes, NavigationModelNodeTask task, ICollection<string> parameters)
        {
            string sEAConnector_ID = string.Empty;
            // Only the last node's id survives the loop, so with several nodes selected only the
            // last one is acted on. With no nodes the id stays empty and the Guid constructor
            // below throws a FormatException.
            foreach (var node in nodes)
            {
                sEAConnector_ID = node["$Id$"].ToString();
            }

            // Registry.GetValue returns the "localhost" default when the value is missing and null
            // when the key is missing, which the ?? covers. In both cases the SDK service machine
            // falls back to the local host.
            string strServerName = (Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\System Center\2010\Service Manager\Console\User Settings", "SDKServiceMachine", "localhost") ?? "localhost").ToString();

            using (FrameworkClient fwClient = new FrameworkClient())
            {
                fwClient.ServerName = strServerName;
                List<ManagementPackMeta> lstManagementPacks = new List<ManagementPackMeta>();
                lstManagementPacks.Add(new ManagementPackMeta("Evtaria.EnterpriseAlert.Library", "1.0.0.0", ManagementPackMeta.MPTypes.MP_sealed, Resources.EVTARIA_MPs_KEYTOKEN));
                lstManagementPacks.Add(new ManagementPackMeta("Evtaria.EnterpriseAlert.Templates", "1.0.0.0", ManagementPackMeta.MPTypes.MP_sealed, Resources.EVTARIA_MPs_KEYTOKEN));
                lstManagementPacks.Add(new ManagementPackMeta("Evtaria.EnterpriseAlert.Resources", "1.0.0.0", ManagementPackMeta.MPTypes.MPB_unsealed));

                // The three Evtaria management packs are loaded before any connector call. The
                // first two are sealed and carry the shared key token; the resources pack is
                // unsealed and is given none.
                foreach (var mp in lstManagementPacks)
                {
                    fwClient.InitMP(mp);
                }

                var sEAConnector_GUID = new Guid(sEAConnector_ID);

                // Checked in the same order as ExecuteCommand, so exactly one action runs per
                // call.
                if (parameters.Contains("Delete"))
                {
                    fwClient.DeleteEnterpriseAlertConnector(sEAConnector_GUID);
                }
                else if (parameters.Contains("Disable"))
                {
                    fwClient.DisableEnterpriseAlertConnector(sEAConnector_GUID);
                }
                else if (parameters.Contains("Enable"))
                {
                    fwClient.EnableEnterpriseAlertConnector(sEAConnector_GUID);
                }
            }

            // Runs after the using block has disposed the client, so the refresh follows the
            // finished server call.
            RequestViewRefresh();
        }

    }
}
