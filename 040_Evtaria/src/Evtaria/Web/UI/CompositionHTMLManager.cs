/*
 * Turns HTML into a flat list of CompositionContentPart items (text, line breaks and parameters),
 * and hands display work to CompositionHTMLCreator. CompositionHTMLManager creates a fresh helper
 * for each call, so no state is kept between calls. CompositionHTMLParser works in a fixed order.
 * It cleans the markup into an XHTML node with CompositionHTMLCleaner, then builds a tree of
 * HTMLBlock objects that mirrors only paragraph-like and div-like elements. Next it cuts duplicate
 * blank lines between adjacent blocks. Finally it walks the tree depth-first, emitting text with
 * collapsed whitespace and newline parts for br elements and block boundaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Data;
using System.Web.UI;
using Evtaria.Common;
using Evtaria.DataAccess.EA.Database;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Keeps no fields; each public method builds a new parser or creator and returns its result
    /// unchanged.
    /// </summary>
    public class CompositionHTMLManager : ICompositionHTMLManager
    {
        #region Public methods

        public CompositionHTMLManager()
        {
        }

        /// <summary>
        /// Transforms HTML to CompositionContent
        /// </summary>
        /// <param name="strHTML"></param>
        /// <param name="listExistingParameters"></param>
        /// <param name="bIgnoreNewLines"></param>
        /// <returns></returns>
        public List<CompositionContentPart> ParseFromHTML(string strHTML, List<CompositionParameter> listExistingParameters, bool bIgnoreNewLines)
        {
            // A new parser per call is enough because the parser's only state is its fixed
            // element-name lists.
            CompositionHTMLParser htmlParser = new CompositionHTMLParser();
            return htmlParser.ParseFromHTML(strHTML, listExistingParameters, bIgnoreNewLines);
        }

        /// <summary>
        /// Gets HTML controls for composition content
        /// </summary>
        /// <param name="listContent"></param>
        /// <param name="eventProvider"></param>
        /// <param name="parentCompositionControl"></param>
        /// <param name="bIgnoreNewLines"></param>
        /// <param name="bReadonly"></param>
        /// <returns></returns>
        public List<Control> GetHTMLControls(List<CompositionContentPart> listContent, EventProvider eventProvider, CompositionControl parentCompositionControl, bool bIgnoreNewLines, bool bReadonly)
        {
            // Control creation is delegated entirely; the content list and flags are passed
            // through unchanged.
            CompositionHTMLCreator htmlCreator = new CompositionHTMLCreator();
            return htmlCreator.GetHTMLControls(listContent, eventProvider, parentCompositionControl, bIgnoreNewLines, bReadonly);
        }

        #endregion
    }

    /// <summary>
    /// parses html into a composition content
    /// </summary>
    public class CompositionHTMLParser
    {
        #region Private fields

        /// <summary>
        /// Lowercase element names that become Div blocks; names are lowercased before lookup, so
        /// markup case does not matter.
        /// </summary>
        private List<string> m_listDivLikeElements = new List<string>(new string[] { "div", "li", "address", "dt", "dd", "center", "tr" });
        /// <summary>
        /// Lowercase element names that become Paragraph blocks; checked before the div list, and
        /// the two lists share no names.
        /// </summary>
        private List<string> m_listPLikeElements = new List<string>(new string[] { "p", "pre", "h1", "h2", "h3", "h4", "h5", "h6", "blockquote", "dir", "menu", "dl" });
        private List<string> m_listInlineElements = new List<string>(new string[] { "span", "em", "strong", "dfn", "code", "samp", "kbd", "var", "cite", "a", "tt", "i", "b", "u", "strike", "big", "small", "sub", "sup", "td", "th", "caption" });

        #endregion

        #region Private consts

        /// <summary>
        /// Compared against lowercased node names, so &lt;BR&gt; and &lt;br&gt; both count as line
        /// breaks.
        /// </summary>
        private const string BR = "br";
        /// <summary>
        /// Attribute name that marks an element to skip; the whole element, subtree included, is
        /// left out of the tree.
        /// </summary>
        private const string WATERMARK = "watermark";
        /// <summary>
        /// Text content of every newline part this parser emits, whether it comes from a br or from
        /// block spacing.
        /// </summary>
        private const string NEWLINE = "\r\n";

        #endregion

        #region Protected properties

        /// <summary>
        /// These accessors return the field instances themselves, so any change made through them
        /// changes how elements are classified.
        /// </summary>
        protected List<string> DivLikeElements
        {
            get { return m_listDivLikeElements; }
        }

        protected List<string> PLikeElements
        {
            get { return m_listPLikeElements; }
        }

        protected List<string> InlineElements
        {
            get { return m_listInlineElements; }
        }

        #endregion

        #region Public methods

        public CompositionHTMLParser()
        {
        }

        /// <summary>
        /// Transforms HTML to CompositionContent
        /// </summary>
        /// <param name="strHTML"></param>
        /// <param name="listExistingParameters"></param>
        /// <param name="bIgnoreNewLines"></param>
        /// <returns></returns>
        public List<CompositionContentPart> ParseFromHTML(string strHTML, List<CompositionParameter> listExistingParameters, bool bIgnoreNewLines)
        {
            // The order matters: line counts must be corrected before conversion, because
            // conversion reads LinesBefore and LinesAfter to insert newline parts.
            XmlNode rootNode = CompositionHTMLCleaner.GetXHTMLContentTagWithTidy(strHTML);
            HTMLBlock rootBlock = CreateHTMLBlockTree(rootNode, listExistingParameters);
            this.CorrectLineCountsForAdjacentBlocks(rootBlock);
            return ConvertHTMLBlockTreeIntoCompositionContent(rootBlock, bIgnoreNewLines);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Corrects line counts for directly adjacent blocks
        /// </summary>
        /// <param name="parentHTMLBlock"></param>
        private void CorrectLineCountsForAdjacentBlocks(HTMLBlock parentHTMLBlock)
        {
            // Visits each sibling pair at this level, then recurses into each block, so every
            // level of the tree is corrected.
            for (int i = 0; i < parentHTMLBlock.Content.Count; i++)
            {
                object obj = parentHTMLBlock.Content[i];
                object objNext = null;
                if (i < parentHTMLBlock.Content.Count - 1)
                {
                    objNext = parentHTMLBlock.Content[i + 1];
                }

                // Only two consecutive blocks qualify; a string, node or parameter between them
                // keeps both of their line counts.
                if (obj != null && objNext != null && obj is HTMLBlock && objNext is HTMLBlock)
                {
                    HTMLBlock block = obj as HTMLBlock;
                    HTMLBlock blockNext = objNext as HTMLBlock;

                    // For example, if a paragraph with LinesAfter 1 is followed directly by a div
                    // with LinesBefore 1, the div's LinesBefore becomes 0, so one newline
                    // separates them instead of two. Blocks of type None, such as the root, are
                    // excluded.
                    if (block.BlockType != HTMLBlockTypes.None && blockNext.BlockType != HTMLBlockTypes.None &&
                        block.LinesAfter > 0 && blockNext.LinesBefore > 0)
                    {
                        blockNext.LinesBefore = 0;
                    }
                }

                // Recursion happens after the pair check, so a child block whose LinesBefore was
                // just zeroed is then corrected internally as well.
                if (obj is HTMLBlock)
                {
                    this.CorrectLineCountsForAdjacentBlocks(obj as HTMLBlock);
                }
            }
        }

        /// <summary>
        /// Creates composition tree from an xhtml root node.
        /// </summary>
        /// <param name="xhtmlRootNode"></param>
        /// <returns></returns>
        private HTMLBlock CreateHTMLBlockTree(XmlNode xhtmlRootNode, List<CompositionParameter> listExistingParameters)
        {
            // The root has type None and no parent. Conversion never adds block newlines for None
            // blocks, so the document as a whole gets no surrounding lines.
            HTMLBlock rootBlock = new HTMLBlock(HTMLBlockTypes.None, null, xhtmlRootNode, 0);
            // The child nodes are copied into a List so the recursive method can index them.
            this.AddToHTMLBlockTree(rootBlock, xhtmlRootNode.ChildNodes.Cast<XmlNode>().ToList(), listExistingParameters, 0);

            return rootBlock;
        }

        /// <summary>
        /// Adds node(s) to existing HTML block tree. Recursive method
        /// </summary>
        /// <param name="parentHTMLBlock"></param>
        /// <param name="node"></param>
        private void AddToHTMLBlockTree(HTMLBlock parentHTMLBlock, List<XmlNode> listNodes, List<CompositionParameter> listExistingParameters, int iLevel)
        {
            // Each block's Content list mixes four kinds of item: CompositionContentPart for
            // parameters, XmlNode for br and entity references, string for text, and HTMLBlock for
            // nested blocks.
            for (int i = 0; i < listNodes.Count; i++)
            {
                XmlNode node = listNodes[i];

                // Lowercased once here so all name comparisons and list lookups below are
                // case-insensitive.
                string strNodeName = node.Name.ToLower();

                // ignore comments
                if (node.NodeType == XmlNodeType.Comment)
                {

                }
                else
                {
                    // fck editor inserts watermark comments. ignore it
                    if (node.Attributes != null && node.Attributes[WATERMARK] != null)
                    {
                        // Attributes is null for non-element nodes such as text, which is why it
                        // is checked before the lookup.
                        continue;
                    }

                    // A span carrying an isparam attribute becomes a single parameter part; its
                    // child nodes are not walked, so the span's text is not emitted as text.
                    if (strNodeName.Equals("span") && node.Attributes["isparam"] != null)
                    {
                        CompositionParameter parameter = CompositionParameter.Parse(node);

                        // Matching is by UniqueID, taking the first match. When a match exists,
                        // the caller's existing instance replaces the freshly parsed one, so the
                        // output refers to the same parameter objects the caller already holds.
                        CompositionParameter existingParameter = listExistingParameters.Where(p =>  p.UniqueID.Equals(parameter.UniqueID)).FirstOrDefault();
                        if (existingParameter != null)
                        {
                            parameter = existingParameter;
                        }

                        CompositionContentPart part = new CompositionContentPart(parameter, CompositionContentPartTypes.Parameter);

                        parentHTMLBlock.Content.Add(part);
                    }
                    else
                    {
                        // Entity references are kept as nodes and resolved to text during
                        // conversion.
                        if (node.NodeType == XmlNodeType.EntityReference)
                        {
                            parentHTMLBlock.Content.Add(node);
                        }
                        else
                        {
                            // search for explicit line breaks
                            if (strNodeName.Equals(BR))
                            {
                                // A br is kept as a node rather than converted now, so conversion
                                // can tell whether it is the last item of a block and drop it
                                // there.
                                parentHTMLBlock.Content.Add(node);
                            }
                            else
                            {
                                switch (node.NodeType)
                                {
                                    case XmlNodeType.Text:
                                        {
                                            // Raw text is stored untrimmed; trimming and
                                            // whitespace collapsing happen during conversion, once
                                            // neighbouring items are known.
                                            string strEnteredText = node.InnerText;
                                            if (!String.IsNullOrEmpty(strEnteredText))
                                            {
                                                parentHTMLBlock.Content.Add(strEnteredText);
                                            }
                                            break;
                                        }
                                    default:
                                        // A leaf that is not a Text node (for example CDATA or a
                                        // whitespace node) contributes its InnerText. A childless
                                        // element has empty InnerText and adds nothing.
                                        if (node.ChildNodes.Count == 0)
                                        {
                                            string strEnteredText = node.InnerText;
                                            if (!String.IsNullOrEmpty(strEnteredText))
                                            {
                                                parentHTMLBlock.Content.Add(strEnteredText);
                                            }
                                        }
                                        else
                                        {
                                            // The new block's level is one deeper, and its
                                            // children fill the new block's own Content.
                                            if (this.PLikeElements.Contains(strNodeName))
                                            {
                                                HTMLBlock newBlock = new HTMLBlock(HTMLBlockTypes.Paragraph, parentHTMLBlock, node, iLevel);
                                                parentHTMLBlock.Content.Add(newBlock);
                                                this.AddToHTMLBlockTree(newBlock, node.ChildNodes.Cast<XmlNode>().ToList(), listExistingParameters, iLevel + 1);
                                            }
                                            else
                                            {
                                                if (this.DivLikeElements.Contains(strNodeName))
                                                {
                                                    HTMLBlock newBlock = new HTMLBlock(HTMLBlockTypes.Div, parentHTMLBlock, node, iLevel);
                                                    parentHTMLBlock.Content.Add(newBlock);
                                                    this.AddToHTMLBlockTree(newBlock, node.ChildNodes.Cast<XmlNode>().ToList(), listExistingParameters, iLevel + 1);
                                                }
                                                else
                                                {
                                                    // An element in neither list (span, b, a, table, td
                                                    // and so on) is transparent: its children are added
                                                    // to the current block at the same level. Its markup
                                                    // is lost, but its text and parameters are kept.
                                                    this.AddToHTMLBlockTree(parentHTMLBlock, node.ChildNodes.Cast<XmlNode>().ToList(), listExistingParameters, iLevel);
                                                }
                                            }
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts the root block of a block tree into compositioncontent
        /// </summary>
        /// <param name="rootBlock"></param>
        /// <returns></returns>
        private List<CompositionContentPart> ConvertHTMLBlockTreeIntoCompositionContent(HTMLBlock rootBlock, bool bIgnoreNewLines)
        {
            List<CompositionContentPart> listCompositionContent = new List<CompositionContentPart>();
            // Collects the newline parts each block inserted, one list per block. Only
            // listCompositionContent is returned.
            List<List<CompositionContentPart>> allNewLinesInBlocks = new List<List<CompositionContentPart>>();

            int iContentIndex = 0;
            // Used to detect that the walk has reached the last item of the whole tree, so the
            // final block gets no trailing newlines.
            int iContentCount = GetTotalContentCount(rootBlock);

            // iContentIndex is shared by reference across the recursion. It advances once per
            // visited item in the same order GetTotalContentCount counts them.
            this.ConvertHTMLBlocksIntoCompositionContent(ref iContentIndex, iContentCount, rootBlock, rootBlock.Content, listCompositionContent, allNewLinesInBlocks, bIgnoreNewLines);

            return listCompositionContent;
        }

        /// <summary>
        /// Gets total count of the structure's whole content
        /// </summary>
        /// <returns></returns>
        private int GetTotalContentCount(HTMLBlock htmlBlock)
        {
            // Counts each item once, and for a block also everything inside it. For example, a
            // root holding [text, block containing 2 items] gives 1 + 1 + 2 = 4.
            int iCount = 0;

            foreach (object obj in htmlBlock.Content)
            {
                iCount++;

                if (obj is HTMLBlock)
                {
                    iCount += GetTotalContentCount(obj as HTMLBlock);
                }
            }

            return iCount;
        }

        private void ConvertHTMLBlocksIntoCompositionContent(ref int iContentIndex, int iTotalContentCount, HTMLBlock currentBlock, List<object> listContent, List<CompositionContentPart> listCompositionContent, List<List<CompositionContentPart>> allNewLines, bool bIgnoreNewLines)
        {
            // bContentEndsWithANewLine is set after any emitted part (parameter, newline, entity
            // text or text), so it effectively records that this block produced output of its own.
            bool bContentContainsSubBlocks = false;
            bool bContentEndsWithANewLine = false;
            int iLastBRIndex = -1;

            // These positions are captured before the loop so the leading newlines can later be
            // inserted at the block's start, ahead of its content.
            int iCompositionContentCountBeforeBlockProcessing = listCompositionContent.Count;
            int iNewLinesCountBeforeBlockProcessing = allNewLines.Count;
            int iLocalContentIndexBeforeBlockProcessing = iContentIndex;

            for (int iIndex = 0; iIndex < listContent.Count; iIndex++)
            {
                // The counter is incremented before any continue, so a skipped br still counts as
                // visited.
                iContentIndex++;

                object obj = listContent[iIndex];

                if (obj is CompositionContentPart)
                {
                    // Parameter parts built in the tree stage are emitted as they are.
                    listCompositionContent.Add(obj as CompositionContentPart);
                    bContentEndsWithANewLine = true;
                }
                else
                {
                    if (obj is XmlNode)
                    {
                        XmlNode objNode = obj as XmlNode;
                        if (objNode.Name.ToLower().Equals(BR))
                        {
                            // With bIgnoreNewLines, a br produces nothing and changes no flags or
                            // indices.
                            if (bIgnoreNewLines)
                            {
                                continue;
                            }

                            bContentEndsWithANewLine = true;

                            // ignore last <BR> in sub block
                            if (currentBlock != null && currentBlock.BlockType != HTMLBlockTypes.None && iIndex == listContent.Count - 1)
                            {
                                // A br that is the last item of a real block is dropped, because
                                // the block's LinesAfter provides the break. At root level a
                                // trailing br still emits a newline.
                                continue;
                            }

                            // Recorded so that text directly after this br has its leading
                            // whitespace trimmed.
                            iLastBRIndex = iIndex;

                            CompositionContentPart newLine = new CompositionContentPart(NEWLINE, CompositionContentPartTypes.Text);

                            listCompositionContent.Add(newLine);
                            bContentEndsWithANewLine = true;
                        }
                        else
                        {
                            if (objNode.NodeType == XmlNodeType.EntityReference)
                            {
                                // The entity's local name is resolved to text by
                                // XmlEntityReferences and emitted as a text part.
                                CompositionContentPart contentPart = new CompositionContentPart(XmlEntityReferences.ResolveNonDefaultXmlEntityReference(objNode.LocalName), CompositionContentPartTypes.Text);
                                listCompositionContent.Add(contentPart);
                                bContentEndsWithANewLine = true;
                            }
                        }
                    }
                }

                // A run of adjacent strings is merged into one, and iIndex moves to the run's last
                // element. For example, ["a ", " b"] becomes "a  b" before whitespace handling.
                if (obj is string)
                {
                    int iLocalStringStartPos = iIndex;

                    string content = (string)obj;
                    // collapse several strings into one having only this information
                    StringBuilder oContentBuilder = new StringBuilder(content);
                    object objNext = null;
                    if (iIndex < listContent.Count - 1)
                    {
                        objNext = listContent[iIndex + 1];
                    }
                    while (objNext != null && objNext is string)
                    {
                        oContentBuilder.Append((string)objNext);
                        iIndex++;

                        if (iIndex < listContent.Count - 1)
                        {
                            objNext = listContent[iIndex + 1];
                        }
                        else
                        {
                            break;
                        }
                    }
                    content = oContentBuilder.ToString();

                    bool bRemoveLeadingWhiteSpaces = false;

                    // Leading whitespace is trimmed when the run is the first item of the block,
                    // when iLastBRIndex equals iIndex - 1 (for a single string, a br directly
                    // before it), or when every earlier item is a block.
                    if (iLocalStringStartPos == 0)
                    {
                        bRemoveLeadingWhiteSpaces = true;
                    }
                    else
                    {
                        if (iLastBRIndex != -1 && iLastBRIndex == iIndex - 1)
                        {
                            bRemoveLeadingWhiteSpaces = true;
                        }
                        else
                        {
                            bool bAllElementsBefore = true;
                            // Scans backwards from iIndex - 1 and stops at the first item that is
                            // not an HTMLBlock.
                            for (int iStartCounter = iIndex - 1; iStartCounter > -1; iStartCounter--)
                            {
                                if (!(listContent[iStartCounter] is HTMLBlock))
                                {
                                    bAllElementsBefore = false;
                                    break;
                                }
                            }
                            if (bAllElementsBefore)
                            {
                                bRemoveLeadingWhiteSpaces = true;
                            }
                        }
                    }

                    if (bRemoveLeadingWhiteSpaces)
                    {
                        content = content.TrimStart();
                    }

                    bool bRemoveTrailingWhitespaces = false;

                    // Trailing whitespace is trimmed when the run ends the block or when a block
                    // follows it, since the block boundary adds its own newlines.
                    if (iIndex == listContent.Count - 1)
                    {
                        bRemoveTrailingWhitespaces = true;
                    }
                    else
                    {
                        object oNextObj = null;
                        if (iIndex < listContent.Count - 1)
                        {
                            oNextObj = listContent[iIndex + 1];
                        }

                        if (oNextObj != null && oNextObj is HTMLBlock)
                        {
                            bRemoveTrailingWhitespaces = true;
                        }
                    }

                    if (bRemoveTrailingWhitespaces)
                    {
                        content = content.TrimEnd();
                    }

                    // A whitespace character is kept as one space only if it directly follows the
                    // last non-whitespace character. For "a\t\n b": a is at 0; the tab at 1 gives
                    // 1 - 0 = 1 and becomes a space; the newline and space give 2 and 3 and are
                    // skipped; the result is "a b". The starting value -1 also lets an untrimmed
                    // leading run collapse to one space.
                    StringBuilder sbContent = new StringBuilder();
                    int iNonWhiteSpaceCharPos = -1;
                    for (int iContentCounter = 0; iContentCounter < content.Length; iContentCounter++)
                    {
                        char c = content[iContentCounter];
                        if (Char.IsWhiteSpace(c))
                        {
                            // process only one single white space
                            if (iContentCounter - iNonWhiteSpaceCharPos <= 1)
                            {
                                sbContent.Append(' ');
                            }
                        }
                        else
                        {
                            sbContent.Append(c);
                            iNonWhiteSpaceCharPos = iContentCounter;
                        }
                    }
                    content = sbContent.ToString();

                    // Whitespace-only text, such as the indentation between block elements, is
                    // empty after trimming and is dropped.
                    if (content.Length > 0)
                    {
                        // if string has content, add it
                        CompositionContentPart part = new CompositionContentPart(content, CompositionContentPartTypes.Text);
                        listCompositionContent.Add(part);
                        bContentEndsWithANewLine = true;
                    }
                }
                else
                {
                    if (obj is HTMLBlock)
                    {
                        // Nested blocks write into the same output lists and advance the shared
                        // counter, so their parts appear in document order.
                        bContentContainsSubBlocks = true;
                        HTMLBlock htmlBlock = obj as HTMLBlock;
                        this.ConvertHTMLBlocksIntoCompositionContent(ref iContentIndex, iTotalContentCount, htmlBlock, htmlBlock.Content, listCompositionContent, allNewLines, bIgnoreNewLines);
                    }
                }
            }

            // add new lines only if block contains content or sub blocks
            if (((!bContentEndsWithANewLine && !bContentContainsSubBlocks) || bContentEndsWithANewLine) && currentBlock != null && currentBlock.BlockType != HTMLBlockTypes.None)
            {
                // The condition reduces to "emitted content or has no sub-blocks". It is false
                // only for a block that wraps sub-blocks without content of its own, whose
                // children already add their own lines. The root (None) never gets lines.
                List<CompositionContentPart> newLines;

                // add newlines before
                if (iLocalContentIndexBeforeBlockProcessing > 1)
                {
                    // On entry the counter already includes this block, so the first item of the
                    // document arrives with 1 and gets no leading newlines. Any later block
                    // arrives with a value above 1.
                    newLines = new List<CompositionContentPart>();
                    // newlines for block parent are only inserted for non-first sub block
                    for (int i = 0; i < currentBlock.LinesBefore; i++)
                    {
                        CompositionContentPart newLine = new CompositionContentPart(NEWLINE, CompositionContentPartTypes.Text);
                        // Every insert goes to the same captured index, so all leading newlines
                        // end up before this block's content and before the output of any nested
                        // blocks.
                        listCompositionContent.Insert(iCompositionContentCountBeforeBlockProcessing, newLine);
                        newLines.Insert(0, newLine);
                    }

                    // Inserted at the captured position so this block's group comes before the
                    // groups its nested blocks added.
                    allNewLines.Insert(iNewLinesCountBeforeBlockProcessing, newLines);
                }

                // add newlines after (= end of block)
                if (iContentIndex < iTotalContentCount)
                {
                    // Trailing newlines are added only while items remain in the walk. For
                    // example, with a total of 4, a block that finishes with the counter at 4 gets
                    // none.
                    newLines = new List<CompositionContentPart>();
                    // newlines for block parent are only inserted for non-last sub block
                    for (int i = 0; i < currentBlock.LinesAfter; i++)
                    {
                        CompositionContentPart newLine = new CompositionContentPart(NEWLINE, CompositionContentPartTypes.Text);
                        listCompositionContent.Add(newLine);
                        newLines.Add(newLine);
                    }

                    allNewLines.Add(newLines);
                }
            }
        }

        /// <summary>
        /// Remove all consecutive newlines generated by sub-blocks
        /// 
        /// <r/n/><r/n/> --> <r/n/>
        /// <r/n/>abc<r/n/>def<r/n/> --> <r/n/>abc<r/n/>def<r/n/>
        /// </summary>
        /// <param name="listCompositionContent"></param>
        /// <param name="allNewLines"></param>
        [Obsolete("This is too complicated")]
        private void CollapseAdjacentHTMLBlockNewLines(List<CompositionContentPart> listCompositionContent, List<List<CompositionContentPart>> allNewLines)
        {
            // <r/n/>def<r/n/>ghi<r/n/>
            List<NewLineGroup> allNewLineGroups = new List<NewLineGroup>();
            // Groups newline lists that sit directly next to each other in the composition list,
            // then lets each group collapse itself.
            for (int i = 0; i < allNewLines.Count; i++)
            {
                NewLineGroup newLineGroup = new NewLineGroup();
                allNewLineGroups.Add(newLineGroup);

                List<CompositionContentPart> parts = allNewLines[i];
                newLineGroup.NewLineLists.Add(parts);

                int iNextStartIndex = parts.Count;

                // If the first newline of a list is not found, the method returns at once and no
                // group is collapsed, not even groups already built.
                int iIndexInComposition = listCompositionContent.IndexOf(parts[0]);
                if (iIndexInComposition == -1)
                {
                    return;
                }

                List<List<CompositionContentPart>> toRemove = new List<List<CompositionContentPart>>();
                for (int j = i + 1; j < allNewLines.Count; j++)
                {
                    List<CompositionContentPart> collapsibleNewlines = allNewLines[j];
                    int iCollapseIndexInComposition = listCompositionContent.IndexOf(collapsibleNewlines[0]);
                    if (iCollapseIndexInComposition == -1)
                    {
                        return;
                    }

                    // Two lists are adjacent when the next one starts exactly where the current
                    // one ends. For example, a current list at index 5 with 1 newline, followed by
                    // a list at index 6, gives 6 - 5 - 1 = 0.
                    if ((iCollapseIndexInComposition - iIndexInComposition) - iNextStartIndex == 0)
                    {
                        toRemove.Add(collapsibleNewlines);
                        iIndexInComposition = iCollapseIndexInComposition;
                        // collapse only two newlines together. newlines counts can be 3 or more than that
                        iNextStartIndex = collapsibleNewlines.Count;
                        newLineGroup.NewLineLists.Add(parts);
                    }
                    else
                    {
                        // continue in "outer loop" from last element not collapsed
                        i = j - 1;
                        break;
                    }
                }
            }

            // Collapsing runs only after all groups are built, so the index lookups above see the
            // list before any changes.
            foreach (NewLineGroup newLineGroup in allNewLineGroups)
            {
                newLineGroup.CollapseGroup(listCompositionContent);
            }
        }

        private void DebugContent(List<CompositionContentPart> listContent)
        {
            for (int i = 0; i < listContent.Count; i++)
            {
                CompositionContentPart part = listContent[i];
                if (part.Type == CompositionContentPartTypes.Text)
                {
                    if (part.Content == NEWLINE)
                    {
                    }
                }
                else
                {
                    if (part.Type == CompositionContentPartTypes.Parameter)
                    {
                    }
                }
            }
        }

        #endregion
    }
}
