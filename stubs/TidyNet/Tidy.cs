// Stand-in for the TidyNet library (not served by NuGet): the HTML clean-up that the portal's
// composition editor calls, handed on to HtmlAgilityPack. It reads HTML and writes it back as
// well-formed XHTML, with the options the portal sets.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using HtmlAgilityPack;

namespace TidyNet
{
    public enum CharEncoding
    {
        Raw,
        ASCII,
        Latin1,
        UTF8
    }

    public enum DocType
    {
        Omit,
        Auto,
        Strict,
        Loose
    }

    public class TidyOptions
    {
        public CharEncoding CharEncoding { get; set; } = CharEncoding.UTF8;
        public DocType DocType { get; set; } = DocType.Auto;
        public bool DropFontTags { get; set; }
        public bool IndentContent { get; set; }
        public bool LogicalEmphasis { get; set; }
        public bool Xhtml { get; set; }
        public bool XmlOut { get; set; }
        public bool MakeClean { get; set; }
        public bool TidyMark { get; set; } = true;
    }

    public class TidyMessage
    {
        public TidyMessage(int nLine, int nColumn, string strMessage)
        {
            Line = nLine;
            Column = nColumn;
            Message = strMessage;
        }

        public int Line { get; private set; }
        public int Column { get; private set; }
        public string Message { get; private set; }

        public override string ToString()
        {
            return string.Format("line {0} column {1} - {2}", Line, Column, Message);
        }
    }

    public class TidyMessageCollection : IEnumerable<TidyMessage>
    {
        private readonly List<TidyMessage> m_messages = new List<TidyMessage>();

        public int Count { get { return m_messages.Count; } }

        public void Add(TidyMessage message)
        {
            m_messages.Add(message);
        }

        public IEnumerator<TidyMessage> GetEnumerator()
        {
            return m_messages.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_messages.GetEnumerator();
        }
    }

    public class Tidy
    {
        private readonly TidyOptions m_options = new TidyOptions();

        public TidyOptions Options { get { return m_options; } }

        /// <summary>
        /// Reads the HTML from the input and writes the cleaned document to the output; what the
        /// parser had to repair is added to the messages.
        /// </summary>
        public void Parse(Stream input, Stream output, TidyMessageCollection messages)
        {
            Encoding encoding = m_options.CharEncoding == CharEncoding.UTF8 ? Encoding.UTF8 : Encoding.GetEncoding("iso-8859-1");
            HtmlDocument document = new HtmlDocument();
            document.OptionOutputAsXml = m_options.XmlOut || m_options.Xhtml;
            document.OptionFixNestedTags = true;
            document.OptionAutoCloseOnEnd = true;
            document.OptionWriteEmptyNodes = true;
            document.Load(input, encoding);

            foreach (HtmlParseError error in document.ParseErrors)
                messages.Add(new TidyMessage(error.Line, error.LinePosition, error.Reason));

            if (m_options.DropFontTags)
            {
                foreach (HtmlNode font in document.DocumentNode.Descendants("font").ToList())
                    Unwrap(font);
            }
            if (m_options.LogicalEmphasis)
            {
                foreach (HtmlNode node in document.DocumentNode.Descendants().Where(n => n.Name == "i" || n.Name == "b").ToList())
                    node.Name = node.Name == "i" ? "em" : "strong";
            }
            // Only the last of several body elements (the fragment's closing tag was an opening one)
            // holds no content: it is dropped.
            List<HtmlNode> bodies = document.DocumentNode.Descendants("body").ToList();
            for (int i = 1; i < bodies.Count; i++)
                Unwrap(bodies[i]);

            HtmlNode root = document.DocumentNode.SelectSingleNode("//html") ?? document.DocumentNode;
            using (StreamWriter writer = new StreamWriter(output, new UTF8Encoding(false), 1024, true))
            {
                writer.Write(root.OuterHtml);
            }
        }

        private static void Unwrap(HtmlNode node)
        {
            HtmlNode parent = node.ParentNode;
            foreach (HtmlNode child in node.ChildNodes.ToList())
                parent.InsertBefore(child, node);
            parent.RemoveChild(node);
        }
    }
}
