/*
 * Logs the XML of SOAP requests and responses. ChainStream wraps the message stream in a
 * SoapTraceExtensionStream, and ProcessMessage drives that wrapper at each stage. Before
 * serializing it switches to the new stream; after serializing it logs that stream and copies it
 * to the old one. Before deserializing it copies the old stream into the new one, logs it and
 * rewinds. A client that implements ITraceable chooses which directions are traced, the level and
 * the logger; otherwise both directions go to this extension's own logger.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Web.Services.Protocols;
using Evtaria.Common.Logging;

namespace Evtaria.Messaging.SOAP
{
    public class SoapTraceExtension : SoapExtension
    {
        /// <summary>
        /// Set in ChainStream and used by later ProcessMessage calls, so ChainStream must run
        /// before any stage is processed.
        /// </summary>
        private SoapTraceExtensionStream _TraceStream;

        public CTraceLogger Logger { get; set; }

        #region SoapExtension
        public override Stream ChainStream(Stream stream)
        {
            _TraceStream = new SoapTraceExtensionStream(stream);
            return _TraceStream;
        }

        public override object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute)
        {
            return null;
        }

        public override object GetInitializer(Type WebServiceType)
        {
            return null;
        }

        /// <summary>
        /// Ignores the initializer; both GetInitializer overloads return null anyway. Each call
        /// creates an INFO-level logger that writes Soap.log.
        /// </summary>
        public override void Initialize(object initializer)
        {
            Logger = new CTraceLogger("Soap.log", true);
            Logger.SetLoggingLevel((int)CTraceLogger.ELoggingLevel.INFO);
        }

        public override void ProcessMessage(SoapMessage message)
        {
            ITraceable traceable = GetTraceable(message);

            SoapType types = SoapType.None;
            CTraceLogger.ELoggingLevel loggingLevel = CTraceLogger.ELoggingLevel.INFO;

            if (traceable == null)
            {
                types |= SoapType.Request | SoapType.Response;
            }
            else
            {
                if (traceable.IsTraceRequestEnabled == true)
                    types |= SoapType.Request;

                if (traceable.IsTraceResponseEnabled == true)
                    types |= SoapType.Response;

                loggingLevel = traceable.LoggingLevel;
            }

            if (types == SoapType.None)
                return; //no trace at all

            CTraceLogger logger = traceable?.Logger ?? Logger;
            if (logger == null)
                return;

            SoapHttpClientProtocol client = (message as SoapClientMessage)?.Client;

            switch (message.Stage)
            {
                case SoapMessageStage.BeforeSerialize:
                    if (types.HasFlag(SoapType.Request) == false)
                        break;

                    _TraceStream.SwitchToNewStream();
                    break;

                case SoapMessageStage.AfterSerialize:
                    // Tests IsNewStream rather than the request flag, so logging happens only if
                    // BeforeSerialize switched streams. Position is reset before logging because
                    // serialization left it at the end, and reset again so the whole buffer is
                    // copied.
                    if (_TraceStream.IsNewStream == false)
                        break;

                    _TraceStream.Position = 0;
                    WriteToLog(logger, SoapType.Request, client, loggingLevel);
                    _TraceStream.Position = 0;
                    _TraceStream.CopyNewToOld();
                    break;

                case SoapMessageStage.BeforeDeserialize:
                    if (types.HasFlag(SoapType.Response) == false)
                        break;

                    // The response is copied and logged before deserialization, and Position is
                    // then reset so the deserializer reads the message from the start.
                    _TraceStream.SwitchToNewStream();
                    _TraceStream.CopyOldToNew();
                    WriteToLog(logger, SoapType.Response, client, loggingLevel);
                    _TraceStream.Position = 0;
                    break;
            }
        }

        
        private ITraceable GetTraceable(SoapMessage message)
        {
            SoapClientMessage clientMessage = message as SoapClientMessage;
            if (clientMessage != null)
                return clientMessage.Client as ITraceable;

            return null;
        }

        private void WriteToLog(CTraceLogger logger, SoapType type, object source, CTraceLogger.ELoggingLevel loggingLevel)
        {
            if (logger == null)
                return;

            // Messages that are not client messages have no client, so the extension itself is
            // named as the source.
            source = source ?? this;

            try
            {
                XmlTextReader textReader = new XmlTextReader(_TraceStream.InnerStream);
                // Capacity is about 1.5 times the raw length, leaving room for the indentation
                // added below; for example, 1000 bytes reserve 1510 characters.
                StringWriter soapData = new StringWriter(new StringBuilder((int)(_TraceStream.InnerStream.Length * 1.51)));
                var textWriter = new XmlTextWriter(soapData);
                textWriter.Formatting = Formatting.Indented;
                textWriter.IndentChar = '\t';
                textWriter.Indentation = 1;

                // Reads the XML document node-by-node.
                textReader.MoveToContent();

                // Add XML Header
                textWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");

                while (textReader.EOF == false)
                {
                    // The source's own XML declaration is not copied, since one was already
                    // written above.
                    if (textReader.NodeType != XmlNodeType.XmlDeclaration)
                        textWriter.WriteNode(textReader,false);
                }

                logger.Log(loggingLevel, source.GetType().Name, type.ToString(), "", soapData.ToString());
            }
            
            catch (Exception ex)
            {
                logger.LogError(source, type.ToString(), "", "Error in TraceExtension: " + logger.FormatExceptionLogString(ex));
            }
        }
        #endregion
    }
}
