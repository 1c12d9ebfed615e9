/*
 * Supplies two fixed strings: a placeholder password value and its display form, a run of eleven
 * HTML numeric character references.
 */
namespace Evtaria.Web.Helpers
{
    public class PasswordHelper
    {
        public static string BlankPassword
        {
            get
            {
                return "X#|$@@)keA(";
            }
        }

        public static string BlankPasswordDisplay
        {
            get
            {
                return "&#8226;&#8226;&#8226;&#8226;&#8226;&#8226;&#8226;&#8226;&#8226;&#8226;&#8226;";
            }
        }
    }
}
