/*
 * Rebuilds whole SIP messages from received byte chunks by buffering them and cutting the buffer
 * after each message's Content-Length. HandleData is called for each chunk. When a chunk starts a
 * new request or response, the message buffered before it is returned, and the chunk is then
 * appended to the buffer. DequeueNextPDUFromBuffer hands out what is left only after
 * DataBufferTimeout has passed since the last chunk arrived. All members share m_Buffer and
 * m_dtLastDataBuffered under lock(this).
 */
using System;
using System.Text;
using Evtaria.Messaging.SIP.Messages;
using Evtaria.Messaging.Transports;

namespace Evtaria.Messaging.SIP
{
    class SIPMessageReassembler : IMessageReassembler
    {
        /// <summary>
        /// Milliseconds of quiet after the last buffered chunk before buffered data may be
        /// dequeued.
        /// </summary>
        public int DataBufferTimeout 
        {
            get;
            set;
        }
        private byte[] m_Buffer;
        private DateTime? m_dtLastDataBuffered;

        public SIPMessageReassembler(int nDataBufferTimeout)
        {
            this.DataBufferTimeout = nDataBufferTimeout;
        }
        #region IMessageReassembler Members

        /// <summary>
        /// True only when the timeout since the last chunk has elapsed and the buffer holds bytes.
        /// </summary>
        public bool HasDataInBuffer 
        {  
            get
            {
                lock (this)
                {
                    return m_dtLastDataBuffered != null && ((DateTime)m_dtLastDataBuffered).AddMilliseconds(this.DataBufferTimeout) < DateTime.UtcNow && m_Buffer != null && m_Buffer.Length > 0;
                }
            }
        }

        public void DequeueNextPDUFromBuffer(ref ReceivedDataArgs args)
        {

            lock (this)
            {
                if (m_dtLastDataBuffered != null)
                {
                    if (((DateTime)m_dtLastDataBuffered).AddMilliseconds(this.DataBufferTimeout) < DateTime.UtcNow)
                    {   //wait for the data buffer timeout before buffered data is dequeued
                        if (m_Buffer != null && m_Buffer.Length > 0)
                        {
                            args.Data = GetAndRemoveFirstSipMessageFromBuffer();
                            args.HasMoreData = m_Buffer != null && m_Buffer.Length > 0;
                            if (!args.HasMoreData)
                                m_dtLastDataBuffered = null;
                        }
                    }
                }              
            }
        }

        /// <summary>
        /// Example: chunk A starting an INVITE returns null because the buffer is empty, and A is
        /// stored. A continuation chunk B returns null and is appended. Chunk C starting a new
        /// message returns the message cut from A+B, after which C is appended.
        /// </summary>
        public void HandleData(ref ReceivedDataArgs args)
        {
            lock (this)
            {
                byte[] data = args.Data;                
                if (IsNewSipMessage(data))
                {   //if a new SIP message parsed from data, return the first of the queued SIP messages from the buffer
                    args.Data = GetAndRemoveFirstSipMessageFromBuffer();
                }
                else
                {   //if no new SIP message has been parsed, return null
                    args.Data = null;
                }
                if (data != null && data.Length > 0)
                {   //add the data to the buffer
                    AddToBuffer(data);
                    args.HasMoreData = true;
                    m_dtLastDataBuffered = DateTime.UtcNow;
                }
                else
                {
                    // An empty chunk only reports whether data remains, clearing the timestamp
                    // when the buffer is empty.
                    args.HasMoreData = m_Buffer != null && m_Buffer.Length > 0;
                    if (!args.HasMoreData)
                        m_dtLastDataBuffered = null;
                }
            }
        }

        #endregion

        private bool IsNewSipMessage(byte[] bytesData)
        {
            if (SIPRequest.IsRequest(bytesData))
                return true;

            if (SIPResponse.IsResponse(bytesData))
                return true;

            return false;
        }

        /// <summary>
        /// The first chunk is kept by reference, not copied. Later chunks grow the array with
        /// Array.Resize and are copied to its end.
        /// </summary>
        private void AddToBuffer(byte[] bytesData)
        {
            if (bytesData == null || bytesData.Length == 0)
                return;

            if (m_Buffer == null || m_Buffer.Length == 0)
            {
                m_Buffer = bytesData;
                return;
            }

            Array.Resize(ref m_Buffer, m_Buffer.Length + bytesData.Length);
            Array.Copy(bytesData, 0, m_Buffer, m_Buffer.Length - bytesData.Length, bytesData.Length);
        }

        /// <summary>
        /// Returns the whole buffer and clears it when the buffer cannot be parsed, when parsing
        /// throws, or when no second message starts after the body. It returns null when the buffer
        /// is empty.
        /// </summary>
        private byte[] GetAndRemoveFirstSipMessageFromBuffer()
        {
            if (m_Buffer == null || m_Buffer.Length == 0)
                return m_Buffer;

            try
            {
                string strHeader;
                byte[] bytesBody;
                int nIndex;
                SIPMessage.SplitHeaderAndBody(m_Buffer, out strHeader, out bytesBody);
                SIPMessage message = SIPRequest.Parse(strHeader, bytesBody);
                if (message == null)
                    message = SIPResponse.Parse(strHeader, bytesBody);

                if (message == null)
                {
                    byte[] bytesRetValue = m_Buffer;
                    m_Buffer = null;
                    return bytesRetValue;
                }


                // CR, LF, tab, space and NUL are skipped between one message's body and the next
                // message's start line.
                byte[] bytesWhiteSpace = SIPMessage.DefaultHeaderTextEncoding.GetBytes("\r\n\t \0");
                // Example: a 300-byte body with ContentLenght 200 is scanned from index 200. CRLF
                // at 200 and 201 is skipped; if a start line begins at 202, the buffer keeps bytes
                // 202 to 299 and ToBytes is given 202.
                if (message.ContentLenght < bytesBody.Length)
                {
                    for (nIndex = message.ContentLenght; nIndex < bytesBody.Length; nIndex++)
                    {   //parse the start of the next buffered sip message (headers)  
                        if (Array.Exists(bytesWhiteSpace, (byte c) =>
                            {
                                return c == bytesBody[nIndex];
                            }))  //if the next byte is a whitespace continue
                            continue;

                        byte[] bytesMessage = new byte[bytesBody.Length - nIndex];
                        Array.Copy(bytesBody, nIndex, bytesMessage, 0, bytesBody.Length - nIndex);
                        if (IsNewSipMessage(bytesMessage))
                        {   //if a new sip message has been detected in the buffered data, split the buffer at this point
                            //cut the processed message from the buffer
                            m_Buffer = bytesMessage;
                            return message.ToBytes(strHeader, bytesBody, nIndex);
                        }
                    }
                }
            }
            catch
            {

            }
            // Fallback: the entire buffer is handed out as one message and the buffer is emptied.
            byte[] bytes = m_Buffer;
            m_Buffer = null;
            return bytes;
        }

    }
}
