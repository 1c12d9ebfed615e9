using System;
using System.Linq;
using System.Net.Sockets;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using Evtaria.Common.Conversion;

namespace Evtaria.Messaging.Transports
{
    /// <summary>
    /// The WSABUF structure specifies information needed by the overlapped API WSASend and WSARecv.
    /// The WSABUF structure describes the pointer to the buffer and the length of the buffer. Using a
    /// pointer and a length as the buffer descriptor is a fast, direct way to pass buffer information,
    /// thus making the system more efficient.
    /// </summary>
    public class WSABuffer
    {
        /// <summary>
        /// This member specifies the length of the buffer, in bytes.///The Buffer member contains a pointer to the buffer.
        /// </summary>
        public uint Length { get; set; }
        public byte[] Buffer { get; set; }

        /// <summary>
        /// Reads a 32-bit length, then that many bytes. When the length is 0, Buffer stays null.
        /// </summary>
        public static WSABuffer Parse(BinaryReader reader)
        {
            WSABuffer buff = new WSABuffer()
            {
                Length = reader.ReadUInt32()  
            };
            if (buff.Length > 0)
                buff.Buffer = reader.ReadBytes((int)buff.Length);
            return buff;
        }

        internal void ToStream(BinaryWriter writer)
        {
            Length = 0;
            writer.Write(Length);
            if (Length == 0)
            {
                // On a 64-bit process, the pointer field must start on an 8-byte boundary. After
                // the two flowspecs (64 bytes) and the length (4), the stream is at 68, so 4 zero
                // bytes are added and an 8-byte null pointer follows. That gives 80 bytes in
                // total, against 72 on a 32-bit process.
                if (IntPtr.Size == 8)
                {
                    if (writer.BaseStream.Length % 8 != 0)
                    {
                        writer.Write((UInt32)0);
                    }
                    writer.Write(IntPtr.Zero.ToInt64());
                }
                else
                {
                    writer.Write(IntPtr.Zero.ToInt32());
                }
            }
            else
            {
                writer.Write(Buffer);
            }
        }
    }

    /// <summary>
    /// The Flowspec structure specifies the quality-of-service parameters in both directions of a flow,///that is, for both the send and receive paths.
    /// </summary>
    public class Flowspec
    {
        /// <summary>
        /// This value is not specified using TokenRate. An application supplies a TokenRate value to display a desired bandwidth for
        /// a session, or to utilize the default bandwidth determined through negotiation
        /// </summary>
        public static uint QOS_NOT_SPECIFIED = 0xffffffff;

        /// <summary>
        /// Specifies the token bucket rate in bytes per second
        /// </summary>
        public uint TokenRate { get; set; }

        /// <summary>
        /// Specifies the token bucket rate in bytes
        /// </summary>
        public uint TokenBucketSize { get; set; }

        /// <summary>
        /// Specifies the rate in bytes per second that traffic can be sent during a very short period,
        /// usually a few milliseconds.
        /// </summary>
        public uint PeakBandwidth { get; set; }

        /// <summary>
        /// Specifies the delay, in microseconds, introduced by the actual network hardware
        /// </summary>
        public uint Latency { get; set; }

        /// <summary>
        /// Specifies roughly how much larger real-world delay can tend to be than the
        /// Latency value, that is, typically, how much bigger the actual delay is than the smallest delay
        /// sensed.
        /// </summary>
        public uint DelayVariation { get; set; }

        /// <summary>
        /// Specifies a QOS_TRAFFIC_TYPE value. The applications may declare themselves ahead of time as
        /// falling into a specific class of applications that have known traffic and delay characteristics
        /// </summary>
        public uint ServiceType { get; set; }

        /// <summary>
        /// Specifies the maximum size of packet that constitutes a single logical packet
        /// </summary>
        public uint MaxSduSize { get; set; }

        /// <summary>
        /// Specifies the minimum size of any packet, where smaller packets are counted up to this
        /// size for purposes of bandwidth allocation, since any underlying network subnets require at least
        /// this size
        /// </summary>
        public uint MinimumPolicedSize { get; set; }

