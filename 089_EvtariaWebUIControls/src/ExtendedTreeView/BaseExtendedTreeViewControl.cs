using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.ExtendedTreeView
{
    /// <summary>
    /// A base extended tree view control
    /// </summary>
    public class BaseExtendedTreeViewControl : TreeView
    {
        /// <summary>
        /// Creates an extended node
        /// </summary>
        /// <returns></returns>
        protected override TreeNode CreateNode()
        {
            // Every node the tree view creates, including on postback restore, is an
            // ExtendedTreeNode so Tag is available.
            return new ExtendedTreeNode();
        }

        /// <summary>
        /// Checks if the node or its sub nodes are selected
        /// </summary>
        /// <param name="treeNode"></param>
        /// <returns></returns>
        public bool IsNodeOrSubNodesSelected(TreeNode treeNode)
        {
            // Depth-first search that stops at the first selected node in the subtree.
            if (treeNode.Selected == true)
                return true;

            foreach (TreeNode childNode in treeNode.ChildNodes)
            {
                // Redundant with the recursive call's own first check, but it ends the search one
                // level earlier.
                if (childNode.Selected == true)
                    return true;

                if (IsNodeOrSubNodesSelected(childNode) == true)
                    return true;
            }

            return false;
        }
    }
}
