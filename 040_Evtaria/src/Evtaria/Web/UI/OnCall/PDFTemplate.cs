/*
 * Describes a PDF page layout as a tree of XML-serializable classes. A template holds margins plus
 * a header and a footer. Each of those is split into left, center and right parts whose element
 * arrays hold text, images or page numbers. LoadFromFile reads the whole tree from an XML file
 * through XmlObjectSerializer and casts the result, so the file's root must deserialize to
 * PDFTemplate.
 */
using Evtaria.Xml;
using System;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;

namespace Evtaria.Web.UI.OnCall
{
    [Serializable]
    public abstract class PDFElement
    {
        protected PDFElement()
        {
        }
    }

    [Serializable]
    public class PDFText : PDFElement
    {
        [XmlAttribute]
        public string FontFamily { get; set; }

        [XmlAttribute]
        public int FontSize { get; set; }

        [XmlAttribute]
        public FontStyle FontStyle { get; set; }

        [XmlAttribute]
        public KnownColor FontColor { get; set; }

        public string Value { get; set; }

        public PDFText()
        {
            // Set in the constructor so that text without a FontColor attribute comes out black; a
            // FontColor attribute in the XML replaces this default.
            FontColor = KnownColor.Black;
        }
    }

    [Serializable]
    public class PDFPageNumber : PDFText
    {
        public PDFPageNumber()
        {
        }
    }

    [Serializable]
    public class PDFImage : PDFElement
    {
        [XmlAttribute]
        public string Path
        {
            get;
            set;
        }

        public PDFImage()
        {
        }
    }

    [Serializable]
    public class PDFHeaderFooterPart
    {
        /// <summary>
        /// The element name of each array item selects the concrete type to create. PDFPageNumber
        /// derives from PDFText but still needs its own PageNumber mapping to be read back as a
        /// page number.
        /// </summary>
        [XmlArrayItem("Text", typeof (PDFText))]
        [XmlArrayItem("Image", typeof (PDFImage))]
        [XmlArrayItem("PageNumber", typeof (PDFPageNumber))]
        public PDFElement[] Elements
        {
            get;
            set;
        }

        public PDFHeaderFooterPart()
        {
        }
    }

    [Serializable]
    public class PDFHeaderFooter
    {
        [XmlAttribute]
        public int Margin { get; set; }

        public PDFHeaderFooterPart Left { get; set; }
        public PDFHeaderFooterPart Center { get; set; }
        public PDFHeaderFooterPart Right { get; set; }
    }

    [Serializable]
    public class PDFBody
    {
    }

    [Serializable]
    public class PDFTemplate
    {
        [XmlAttribute]
        public int LeftMargin { get; set; }

        [XmlAttribute]
        public int TopMargin { get; set; }

        public PDFHeaderFooter Header { get; set; }
        public PDFHeaderFooter Footer { get; set; }

        public static PDFTemplate LoadFromFile(string strPath)
        {
            // The cast throws InvalidCastException if the serializer returns an object of another
            // type.
            return (PDFTemplate)XmlObjectSerializer.GetObjectFromXmlFile(strPath, typeof(PDFTemplate));
        }
    }
}
