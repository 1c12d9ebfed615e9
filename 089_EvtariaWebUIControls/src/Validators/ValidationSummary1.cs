/*
 * Validation summary that, on each load, registers a submit statement returning the result of the
 * client function ValidatorOnSubmit1. The fixed key registers it once per type.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace Evtaria.Web.UI.Controls.Validators
{
	public class ValidationSummary1 : ValidationSummary
	{
		public ValidationSummary1()
		{

		}
		protected override void OnLoad(EventArgs e)
		{
			ScriptManager.RegisterOnSubmitStatement(this, this.GetType(), "ValidatorOnSubmit1", "return ValidatorOnSubmit1();");
			base.OnLoad(e);
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
		}
	}
}