        /// <summary>
        /// Every limit starts as QOS_NOT_SPECIFIED. The constructor and Default give the same
        /// values.
        /// </summary>
        public Flowspec()
        {
            ServiceType = 1;
            TokenRate = QOS_NOT_SPECIFIED;
            TokenBucketSize = QOS_NOT_SPECIFIED;
            PeakBandwidth = QOS_NOT_SPECIFIED;
            MaxSduSize = QOS_NOT_SPECIFIED;
            MinimumPolicedSize = QOS_NOT_SPECIFIED;
            Latency = QOS_NOT_SPECIFIED;
            DelayVariation = QOS_NOT_SPECIFIED;
        }

        /// <summary>
        /// Each preset getter returns a new instance, so callers can change the result without
        /// affecting other users.
        /// </summary>
        public static Flowspec Default
        {
            get
            {
                return new Flowspec()
                {
                    ServiceType = 1,
                    TokenRate = QOS_NOT_SPECIFIED,
                    TokenBucketSize = QOS_NOT_SPECIFIED,
                    PeakBandwidth = QOS_NOT_SPECIFIED,
                    MaxSduSize = QOS_NOT_SPECIFIED,
                    MinimumPolicedSize = QOS_NOT_SPECIFIED,
                    Latency = QOS_NOT_SPECIFIED,
                    DelayVariation = QOS_NOT_SPECIFIED
                };
            }
        }

        public static Flowspec G711
        {
            get
            {
                return new Flowspec()
                {
                    ServiceType = 3,
                    TokenRate = 9250,
                    TokenBucketSize = 680,
                    PeakBandwidth = 13875,
                    MaxSduSize = 340,
                    MinimumPolicedSize = 340,
                    Latency = QOS_NOT_SPECIFIED,
                    DelayVariation = QOS_NOT_SPECIFIED
                };
            }
        }

        public static Flowspec G723_1
        {
            get
            {
                return new Flowspec()
                {
                    ServiceType = 3,
                    TokenRate = 2200,
                    TokenBucketSize = 136,
                    PeakBandwidth = 3300,
                    MaxSduSize = 68,
                    MinimumPolicedSize = 68,
                    Latency = QOS_NOT_SPECIFIED,
                    DelayVariation = QOS_NOT_SPECIFIED
                };
            }
        }

        public static Flowspec G729
        {
            get
            {
                return new Flowspec()
                {
                    ServiceType = 3,
                    TokenRate = 2000,
                    TokenBucketSize = 80,
                    PeakBandwidth = 4000,
                    MaxSduSize = 40,
                    MinimumPolicedSize = 40,
                    Latency = QOS_NOT_SPECIFIED,
                    DelayVariation = QOS_NOT_SPECIFIED
                };
            }
        }

        public static Flowspec H263QCIF
        {
            get
            {
                //H263 video: video-only-VBV QCIF at ~5Kbytes/s  equal to 40Kbits/s
                return new Flowspec()
                {
                    ServiceType = 2,
                    TokenRate = 12000,
                    TokenBucketSize = 6000,
                    PeakBandwidth = QOS_NOT_SPECIFIED,
                    MaxSduSize = 2500,
                    MinimumPolicedSize = 80,
                    Latency = QOS_NOT_SPECIFIED,
                    DelayVariation = QOS_NOT_SPECIFIED
                };
            }
        }

        public static Flowspec H263CIF
        {
            get
            {
                //H263 video: video-only-VBV  at ~10Kbytes/s  equal to 80Kbits/s
                return new Flowspec()
                {
                    ServiceType = 2,
                    TokenRate = 16000,
                    TokenBucketSize = 8192,
                    PeakBandwidth = QOS_NOT_SPECIFIED,
                    MaxSduSize = 8192,
                    MinimumPolicedSize = 80,
                    Latency = QOS_NOT_SPECIFIED,
                    DelayVariation = QOS_NOT_SPECIFIED
                };
            }
        }

        public static Flowspec H261QCIF
        {
            get
            {
                //H261-over-UDP encapsulation (RFC 2032) allows sending video at ~9Kbytes/s  and total cost is ~72 Kbits/s 
                return new Flowspec()
                {
                    ServiceType = 2,
                    TokenRate = 12000,
                    TokenBucketSize = 6000,
                    PeakBandwidth = QOS_NOT_SPECIFIED,
                    MaxSduSize = 2500,
                    MinimumPolicedSize = 80,
                    Latency = QOS_NOT_SPECIFIED,
                    DelayVariation = QOS_NOT_SPECIFIED
                };
            }
        }

