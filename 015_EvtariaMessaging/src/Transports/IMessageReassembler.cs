using System.Linq;

namespace Evtaria.Messaging.Transports
{
    /// <summary>
    /// Defines methods used for reassembling user application protocol PDUs
    /// from received fragmented transport data.
    /// </summary>
    public interface IMessageReassembler
    {
        /// <summary>
        /// Gets a value indicating whether the message reassembler has remaining bytes in
        /// its internal buffer.
        /// </summary>
        bool HasDataInBuffer { get; }

        /// <summary>
        /// Transfers a full application protocol PDU in the specified data transfer
        /// object.
        /// </summary>
        /// <param name="args"></param>
        /// <remarks>The message reassembler must instantiate a new array of the exact PDU
        /// size and immediately remove processed PDU data from its internal buffer while
        /// transferring data to the specified data transfer object.</remarks>
        void DequeueNextPDUFromBuffer(ref ReceivedDataArgs args);

        /// <summary>
        /// Gets called in case the specified data transfer objects contains a full PDU
        /// or otherwise data should be appended to the message reassemblers buffer.
        /// </summary>
        /// <param name="args"></param>
        /// <remarks>If the specified data transfer object contains a full PDU, it does not
        /// need to forward data to the message reassemblers internal buffer.</remarks>
        void HandleData(ref ReceivedDataArgs args);
    }
}
