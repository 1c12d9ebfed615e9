/*
 * Runs a stylesheet compiled with XslCompiledTransform over XML supplied as a string or as a
 * CXMLMessage. Each constructor loads or receives the compiled transform and then, unless told not
 * to, replaces the default writer settings with the stylesheet's own xsl:output settings.
 * TransformText does the work, writing into a StringBuilder, and TransformXml wraps it by loading
 * the result into a new CXMLMessage.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Text;

namespace Evtaria.Xml.Xsl
{
    public class XslTransformer
    {
        public XslCompiledTransform XslTransform { get; set; }
        /// <summary>
        /// Defaults used when the stylesheet's settings are not taken: the XML declaration is
        /// written, indentation is one space, and ConformanceLevel.Auto accepts output that is not
        /// a single-rooted document.
        /// </summary>
        public XmlWriterSettings XmlWriterSettings { get; set; } = new XmlWriterSettings
        {
            OmitXmlDeclaration = false,
            ConformanceLevel = ConformanceLevel.Auto,
            Encoding = System.Text.Encoding.Default,
            Indent = true,
            IndentChars = " "
        };

        public XslTransformer(XslCompiledTransform xslTransform, bool loadOutputSettingsFromXsl = true)
        {
            this.XslTransform = xslTransform;

            this.LoadSettingsFromXsl(loadOutputSettingsFromXsl);
        }

        public XslTransformer(string xslFile, bool loadOutputSettingsFromXsl = true)
        {
            this.XslTransform = new XslCompiledTransform();
            this.XslTransform.Load(xslFile);

            this.LoadSettingsFromXsl(loadOutputSettingsFromXsl);
        }

        public XslTransformer(XmlReader xmlReader, bool loadOutputSettingsFromXsl = true)
        {
            this.XslTransform = new XslCompiledTransform();
            this.XslTransform.Load(xmlReader);

            this.LoadSettingsFromXsl(loadOutputSettingsFromXsl);
        }

        /// <summary>
        /// Takes the stylesheet's OutputSettings only when asked to and when they are non-null;
        /// otherwise the defaults above stay.
        /// </summary>
        void LoadSettingsFromXsl(bool loadOutputSettings)
        {
            if (loadOutputSettings && this.XslTransform.OutputSettings != null)
            {
                this.XmlWriterSettings = this.XslTransform.OutputSettings;
            }
        }

        /// <summary>
        /// Compiles a stylesheet held in a string by writing it to a memory stream and reading that
        /// with XmlReader. The streams are disposed only after Load has compiled the stylesheet, so
        /// the returned transformer does not depend on them.
        /// </summary>
        public static XslTransformer CreateFromXsl(string xsl, bool loadOutputSettingsFromXsl = true)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (StreamWriter streamWriter = new StreamWriter(ms))
                {
                    streamWriter.Write(xsl);
                    streamWriter.Flush();

                    // Rewinds the stream so the reader starts at the beginning of the written
                    // text.
                    ms.Position = 0;

                    using (XmlReader reader = XmlReader.Create(ms))
                    {
                        return new XslTransformer(reader, loadOutputSettingsFromXsl);
                    }
                }
            }
        }

        /// <summary>
        /// Serializes the message with GetXml, transforms it, and loads the resulting text into a
        /// new CXMLMessage. Output that SetXml rejects raises ApplicationException, so text output
        /// such as the Y or N of a CreateRuleConditionDocument sheet is read through TransformText
        /// instead.
        /// </summary>
        public CXMLMessage TransformXml(CXMLMessage xmlMessage)
        {
            if (XslTransform == null)
            {
                throw new InvalidOperationException("XslTransform is null, but an object reference is required.");
            }

            string result = this.TransformText(xmlMessage.GetXml());

            CXMLMessage responseMessage = new CXMLMessage();

            if (!responseMessage.SetXml(result))
            {
                throw new ApplicationException("Transformation result is invalid.");
            }

            return responseMessage;
        }

        public string TransformText(string inputXml)
        {
            if (XslTransform == null)
            {
                throw new InvalidOperationException("XslTransform is null, but an object reference is required.");
            }

            // Set up the input for the XSL transformation from a string.
            
            Stream input = new MemoryStream();
            StreamWriter sw = new StreamWriter(input);
            sw.Write(inputXml);
            sw.Flush();
            input.Position = 0;
            XmlReader reader = XmlReader.Create(new StringReader(inputXml));

            // configure the output format
            StringBuilder stringBuilder = new StringBuilder();
            XmlWriter writer = XmlWriter.Create(stringBuilder, this.XmlWriterSettings);

            //Transform obj. method
            XslTransform.Transform(reader, writer);


            // Cleanup:
            sw.Close();
            reader.Close();
            // Closing the writer flushes buffered output into the StringBuilder; reading it any
            // earlier could miss the end of the result.
            writer.Close();

            return stringBuilder.ToString();
        }
    }
}
