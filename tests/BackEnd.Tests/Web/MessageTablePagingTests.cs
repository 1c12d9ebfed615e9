using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Evtaria.Database;
using Evtaria.Web.UI.Controls.MessageMasterTable;
using Xunit;

namespace BackEnd.Tests.Web
{
    /// <summary>
    /// The message table pages its rows: the header above it tells the count, the range of the
    /// items shown and the page, the footer links to the other pages.
    /// </summary>
    public class MessageTablePagingTests
    {
        private static DataPaging Paging(string[] args)
        {
            DataPaging paging = new DataPaging();
            paging.PageIndex = long.Parse(args[1]);
            paging.TotalRecordCount = long.Parse(args[0]);
            paging.RecordCount = long.Parse(args[2]);
            return paging;
        }

        private static string Render(Control control)
        {
            StringWriter text = new StringWriter();
            control.RenderControl(new HtmlTextWriter(text));
            return text.ToString();
        }

        /// <summary>
        /// args: total records, page index, records on the page, "hide" to hide the paging.
        /// </summary>
        private static string RenderHeader(string[] args)
        {
            AspNetDomain.Request("list.aspx", "");
            DescriptionHeader header = new DescriptionHeader();
            header.PagingVisible = args.Length < 4;
            return Render(header.ToWebControl(Paging(args), "t", false));
        }

        [Fact]
        public void HeaderTellsCountRangeAndPage()
        {
            string strHtml = AspNetDomain.Run(RenderHeader, "25", "1", "10");

            Assert.Contains("25 items", strHtml);
            Assert.Contains("Items 11 - 20", strHtml);
            Assert.Contains("Page 2 of 3", strHtml);
        }

        [Fact]
        public void HeaderOfEmptyTableTellsOnlyTheCount()
        {
            string strHtml = AspNetDomain.Run(RenderHeader, "0", "0", "0");

            Assert.Contains("0 items", strHtml);
            Assert.DoesNotContain("Items ", strHtml);
            Assert.DoesNotContain("Page ", strHtml);
        }

        [Fact]
        public void PageBeyondTheLastShowsTheLastPage()
        {
            string strHtml = AspNetDomain.Run(RenderHeader, "15", "5", "5");

            Assert.Contains("Items 11 - 15", strHtml);
            Assert.Contains("Page 2 of 2", strHtml);
        }

        [Fact]
        public void HiddenPagingLeavesTheFiguresOut()
        {
            Assert.DoesNotContain("items", AspNetDomain.Run(RenderHeader, "25", "0", "10", "hide"));
        }

        /// <summary>
        /// A page showing a table of three rows; the table takes its page from the request.
        /// </summary>
        private class TablePage : Page
        {
            public long TotalRecordCount;

            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);
                Controls.Add(new HtmlHead());
                MMTable table = new MMTable(this);
                for (int i = 0; i < 3; i++)
                {
                    TableRow row = new TableRow();
                    row.Cells.Add(new TableCell() { Text = "row" + i });
                    table.Rows.Add(row);
                }
                Controls.Add(table);
                table.Paging.TotalRecordCount = TotalRecordCount;
            }
        }

        /// <summary>
        /// args: total records, page index asked for by the request.
        /// </summary>
        private static string RenderTable(string[] args)
        {
            TablePage page = new TablePage() { TotalRecordCount = long.Parse(args[0]) };
            return AspNetDomain.ProcessPage(page, "list.aspx", "page=" + args[1]);
        }

        [Fact]
        public void MiddlePageLinksToFirstPreviousNextAndLast()
        {
            string strHtml = AspNetDomain.Run(RenderTable, "45", "2");

            Assert.Contains("list.aspx?page=0", strHtml);
            Assert.Contains("list.aspx?page=1", strHtml);
            Assert.Contains("list.aspx?page=3", strHtml);
            Assert.Contains("list.aspx?page=4", strHtml);
        }

        [Fact]
        public void FirstPageLinksOnlyForward()
        {
            string strHtml = AspNetDomain.Run(RenderTable, "25", "0");

            Assert.Contains("alt=\"Next\"", strHtml);
            Assert.Contains("list.aspx?page=2", strHtml);
            Assert.DoesNotContain("alt=\"Previous\"", strHtml);
            Assert.DoesNotContain("alt=\"First page\"", strHtml);
        }

        [Fact]
        public void LastPageLinksOnlyBack()
        {
            string strHtml = AspNetDomain.Run(RenderTable, "25", "2");

            Assert.Contains("alt=\"Previous\"", strHtml);
            Assert.Contains("list.aspx?page=1", strHtml);
            Assert.DoesNotContain("alt=\"Next\"", strHtml);
            Assert.DoesNotContain("alt=\"Last page\"", strHtml);
        }
    }
}