        public static Flowspec H261CIF
        {
            get
            {
                //H261-over-UDP encapsulation (RFC 2032) allows sending video at ~60Kbytes/s and total cost is ~144 Kbits/s 
                return new Flowspec()
                {
                    ServiceType = 2,
                    TokenRate = 16000,
                    TokenBucketSize = 8192,
                    PeakBandwidth = QOS_NOT_SPECIFIED,
                    MaxSduSize = 8192,
                    MinimumPolicedSize = 80,
                    Latency = QOS_NOT_SPECIFIED,
                    DelayVariation = QOS_NOT_SPECIFIED
                };
            }
        }

        public static Flowspec GSM6_10
        {
            get
            {
                return new Flowspec()
                {
                    ServiceType = 3,
                    TokenRate = 2150,
                    TokenBucketSize = 172,
                    PeakBandwidth = 4300,
                    MaxSduSize = 86,
                    MinimumPolicedSize = 86,
                    Latency = QOS_NOT_SPECIFIED,
                    DelayVariation = QOS_NOT_SPECIFIED
                };
            }
        }

        /// <summary>
        /// The field order here must match ToStream exactly. Each flowspec is eight 32-bit values,
        /// 32 bytes in all.
        /// </summary>
        public static Flowspec Parse(BinaryReader reader)
        {
            return new Flowspec()
            {
                TokenRate = reader.ReadUInt32(),
                TokenBucketSize = reader.ReadUInt32(),
                PeakBandwidth = reader.ReadUInt32(),
                Latency = reader.ReadUInt32(),
                DelayVariation = reader.ReadUInt32(),
                ServiceType = reader.ReadUInt32(),
                MaxSduSize = reader.ReadUInt32(),
                MinimumPolicedSize = reader.ReadUInt32(),
            };
        }

        /// <summary>
        /// Writes in the same order Parse reads. Changing one side alone breaks the round trip.
        /// </summary>
        internal void ToStream(BinaryWriter writer)
        {
            writer.Write(TokenRate);
            writer.Write(TokenBucketSize);
            writer.Write(PeakBandwidth);
            writer.Write(Latency);
            writer.Write(DelayVariation);
            writer.Write(ServiceType);
            writer.Write(MaxSduSize);
            writer.Write(MinimumPolicedSize);
        }
    }

    /// <summary>
    /// The WSAQOS structure contains the flow specs for the socket, one for each direction, as well
    /// as any additional QOS-related information that needs to be passed down to, or is made available
    /// by, the service provider.
    /// </summary>
    public class QualityOfService
    {
        /// <summary>
        /// Flow spec for the sending direction
        /// </summary>
        public Flowspec SendingFlowspec { get; set; }

        /// <summary>
        /// Flow spec for the receiving direction
        /// </summary>
        public Flowspec ReceivingFlowspec { get; set; }

        /// <summary>
        /// Additional provider-specific parameters
        /// </summary>
        public WSABuffer ProviderSpecific { get; set; }

        /// <summary>
        /// Without further settings, both directions default to Flowspec.Default and the
        /// provider-specific buffer is empty.
        /// </summary>
        public QualityOfService()
        {
            SendingFlowspec = Flowspec.Default;
            ReceivingFlowspec = Flowspec.Default;
            ProviderSpecific = new WSABuffer();
        }

        public static string BaseDirectory { get; set; }

        /// <summary>
        /// The detector executable is looked up next to this assembly unless BaseDirectory is set
        /// to another path.
        /// </summary>
        static QualityOfService()
        {
            BaseDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// Reads the sending flowspec, then the receiving flowspec, then the provider buffer, in
        /// the layout ToBytes writes.
        /// </summary>
        public static QualityOfService Parse(byte[] bytesQoS)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(bytesQoS) { Position = 0 });
            return new QualityOfService { SendingFlowspec = Flowspec.Parse(reader), ReceivingFlowspec = Flowspec.Parse(reader), ProviderSpecific = WSABuffer.Parse(reader) };
        }

