/*
 * A check box that carries one arbitrary object of caller data in Tag.
 */
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.ExtendedCheckBox
{
    public class ExtendedCheckBoxControl : CheckBox
    {
        public object Tag { get; set; }
    }
}
