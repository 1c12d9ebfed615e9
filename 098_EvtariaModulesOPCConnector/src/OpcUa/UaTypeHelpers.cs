/*
 * Models a server's type hierarchy as a tree of UaTypeTree nodes. Each node carries subtypes and
 * its own tree of UaType properties. The extension methods search the tree depth-first:
 * GetTypeHierarchyFor returns the chain from a named type up to the root, and FindType returns the
 * first node with a given id. GetPropertiesBrowsePaths flattens property trees into lists of
 * names, which the ToString helpers join with "/".
 */
using Opc.Ua;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Modules.OPCConnector.OpcUa
{
    internal static class UaTypeExtensions
    {
        public static List<UaType> GetTypeHierarchyFor(this UaTypeTree typeTree, string name,
                                                       bool ignoreNamespace = false)
        {
            // With ignoreNamespace, a name printed with a namespace prefix also matches by suffix,
            // e.g. "2:Pump" matches "Pump".
            if (typeTree.Name == (QualifiedName)name || (ignoreNamespace && typeTree.Name.ToString().EndsWith(":" + name)))
                return new List<UaType> { typeTree };

            foreach (var subT in typeTree.SubTypes)
            {
                var res = GetTypeHierarchyFor(subT, name, ignoreNamespace);
                if (res != null)
                {
                    // Each level appends itself after its subtype, so a search for Pump under Root
                    // > Base > Pump yields [Pump, Base, Root].
                    res.Add(typeTree);
                    return res;
                }
            }

            return null;
        }

        public static UaType FindType(this UaTypeTree typeTree, NodeId nodeId)
        {
            if (typeTree.NodeId == nodeId)
                return typeTree;

            foreach (var subT in typeTree.SubTypes)
            {
                var res = FindType(subT, nodeId);
                if (res != null)
                    return res;
            }

            return null;
        }

        /// <summary>
        /// Returns null for a null type. Otherwise it returns one path per matching property, e.g.
        /// property Motor with child Speed yields [Motor] and [Motor, Speed].
        /// </summary>
        public static List<List<QualifiedName>> GetPropertiesBrowsePaths(
            this UaType type,
            NodeClass propTypes = NodeClass.Object | NodeClass.Variable | NodeClass.Method | NodeClass.ObjectType |
                                  NodeClass.VariableType | NodeClass.ReferenceType | NodeClass.DataType | NodeClass.View,
            bool recursive = true)
        {
            if (type == null)
                return null;

            var propBrowsePaths = new List<List<QualifiedName>>();
            foreach (var p in type.Properties)
            {
                // The filter applies per node, so a child's path is still added when its parent's
                // node class is excluded.
                if (propTypes.HasFlag(p.NodeClass))
                    propBrowsePaths.Add(new List<QualifiedName> { p.Name });

                if (!recursive) continue;
                // Recursion follows Properties only, not SubTypes.
                var propsChildren = GetPropertiesBrowsePaths(p, propTypes, recursive);
                if (propsChildren != null && propsChildren.Any())
                    foreach (var ppath in propsChildren)
                    {
                        // Prefixing the parent name turns the child's relative path into one
                        // rooted at this type.
                        ppath.Insert(0, p.Name);
                        propBrowsePaths.Add(ppath);
                    }
            }

            return propBrowsePaths;
        }

        public static string ToStringPath(this List<QualifiedName> browsePath)
        {
            return string.Join("/", browsePath);
        }

        public static List<string> ToStringPaths(this List<List<QualifiedName>> browsePath)
        {
            // Joins each path the same way as ToStringPath, e.g. [Motor, Speed] becomes
            // "Motor/Speed".
            return browsePath.Select(p => string.Join("/", p)).ToList();
        }
    }

    internal class UaType
    {
        public QualifiedName Name { get; set; }
        public NodeId NodeId { get; set; }
        public NodeClass NodeClass { get; set; }
        public List<UaType> Properties { get; } = new List<UaType>();

        public override string ToString()
        {
            return $"{Name} ({NodeId} - {NodeClass})";
        }
    }

    internal class UaTypeTree : UaType
    {
        public List<UaTypeTree> SubTypes { get; } = new List<UaTypeTree>();
    }
}