        /// <summary>
        /// The byte length depends on the process bitness because of the pointer field that
        /// WSABuffer writes.
        /// </summary>
        public byte[] ToBytes()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            SendingFlowspec.ToStream(writer);
            ReceivingFlowspec.ToStream(writer);
            ProviderSpecific.ToStream(writer);
            return stream.ToArray();
        }

        private const int XP1_QOS_SUPPORTED = 0x00002000;

        public string ToHex()
        {
            return Converter.BytesToHex(ToBytes(), true);
        }

        /// <summary>
        /// Get the QualityOfService from the specified socket.
        /// </summary>
        /// <param name="socket">The socket from which to retrieve the QOS structure.</param>
        /// <returns></returns>
        public static QualityOfService GetFromSocket(Socket socket)
        {
            // The same 1024-byte array serves as both input and output. Parse then reads the
            // result from offset 0.
            byte[] QOSBuffer = new byte[1024];
            socket.IOControl(IOControlCode.GetQos, QOSBuffer, QOSBuffer);
            return QualityOfService.Parse(QOSBuffer);
        }

        /// <summary>
        /// Set the QualityOfService structure on the specified socket.  In order for this function
        /// to successfully modify the Flowspec, the socket must have been previously
        /// bound to a specific local address.
        /// </summary>
        /// <param name="socket">The socket to modify.</param>
        /// <param name="qos">The QOS structure to set on the socket</param>
        public static void SetToSocket(Socket socket, QualityOfService qos)
        {
            // Only the input buffer matters here. The 1024-byte output array is discarded.
            byte[] QOSBuffer = qos.ToBytes();
            byte[] tmp = new byte[1024];
            socket.IOControl(IOControlCode.SetQos, QOSBuffer, tmp);
        }

        /// <summary>
        /// The socket is built from protocol information that an external detector prints as hex.
        /// The flags value is passed as -sf1 so the detector picks a protocol with that capability.
        /// </summary>
        public static Socket CreateQOSSocket(AddressFamily addressFamily, SocketType socketType, ProtocolType protocolType)
        {
            string strProtocolInfoHex = "";
            try
            {
                Process process = new Process();
                string strFilePath = Path.Combine(BaseDirectory, "IPProtocolDetector.exe");
                string strArgs = string.Format(@"-af {0} -st {1} -pr {2} -sf1 {3}", (int)addressFamily, (int)socketType, (int)protocolType, XP1_QOS_SUPPORTED);

                // Standard output and standard error share this handler. The last non-empty line
                // from either stream is kept, so the tool must print its result or error message
                // last.
                DataReceivedEventHandler outputHandler = (sender, args) =>
                {
                    if (!string.IsNullOrEmpty(args.Data))
                    {
                        strProtocolInfoHex = args.Data;
                    }
                };
                
                process.StartInfo = new ProcessStartInfo();
                process.StartInfo.FileName = strFilePath;
                process.StartInfo.Arguments = strArgs;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.ErrorDialog = false;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.OutputDataReceived += outputHandler;
                process.ErrorDataReceived += outputHandler;
                process.Start();
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                process.StandardInput.AutoFlush = true;
                // The parameterless WaitForExit also waits for the async output readers to finish.
                // The captured line is therefore complete when it is read below.
                process.WaitForExit();
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error on executing IPProtocolDetector: " + ex.Message, ex);
            }

            // No output at all is treated as a failure, separate from an explicit "Error" line
            // from the tool.
            if (string.IsNullOrEmpty(strProtocolInfoHex))
                throw new ApplicationException("Unknown error on detecting QOS protocol");

            if (strProtocolInfoHex.StartsWith("Error"))
                throw new ApplicationException("Error on detecting QOS protocol: " + strProtocolInfoHex);

            try
            {
                // Any malformed hex, or protocol information the system rejects, comes out as an
                // ApplicationException that carries the raw text.
                return new Socket(new SocketInformation { ProtocolInformation = Converter.HexToBytes(strProtocolInfoHex) });
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error on creating QOS socket by Protocol Information returned from IPProtocolDetector: " + strProtocolInfoHex, ex);
            }
        }

    }
}
