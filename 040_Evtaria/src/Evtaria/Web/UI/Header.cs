namespace Evtaria.Web.UI
{
    /// <summary>
    /// The text and the kind of a page header, for a header control to show.
    /// </summary>
    public class Header
    {
        public Header(string strText) : this(strText, HeaderTypes.Info)
        {
        }

        public Header(string strText, HeaderTypes type)
        {
            Text = strText;
            Type = type;
        }

        public string Text { get; private set; }

        public HeaderTypes Type { get; private set; }
    }
}
