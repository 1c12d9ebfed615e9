/*
 * Renders a one-row, three-cell table that holds a caller-supplied content image, a status icon
 * picked by InfoType, and a text label. Every setting is kept in ViewState. CreateChildControls
 * builds the table into a field, and RenderContents writes that field straight out, so rendering
 * depends on CreateChildControls having run first. In design mode both steps are skipped and a
 * fixed placeholder span is rendered instead.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Reflection;
using Evtaria.Web.Helper;

namespace Evtaria.Web.UI.Controls.HeaderInfo
{
    [ToolboxData("<{0}:HeaderInfoControl runat=server></{0}:HeaderInfoControl>")]
    public class HeaderInfoControl : WebControl
    {
        private Image m_imgContent;
        private Image m_imgInfoTypeIcon;
        private Table m_tableContent;
        private Label m_lbText;

        /// <summary>
        /// Values are persisted by name, so renaming a member stops a value saved under the old
        /// name from being read back.
        /// </summary>
        public enum InfoTypes
        {
            None,
            Info,
            Warning,
            Error,
            StatusOK
        };

        [
        Bindable(true),
        Category("Appearance"),
        Localizable(true)
        ]
        public string Text
        {
            get
            {
                string s = (string)ViewState["Text"];
                // An unset Text shows the control's ID in square brackets, e.g. ID "hdr" gives
                // "[hdr]"; an explicitly set empty string is returned as is.
                return ((s == null) ? "[" + this.ID + "]" : s);
            }

            set
            {
                ViewState["Text"] = value;
            }
        }

        [
        Bindable(true),
        Category("Appearance"),
        Localizable(true)
        ]
        public string ContentImageUrl
        {
            get
            {
                string s = (string)ViewState["ContentImageUrl"];
                // Uses the same fallback as Text, so an unset ContentImageUrl becomes a bracketed
                // ID rather than an empty URL.
                return ((s == null) ? "[" + this.ID + "]" : s);
            }

            set
            {
                ViewState["ContentImageUrl"] = value;
            }
        }

        [
        Bindable(true),
        Category("Appearance"),
        Localizable(true)
        ]
        public InfoTypes InfoType
        {
            get
            {
                // The value is stored as the enum name, and an unset value means Info, not None.
                string o = (string)ViewState["InfoType"];
                if (o == null)
                    return InfoTypes.Info;
                return (InfoTypes)Enum.Parse(typeof(InfoTypes), o);
            }

            set
            {
                // Saving the name lets the getter's Enum.Parse read it back.
                ViewState["InfoType"] = value.ToString();
            }
        }

        [
        Category("Layout")
        ]
        public string CssClassContentTable
        {
            get
            {
                string s = (string)ViewState["CssClassContentTable"];
                // This and the two CSS class properties below also fall back to the bracketed ID
                // when unset, and that text then lands in the rendered class attribute.
                return ((s == null) ? "[" + this.ID + "]" : s);
            }

            set
            {
                ViewState["CssClassContentTable"] = value;
            }
        }

        [
        Category("Layout")
        ]
        public string CssClassContentImage
        {
            get
            {
                string s = (string)ViewState["CssClassContentImage"];
                return ((s == null) ? "[" + this.ID + "]" : s);
            }

            set
            {
                ViewState["CssClassContentImage"] = value;
            }
        }
        
        [
        Category("Layout")
        ]
        public string CssClassInfoTypeIcon
        {
            get
            {
                string s = (string)ViewState["CssClassInfoTypeIcon"];
                return ((s == null) ? "[" + this.ID + "]" : s);
            }

            set
            {
                ViewState["CssClassInfoTypeIcon"] = value;
            }
        }

        [
        Category("Layout")
        ]
        public string CssClassInfoText
        {
            get
            {
                string s = (string)ViewState["CssClassInfoText"];
                return ((s == null) ? "[" + this.ID + "]" : s);
            }

            set
            {
                ViewState["CssClassInfoText"] = value;
            }
        }

        protected override void CreateChildControls()
        {
            // Building is skipped in design mode because RenderContents then writes only its
            // placeholder.
            if (this.DesignMode == true)
            {
                //No child controls to create at design time
                return;
            }


            // Icon resources are resolved against the assembly that contains this code.
            Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            string strImageUrl = "";

            // Each InfoType maps to one embedded image name; None matches no branch and leaves
            // strImageUrl empty, so the icon image gets an empty URL.
            if (this.InfoType == InfoTypes.Info)
            {
                strImageUrl = WebResourceHelper.GetInstance().GetWebResourceUrl("HeaderInfo.images.information.png", asm);
            }
            else if (this.InfoType == InfoTypes.Warning)
            {
                strImageUrl = WebResourceHelper.GetInstance().GetWebResourceUrl("HeaderInfo.images.warning.png", asm);
            }
            else if (this.InfoType == InfoTypes.Error)
            {
                strImageUrl = WebResourceHelper.GetInstance().GetWebResourceUrl("HeaderInfo.images.error.png", asm);
            }
            else if (this.InfoType == InfoTypes.StatusOK)
            {
                strImageUrl = WebResourceHelper.GetInstance().GetWebResourceUrl("HeaderInfo.images.ok.png", asm);
            }

            m_imgInfoTypeIcon = new Image();
            m_imgInfoTypeIcon.ImageUrl = strImageUrl;

            m_imgContent = new Image();
            m_imgContent.ImageUrl = this.ContentImageUrl;

            // The label is reachable only through its cell in the table.
            Label lbText = new Label();
            lbText.Text = this.Text;

            m_tableContent = new Table();
            m_tableContent.CellSpacing = 0;
            m_tableContent.CellPadding = 0;
            m_tableContent.CssClass = this.CssClassContentTable;

            TableRow row = new TableRow();

            // Each cell is appended and then addressed as Count - 1, which gives indexes 0, 1 and
            // 2 for the content image, the icon and the text, in that left-to-right order.
            int iIndex = 0;
            row.Cells.Add(new TableCell());
            iIndex = row.Cells.Count - 1;
            row.Cells[iIndex].Controls.Add(m_imgContent);
            row.Cells[iIndex].CssClass = this.CssClassContentImage;

            row.Cells.Add(new TableCell());
            iIndex = row.Cells.Count - 1;
            row.Cells[iIndex].Controls.Add(m_imgInfoTypeIcon);
            row.Cells[iIndex].CssClass = this.CssClassInfoTypeIcon;

            row.Cells.Add(new TableCell());
            iIndex = row.Cells.Count - 1;
            row.Cells[iIndex].Controls.Add(lbText);
            row.Cells[iIndex].CssClass = this.CssClassInfoText;

            m_tableContent.Rows.Add(row);

            // The table is not added to Controls; it reaches the page only through RenderContents.
            base.CreateChildControls();
        }
        
        protected override void RenderContents( HtmlTextWriter output )
        {
            // The placeholder lets the designer show something without any child controls.
            if (this.DesignMode == true)
                output.Write( "<span>Header Info</span>" );
            else
            {
                // Renders the table built in CreateChildControls; m_tableContent is null until
                // that method has run.
                this.m_tableContent.RenderControl(output);
            }
        }
    }
}
