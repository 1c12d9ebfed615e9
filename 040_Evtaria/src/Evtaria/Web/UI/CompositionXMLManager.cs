/*
 * Converts composition content between a list of CompositionContentPart objects and string forms.
 * ParseFromXML reads the inner objects of the node an XPath selects in an XslDocument. It turns
 * strings into text parts, or into file parameters via ParseFiles when file parsing is on, and
 * turns XslSelection objects into parameter parts. GetXMLString goes the other way, joining text,
 * selections and semicolon-terminated file paths into one string. ParsePlaceHolders splits text
 * parts at single-brace placeholders known to a caller-supplied dictionary. HTMLBlock holds a
 * nested block with default line spacing by block type, and NewLineGroup removes all but the
 * longest of several runs of parts from a content list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Evtaria;
using Evtaria.Xml;
using Evtaria.Xml.Xsl;
using Evtaria.Common.PlaceHolders;
using Evtaria.DataAccess.EA;
using Evtaria.Common.Unicode;
using Resources;

namespace Evtaria.Web.UI
{
	/// <summary>
	/// Holds no fields, so one instance can serve any number of calls.
	/// </summary>
	public class CompositionXMLManager : ICompositionXMLManager
	{
		public CompositionXMLManager()
		{
		}

		#region ICompositionXMLManager Members

		/// <summary>
		/// Builds the string in list order with no separators between parts, except the ';' that
		/// ends each non-XPath parameter's FilePath, which is the same separator ParseFiles splits
		/// on. An empty list gives an empty string.
		/// </summary>
		public string GetXMLString( List<CompositionContentPart> listContent )
		{
			StringBuilder sb = new StringBuilder();

			//Interrate over list.
			foreach( CompositionContentPart contentPart in listContent )
			{
				if( contentPart.Type == CompositionContentPartTypes.Text )
				{
					// Only text content passes through EncodeXMLString; selections and file paths
					// are appended as they are.
					string strContent = CXMLMessage.EncodeXMLString( contentPart.Content, true );
					sb.Append( strContent );
				}
				//
				//Only append nodes with xpaths.
				//
				else if( contentPart.Type == CompositionContentPartTypes.Parameter )
				{
					// Every parameter type other than XPathParameter, placeholders included, is
					// written as its FilePath followed by ';'.
					if( contentPart.Parameter.ParameterType == CompositionParameterTypes.XPathParameter )
					{
						XslSelection selection = contentPart.Parameter.Selection;
						// Selections whose XPath equals the match-field link constant are left out
						// of the output entirely.
						if( selection.XPath != StringTable.MATCHFIELD_LINK_SELECT )
							sb.Append( selection.ToString() );
					}
					else
						sb.AppendFormat( "{0};", contentPart.Parameter.FilePath );
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Parses placeholders.
		/// </summary>
		/// <param name="content"></param>
		/// <param name="placeholders">Dictionary that consists of internal placeholder key-value, and user defined display value.</param>
		/// <returns></returns>
		public List<CompositionContentPart> ParsePlaceHolders( List<CompositionContentPart> content, Dictionary<string, string> placeholders )
		{
			// Builds a new list in which parameter parts pass through as the same objects, and
			// each text part is replaced by the text and placeholder parts found in it. A text
			// part whose Content is null adds nothing. Example with placeholders {"name":"Name"}:
			// "Hi {name}!" gives text "Hi ", a Placeholder parameter (value "name", display
			// "Name") and text "!".
			List<CompositionContentPart> placeHolderList = new List<CompositionContentPart>();
			PlaceHolderManager placeHolderManager = new PlaceHolderManager();
			foreach( CompositionContentPart part in content )
			{
				//
				//Do not parse parameters. Only parse text.
				//
				if( part.Type == CompositionContentPartTypes.Parameter )
				{
					placeHolderList.Add( part );
					continue;
				}

				string strText = part.Content;

				if( strText != null )
				{
					// iLastIndex marks the start of text not yet emitted; it moves just past each
					// brace that opens or closes a placeholder.
					int iLastIndex = 0;
					for( int i = 0; i < strText.Length; i++ )
					{
						if( strText[i].Equals( '{' ) )
						{
							// A '{' that is the last character never opens a placeholder and stays
							// in the trailing text.
							if (i < strText.Length - 1)
							{
								//Check if there are any trailing characters "...{{xy". If so, skip this occurence.
								if (!strText[i + 1].Equals('{'))
								{
									//Check if there are any leading characters "{{...{". If so, skip this occurence.
									if (!strText[i + 1].Equals('}'))
									{
										// Both braces of "{{" are skipped, the first by the check
										// on the next character and the second by this check on
										// the previous one. Doubled braces therefore stay in the
										// text handed to UnescapeNonePlaceHolderText and do not
										// open a placeholder.
										if (i > 0)
										{
											if (strText[i - 1].Equals('{'))
											{
												continue;
											}
										}
										// Text before the opening brace becomes its own part even
										// when empty; "{a}" at position 0 emits an empty text part
										// first.
										string strPlaceHolder = strText.Substring(iLastIndex, i - iLastIndex);
										strPlaceHolder = placeHolderManager.UnescapeNonePlaceHolderText(strPlaceHolder);
										placeHolderList.Add(new CompositionContentPart(strPlaceHolder, CompositionContentPartTypes.Text));
										iLastIndex = i + 1;
									}
								}
							}
						}
						else if( strText[i].Equals( '}' ) )
						{
							//Check if there are any trailing characters "...}}xy". If so, skip this occurence.
							if( i < strText.Length - 1 && strText[i + 1].Equals( '}' ) )
								continue;

							//Check if there are any leading characters "{{...{". If so, skip this occurence.
							if( i > 0 )
							{
								//Also check if there are any leading '}' characters. For example: {}}
								if( strText[i - 1].Equals( '}' ) == false && strText[i - 1].Equals( '{' ) == false )
								{
									// The key is everything from just after the last consumed
									// brace up to this '}', so "{name}" yields "name". A '}' right
									// after '{' or '}' is skipped, so "{}" stays plain text.
									string strPlaceHolder = strText.Substring( iLastIndex, i - iLastIndex );
									//
									//If it is a special place holder.
									//
									if( placeholders.ContainsKey( strPlaceHolder ) )
									{
										CompositionParameter param = new CompositionParameter();
										param.ParameterType = CompositionParameterTypes.Placeholder;
										param.PlaceholderDisplayName = placeholders[strPlaceHolder];
										param.PlaceholderValue = strPlaceHolder;
										placeHolderList.Add( new CompositionContentPart( param, CompositionContentPartTypes.Parameter ) );
									}
									else
									{
										// Unknown names are wrapped in their braces again and kept
										// as text, so "{foo}" with no "foo" key is still "{foo}"
										// before unescaping.
										strPlaceHolder = placeHolderManager.UnescapeNonePlaceHolderText( "{" + strPlaceHolder + "}" );
										placeHolderList.Add( new CompositionContentPart( strPlaceHolder, CompositionContentPartTypes.Text ) );
									}

									iLastIndex = i + 1;
								}
							}
						}
					}

					//
					//Last occurence.
					//
					if( iLastIndex < strText.Length )
					{
						// Whatever follows the last consumed brace becomes the final text part;
						// when no brace was consumed, that is the whole string.
						string strPlaceHolder1 = strText.Substring( iLastIndex, strText.Length - iLastIndex );
						strPlaceHolder1 = placeHolderManager.UnescapeNonePlaceHolderText( strPlaceHolder1 );
						placeHolderList.Add( new CompositionContentPart( strPlaceHolder1, CompositionContentPartTypes.Text ) );
					}
				}
			}

			return placeHolderList;
		}

		/// <summary>
		/// When bUnicode is set, the raw XSL text is first converted by UnicodeHexToText. It is
		/// then loaded into a new XslDocument and parsed without file-path handling.
		/// </summary>
		public List<CompositionContentPart> ParseFromXML( string strXslDocumentString, string strXPath, bool bUnicode, bool bIncludeWhitespace )
		{
            XslDocument xslDocument = new XslDocument();
            if (bUnicode) strXslDocumentString = new UnicodeHelper().UnicodeHexToText(strXslDocumentString);
			xslDocument.LoadFromString( strXslDocumentString );
			return ParseFromXML( xslDocument, strXPath, bIncludeWhitespace, false, "" );
		}

		/// <summary>
		/// Same as the core ParseFromXML with bParseFiles on, so string content is split into file
		/// parameters and text.
		/// </summary>
		public List<CompositionContentPart> ParseFromXMLWithFilePaths( XslDocument xslDocument, string strXPath, bool bIncludeWhitespace, string strDirPath )
        {
            return ParseFromXML(xslDocument, strXPath, bIncludeWhitespace, true, strDirPath);
		}

		public List<CompositionContentPart> ParseFromXML( XslDocument xslDocument, string strXPath, bool bIncludeWhitespace )
		{
			return ParseFromXML( xslDocument, strXPath, bIncludeWhitespace, false, "" );
		}

		/// <summary>
		/// Returns an empty list, never null, when the document is null, the XPath is null or
		/// empty, or GetNodeInnerObjects returns null. Objects that are neither string nor
		/// XslSelection are skipped, and parts keep the order of the node's inner objects.
		/// </summary>
		public List<CompositionContentPart> ParseFromXML( XslDocument xslDocument, string strXPath, bool bIncludeWhitespace, bool bParseFiles, string strDirPath )
		{
			List<CompositionContentPart> content = new List<CompositionContentPart>();

			if( xslDocument == null || string.IsNullOrEmpty( strXPath ) ) return content;

			ArrayList nodeInnerObjects = xslDocument.GetNodeInnerObjects( strXPath, bIncludeWhitespace );
            if (nodeInnerObjects == null) return content;
            foreach ( object obj in nodeInnerObjects )
			{
				if( obj is string )
				{
					//
					//Filepaths must be parsed in a special way, due to the special handling in this document type.
					//
					if( bParseFiles ) ParseFiles( content, obj as string, strDirPath );
					else
					{
						CompositionContentPart part = new CompositionContentPart( obj as string, CompositionContentPartTypes.Text );
						content.Add( part );
					}
				}
				else if( obj is XslSelection )
				{
					CompositionParameter param = new CompositionParameter( obj as XslSelection );
					CompositionContentPart part = new CompositionContentPart( param, CompositionContentPartTypes.Parameter );
					content.Add( part );
				}
			}

			return content;
		}

		/// <summary>
		/// Splits strContent on ';' and appends to listContent, in order, a File parameter for each
		/// segment that names an existing file under strDirPath or an attachment known to
		/// FileContentsDataManager. Other segments are gathered as text between the files. Example:
		/// with "a.png; note;b.png", where both images exist, the result is file a.png, text "
		/// note;", file b.png.
		/// </summary>
		private void ParseFiles( List<CompositionContentPart> listContent, string strContent, string strDirPath )
		{
			StringBuilder builder = new StringBuilder();

            string[] listStrFilePaths = strContent.Split(';');
            for (int i = 0; i < listStrFilePaths.Length; i++)
            {
                string strFilePathRaw = listStrFilePaths[i];
                // The directory is prefixed by plain concatenation, so strDirPath must end with a
                // separator for the path to resolve inside it. The attachment check uses the
                // trimmed segment, while FilePath stores it untrimmed.
                string strFilePath = strDirPath + strFilePathRaw;
                if ((string.IsNullOrEmpty( strFilePathRaw ) == false) &&
                    ( (System.IO.File.Exists( strFilePath )) || ( FileContentsDataManager.AttachmentExists( strFilePathRaw.Trim( ) ))))
                {
                    //
                    //Append preceeding text if any.
                    //
                    if (builder.Length > 0)
                    {
                        CompositionContentPart part = new CompositionContentPart(builder.ToString(), CompositionContentPartTypes.Text);
                        listContent.Add(part);
                        builder = new StringBuilder();
                    }

                    //
                    //Append file.
                    //
                    CompositionParameter parameter = new CompositionParameter();
                    parameter.ParameterType = CompositionParameterTypes.File;
                    parameter.FilePath = strFilePathRaw;
                    CompositionContentPart filePathPart = new CompositionContentPart(parameter, CompositionContentPartTypes.Parameter);
                    listContent.Add(filePathPart);
                }
                //
                //Append text.
                //
                else if (strFilePathRaw.Length > 0 )
                {
                    //
                    //Append text only if the remaining list contains non-whitespace content.
                    //
                    bool bAppendText = true;
                    // The scan starts at the current segment, so a segment with non-whitespace
                    // content is always kept. A whitespace-only segment is kept only if some later
                    // segment has non-whitespace content, which drops whitespace trailing the last
                    // file.
                    for (int j = i; j < listStrFilePaths.Length; j++)
                    {
                        if (listStrFilePaths[j].Trim(new char[] { '\t', ' ', '\r', '\n' }).Length > 0)
                        {
                            bAppendText = false;
                            break;
                        }
                    }

                    if (!bAppendText)
                    {
                        builder.Append(strFilePathRaw);

                        // Restores the separator that Split removed after every kept segment
                        // except the last.
                        if (i != listStrFilePaths.Length - 1) builder.Append(";");
                    }
                }
            }

			//
			//Append preceeding text if any.
			//
			if( builder.Length > 0 )
			{
				// Flushes the text left after the last file, or all of the text when no segment
				// was a file.
				CompositionContentPart part = new CompositionContentPart( builder.ToString(), CompositionContentPartTypes.Text );
				listContent.Add( part );
				builder = new StringBuilder();
			}
		}

		#endregion

	}

	/// <summary>
	/// A block of content with a parent link and a nesting level. Content holds mixed objects and
	/// is exposed as the live list, so callers fill it in place.
	/// </summary>
	public class HTMLBlock
	{
		public HTMLBlockTypes BlockType { get; set; }
		public HTMLBlock ParentBlock { get; set; }
		public int Level { get; set; }
		/// <summary>
		/// Until a value is set, Div and Paragraph blocks report one line before and all other
		/// types zero. Once set, the stored value wins and cannot be cleared back to the default.
		/// </summary>
		private int? m_iLinesBefore;
		public int LinesBefore
		{
			get
			{
				if( !m_iLinesBefore.HasValue )
				{
					if( BlockType == HTMLBlockTypes.Div ) return 1;
					else if( BlockType == HTMLBlockTypes.Paragraph ) return 1;
					else return 0;
				}
				else
				{
					return m_iLinesBefore.Value;
				}
			}
			set
			{
				m_iLinesBefore = value;
			}
		}
		/// <summary>
		/// Uses the same defaulting as LinesBefore, independently of it.
		/// </summary>
		private int? m_iLinesAfter;
		public int LinesAfter
		{
			get
			{
				if( !m_iLinesAfter.HasValue )
				{
					if( BlockType == HTMLBlockTypes.Div ) return 1;
					else if( BlockType == HTMLBlockTypes.Paragraph ) return 1;
					else return 0;
				}
				else
				{
					return m_iLinesAfter.Value;
				}
			}
			set
			{
				m_iLinesAfter = value;
			}
		}
		public System.Xml.XmlNode OriginatingNode { get; set; }
		private List<object> m_listContent = new List<object>();
		public List<object> Content
		{
			get { return m_listContent; }
		}


		public HTMLBlock( HTMLBlockTypes blockType, HTMLBlock parentBlock, System.Xml.XmlNode originatingNode, int iLevel )
		{
			this.BlockType = blockType;
			this.ParentBlock = parentBlock;
            this.OriginatingNode = originatingNode;
			this.Level = iLevel;
		}

		public void DebugStart()
		{
			for( int i = 0; i < this.LinesBefore; i++ )
			{
			}

			string strIndent = "";
			for( int i = 0; i < this.Level; i++ )
			{
				strIndent += "\t";
			}

			foreach( CompositionContentPart part in this.Content )
			{
				if( part.Type == CompositionContentPartTypes.Text )
				{

				}
				else if( part.Type == CompositionContentPartTypes.Parameter )
				{

				}
			}
		}

		public void DebugEnd()
		{
			for( int i = 0; i < this.LinesAfter; i++ )
			{
			}
		}

		public static void DebugCompositionContentFromHTML( List<object> listBlocks )
		{
			foreach( object obj in listBlocks )
			{
				if( obj is HTMLBlock )
				{
					HTMLBlock block = obj as HTMLBlock;

					string strIndent = "";
					for( int i = 0; i < block.Level; i++ )
					{
						strIndent += "\t";
					}

					//
					//Start of node block. Write leading blocks.
					//
					if( block.BlockType == HTMLBlockTypes.Div )
					{
					}
					else if( block.BlockType == HTMLBlockTypes.TableRow )
					{
					}
					else if( block.BlockType == HTMLBlockTypes.TableColumn )
					{
					}
					else if( block.BlockType == HTMLBlockTypes.ListItem )
					{
					}

					//
					//Process content.
					//
					foreach( object obj2 in block.Content )
					{
						if( obj2 is CompositionContentPart )
						{
							CompositionContentPart part = obj2 as CompositionContentPart;
							if( part.Type == CompositionContentPartTypes.Text )
							{
								if( part.Content == "\r\n" )
								{
								}
								else
								{
								}
							}
							else if( part.Type == CompositionContentPartTypes.Parameter )
							{
							}
						}
						else if( obj is string )
						{
							if( obj as string == "\r\n" )
							{
							}
							else
							{
							}
						}
						else if( obj is XmlElement )
						{
							if( ( obj as XmlElement ).Name.ToLower() == "br" )
							{
							}
							else
							{
							}
						}
					}

					//
					//Recurse.
					//
					DebugCompositionContentFromHTML( block.Content );

					//
					//End of node block. Write trailing content.
					//
					if( block.BlockType == HTMLBlockTypes.Div )
					{
					}
					else if( block.BlockType == HTMLBlockTypes.Paragraph )
					{
					}
				}
				else if( obj is CompositionContentPart )
				{
					CompositionContentPart part = obj as CompositionContentPart;
					if( part.Type == CompositionContentPartTypes.Text )
					{
						if( part.Content == "\r\n" )
						{
						}
					}
					else if( part.Type == CompositionContentPartTypes.Parameter )
					{
					}
				}
				else if( obj is string )
				{
					if( obj as string == "\r\n" )
					{
					}
				}
				else if( obj is XmlElement )
				{
					if( ( obj as XmlElement ).Name.ToLower() == "br" )
					{
					}
				}
			}
		}
	}

	/// <summary>
	/// Holds several candidate runs of content parts, each run an inner list; CollapseGroup keeps
	/// one run in a content list and removes the others.
	/// </summary>
	public class NewLineGroup
	{
		private List<List<CompositionContentPart>> newLinesLists = new List<List<CompositionContentPart>>();
		public List<List<CompositionContentPart>> NewLineLists
		{
			get { return newLinesLists; }
		}

		/// <summary>
		/// Recomputed on each read; 0 when there are no lists.
		/// </summary>
		public int MaxLineCount
		{
			get
			{
				int iMaxCount = 0;
				foreach( List<CompositionContentPart> list in newLinesLists )
				{
					if( list.Count > iMaxCount ) iMaxCount = list.Count;
				}

				return iMaxCount;
			}
		}

		/// <summary>
		/// Returns the first list whose count equals iMaxLineCount, or null when none does.
		/// </summary>
		public List<CompositionContentPart> GetFirstLinesMatchingMaxLineCount( int iMaxLineCount )
		{
			foreach( List<CompositionContentPart> list in newLinesLists )
			{
				if( list.Count == iMaxLineCount ) return list;
			}

			return null;
		}

		/// <summary>
		/// With zero or one list nothing is removed. Otherwise the first longest list is kept, and
		/// every part of the other lists is removed from listContent, each Remove taking out the
		/// first entry equal to it. Example: lists of 2, 3 and 3 parts keep the first 3-part list
		/// and remove the other five parts.
		/// </summary>
		public void CollapseGroup( List<CompositionContentPart> listContent )
		{
			if( this.NewLineLists.Count <= 1 ) return;

			//
			//Remove all lines from listContent, except of the line matching the MaxLineCount.
			//
			List<CompositionContentPart> listLineMatchingMaxLineCount = GetFirstLinesMatchingMaxLineCount( this.MaxLineCount );
			// The copy lets the kept list be dropped without changing NewLineLists; Remove on it
			// matches that list by reference.
			List<List<CompositionContentPart>> newLinesListsCopy = new List<List<CompositionContentPart>>( this.NewLineLists );
			newLinesListsCopy.Remove( listLineMatchingMaxLineCount );
			foreach( List<CompositionContentPart> list in newLinesListsCopy )
			{
				foreach( CompositionContentPart part in list )
				{
					listContent.Remove( part );
				}
			}
		}
	}

}
