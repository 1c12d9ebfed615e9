using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using Evtaria.Web.Helper;
using System.Web.UI;
using System.Web;

namespace Evtaria.Web.UI.Controls.ExtendedTreeView
{
    /// <summary>
    /// The extended tree view
    /// </summary>
    public class ExtendedTreeViewControl : BaseExtendedTreeViewControl
    {
        /// <summary>
        /// java script for the extended tree view
        /// </summary>
        public const string RESOURCE_ExtendedTreeView_js = "Evtaria.Web.UI.Controls.ExtendedTreeView.scripts.ExtendedTreeView.js";

        /// <summary>
        /// Finds out if the tree view is already loaded
        /// </summary>
        public bool TreeViewLoaded { get; private set; }

        /// <summary>
        /// Handles the Init event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            // Called in Init so the expanded state is applied before view state and postback data
            // are processed.
            base.OnInit(e);

            // force the treeview to load to avoid colapsing/expanding when there is no node available
            LoadTreeView(this, false);
        }

        /// <summary>
        /// Handles the PreRender event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // The client script goes through the ScriptManager when the page uses one, and
            // through the page's client script manager otherwise.
            if (Page != null && ScriptManager.GetCurrent(Page) != null)
            {
                ScriptManager.RegisterClientScriptResource(
                    Page,
                    this.GetType(),
                    RESOURCE_ExtendedTreeView_js);
            }
            else if (Page != null)
            {
                Page.ClientScript.RegisterClientScriptResource(this.GetType(), RESOURCE_ExtendedTreeView_js);
            }
        }

        /// <summary>
        /// Loads the tree view
        /// </summary>
        /// <param name="treeView"></param>
        /// <param name="bOpenSectionIfNoneOpened"></param>
        public void LoadTreeView(TreeView treeView, bool bOpenSectionIfNoneOpened)
        {
            // An empty tree without a page has nothing to do; with a page, an empty tree still
            // runs and only sets TreeViewLoaded.
            if (treeView.Nodes.Count == 0 && Page == null)
            {
                return;
            }

            bool bAtLeastOneStartNodeOpened = false;

            // Node links open in the same frame.
            treeView.Target = "_self";

            List<string> lstExpandedRcm = new List<string>();
            List<string> lstNodeNames = new List<string>();

            foreach (TreeNode topLevelNode in treeView.Nodes)
            {
                // Only top-level nodes with children get an expand state and a hidden field;
                // leaves are skipped in both loops.
                if (topLevelNode.ChildNodes.Count > 0)
                {
                    string strNodeName = topLevelNode.Value;

                    // Each hidden field is posted under the node's Value, so Values must be unique
                    // and usable as HTML ids.
                    string strExpanded = Page.Request.Form[strNodeName];

                    if (String.IsNullOrEmpty(strExpanded))
                    {
                        strExpanded = "0";
                    }

                    // A node stays open if the client posted "1" or it contains the selected node;
                    // any other posted value counts as collapsed.
                    if (strExpanded == "1" || IsNodeOrSubNodesSelected(topLevelNode) == true)
                    {
                        strExpanded = "1";
                        topLevelNode.Expanded = true;
                        bAtLeastOneStartNodeOpened = true;
                    }
                    else
                    {
                        strExpanded = "0";
                        topLevelNode.Expanded = false;
                    }

                    lstExpandedRcm.Add(strExpanded);
                    lstNodeNames.Add(strNodeName);
                }
            }

            if (bAtLeastOneStartNodeOpened == false && bOpenSectionIfNoneOpened == true)
            {
                // Opens the first top-level node, which assumes there is at least one node and
                // that node 0 has children; index 0 of the state list belongs to the first node
                // with children.
                treeView.Nodes[0].Expanded = true;
                lstExpandedRcm[0] = "1";
            }

            // iExpanded walks the two lists in step with the nodes that have children, in the same
            // order as the first loop.
            int iExpanded = 0;
            for (int i = 0; i < treeView.Nodes.Count; i++)
            {
                TreeNode topLevelNode = treeView.Nodes[i];

                if (topLevelNode.ChildNodes.Count > 0)
                {
                    string strExpanderDiv = string.Format(
                        "<input type='hidden' id='{0}' name='{0}' value='{1}'/>",
                        lstNodeNames[iExpanded],
                        lstExpandedRcm[iExpanded]);

                    // The hidden field is embedded in the node text so its value is posted back
                    // and read on the next request; the client function flips it.
                    topLevelNode.Text = string.Format(
                        "<span onclick='ExtendedTreeViewExpandCollapseNodes(this);' topLevel='1'>{0}{1}</span>",
                        strExpanderDiv,
                        topLevelNode.Text);

                    // Turns the node into a client-only toggle, so clicking it causes no postback
                    // or selection.
                    topLevelNode.NavigateUrl = "javascript:void(0)";

                    iExpanded++;
                }
            }

            TreeViewLoaded = true;
        }
    }
}
