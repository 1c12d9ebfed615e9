public partial class OnCallPlansPage {
    
    /// <summary>
    /// UpdatePanelContent control.
    /// </summary>
    protected global::System.Web.UI.UpdatePanel UpdatePanelContent;
    
    /// <summary>
    /// m_timerRefresh control.
    /// </summary>
    protected global::System.Web.UI.Timer m_timerRefresh;
    
    /// <summary>
    /// m_header control.
    /// </summary>
    protected global::Evtaria.Web.UI.HeaderControl m_header;
    
    /// <summary>
    /// m_linkMyTeams control.
    /// </summary>
    protected global::System.Web.UI.WebControls.LinkButton m_linkMyTeams;
    
    /// <summary>
    /// m_lblSpacerPlannedTeams control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label m_lblSpacerPlannedTeams;
    
    /// <summary>
    /// m_linkPlannedTeams control.
    /// </summary>
    protected global::System.Web.UI.WebControls.LinkButton m_linkPlannedTeams;
    
    /// <summary>
    /// m_lblSpacerAllTeams control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label m_lblSpacerAllTeams;
    
    /// <summary>
    /// m_linkAllTeams control.
    /// </summary>
    protected global::System.Web.UI.WebControls.LinkButton m_linkAllTeams;
    
    /// <summary>
    /// m_repeaterTiles control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Repeater m_repeaterTiles;
    
    /// <summary>
    /// m_divNoItems control.
    /// </summary>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl m_divNoItems;
    
    /// <summary>
    /// m_lblNoItems control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label m_lblNoItems;
}
