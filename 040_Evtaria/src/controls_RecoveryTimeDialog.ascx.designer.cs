public partial class controls_RecoveryTimeDialog
{
    protected global::System.Web.UI.WebControls.Label m_lblDuplicateSuppressionHeader;
    protected global::Evtaria.Web.UI.TimeControl m_periodRecovery;
    protected global::AjaxControlToolkit.ModalPopupExtender m_overlayRecoveryTime;
}
