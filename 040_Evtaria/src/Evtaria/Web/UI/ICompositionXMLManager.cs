/*
 * Contract for turning composition content parts into an XML string and for reading parts back
 * from an XslDocument at an XPath, with or without whitespace. A variant of the reader also takes
 * a directory path.
 */
using System.Collections.Generic;
using Evtaria.Xml.Xsl;

namespace Evtaria.Web.UI
{
    public interface ICompositionXMLManager
    {
        string GetXMLString(List<CompositionContentPart> listContent);

        List<CompositionContentPart> ParseFromXML(XslDocument xslDocument, string strXPath,
                                                  bool bIncludeWhitespace);

        List<CompositionContentPart> ParseFromXMLWithFilePaths(XslDocument xslDocument, string strXPath,
                                                               bool bIncludeWhitespace, string strDirPath);
    }
}
