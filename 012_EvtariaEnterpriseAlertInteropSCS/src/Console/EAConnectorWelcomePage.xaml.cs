using Microsoft.EnterpriseManagement.UI.WpfWizardFramework;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Evtaria.EnterpriseAlert.Interop.SCSM.Console
{
    /// <summary>
    /// This class represents the welcome page for the connector wizard.
    /// The welcome page gives the user a brief overview of the purpose
    /// of the wizard.
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1620:FileFooterMustContainCopyrightDisclaimerWhichMustBeMarkedAsNonSAFileFullLocTmstmp", Justification = "<Pending>")]
    public partial class EAConnectorWelcomePage : WizardRegularPageBase
    {
        /// <summary>
        /// The connector wizard data.
        /// </summary>
        private EAConnectorWizardData csvConnectorWizardData = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="EAConnectorWelcomePage"/> class.
        /// </summary>
        /// <param name="wizardData">The wizard data.</param>
        public EAConnectorWelcomePage(WizardData wizardData)
            : base()
        {
            if (wizardData == null)
            {
                throw new ArgumentNullException(nameof(wizardData));
            }

            InitializeComponent();

            // The data is used as the binding context; the typed field is null when the data is
            // not an EAConnectorWizardData.
            this.DataContext = wizardData;
            this.csvConnectorWizardData = this.DataContext as EAConnectorWizardData;

            this.Title = SCSM.Resources.WIZARD_WELCOME_TITLE;

            // The wizard has a single page: Next stays disabled and Finish, labelled Create, ends
            // the wizard.
            FinishButtonText = "Create";

            this.IsNextButtonEnabled = false;
            this.IsFinishButtonEnabled = true;
        }
    }
}
