using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.ExtendedTreeView
{
    /// <summary>
    /// An extended tree node
    /// </summary>
    public class ExtendedTreeNode : TreeNode
    {
        /// <summary>
        /// Gets or sets some user defined data
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// CTOR
        /// </summary>
        public ExtendedTreeNode()
        {
        }

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="text"></param>
        /// <param name="value"></param>
        public ExtendedTreeNode(string text, string value) : base(text, value)
        {
        }
    }
}
