using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;

namespace Evtaria.Messaging.DNS
{
	/// <summary>
	/// The query types the resolver asks for.
	/// </summary>
	public enum QType : ushort
	{
		A = 1,
		NS = 2,
		CNAME = 5,
		SOA = 6,
		MX = 15,
		TXT = 16,
		AAAA = 28,
		ANY = 255
	}

	/// <summary>
	/// A DNS client (RFC 1035) asking the machine's name servers, over UDP or TCP.
	/// </summary>
	public class Resolver
	{
		private static readonly Dictionary<string, Response> s_dictCache = new Dictionary<string, Response>();
		private ushort m_nID = (ushort)new Random().Next(ushort.MaxValue);

		public TransportType TransportType { get; set; } = TransportType.Tcp;
		public bool UseCache { get; set; } = true;
		public bool Recursion { get; set; } = true;
		public int Retries { get; set; } = 3;
		/// <summary>Seconds to wait for each answer.</summary>
		public int TimeOut { get; set; } = 1;
		public List<IPEndPoint> DnsServers { get; private set; }

		public Resolver()
		{
			DnsServers = NetworkInterface.GetAllNetworkInterfaces()
				.Where(n => n.OperationalStatus == OperationalStatus.Up)
				.SelectMany(n => n.GetIPProperties().DnsAddresses)
				.Where(a => a.AddressFamily == AddressFamily.InterNetwork)
				.Distinct()
				.Select(a => new IPEndPoint(a, 53))
				.ToList();
		}

		public Response Query(string strName, QType qtype, QClass qclass)
		{
			string strKey = strName.ToLowerInvariant() + "/" + qtype + "/" + qclass;
			if (UseCache)
			{
				lock (s_dictCache)
				{
					Response cached;
					if (s_dictCache.TryGetValue(strKey, out cached) && cached.TimeStamp.AddSeconds(cached.MinimumTTL) > DateTime.Now)
						return cached;
				}
			}

			byte[] request = CreateRequest(strName, qtype, qclass);
			Response response = null;
			string strError = "No DNS server found";
			for (int nAttempt = 0; nAttempt < Math.Max(1, Retries) && response == null; nAttempt++)
			{
				foreach (IPEndPoint server in DnsServers)
				{
					try
					{
						byte[] data = TransportType == TransportType.Udp ? QueryUdp(server, request) : QueryTcp(server, request);
						response = new Response(data);
						break;
					}
					catch (Exception ex)
					{
						strError = "Connection to nameserver " + server + " failed: " + ex.Message;
					}
				}
			}
			if (response == null)
			{
				return new Response { Error = strError };
			}
			if (UseCache && string.IsNullOrEmpty(response.Error))
			{
				lock (s_dictCache)
				{
					s_dictCache[strKey] = response;
				}
			}
			return response;
		}

		private byte[] CreateRequest(string strName, QType qtype, QClass qclass)
		{
			var ms = new MemoryStream();
			m_nID++;
			WriteUShort(ms, m_nID);
			WriteUShort(ms, (ushort)(Recursion ? 0x0100 : 0));
			WriteUShort(ms, 1);
			WriteUShort(ms, 0);
			WriteUShort(ms, 0);
			WriteUShort(ms, 0);
			foreach (string strLabel in strName.TrimEnd('.').Split('.'))
			{
				byte[] label = Encoding.ASCII.GetBytes(strLabel);
				ms.WriteByte((byte)label.Length);
				ms.Write(label, 0, label.Length);
			}
			ms.WriteByte(0);
			WriteUShort(ms, (ushort)qtype);
			WriteUShort(ms, (ushort)qclass);
			return ms.ToArray();
		}

		private static void WriteUShort(Stream stream, ushort nValue)
		{
			stream.WriteByte((byte)(nValue >> 8));
			stream.WriteByte((byte)nValue);
		}

		private byte[] QueryUdp(IPEndPoint server, byte[] request)
		{
			using (var udp = new UdpClient(server.AddressFamily))
			{
				udp.Client.ReceiveTimeout = TimeOut * 1000;
				udp.Send(request, request.Length, server);
				IPEndPoint remote = null;
				return udp.Receive(ref remote);
			}
		}

		private byte[] QueryTcp(IPEndPoint server, byte[] request)
		{
			using (var tcp = new TcpClient(server.AddressFamily))
			{
				tcp.ReceiveTimeout = TimeOut * 1000;
				tcp.SendTimeout = TimeOut * 1000;
				tcp.Connect(server);
				NetworkStream stream = tcp.GetStream();
				WriteUShort(stream, (ushort)request.Length);
				stream.Write(request, 0, request.Length);
				int nLength = (stream.ReadByte() << 8) | stream.ReadByte();
				byte[] data = new byte[nLength];
				for (int nRead = 0; nRead < nLength; )
				{
					int n = stream.Read(data, nRead, nLength - nRead);
					if (n <= 0)
						throw new IOException("Connection closed by nameserver");
					nRead += n;
				}
				return data;
			}
		}
	}

