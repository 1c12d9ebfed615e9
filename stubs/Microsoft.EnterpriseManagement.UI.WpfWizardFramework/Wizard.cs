// Stands in for the Service Manager console's WPF wizard framework (not served): the members that
// the console commands of 012 and 013 call. A plain stand-in: the wizard window shows its story's
// first page with Finish and Cancel; Finish hands the data its changes, Cancel closes.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Microsoft.EnterpriseManagement.UI.WpfWizardFramework
{
    public enum WizardMode
    {
        Wizard,
        Edit
    }

    public enum WizardResult
    {
        Cancel,
        Success,
        Fail
    }

    /// <summary>
    /// What a wizard's pages fill in; AcceptChanges stores it once the wizard is finished.
    /// </summary>
    public abstract class WizardData
    {
        public WizardResult WizardResult { get; set; }

        public virtual void AcceptChanges(WizardMode wizardMode)
        {
        }
    }

    public class WizardStep
    {
        public WizardStep(string title, Type pageType, WizardData wizardData)
        {
            Title = title;
            PageType = pageType;
            WizardData = wizardData;
        }

        public string Title { get; private set; }
        public Type PageType { get; private set; }
        public WizardData WizardData { get; private set; }
    }

    /// <summary>
    /// A wizard's steps in their order, with its title, image and data.
    /// </summary>
    public class WizardStory : LinkedList<WizardStep>
    {
        // Kept as an object, so that the type loads where WPF doesn't (Mono has none) for code
        // that looks through an assembly's types.
        private object m_storyImage;

        public ImageSource StoryImage
        {
            get { return (ImageSource)m_storyImage; }
            set { m_storyImage = value; }
        }

        public string WizardWindowTitle { get; set; }
        public WizardData WizardData { get; set; }
    }

    /// <summary>
    /// A page of a wizard; the window reads its title and buttons.
    /// </summary>
    public class WizardRegularPageBase : UserControl
    {
        public string Title { get; set; }
        public string FinishButtonText { get; set; }
        public bool IsNextButtonEnabled { get; set; }
        public bool IsFinishButtonEnabled { get; set; }
    }

    public class WizardWindow : Window
    {
        public WizardWindow(WizardStory wizardStory)
        {
            WizardStep step = wizardStory.First.Value;
            WizardRegularPageBase page = (WizardRegularPageBase)Activator.CreateInstance(step.PageType, step.WizardData);
            Title = wizardStory.WizardWindowTitle;
            Icon = wizardStory.StoryImage;
            Button finish = new Button { Content = page.FinishButtonText ?? "Finish", IsEnabled = page.IsFinishButtonEnabled, IsDefault = true };
            Button cancel = new Button { Content = "Cancel", IsCancel = true };
            finish.Click += (sender, e) =>
            {
                step.WizardData.AcceptChanges(WizardMode.Wizard);
                Close();
            };
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(finish);
            buttons.Children.Add(cancel);
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(new GroupBox { Header = page.Title, Content = page });
            Content = panel;
        }
    }
}
