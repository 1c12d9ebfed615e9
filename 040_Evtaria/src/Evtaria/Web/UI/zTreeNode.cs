namespace Evtaria.Web.UI
{
    /// <summary>
    /// One node of the client-side tree (zTree) as a page method returns it as JSON; the member
    /// names are the ones the tree script reads.
    /// </summary>
    public class zTreeNode
    {
        public string id { get; set; }
        public string name { get; set; }
        public bool isParent { get; set; }
        public string icon { get; set; }
        public object model { get; set; }
    }
}
