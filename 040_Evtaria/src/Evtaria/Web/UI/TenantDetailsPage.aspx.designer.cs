namespace Evtaria.Web.UI
{
    public partial class TenantDetailsPage
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanelContent;

        protected global::Evtaria.Web.UI.TabHeader m_tabHeader;

        protected global::Evtaria.Web.UI.TabHeaderItem m_tabGeneral;

        protected global::Evtaria.Web.UI.TabHeaderItem m_tabEntities;

        protected global::System.Web.UI.WebControls.MultiView m_multiViewTabs;

        protected global::System.Web.UI.WebControls.View m_viewGeneral;

        protected global::System.Web.UI.WebControls.TextBox TextBoxName;

        protected global::System.Web.UI.WebControls.TextBox TextBoxDescription;

        protected global::System.Web.UI.WebControls.View m_viewEntities;

        protected global::TenantEntitiesControl m_Entities;
    }
}
