/*
 * Lists the current user's help steps in a repeater, replacing each step's resource keys with
 * localised text and colouring it by read state. A page method lets the client mark a step as
 * read. Binding the repeater in OnPageInit makes the LinqDataSource raise its Selecting event,
 * where the steps are loaded and localised and their video tags are collected. The repeater footer
 * shows a message when no step was bound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Resources;
using Evtaria.Models.Help;
using Evtaria.Models.AccessControl;
using static Evtaria.Web.UI.Roles.PermissionRequirements;

public partial class FirstSteps : Evtaria.Web.UI.BasePageSlim
{
    protected Repeater m_stepRepeater;
    protected LinqDataSource m_linqDS;

    #region Properties
    public override bool HideDefaultHeadline { get { return false; } }
    protected override Evtaria.Web.UI.Roles.PermissionRequirement[] RequiredPermissions
    {
        get
        {
            return ViewHelp;
        }
    }
    /// <summary>
    /// Distinct video tags of the loaded steps; the list is rebuilt from scratch on each selection.
    /// </summary>
    protected List<string> AvailableVideoTags { get; set; }
    #endregion

    #region Events Methods
    protected override void OnPageInit(EventArgs e)
    {       
        // Binding here triggers m_linqDS_Selecting, so the steps are loaded during page init.
        m_stepRepeater.DataSource = m_linqDS;
        m_stepRepeater.DataBind();
    }
    protected override void OnPageLoad(object sender, EventArgs e)
    {
    }

    protected override void OnPagePreRender(EventArgs e)
    {
    }
    #endregion

    #region Linq
    protected void m_linqDS_Selecting(object sender, LinqDataSourceSelectEventArgs e)
    {
        IEnumerable<Step> listSteps = Evtaria.DataAccess.EA.Help.HelpDataManager.GetStepsForUser(MMIdentity.UserInfo);
        SetPropertiesForSteps(ref listSteps);
        AvailableVideoTags = new List<string>();

        foreach (var step in listSteps)
        {
            // A tag containing ';' is split and its empty parts dropped; any other tag is added
            // whole. For the tags 'A;B' and 'B', the distinct list becomes A, B.
            if (step.VideoTag.IndexOf(';') >= 0)
            {
                AvailableVideoTags.AddRange(step.VideoTag.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            }
            else
            {
                AvailableVideoTags.Add(step.VideoTag);
            }
        }
        AvailableVideoTags = AvailableVideoTags.Distinct().ToList();
        e.Result = listSteps;
    }
    #endregion

    #region Repeater Events
    protected void m_stepRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        if (e.Item.ItemType == ListItemType.Footer)
        {
            Label lblErrorMsg = e.Item.FindControl("lblErrorMsg") as Label;
            if (lblErrorMsg == null)
            {
                return;
            }

            Repeater r = sender as Repeater;
            if (r != null)
            {
                // The error label is visible only when the repeater holds no step rows.
                lblErrorMsg.Visible = r.Items.Count == 0;
            }
        }
    }
    #endregion


    private void SetPropertiesForSteps(ref IEnumerable<Step> listSteps)
    {
        ResourceManager resourceManager = Resources.FirstSteps.ResourceManager;

        foreach (Step step in listSteps)
        {
            // Title, Description and Text arrive as resource keys and are replaced by their
            // localised texts.
            step.Title = resourceManager.GetString(step.Title);

            // Only the step whose Text key is STEP_01_TEXT gets the user's ID formatted into its
            // localised description and text, as placeholder {0}.
            if (string.Equals(step.Text, "STEP_01_TEXT"))
            {
                step.Description = string.Format(resourceManager.GetString(step.Description), MMIdentity.ID);
                step.Text = string.Format(resourceManager.GetString(step.Text), MMIdentity.ID);
            }
            else
            {
                step.Description = resourceManager.GetString(step.Description);
                step.Text = resourceManager.GetString(step.Text);
            }

            // Read steps are shown green and unread steps blue.
            step.Color = step.IsRead ? "Green" : "Blue";
        }
    }

    [System.Web.Services.WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult SetStepAsRead(int nStepID)
    {
        return PerformWebMethodAction(delegate ()
        {
            return OnSetStepAsRead(nStepID);
        }, true);
    }

    internal static PageMethodResult OnSetStepAsRead(int nStepID)
    {
        // The step is marked read for the identity of the current request, not for a user passed
        // in by the caller. Once the update returns, the result reports OK with Result true.
        Evtaria.DataAccess.EA.Help.HelpDataManager.SetStepAsRead(Evtaria.Web.Security.EnterpriseAlert.MMIdentity.Current.ID, nStepID);
        return new PageMethodResult()
        {
            Status = PAGE_METHOD_STATUS_OK,
            Result = true
        };
    }
}
