/*
 * Sets up the first page of the connector wizard, binds it to the shared wizard data and makes it
 * the page the wizard finishes from.
 */
using Microsoft.EnterpriseManagement.UI.WpfWizardFramework;
using System;
using System.Windows;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Console
{
    /// <summary>
    /// Interaction logic for EAConnectorWelcomePage.xaml
    /// </summary>
    public partial class EAConnectorWelcomePage : WizardRegularPageBase
    {
        private EAConnectorWizardData csvConnectorWizardData;

        public EAConnectorWelcomePage(WizardData wizardData)
        {
            if (wizardData == null) { throw new ArgumentNullException("wizardData"); }
            this.InitializeComponent();
            this.DataContext = wizardData;
            // Null when the wizard data is not an EAConnectorWizardData, since the as cast does
            // not throw.
            this.csvConnectorWizardData = this.DataContext as EAConnectorWizardData;
            this.Title = SCSM75.Resources.WIZARD_WELCOME_TITLE;
            this.FinishButtonText = "Create";
            // Next stays off and Finish stays on, so the user completes the wizard from this page.
            this.IsNextButtonEnabled = false;
            this.IsFinishButtonEnabled = true;
        }
    }
}