	public class Header
	{
		public ushort ID;
		public int RCODE;
		public ushort QDCOUNT;
		public ushort ANCOUNT;
		public ushort NSCOUNT;
		public ushort ARCOUNT;
	}

	/// <summary>
	/// A resource record: its name, type, TTL and, for the types read here, its data.
	/// </summary>
	public class RR
	{
		public string NAME;
		public QType TYPE;
		public uint TTL;
		public Record RECORD;
	}

	public class AnswerRR : RR { }
	public class AuthorityRR : RR { }
	public class AdditionalRR : RR { }

	public abstract class Record
	{
		public RR RR;
	}

	public class RecordMX : Record
	{
		public ushort PREFERENCE;
		public string EXCHANGE;
	}

	/// <summary>
	/// Any record type not read here.
	/// </summary>
	public class RecordUnknown : Record
	{
	}

	/// <summary>
	/// A name server's answer; Error is set when it reports one.
	/// </summary>
	public class Response
	{
		public Header header = new Header();
		public List<AnswerRR> Answers = new List<AnswerRR>();
		public List<AuthorityRR> Authorities = new List<AuthorityRR>();
		public List<AdditionalRR> Additionals = new List<AdditionalRR>();
		public string Error;
		public DateTime TimeStamp = DateTime.Now;

		internal uint MinimumTTL
		{
			get { return Answers.Concat<RR>(Authorities).Concat(Additionals).Select(r => r.TTL).DefaultIfEmpty(0u).Min(); }
		}

		internal Response()
		{
		}

		internal Response(byte[] data)
		{
			int nPos = 0;
			header.ID = ReadUShort(data, ref nPos);
			ushort nFlags = ReadUShort(data, ref nPos);
			header.RCODE = nFlags & 0x0F;
			header.QDCOUNT = ReadUShort(data, ref nPos);
			header.ANCOUNT = ReadUShort(data, ref nPos);
			header.NSCOUNT = ReadUShort(data, ref nPos);
			header.ARCOUNT = ReadUShort(data, ref nPos);
			if (header.RCODE != 0)
			{
				string[] errors = { "NoError", "FormErr", "ServFail", "NXDomain", "NotImp", "Refused" };
				Error = header.RCODE < errors.Length ? errors[header.RCODE] : "RCODE " + header.RCODE;
			}
			for (int i = 0; i < header.QDCOUNT; i++)
			{
				ReadName(data, ref nPos);
				nPos += 4;
			}
			for (int i = 0; i < header.ANCOUNT; i++)
				Answers.Add(ReadRR(new AnswerRR(), data, ref nPos));
			for (int i = 0; i < header.NSCOUNT; i++)
				Authorities.Add(ReadRR(new AuthorityRR(), data, ref nPos));
			for (int i = 0; i < header.ARCOUNT; i++)
				Additionals.Add(ReadRR(new AdditionalRR(), data, ref nPos));
		}

		private static T ReadRR<T>(T rr, byte[] data, ref int nPos) where T : RR
		{
			rr.NAME = ReadName(data, ref nPos);
			rr.TYPE = (QType)ReadUShort(data, ref nPos);
			ReadUShort(data, ref nPos);
			rr.TTL = ((uint)ReadUShort(data, ref nPos) << 16) | ReadUShort(data, ref nPos);
			int nLength = ReadUShort(data, ref nPos);
			int nEnd = nPos + nLength;
			if (rr.TYPE == QType.MX)
			{
				var mx = new RecordMX();
				mx.PREFERENCE = ReadUShort(data, ref nPos);
				mx.EXCHANGE = ReadName(data, ref nPos);
				rr.RECORD = mx;
			}
			else
			{
				rr.RECORD = new RecordUnknown();
			}
			rr.RECORD.RR = rr;
			nPos = nEnd;
			return rr;
		}

		private static ushort ReadUShort(byte[] data, ref int nPos)
		{
			ushort n = (ushort)((data[nPos] << 8) | data[nPos + 1]);
			nPos += 2;
			return n;
		}

		/// <summary>
		/// A name of labels, where a pointer (two top bits set) continues at another offset.
		/// </summary>
		private static string ReadName(byte[] data, ref int nPos)
		{
			var sb = new StringBuilder();
			int nJumpReturn = -1;
			int nPointer = nPos;
			for (int nGuard = 0; nGuard < 128; nGuard++)
			{
				int nLength = data[nPointer];
				if ((nLength & 0xC0) == 0xC0)
				{
					if (nJumpReturn < 0)
						nJumpReturn = nPointer + 2;
					nPointer = ((nLength & 0x3F) << 8) | data[nPointer + 1];
					continue;
				}
				nPointer++;
				if (nLength == 0)
					break;
				sb.Append(Encoding.ASCII.GetString(data, nPointer, nLength)).Append('.');
				nPointer += nLength;
			}
			nPos = nJumpReturn >= 0 ? nJumpReturn : nPointer;
			return sb.ToString().TrimEnd('.');
		}
	}
}
