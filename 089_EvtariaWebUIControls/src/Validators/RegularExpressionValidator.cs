/*
 * Regular-expression validator whose pattern and message come from a chosen type and not from
 * markup. OnInit sets the text to "*" and takes the pattern for URL, PositiveInteger or Email from
 * RegularExpressions. It then formats the matching error format with FieldName and puts the result
 * into both ErrorMessage and ToolTip.
 */
using System;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace Evtaria.Web.UI.Controls.Validators
{
	public class RegularExpressionValidator : System.Web.UI.WebControls.RegularExpressionValidator
	{
		string m_strFieldName = "";
		string m_strErrorFormatURL = "";
		string m_strErrorFormatEmail = "";
		string m_strErrorFormatPositiveInteger = "";
		RegularExpressionTypes m_regularExpressionType;
		public enum RegularExpressionTypes
		{
			None,
			URL,
			PositiveInteger,
			Email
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

		[Bindable(true),
		Category("Appearance"),
		Localizable(true)]
		public string ErrorFormatURL
		{
			get
			{
				return m_strErrorFormatURL;
			}
			set
			{
				m_strErrorFormatURL = value;
			}
		}

		[Bindable(true),
		Category("Appearance"),
		Localizable(true)]
		public string ErrorFormatEmail
		{
			get
			{
				return m_strErrorFormatEmail;
			}
			set
			{
				m_strErrorFormatEmail = value;
			}
		}

		[Bindable(true),
		Category("Appearance"),
		Localizable(true)]
		public string ErrorFormatPositiveInteger
		{
			get
			{
				return m_strErrorFormatPositiveInteger;
			}
			set
			{
				m_strErrorFormatPositiveInteger = value;
			}
		}

		[Bindable(true),
		Category("Behavior"),
		Localizable(true)]
		public RegularExpressionTypes RegularExpressionType
		{
			get
			{
				return m_regularExpressionType;
			}
			set
			{
				m_regularExpressionType = value;
			}
		}
		
		/// <summary>
		/// Runs after markup attributes are applied, so the type, formats and field name must be
		/// set by then; later changes don't rebuild the message. Any ErrorMessage or ToolTip given
		/// in markup is overwritten.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			Text = "*";
			string strErrorMessage;
			switch (m_regularExpressionType)
			{
				case RegularExpressionTypes.URL :
					// Example: the format "{0} is not a valid address" with a FieldName of
					// "Homepage" gives "Homepage is not a valid address". A malformed format
					// string makes string.Format throw.
					strErrorMessage = string.Format(m_strErrorFormatURL, m_strFieldName);
					ValidationExpression = RegularExpressions.REGEX_URL;
					break;
				case RegularExpressionTypes.PositiveInteger:
					strErrorMessage = string.Format(m_strErrorFormatPositiveInteger, m_strFieldName);
					ValidationExpression = RegularExpressions.REGEX_POSITIVE_INTEGER;
					break;
				case RegularExpressionTypes.Email:
					strErrorMessage = string.Format(m_strErrorFormatEmail, m_strFieldName);
					ValidationExpression = RegularExpressions.REGEX_EMAIL;
					break;
				// None keeps any ValidationExpression set elsewhere and clears the message.
				default:
					strErrorMessage = string.Empty;
					break;
			}
			ErrorMessage = strErrorMessage;
			ToolTip = strErrorMessage;
		}
	}
}
