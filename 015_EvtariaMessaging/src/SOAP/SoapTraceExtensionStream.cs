using System;
using System.IO;

namespace Evtaria.Messaging.SOAP
{
    /// <summary>
    /// The stream SoapTraceExtension puts into the SOAP chain. It passes everything to the chained
    /// stream until SwitchToNewStream, then to a memory buffer that can be read for the trace and
    /// copied on to the chained stream (request) or filled from it (response).
    /// </summary>
    public class SoapTraceExtensionStream : Stream
    {
        private readonly Stream m_OldStream;
        private MemoryStream m_NewStream;

        public SoapTraceExtensionStream(Stream stream)
        {
            m_OldStream = stream;
        }

        /// <summary>
        /// True once reads and writes go to the memory buffer.
        /// </summary>
        public bool IsNewStream
        {
            get { return m_NewStream != null; }
        }

        /// <summary>
        /// The stream reads and writes currently go to.
        /// </summary>
        public Stream InnerStream
        {
            get { return (Stream)m_NewStream ?? m_OldStream; }
        }

        public void SwitchToNewStream()
        {
            m_NewStream = new MemoryStream();
        }

        /// <summary>
        /// Writes the buffer, from its current position, to the chained stream.
        /// </summary>
        public void CopyNewToOld()
        {
            m_NewStream.CopyTo(m_OldStream);
        }

        /// <summary>
        /// Reads the chained stream to its end into the buffer and rewinds the buffer.
        /// </summary>
        public void CopyOldToNew()
        {
            m_OldStream.CopyTo(m_NewStream);
            m_NewStream.Position = 0;
        }

        public override bool CanRead { get { return InnerStream.CanRead; } }

        public override bool CanSeek { get { return InnerStream.CanSeek; } }

        public override bool CanWrite { get { return InnerStream.CanWrite; } }

        public override long Length { get { return InnerStream.Length; } }

        public override long Position
        {
            get { return InnerStream.Position; }
            set { InnerStream.Position = value; }
        }

        public override void Flush()
        {
            InnerStream.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return InnerStream.Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return InnerStream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            InnerStream.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            InnerStream.Write(buffer, offset, count);
        }
    }
}
