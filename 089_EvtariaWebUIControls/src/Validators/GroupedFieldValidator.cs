/*
 * Shows one asterisk label for a built-in required-field validator plus the validators placed
 * right after it among its parent's children. OnInit adds a spacer label, the asterisk and the
 * required validator, which checks on the server only. At pre-render the group gathers the
 * following sibling validators and notes which failed. It puts their error messages into the
 * asterisk's tooltip and colours the asterisk. It then marks every validator valid, so their own
 * messages stay hidden and only the asterisk signals errors. Most text properties pass straight
 * through to the required validator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.Validators
{
	public class GroupedFieldValidator : WebControl
	{
		protected Label m_lblAsterisk = null;
		protected RequiredFieldValidator m_requiredFieldValidator = new RequiredFieldValidator();
		private List<BaseValidator> m_validators = new List<BaseValidator>();
	
		public Color? AsteriskColor { get; set; }

		public List<BaseValidator> Validators
		{
			get
			{
				return m_validators;
			}
		}

		/// <summary>
		/// Matches any validator derived from the framework required-field validator, the local
		/// subclass included.
		/// </summary>
		public bool ContainsRequiredField
		{
			get
			{
				foreach (BaseValidator validationControl in m_validators)
				{
					if ((validationControl as RequiredFieldValidator) != null || (validationControl as System.Web.UI.WebControls.RequiredFieldValidator) != null)
					{
						return true;
					}
				}
				return false;
			}
		}
		public RequiredFieldValidator RequiredValidator
		{
			get
			{
				return m_requiredFieldValidator;
			}
		}

		/// <summary>
		/// Hides the control's own Enabled and switches only the required validator; the other
		/// grouped validators are left as they are.
		/// </summary>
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

		[Bindable(true),
		Category("Appearance"),
		Localizable(true)]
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

		[Bindable(true),
		Category("Appearance"),
		Localizable(true)]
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

		[Bindable(true),
		Category("Appearance"),
		Localizable(true)]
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

		[Bindable(true),
		Category("Appearance"),
		Localizable(true)]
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

		/// <summary>
		/// True when every grouped validator passes, and also for an empty list. Since OnPreRender
		/// resets them all to valid, reads after pre-render return true.
		/// </summary>
		public bool IsValid
		{
			get
			{
				bool bIsValid = true;
				if (m_validators != null)
				{
					foreach (BaseValidator validationControl in m_validators)
					{ 
						if (!validationControl.IsValid)
						{
							bIsValid = false;
							break;
						}
					}
				}
				return bIsValid;
			}
		}

		private BaseValidator GetRequiredFieldValidator()
		{
			foreach (BaseValidator validationControl in m_validators)
			{
				if ((validationControl as RequiredFieldValidator) != null || (validationControl as System.Web.UI.WebControls.RequiredFieldValidator) != null)
				{
					return validationControl;
				}
			}
			return null;
		}
		
		private void lblAsterisk_PreRender(object sender, EventArgs e)
		{
			
		}
		
		/// <summary>
		/// Shared entry point for the built-in validator and for each sibling found at pre-render.
		/// </summary>
		private void AddValidator(BaseValidator validator)
		{
			validator.PreRender += new EventHandler(validator_PreRender);
			validator.EnableViewState = false;
			m_validators.Add(validator);
		
		}
		
		protected override void OnInit(EventArgs e)
		{
			Label label = new Label();
			label.Text = " ";
			label.EnableViewState = false;
			Controls.Add(label);
			Label lblAsterisk = new Label();
			lblAsterisk.Text = "*";
			lblAsterisk.EnableViewState = false;
			lblAsterisk.PreRender += new EventHandler(lblAsterisk_PreRender);
			Controls.Add(lblAsterisk);
			m_lblAsterisk = lblAsterisk;

			m_requiredFieldValidator.EnableViewState = false;
			// With client script off, this validator runs only in server-side validation. Dynamic
			// display takes no space while its "*" is hidden.
			m_requiredFieldValidator.EnableClientScript = false;
			m_requiredFieldValidator.Text = "*";
			m_requiredFieldValidator.Display = ValidatorDisplay.Dynamic;

			AddValidator(m_requiredFieldValidator);

			Controls.Add(m_requiredFieldValidator);
			
			base.OnInit(e);
		}

		protected override void OnPreRender(EventArgs e)
		{
			if (Parent != null)
			{
				bool bAfterGroupedFieldValidator = false;
				// Example: the siblings [TextBox, this, " ", RegexValidator, Button,
				// RangeValidator] add only the RegexValidator. Literal whitespace is skipped, and
				// the Button ends the scan.
				foreach (Control control in Parent.Controls)
				{
					if (control == this)
					{
						bAfterGroupedFieldValidator = true;
					}
					else if (bAfterGroupedFieldValidator)
					{
						if (control is BaseValidator)
						{
							BaseValidator bv = control as BaseValidator;
							// Contains keeps a validator from being listed twice.
							if (!m_validators.Contains(bv))
							{
								AddValidator(bv);
							}
							continue;
						}
						else if (control is LiteralControl)
						{
							continue;
						}
						break;
					}
				}
			}
			Label lblAsterisk = m_lblAsterisk;
			bool bIsVisible = false;
			bool bContainInvalidValidators = false;
			bool bContainInvalidRequiredFieldValidator = false;
			StringBuilder sbTooltip = new StringBuilder();
			foreach (BaseValidator validationControl in m_validators)
			{
				if (!validationControl.IsValid)
				{
					bContainInvalidValidators = true;
					if (sbTooltip.Length != 0)
						sbTooltip.Append(" ");
					// Messages of failed validators are joined with single spaces; "Name
					// required." and "Too long." give "Name required. Too long."
					sbTooltip.Append(validationControl.ErrorMessage);
				}
				// Reset after reading, so the validators' own "*" text stays hidden and the
				// asterisk label carries the result.
				validationControl.IsValid = true;
			}
			BaseValidator requiredFieldValidator = GetRequiredFieldValidator();
			if (requiredFieldValidator != null)
			{
				bContainInvalidRequiredFieldValidator = !requiredFieldValidator.IsValid;
			}
			bIsVisible = !bContainInvalidRequiredFieldValidator && (!bContainInvalidValidators || requiredFieldValidator != null);
			lblAsterisk.Visible = bIsVisible;
			if (bIsVisible)
			{
				// Failed checks colour the asterisk with AsteriskColor or red and show the joined
				// messages. Otherwise it uses AsteriskColor or black, with the required
				// validator's tooltip.
				if (bContainInvalidValidators)
				{
					if (AsteriskColor.HasValue)
					{
						lblAsterisk.ForeColor = AsteriskColor.Value;
					}
					else
					{
						lblAsterisk.ForeColor = Color.Red;
					}
					lblAsterisk.ToolTip = sbTooltip.ToString();
				}
				else
				{
					if (AsteriskColor.HasValue)
					{
						lblAsterisk.ForeColor = AsteriskColor.Value;
					}
					else
					{
						lblAsterisk.ForeColor = Color.Black;
					}
					if (requiredFieldValidator != null)
					{
						lblAsterisk.ToolTip = requiredFieldValidator.ToolTip;
					}
				}
			}
			base.OnPreRender(e);
		}

		void validator_PreRender(object sender, EventArgs e)
		{
		}
	}
}
