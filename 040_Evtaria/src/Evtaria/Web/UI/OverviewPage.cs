/*
 * Caches a row count that subclasses compute on demand, keeping it until the page resets it.
 */
namespace Evtaria.Web.UI
{
    using System;

    public abstract class OverviewPage : BasePage2
    {
        private const string REQUEST_PARAM_RESET = "reset";

        /// <summary>
        /// Null means not yet computed; the first RowCount read calls GetRowCount once, and
        /// ResetRowCount forces a recount.
        /// </summary>
        private Nullable<int> m_iRowCount;

        protected int RowCount
        {
            get
            {
                if (!this.m_iRowCount.HasValue)
                {
                    this.m_iRowCount = GetRowCount();
                }

                return this.m_iRowCount.Value;
            }
        }

        protected void ResetRowCount()
        {
            this.m_iRowCount = null;
        }

        protected abstract int GetRowCount();
    }
}
