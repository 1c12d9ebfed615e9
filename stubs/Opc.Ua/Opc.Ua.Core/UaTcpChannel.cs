// Stands in for the OPC UA .NET SDK's transport (see Types.cs). The SDK speaks UA binary over
// opc.tcp; this stand-in and the OPC server stand-in (stubs/OpcServerStandIn) speak lines of text over
// the same TCP address instead: "id<TAB>COMMAND<TAB>args..." asked, "id<TAB>OK<TAB>..." or
// "id<TAB>BAD<TAB>code<TAB>text" answered, and "0<TAB>DATA|EVENT<TAB>..." pushed by the server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Opc.Ua.Bindings
{
    public class UaTcpChannel : IDisposable
    {
        /// <summary>What the code names "server not reachable".</summary>
        public const uint BadServerNotReachable = 0x80820000;

        private readonly TcpClient m_client;
        private readonly StreamWriter m_writer;
        private readonly Dictionary<int, string[]> m_answers = new Dictionary<int, string[]>();
        private int m_nextId;
        private bool m_closed;

        public int OperationTimeout { get; set; } = 20000;
        public bool IsOpen => !m_closed;

        /// <summary>Raised on the reading thread for every line the server pushes.</summary>
        public event Action<string[]> Notification;
        public event Action Closed;

        private UaTcpChannel(TcpClient client)
        {
            m_client = client;
            var stream = client.GetStream();
            m_writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            var reader = new StreamReader(stream, Encoding.UTF8);
            new Thread(() => Read(reader)) { IsBackground = true, Name = "UA channel" }.Start();
        }

        public static UaTcpChannel Open(Uri url, int timeout)
        {
            if (url == null || url.Scheme != Utils.UriSchemeOpcTcp)
                throw new ServiceResultException(StatusCodes.BadTcpEndpointUrlInvalid, "Not an opc.tcp URL: " + url);
            var client = new TcpClient();
            try
            {
                if (!client.ConnectAsync(url.Host, url.Port < 0 ? 4840 : url.Port).Wait(timeout))
                    throw new TimeoutException("No answer from " + url + " within " + timeout + " ms.");
            }
            catch (AggregateException ex)
            {
                client.Close();
                throw new ServiceResultException(BadServerNotReachable, "Server not reachable at " + url + ": " + ex.InnerException?.Message);
            }
            return new UaTcpChannel(client);
        }

        /// <summary>Asks the server; its answer's fields after OK, or a ServiceResultException.</summary>
        public string[] Call(string command, params object[] args)
        {
            int id;
            lock (m_answers)
            {
                if (m_closed) throw new ServiceResultException(StatusCodes.BadConnectionClosed, "The connection is closed.");
                id = ++m_nextId;
                m_writer.WriteLine(Join(new object[] { id, command }.Concat(args)));
                DateTime until = DateTime.UtcNow.AddMilliseconds(OperationTimeout);
                while (!m_answers.ContainsKey(id))
                {
                    if (m_closed) throw new ServiceResultException(StatusCodes.BadConnectionClosed, "The connection was closed.");
                    if (!Monitor.Wait(m_answers, until - DateTime.UtcNow > TimeSpan.Zero ? until - DateTime.UtcNow : TimeSpan.Zero))
                        throw new ServiceResultException(0x80850000, command + ": no answer within " + OperationTimeout + " ms.");
                }
            }
            string[] answer = m_answers[id];
            m_answers.Remove(id);
            if (answer[1] == "BAD")
                throw new ServiceResultException(uint.Parse(answer[2], NumberStyles.HexNumber), answer.Length > 3 ? answer[3] : "");
            return answer.Skip(2).ToArray();
        }

        private void Read(StreamReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] fields = Split(line);
                    if (fields[0] == "0")
                    {
                        Notification?.Invoke(fields.Skip(1).ToArray());
                        continue;
                    }
                    lock (m_answers)
                    {
                        m_answers[int.Parse(fields[0])] = fields;
                        Monitor.PulseAll(m_answers);
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            lock (m_answers)
            {
                m_closed = true;
                Monitor.PulseAll(m_answers);
            }
            Closed?.Invoke();
        }

        public void Dispose()
        {
            m_closed = true;
            m_client.Close();
        }

        public static string Join(IEnumerable<object> fields) =>
            string.Join("\t", fields.Select(f => Escape(Convert.ToString(f, CultureInfo.InvariantCulture))));

        public static string[] Split(string line) => line.Split('\t').Select(Unescape).ToArray();

        private static string Escape(string text) => (text ?? "").Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        private static string Unescape(string text)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] != '\\' || i + 1 == text.Length) { sb.Append(text[i]); continue; }
                char c = text[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }

    /// <summary>A value as the channel carries it: "Double:85.5", "String:Pressure high".</summary>
    public static class VariantText
    {
        public static string Format(object value)
        {
            var type = TypeInfo.Construct(value);
            if (type == null) return "Null:";
            string text = value is DateTime dt ? dt.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture)
                : value is byte[] bytes ? Convert.ToBase64String(bytes)
                : value is LocalizedText lt ? lt.Text
                : Convert.ToString(value, CultureInfo.InvariantCulture);
            return type.BuiltInType + ":" + text;
        }

        public static object Parse(string typed)
        {
            int colon = typed.IndexOf(':');
            return Parse((BuiltInType)Enum.Parse(typeof(BuiltInType), typed.Substring(0, colon)), typed.Substring(colon + 1));
        }

        /// <summary>Converts text into a value of the type; a FormatException when it isn't one.</summary>
        public static object Parse(BuiltInType type, string text)
        {
            var c = CultureInfo.InvariantCulture;
            switch (type)
            {
                case BuiltInType.Null: return null;
                case BuiltInType.Boolean: return text == "1" || bool.Parse(text);
                case BuiltInType.SByte: return sbyte.Parse(text, c);
                case BuiltInType.Byte: return byte.Parse(text, c);
                case BuiltInType.Int16: return short.Parse(text, c);
                case BuiltInType.UInt16: return ushort.Parse(text, c);
                case BuiltInType.Int32: return int.Parse(text, c);
                case BuiltInType.UInt32: return uint.Parse(text, c);
                case BuiltInType.Int64: return long.Parse(text, c);
                case BuiltInType.UInt64: return ulong.Parse(text, c);
                case BuiltInType.Float: return float.Parse(text, c);
                case BuiltInType.Double: return double.Parse(text, c);
                case BuiltInType.DateTime: return DateTime.Parse(text, c, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                case BuiltInType.Guid: return Guid.Parse(text);
                case BuiltInType.ByteString: return Convert.FromBase64String(text);
                case BuiltInType.NodeId: return NodeId.Parse(text);
                case BuiltInType.QualifiedName: return QualifiedName.Parse(text);
                case BuiltInType.LocalizedText: return new LocalizedText(text);
                default: return text;
            }
        }
    }
}
