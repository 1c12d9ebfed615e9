/*
 * Turns a mail body into its final sent form: plain text becomes escaped HTML with line breaks,
 * HTML bodies can be cut down to their body part, and the result is wrapped in an HTML template or
 * passed through an XSL transform. The constructor only works out the template path. LoadTemplate
 * must be called before anything is formatted, because GetFormattedMessageText returns the body
 * unchanged while neither template is loaded. After that first load, the template is re-read at
 * most every 30 seconds. Files named by "cid:" references in the output are taken from the
 * template folder and added as inline attachments. AsyncInfo is a separate holder for a byte
 * buffer, its stream and the text gathered from them.
 */
using Evtaria.Common.Logging;
using Evtaria.DataAccess;
using Evtaria.Xml;
using Evtaria.Xml.Xsl;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace Evtaria.Modules.EmailModule.Common {
  public class AsyncInfo {
    // Class to hold the state used to process the async receive operations.
    private StringBuilder m_data;

		public AsyncInfo( byte[] array, Stream stream ) {
			ByteArray = array;
			OriginalStream = stream;
			m_data = new StringBuilder();
		}

		// This method adds a string to the data.
		public void AppendData( string data ) {
			m_data.Append( data );
		}

		// This method returns the total data received.
		public string Data {
			get {
				return m_data.ToString();
			}
		}

    // Holds the received bytes.
    public byte[] ByteArray { get; set; }
    public Stream OriginalStream { get; private set; }
  }

  /// <summary>
  /// Read from the XSL's own output for an empty "&lt;Settings/&gt;" input; the default stays false
  /// when the template gives nothing usable.
  /// </summary>
  [XmlRoot( "Settings" )]
  public class MailTextXslSettings {
    [XmlAttribute()]
    public bool UseEventParameterVisibilityInPolicy { get; set; }
  }

  public class MailTextFormatter {
    private string TemplateFilePath { get; set; }
    private string TemplateFolderPath { get; set; }
    private string HtmlTemplate { get; set; }
    private XslTransformer XslTransformer { get; set; }
    private HtmlTextModes HtmlTextMode { get; set; }
    private bool ExtractBodyFromExisting { get; set; }
    private CTraceLogger Logger { get; }
    private DateTime TemplateLoaded { get; set; } = DateTime.MinValue;
    private TimeSpan TemplateReloadInterval { get; set; } = TimeSpan.FromSeconds( 30 );

    public MailTextXslSettings XslSettings { get; set; } = new MailTextXslSettings() {
      UseEventParameterVisibilityInPolicy = false
    };

    public MailTextFormatter( EmailClient mailClient, HtmlTextModes htmlTextMode, string templateFileName, bool extractBodyFromExisting ) {
      // Every mode except Disabled needs a template name, and a name of only whitespace counts as
      // missing.
      if( htmlTextMode != HtmlTextModes.Disabled && string.IsNullOrWhiteSpace( templateFileName ) )
        throw new ArgumentNullException( string.Format( "Specified HtmlTextMode {0} requires an template file specified.", htmlTextMode ) );

      Logger = mailClient.Logger;
      HtmlTextMode = htmlTextMode;
      ExtractBodyFromExisting = extractBodyFromExisting;

      HtmlTemplate = null;
      XslTransformer = null;

      if( !string.IsNullOrEmpty( templateFileName ) ) {
        TemplateFilePath = mailClient.ClientContext.GetHtmlTemplateFilePath( templateFileName );
        TemplateFolderPath = Path.GetDirectoryName( TemplateFilePath );
      }
    }

    public void LoadTemplate() {
      var filePath = TemplateFilePath;

      if( string.IsNullOrEmpty( filePath ) )
        return;

      // The extension alone decides the template kind, ignoring case, so "Mail.HTML" loads as
      // HTML. TemplateLoaded changes only after a successful load.
      if( filePath.EndsWith( ".html", StringComparison.CurrentCultureIgnoreCase ) ||
        filePath.EndsWith( ".htm", StringComparison.CurrentCultureIgnoreCase ) ) {
        LoadHtmlTemplate( filePath );
        TemplateLoaded = DateTime.UtcNow;
      }
      else if( filePath.EndsWith( ".xslt", StringComparison.CurrentCultureIgnoreCase ) ||
        filePath.EndsWith( ".xsl", StringComparison.CurrentCultureIgnoreCase ) ) {
        LoadXslTemplate( filePath );
        TemplateLoaded = DateTime.UtcNow;
      }
      else {
        throw new Exception( "Html Template file " + filePath + " not supported. Only html or xslt files allowed." );
      }
    }

    /// <summary>
    /// An interval of zero or less turns reloading off. With the 30 s default and a load at
    /// 12:00:00, calls before 12:00:30 return at once. A failed reload is logged, not thrown, and
    /// leaves TemplateLoaded as it was, so the next call tries again while the last loaded template
    /// stays in use.
    /// </summary>
    private void ReloadTemplateIfExpired() {
      if( TemplateReloadInterval.TotalSeconds <= 0 )
        return; // Disable reload check

      if( TemplateLoaded.Add( TemplateReloadInterval ) > DateTime.UtcNow )
        return; // No reload yet.

      try {
        LoadTemplate();
      }
      catch( Exception ex ) {
        Logger.LogError( this, "ReloadTemplateIfExpired", "", "Error re-loading template file from \"" + TemplateFilePath + "\": " + Logger.FormatExceptionLogString( ex ) );
      }
    }

    private void LoadHtmlTemplate( string filePath ) {
      if( string.IsNullOrWhiteSpace( filePath ) )
        return;

      try {
        HtmlTemplate = File.ReadAllText( filePath );
      }
      catch( Exception ex ) {
        throw new Exception( "Could not load Html Template from " + filePath, ex );
      }
    }

    private void LoadXslTemplate( string filePath ) {
      if( string.IsNullOrWhiteSpace( filePath ) )
        return;

      // load template
      try {
        XslTransformer = new XslTransformer( filePath, loadOutputSettingsFromXsl: true );
      }
      catch( Exception ex ) {
        throw new Exception( "Could not load XSL Template from '" + filePath + "'", ex );
      }

      // load xsl settings (defined in empty transformation result)
      try {
        var emptyTransformResult = XslTransformer.TransformText( "<Settings/>" );
        if( !string.IsNullOrEmpty( emptyTransformResult ) ) {
          XslSettings = XmlObjectSerializer.GetObjectFromXmlString<MailTextXslSettings>( emptyTransformResult );
        }
      }
      catch( Exception ex ) {
        Logger.LogWarn( this, "LoadXslTemplate", "", "Could not load Xsl Settings from '" + filePath + "': " + Logger.FormatExceptionLogString( ex ) );
      }
    }

    private string FormatTextWithHtmlTemplate( string messageBody, string subject ) {
      if( string.IsNullOrEmpty( HtmlTemplate ) )
        return messageBody;

      // Every "{" in the inserted text becomes "{{}" so the later Replace calls cannot match
      // placeholders inside it. For example, a subject of "{Text}" would otherwise receive the
      // body. The last Replace turns "{{}" back into "{". Only the subject is HTML-encoded here,
      // because the body arrives already encoded or already HTML.
      subject = WebUtility.HtmlEncode( subject ).Replace( "{", "{{}" );
      messageBody = messageBody.Replace( "{", "{{}" );

      messageBody = HtmlTemplate.Replace( "{Subject}", subject ).Replace( "{Text}", messageBody ).Replace( "{{}", "{" );

      return messageBody;
    }

    private string FormatTextWithXslTemplate( CXMLMessage message, string messageBody, string subject ) {
      if( XslTransformer == null )
        return messageBody;

      // The transform runs on a new CXMLMessage built from message, with the formatted body placed
      // at mm_message/mm_body.
      message = PrepareMessageForXslTransform( message, messageBody );

      var xml = message.GetXml();

      return XslTransformer.TransformText( xml );
    }

    private CXMLMessage PrepareMessageForXslTransform( CXMLMessage message, string messageBody ) {
      var msg = new CXMLMessage( message );

      msg.PutNode( "mm_message/mm_body", messageBody );

      return msg;
    }

    /// <summary>
    /// May change attachments: it removes an HTML body file it used and adds inline files found
    /// through "cid:" references.
    /// </summary>
    public string GetFormattedMessageText( XMLExtendedMessage message, List<XMLExtendedMessageAttachment> attachments, out bool isHtml ) {
      isHtml = false;

      var messageBody = message.Body;

      // is first mail attachment a html mail text file?
      if( message.XmlMessageOptions.HasFlag( XMLMessageOptions.SEND_HTML_BODY ) ) {
        // An HTML body file is used only if it is flagged IsMessageBody, ends in ".html", exists
        // and is not empty. It is then removed from the attachments so it is not also sent as a
        // file.
        var htmlFileAttachment = attachments.FirstOrDefault( a => a.Attachment.Flags.HasFlag( XmlAttachment.XmlAttachmentFlags.IsMessageBody ) && a.FilePath.EndsWith( ".html", StringComparison.CurrentCultureIgnoreCase ) );
        string text = null;
        if( htmlFileAttachment != null && File.Exists( htmlFileAttachment.FilePath ) ) {
          if( !string.IsNullOrEmpty( text = File.ReadAllText( htmlFileAttachment.FilePath ) ) ) {
            messageBody = text;
            attachments.Remove( htmlFileAttachment );
            isHtml = true;
          }
        }
      }

      // With count 8, "<html" must start at index 0–3, so "  <HTML>…" counts as HTML. The length
      // check keeps that range inside the string.
      if( !isHtml && messageBody.Length > 10 && messageBody.IndexOf( "<html", 0, 8, StringComparison.InvariantCultureIgnoreCase ) != -1 ) {
        // the message body seems to be html already.
        isHtml = true;
      }

      // UseTemplateIfPlainText leaves bodies that are already HTML untouched, and Disabled leaves
      // every body untouched.
      if( HtmlTextMode == HtmlTextModes.Disabled || ( isHtml && HtmlTextMode == HtmlTextModes.UseTemplateIfPlainText ) ) {
        // send message body as-is
        return messageBody;
      }

      // Pass on if no format settings set.
      if( string.IsNullOrWhiteSpace( HtmlTemplate ) && XslTransformer == null )
        return messageBody;

      // A reload is checked only here, once a template is known to be loaded.
      ReloadTemplateIfExpired();

      if( !isHtml ) {
        // Textmessage!
        messageBody = WebUtility.HtmlEncode( messageBody );
        messageBody = messageBody.Replace( "\r\n", "\n" );
        messageBody = messageBody.Replace( "\r", "\n" );
        messageBody = messageBody.Replace( "\n", "<br/>\r\n" );
      }
      else { // isHtml == true
        if( ExtractBodyFromExisting ) {
          // find body tag in message and extract the matched string
          string[] regexs = { "<\\s*body(\\s+[^>]*|\\s*)>(?<body>(.*))<[\\s\\/]*body(\\s+[^>]*|\\s*)>", ".*<[\\s\\/]*head(\\s+[^>]*|\\s*)>(?<body>(.*))<[\\s\\/]*html(\\s+[^>]*|\\s*)>", ".*<[\\s\\/]*head(\\s+[^>]*|\\s*)>(?<body>(.*))" };
          foreach( var regex in regexs ) {
            // The patterns are tried in order. The first takes everything between the first body
            // tag and the last one. The second takes the text after the last head tag up to the
            // last html tag. The third takes everything after the last head tag. Singleline lets
            // "." span lines. If none matches, the whole body is kept.
            var match = Regex.Match( messageBody, regex, RegexOptions.Singleline | RegexOptions.IgnoreCase );
            if( match.Success ) {
              messageBody = match.Groups["body"].Value;
              break;
            }
          }
        }
      }

      // format message body
      if( !string.IsNullOrEmpty( HtmlTemplate ) ) {
        messageBody = FormatTextWithHtmlTemplate( messageBody, message.Subject );
        isHtml = true;
      }
      else if( XslTransformer != null ) {
        messageBody = FormatTextWithXslTemplate( message.XMLMessage, messageBody, message.Subject );
        // XSL output is marked HTML only if "<html" appears anywhere in it, so text output keeps
        // the earlier isHtml value.
        if( messageBody.IndexOf( "<html", StringComparison.InvariantCultureIgnoreCase ) != -1 ) {
          // message has html body format
          isHtml = true;
        }
      }

      // Attach all additional file attachments
      if( !string.IsNullOrEmpty( TemplateFolderPath ) ) {
        var addAttachmentInFiles = new List<string>();

        {
          // Matches the text between "cid: and the next double quote, so src="cid:logo.png" gives
          // logo.png. Names are de-duplicated by exact, case-sensitive comparison.
          var matches = Regex.Matches( messageBody, @"""cid:(?<att>(.+?))""", RegexOptions.IgnoreCase );

          foreach( Match m in matches ) {
            var attFileName = m.Groups["att"].Value;
            if( !string.IsNullOrWhiteSpace( attFileName ) && !addAttachmentInFiles.Contains( attFileName ) )
              addAttachmentInFiles.Add( attFileName );
          }
        }

        var directory = TemplateFolderPath;

        foreach( var attFileName in addAttachmentInFiles ) {
          try {
            // Names that resolve outside the template folder, such as "../x.png", are skipped with
            // a warning. A failure on one file is logged and does not stop the rest.
            if( !IsFileInFolder( directory, attFileName ) ) {
              Logger.LogWarn( this, "GetFormattedMessageText", "", "File attachment \"" + attFileName + "\" is not located in \"" + directory + "\"." );
              continue;
            }

            var fileInfo = message.GetAttachment( directory, attFileName, inline: true );
            if( fileInfo != null ) {
              attachments.Add( fileInfo );
            }
            else {
              Logger.LogWarn( this, "GetFormattedMessageText", "", "File attachment \"" + attFileName + "\" not found in \"" + directory + "\"." );
            }
          }
          catch( Exception ex ) {
            Logger.LogError( this, "GetFormattedMessageText", "", "Error loading file attachment \"" + attFileName + "\" from \"" + directory + "\": " + Logger.FormatExceptionLogString( ex ) );
          }
        }
      }

      return messageBody;
    }

    private static bool IsFileInFolder( string folderPath, string fileName ) {
      // The trailing separator keeps "C:\tpl" from accepting "C:\tpl2\a.png". A rooted fileName
      // makes Path.Combine return fileName itself, which then fails the prefix test unless it lies
      // under the folder.
      var basePath = Path.GetFullPath( folderPath ).TrimEnd( Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar ) + Path.DirectorySeparatorChar;
      var fullPath = Path.GetFullPath( Path.Combine( folderPath, fileName ) );
      return fullPath.StartsWith( basePath, StringComparison.OrdinalIgnoreCase );
    }
  }
}
