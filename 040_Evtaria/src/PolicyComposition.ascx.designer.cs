using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Policies;
using Evtaria.Xml;
using Evtaria.Xml.Xsl;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls;
using Evtaria.Web.UI.Controls.InlineScript;
using Evtaria.Web.UI.Modules;
using ECommon = Evtaria.Common.Definitions.EnterpriseAlert;
using AjaxCtlTk = AjaxControlToolkit;

public partial class controls_PolicyComposition {
    /// <summary>
    ///m_scriptManagerProxy control.
    ///</summary>
    /// <remarks>
    ///Auto-generated field.
    ///To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.ScriptManagerProxy m_scriptManagerProxy;
    
    /// <summary>
    ///m_updatePanelComposition control.
    ///</summary>
    /// <remarks>
    ///Auto-generated field.
    ///To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.UpdatePanel m_updatePanelComposition;
    
    /// <summary>
    ///TableTitleControl3 control.
    ///</summary>
    /// <remarks>
    ///Auto-generated field.
    ///To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::Evtaria.Web.UI.TableTitleControl TableTitleControl3;
    
    /// <summary>
    ///languageSelection control.
    ///</summary>
    /// <remarks>
    ///Auto-generated field.
    ///To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.HiddenField languageSelection;

    /// <summary>
    ///m_expParam control.
    ///</summary>
    /// <remarks>
    ///Auto-generated field.
    ///To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::Evtaria.Web.UI.ExpanderControl m_expParam;
    
    /// <summary>
    ///m_phCompParameterInfo control.
    ///</summary>
    /// <remarks>
    ///Auto-generated field.
    ///To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.PlaceHolder m_phCompParameterInfo;
    
    /// <summary>
    ///m_compSubject control.
    ///</summary>
    /// <remarks>
    ///Auto-generated field.
    ///To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::Evtaria.Web.UI.CompositionControl m_compSubject;
    
    /// <summary>
    ///m_validatorSubject control.
    ///</summary>
    /// <remarks>
    ///Auto-generated field.
    ///To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.CustomValidator m_validatorSubject;
    
    /// <summary>
    ///m_compBody control.
    ///</summary>
    /// <remarks>
    ///Auto-generated field.
    ///To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::Evtaria.Web.UI.CompositionControl m_compBody;
    
    /// <summary>
    ///m_validatorBody control.
    ///</summary>
    /// <remarks>
    ///Auto-generated field.
    ///To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.CustomValidator m_validatorBody;
    
    /// <summary>
    ///m_lblAttachmentHeader control.
    ///</summary>
    /// <remarks>
    ///Auto-generated field.
    ///To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.Label m_lblAttachmentHeader;
    
    /// <summary>
    ///m_compAttachments control.
    ///</summary>
    /// <remarks>
    ///Auto-generated field.
    ///To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::Evtaria.Web.UI.CompositionControl m_compAttachments;
    
    /// <summary>
    ///m_validatorAttachments control.
    ///</summary>
    /// <remarks>
    ///Auto-generated field.
    ///To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.CustomValidator m_validatorAttachments;
    
    /// <summary>
    ///m_ajaxFileUploader control.
    ///</summary>
    /// <remarks>
    ///Auto-generated field.
    ///To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::Evtaria.Web.UI.AjaxFileUploader m_ajaxFileUploader;
    
    /// <summary>
    ///m_validatorUploadTimeout control.
    ///</summary>
    /// <remarks>
    ///Auto-generated field.
    ///To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.CustomValidator m_validatorUploadTimeout;
}
