/*
 * Pattern constants that the regular-expression validator picks by type; the positive-integer
 * pattern accepts only a string made entirely of digits.
 */
namespace Evtaria.Web.UI.Controls.Validators
{
	public class RegularExpressions
	{
		public const string REGEX_URL = "^(ht|f)tp(s?)\\:\\/\\/[0-9a-zA-Z]([-.\\w]*[0-9a-zA-Z])*(:(0-9)*)*(\\/?)([a-zA-Z0-9\\-\\.\\?\\,\\'\\/\\\\\\+&amp;%\\$#_]*)?$";
		public const string REGEX_EMAIL = @"^([0-9a-zA-Z]([-.\w]*[0-9a-zA-Z])*@([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,9})$";
		public const string REGEX_POSITIVE_INTEGER = @"^\d+$";
	}
}
