using System.Collections;
using System.ComponentModel;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// A form view that shows one object: a data source that is no list is bound as a list of
    /// that one item, so the item template binds to the object itself.
    /// </summary>
    public class FormDataView : FormView
    {
        public override object DataSource
        {
            get { return base.DataSource; }
            set { base.DataSource = (value == null || value is IEnumerable || value is IListSource) ? value : new object[] { value }; }
        }
    }
}
