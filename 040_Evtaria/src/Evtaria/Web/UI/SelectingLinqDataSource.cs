using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// The LinqDataSource of the overview grids: its select raises Selecting and returns what the
    /// handler sets in e.Result (the handler pages the rows and sets TotalRowCount). Mono's
    /// LinqDataSourceView never raises Selecting and queries the table of ContextTypeName instead.
    /// </summary>
    public class SelectingLinqDataSource : LinqDataSource
    {
        protected override LinqDataSourceView CreateView()
        {
            return new SelectingView(this, Context);
        }

        private class SelectingView : LinqDataSourceView
        {
            public SelectingView(LinqDataSource owner, HttpContext context)
                : base(owner, "DefaultView", context)
            {
            }

            protected override IEnumerable ExecuteSelect(DataSourceSelectArguments arguments)
            {
                var e = new LinqDataSourceSelectEventArgs(arguments, new Dictionary<string, object>(), new OrderedDictionary(),
                    new Dictionary<string, object>(), new Dictionary<string, object>(), new Dictionary<string, object>());
                OnSelecting(e);
                return e.Cancel || e.Result == null ? null : (e.Result as IEnumerable ?? new[] { e.Result });
            }
        }
    }
}
