/*
 * Framework custom validator that carries a linked control, a flag and a tag object, none of which
 * it reads itself.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.Validators
{
	public class ControlCustomValidator : System.Web.UI.WebControls.CustomValidator
	{
		public Control ValidationControl { get; set; }

		public bool TagValidator { get; set; }

		public object Tag { get; set; }
	}
}
