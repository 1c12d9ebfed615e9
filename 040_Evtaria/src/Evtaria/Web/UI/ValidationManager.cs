using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using System.Linq;

namespace Evtaria.Web.UI
{
	public static class ValidationManager
	{
		#region Methods

		public static void Int_ServerValidate(object source, ServerValidateEventArgs args)
		{
			CustomValidator sourceValidator = source as CustomValidator;
			// Finds the sibling label whose text is exactly " *". Without one, the code below
			// throws.
			Label parent = sourceValidator.Parent.Controls.Cast<Control>().Where(c => c.GetType() == typeof(System.Web.UI.WebControls.Label) && (c as System.Web.UI.WebControls.Label).Text.Equals(" *")).FirstOrDefault() as Label;
			// The label is shown while the value is valid and hidden when it is not.
			parent.Attributes["style"] = "display:inline;";
			int validatorField;
			string text = (sourceValidator.Parent.FindControl(sourceValidator.ControlToValidate) as System.Web.UI.WebControls.TextBox).Text;
			// Only whole numbers greater than zero pass. "0", "-3", "1.5" and empty text fail.
			args.IsValid = int.TryParse(text, out validatorField);
			if (args.IsValid == true && validatorField <= 0)
				args.IsValid = false;
			if (!args.IsValid)
				parent.Attributes["style"] = "display:none;";
		}

		public static void RequiredValue_ServerValidate(object sender, ServerValidateEventArgs e)
		{
			CustomValidator source = sender as CustomValidator;
			TextBox text = source.Parent.FindControl(source.ControlToValidate) as TextBox;
			Label parent = source.Parent.Controls.Cast<Control>().Where(c => c.GetType() == typeof(System.Web.UI.WebControls.Label) && (c as System.Web.UI.WebControls.Label).Text.Equals(" *")).FirstOrDefault() as Label;
			if (text.Text.Length == 0)
			{
				// The first label among the siblings is taken as the field name for the message.
				Label lb = source.Parent.Controls.Cast<Control>().Where(c => c.GetType() == typeof(System.Web.UI.WebControls.Label)).FirstOrDefault() as Label;
				source.ErrorMessage = string.Format(Resources.StringTable.ERROR_VALIDATION_FIELD, lb.Text);
				e.IsValid = false;
				// An empty text, though not one holding only spaces, fails; the asterisk label is
				// then hidden.
				parent.Attributes["style"] = "display:none;";
			}
			else
				parent.Attributes["style"] = "display:inline;";

		}

		public static void RequiredValue_PreRender(object sender, EventArgs e)
		{
			CustomValidator source = sender as CustomValidator;
			TextBox text = source.Parent.FindControl(source.ControlToValidate) as TextBox;
			Label parent = source.Parent.Controls.Cast<Control>().Where(c => c.GetType() == typeof(System.Web.UI.WebControls.Label) && (c as System.Web.UI.WebControls.Label).Text.Equals(" *")).FirstOrDefault() as Label;
			// Stores the asterisk label's client id on the text box so client script can find it.
			text.Attributes.Add("asterisk", parent.ClientID);
		}

		/// <summary>
		/// Gets the validation errors.
		/// </summary>
		/// <returns></returns>
		public static string[] GetValidationErrors()
		{
			List<string> errorStrings = new List<string>();
			// Requires the current handler to be a Page. Messages come in the order the validators
			// were registered.
			foreach (BaseValidator validator in ((Page)HttpContext.Current.CurrentHandler).Validators)
			{
				if (!validator.IsValid)
					errorStrings.Add(validator.ErrorMessage);
			}

			return errorStrings.ToArray();
		}

		/// <summary>
		/// Determines whether is null or white space the specified STR text.
		/// </summary>
		/// <param name="strText">The STR text.</param>
		/// <returns>
		/// 	<c>true</c> if [is null or white space] [the specified STR text]; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsNullOrWhiteSpace(string strText)
		{
			if (strText == null)
				return true;

			strText = strText.Trim();

			// Also true for strings made only of whitespace, not just for null or empty ones.
			return (string.IsNullOrEmpty(strText));
		}

		/// <summary>
		/// Determines whether [is valid email] [the specified STR email].
		/// </summary>
		/// <param name="strEmail">The STR email.</param>
		/// <returns>
		/// 	<c>true</c> if [is valid email] [the specified STR email]; otherwise, <c>false</c>.
		/// </returns>
		public static bool ValidateEmail(string strEmail)
		{
			if (strEmail == null)
				strEmail = "";

			strEmail = strEmail.Trim();
			// An empty or null address counts as valid, so a required check must be done
			// separately.
			if (string.IsNullOrEmpty(strEmail))
				return true;

			int iAtSignPos = strEmail.IndexOf('@');
			if (iAtSignPos == -1)
				return false;

			if (iAtSignPos + 2 >= strEmail.Length)
				return false;

			if (strEmail.IndexOf(".", (iAtSignPos + 2)) == -1)
				return false;

			return true;
		}

		/// <summary>
		/// Determines whether the request has a validation error
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if [has validation error]; otherwise, <c>false</c>.
		/// </returns>
		public static bool HasValidationError()
		{
			return GetValidationErrors().Length > 0;
		}

		/// <summary>
		/// Gets the validation error message string.
		/// </summary>
		/// <returns></returns>
		public static string GetValidationErrorMessageString()
		{
			return GetValidationErrorMessageString(GetValidationErrors());
		}

		/// <summary>
		/// Gets the validation error message string.
		/// </summary>
		/// <param name="strValidationErrors">The validation errors.</param>
		/// <returns></returns>
		public static string GetValidationErrorMessageString(string[] strValidationErrors)
		{
			StringBuilder sbErrors = new StringBuilder();
			sbErrors.Append("<div class='ErrorValidationHeader'>");
			sbErrors.Append(Resources.StringTable.ERROR_VALIDATION_HEADER);
			sbErrors.Append("</div><div class='ErrorValidationItems'><ul>");

			foreach (string strError in strValidationErrors)
			{
				sbErrors.Append("<li>");
				// Messages are inserted without HTML encoding.
				sbErrors.Append(strError);
				sbErrors.Append("</li>");
			}
			sbErrors.Append("</ul></div>");

			return sbErrors.ToString();
		}

		#endregion
	}
}
