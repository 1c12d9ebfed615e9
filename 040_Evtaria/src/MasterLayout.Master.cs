using System;

/// <summary>
/// The site's master page for the content pages: the default layout, with the page's headline
/// set by the page and the header link that a page may disable.
/// </summary>
public partial class MasterLayout : DefaultLayout
{
    public void SetPageHeadline(string strHeadline)
    {
        m_middleContentDashboardHeader.InnerText = strHeadline ?? "";
        Page.Title = strHeadline;
    }

    public bool HeaderLinkDisabled
    {
        get { return !m_headerLink.Enabled; }
        set { m_headerLink.Enabled = !value; }
    }
}
