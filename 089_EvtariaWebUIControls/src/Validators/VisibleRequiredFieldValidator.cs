/*
 * Wraps a required-field validator in a placeholder together with its own asterisk label, and
 * forwards common settings straight to that validator. The constructor adds the children in a
 * fixed order: a label holding a single space, the asterisk label, then the validator, whose text
 * is also "*". At PreRender the asterisk label is shown in black while the validator is valid and
 * hidden otherwise, so the page shows one asterisk whether or not the field passed. Client script
 * is turned off on the validator, so the swap follows server-side validation results.
 */
using System;
using System.ComponentModel;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.Validators
{
    /// <summary>
    /// A validator which is behaving similar to a <see cref="RequiredFieldValidator"/>
    /// but shows an asterisk as long as the value is valid.
    /// </summary>
    public class VisibleRequiredFieldValidator : PlaceHolder
    {
        /// <summary>
        /// Created together with this control and exposed through Validator. Every forwarding
        /// property below reads or writes this same instance, so settings made through either path
        /// are shared.
        /// </summary>
        protected RequiredFieldValidator m_requiredFieldValidator = new RequiredFieldValidator();
        private string m_strErrorFormatText = string.Empty;

        public RequiredFieldValidator Validator
        {
            get
            {
                return m_requiredFieldValidator;
            }
        }

        public bool Enabled
        {
            get
            {
                return m_requiredFieldValidator.Enabled;
            }
            set
            {
                m_requiredFieldValidator.Enabled = value;
            }
        }

        [Bindable(true), Category("Appearance"), Localizable(true)]
        public string Text
        {
            get
            {
                return m_requiredFieldValidator.Text;
            }
            set
            {
                m_requiredFieldValidator.Text = value;
            }
        }

        [Bindable(true), Category("Appearance"), Localizable(true)]
        public string ErrorMessage
        {
            get
            {
                return m_requiredFieldValidator.ErrorMessage;
            }
            set
            {
                m_requiredFieldValidator.ErrorMessage = value;
            }
        }

        [Bindable(true), Category("Appearance"), Localizable(true)]
        public string ErrorFormatText
        {
            get
            {
                return m_requiredFieldValidator.ErrorFormatText;
            }
            set
            {
                m_requiredFieldValidator.ErrorFormatText = value;
            }
        }

        [Bindable(true), Category("Appearance"), Localizable(true)]
        public string FieldName
        {
            get
            {
                return m_requiredFieldValidator.FieldName;
            }
            set
            {
                m_requiredFieldValidator.FieldName = value;
            }
        }

        public string ControlToValidate
        {
            get
            {
                return m_requiredFieldValidator.ControlToValidate;
            }
            set
            {
                m_requiredFieldValidator.ControlToValidate = value;
            }
        }

        public string ToolTip
        {
            get
            {
                return m_requiredFieldValidator.ToolTip;
            }
            set
            {
                m_requiredFieldValidator.ToolTip = value;
            }
        }

        public string ValidationGroup
        {
            get
            {
                return m_requiredFieldValidator.ValidationGroup;
            }
            set
            {
                m_requiredFieldValidator.ValidationGroup = value;
            }
        }

      public VisibleRequiredFieldValidator()
      {
        //Konstruieren des GUI
        Label label1 = new Label();
        // The space label keeps a gap between the validated field and the asterisk. It has no view
        // state because its text is fixed here.
        label1.Text = " ";
        label1.EnableViewState = false;
        Controls.Add(label1);

        Label lblAsterisk = new Label();
        lblAsterisk.Text = "*";
        lblAsterisk.EnableViewState = false;
        // The PreRender handler decides which asterisk is visible, running late enough that
        // validation has already set IsValid.
        lblAsterisk.PreRender += new  EventHandler(lblAsterisk_PreRender);
        Controls.Add(lblAsterisk);

        m_requiredFieldValidator.EnableViewState = false;
        // With client script off, IsValid changes only through server-side validation, which is
        // what the asterisk label reads.
        m_requiredFieldValidator.EnableClientScript = false;
        m_requiredFieldValidator.Text = "*";
        // Dynamic display keeps the validator's own asterisk from taking up space while the field
        // is valid.
        m_requiredFieldValidator.Display = ValidatorDisplay.Dynamic;
        Controls.Add(m_requiredFieldValidator);
      }

      void lblAsterisk_PreRender(object sender, EventArgs e)
      {
        Label lblAsterisk = sender as Label;
        // When valid, the black label asterisk is shown; when invalid, the label is hidden and
        // only the validator's "*" appears.
        if (m_requiredFieldValidator.IsValid)
        {
          lblAsterisk.ForeColor = System.Drawing.Color.Black;
          lblAsterisk.Visible = true;
          return;
        }
        lblAsterisk.Visible = false;
        lblAsterisk.ForeColor = System.Drawing.Color.Red;
      }

      protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }
    }
}
