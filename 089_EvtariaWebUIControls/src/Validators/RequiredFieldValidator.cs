/*
 * Required-field validator that shows "*" and, during OnInit, builds its error message and tooltip
 * by formatting ErrorFormatText with FieldName.
 */
using System;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.UI;

namespace Evtaria.Web.UI.Controls.Validators
{
	public class RequiredFieldValidator : System.Web.UI.WebControls.RequiredFieldValidator
	{
		string m_strErrorFormatText = "";
		string m_strFieldName = "";

		[Bindable(true),
		Category("Appearance"),
		Localizable(true)]
		public string ErrorFormatText
		{
			get
			{
				return m_strErrorFormatText;
			}
			set
			{
				m_strErrorFormatText = value;
			}
		}

		[Bindable(true),
		Category("Appearance"),
		Localizable(true)]
		public string FieldName
		{
			get
			{
				return m_strFieldName;
			}
			set
			{
				m_strFieldName = value;
			}
		}
	
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			Text = "*";
			// Both must be set before init. If either is empty, any ErrorMessage and ToolTip given
			// in markup stay.
			if (!string.IsNullOrEmpty(m_strErrorFormatText) && !string.IsNullOrEmpty(m_strFieldName))
			{
				string strErrorMessage = string.Format(m_strErrorFormatText, m_strFieldName);
				ErrorMessage = strErrorMessage;
				ToolTip = strErrorMessage;
			}
		}
	}
}
