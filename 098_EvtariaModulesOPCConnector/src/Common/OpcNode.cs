using System.Xml.Serialization;

namespace Evtaria.Modules.OPCConnector.Common
{
    /// <summary>
    /// A node - each node has a type and data.
    /// </summary>
    public class OpcNode
    {
        private object data;
        
        /// <summary>
        /// The parent node.
        /// </summary>
        public OpcNode ParentNode
        {
            get { return m_parentNode; }
            set { m_parentNode = value; }
        }
        private OpcNode m_parentNode;

        /// <summary>
        /// The type of node.
        /// </summary>
        public NodeTypes NodeType { get; set; }
        
        /// <summary>
        /// The node value.
        /// </summary>
        public object Value
        {
            get { return data; }
            set { this.data = value; }
        }

        /// <summary>
        /// The children list.
        /// </summary>
        public OpcNodeList Children
        {
            get { return children; }
            set { this.children = value; }
        }
        private OpcNodeList children = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="nodeType">The type of node.</param>
        /// <param name="data">The node data.</param>
        public OpcNode(NodeTypes nodeType, object data)
        {
            this.NodeType = nodeType;
            this.data = data;
            
            // Every new node starts with an empty child list. Children can still be replaced,
            // including with null, through the setter.
            if (children == null) children = new OpcNodeList();
        }

        /// <summary>
        /// The string representation of the node.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // AE elements show as "Name(QualifiedName)". DA elements get a detailed dump. Any
            // other value falls back to its own ToString.
            if (Value is Opc.Ae.BrowseElement)
            {
                Opc.Ae.BrowseElement be = Value as Opc.Ae.BrowseElement;

                return be.Name + "(" + be.QualifiedName + ")";
            }
            else if (Value is Opc.Da.BrowseElement)
            {
                Opc.Da.BrowseElement be = Value as Opc.Da.BrowseElement;

                return string.Format("Item node: IsItem:{0}, HasChildren:{1}, ItemName:{2}, ItemPath:{3}, Name:{4}", be.IsItem, be.HasChildren, be.ItemName, be.ItemPath, be.Name);
            }
            
            return data.ToString();
        }
    }
}
