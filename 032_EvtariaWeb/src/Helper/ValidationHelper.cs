using System.Web.UI.WebControls;

namespace Evtaria.Web.Helper
{
    /// <summary>
    /// Helper class for displaying errors.
    /// </summary>
    public class ValidationHelper
    {
        private ValidationHelper()
        {
        }

        /// <summary>
        /// Sets error.
        /// </summary>
        /// <param name="baseValidator">Validator control.</param>
        /// <param name="strErrorText">Error to be displayed.</param>
        /// <param name="args">ValidationHelper parameters.</param>
        public static void SetError(BaseValidator baseValidator, string strErrorText, ServerValidateEventArgs args)
        {
            baseValidator.ErrorMessage = strErrorText;
            baseValidator.ToolTip = strErrorText;
            baseValidator.Text = strErrorText;
            args.IsValid = false;
        }

        /// <summary>
        /// Sets error.
        /// </summary>
        /// <param name="baseValidator">Validator control.</param>
        /// <param name="strErrorText">Error to be displayed.</param>
        public static void SetError(BaseValidator baseValidator, string strErrorText)
        {
            baseValidator.ErrorMessage = strErrorText;
            baseValidator.ToolTip = strErrorText;
            baseValidator.Text = strErrorText;
            baseValidator.IsValid = false;
        }
    }
}
