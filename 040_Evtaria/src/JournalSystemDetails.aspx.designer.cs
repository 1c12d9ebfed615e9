using System.Web.UI;
using System.Web.UI.HtmlControls;
using Evtaria.Web.UI;

public partial class pages_JournalSystemDetails
{
    protected HeaderControl m_header;

    protected HtmlGenericControl m_divContent;

    protected UpdatePanel UpdatePanelContent;

    protected FormDataView m_formGeneral;

    protected ActionControl m_btBack;
}
