// Stands in for the ComMMTools COM library (its MIME message object), which is not part of this
// code and can't be had here. It builds and reads MIME messages as strings: a message is a header
// block and a body; a multipart body is split into parts at its boundary. Binary bodies travel as
// strings of the process's default encoding, as the callers decode them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ComMMTools
{
    public class ComMimeMessage
    {
        private class Part
        {
            internal string Header;
            internal string Body;
        }

        private readonly List<string> m_Headers = new List<string>();
        private readonly List<Part> m_Parts = new List<Part>();
        private string m_strMessage = "";

        #region Whole message

        public void SetMimeMessage(string strMessage)
        {
            m_strMessage = strMessage ?? "";
        }

        /// <summary>
        /// The message as hex digits, two per byte.
        /// </summary>
        public void SetMimeMessageFromHex(string strHex)
        {
            SetMimeMessage(Encoding.Default.GetString(HexToBytes(strHex)));
        }

        public string GetMimeMessage()
        {
            return m_strMessage;
        }

        /// <summary>
        /// Reads header and parts from the message set before. Returns the number of parts, a
        /// body that is not multipart counting as one, or 0 when there is nothing to read.
        /// </summary>
        public int Parse()
        {
            m_Headers.Clear();
            m_Parts.Clear();
            string strHeader = "", strBody = "";
            GetHeaderAndBody(m_strMessage, ref strHeader, ref strBody);
            if (strHeader.Length == 0 && strBody.Length == 0)
                return 0;

            m_Headers.AddRange(UnfoldHeaderLines(strHeader));
            string strContentType = GetHeaderParameter(strHeader, "Content-Type");
            string strBoundary = GetParameterAttribute(strContentType, "boundary");
            if (GetParameterFirstAttribute(strContentType).ToLower().Contains("multipart") && strBoundary.Length > 0)
            {
                foreach (string strPart in SplitAtBoundary(strBody, strBoundary))
                {
                    string strPartHeader = "", strPartBody = "";
                    GetHeaderAndBody(strPart, ref strPartHeader, ref strPartBody);
                    m_Parts.Add(new Part() { Header = strPartHeader, Body = strPartBody });
                }
            }
            else
            {
                m_Parts.Add(new Part() { Header = strHeader, Body = strBody });
            }
            return m_Parts.Count;
        }

        /// <summary>
        /// Splits a message at its first empty line; without one it is all header.
        /// </summary>
        public void GetHeaderAndBody(string strMessage, ref string strHeader, ref string strBody)
        {
            strMessage = strMessage ?? "";
            int nEnd = strMessage.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            if (nEnd < 0)
            {
                strHeader = strMessage.TrimEnd('\r', '\n');
                strBody = "";
                return;
            }
            strHeader = strMessage.Substring(0, nEnd);
            strBody = strMessage.Substring(nEnd + 4);
        }

        public string GetHeader()
        {
            return string.Join("\r\n", m_Headers.ToArray());
        }

        public void ClearHeaders()
        {
            m_Headers.Clear();
        }

        public void AddHeader(string strName, string strValue, bool bReplace)
        {
            if (bReplace)
                m_Headers.RemoveAll(h => h.StartsWith(strName + ":", StringComparison.OrdinalIgnoreCase));
            m_Headers.Add(strName + ": " + strValue);
        }

        /// <summary>
        /// Writes the message from the headers added and the parts: a multipart body of the given
        /// content type, with start and Content-ID when given, and a new boundary when none is.
        /// </summary>
        public void GenerateMessage(string strContentType, string strBoundary, bool bAddPreamble, string strPreamble, string strStart, string strContentID)
        {
            if (string.IsNullOrEmpty(strBoundary))
                strBoundary = "----=_Part_" + Guid.NewGuid().ToString("N");
            string strType = strContentType + "; boundary=\"" + strBoundary + "\"";
            if (!string.IsNullOrEmpty(strStart))
                strType += "; start=\"<" + strStart + ">\"";
            m_Headers.Insert(0, "MIME-Version: 1.0");
            AddHeader("Content-Type", strType, true);
            if (!string.IsNullOrEmpty(strContentID))
                AddHeader("Content-ID", strContentID, true);

            StringBuilder sb = new StringBuilder();
            sb.Append(GetHeader()).Append("\r\n\r\n");
            if (bAddPreamble && !string.IsNullOrEmpty(strPreamble))
                sb.Append(strPreamble).Append("\r\n");
            foreach (Part part in m_Parts)
            {
                sb.Append("--").Append(strBoundary).Append("\r\n");
                sb.Append(part.Header).Append("\r\n\r\n");
                sb.Append(part.Body).Append("\r\n");
            }
            sb.Append("--").Append(strBoundary).Append("--\r\n");
            m_strMessage = sb.ToString();
        }

        #endregion

        #region Parts

        /// <summary>
        /// Adds attachments: of type "mime" the parts of the MIME text given, else the files of
        /// the ';'-separated paths, base64 encoded, or with bPreserveBinary as they are.
        /// </summary>
        public void AddAttachments(string strAttachments, string strType, bool bPreserveBinary)
        {
            if (string.Equals(strType, "mime", StringComparison.OrdinalIgnoreCase))
            {
                ComMimeMessage attachments = new ComMimeMessage();
                attachments.SetMimeMessage(strAttachments);
                attachments.Parse();
                m_Parts.AddRange(attachments.m_Parts);
                return;
            }

            foreach (string strPath in strAttachments.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // The callers write Windows paths; they are read with this system's separator.
                string strFile = strPath.Trim().Replace('\\', Path.DirectorySeparatorChar);
                byte[] bytes = File.ReadAllBytes(strFile);
                string strName = Path.GetFileName(strFile);
                string strHeader = string.Format("Content-Type: {0}; name=\"{1}\"\r\nContent-ID: <{1}>\r\nContent-Location: {1}\r\nTransfer-Encoding: {2}",
                    System.Web.MimeMapping.GetMimeMapping(strName), strName, bPreserveBinary ? "binary" : "base64");
                string strBody = bPreserveBinary ? Encoding.Default.GetString(bytes) : Convert.ToBase64String(bytes, Base64FormattingOptions.InsertLineBreaks);
                m_Parts.Add(new Part() { Header = strHeader, Body = strBody });
            }
        }

        /// <summary>
        /// Adds a part of the given header and the bytes written as hex digits; a header without
        /// a transfer encoding gets 8bit.
        /// </summary>
        public void AddBodyPartFromHex(string strHex, string strHeader)
        {
            if (GetHeaderParameter(strHeader, "Transfer-Encoding").Length == 0)
                strHeader += "\r\nTransfer-Encoding: 8bit";
            m_Parts.Add(new Part() { Header = strHeader, Body = Encoding.Default.GetString(HexToBytes(strHex)) });
        }

        public int GetPartsCount()
        {
            return m_Parts.Count;
        }

        public string GetPartHeader(int nIndex)
        {
            return m_Parts[nIndex].Header;
        }

        public string GetPartBody(int nIndex)
        {
            return m_Parts[nIndex].Body;
        }

        /// <summary>
        /// The media type of a part ("image/png"), without its parameters.
        /// </summary>
        public string GetPartContentType(int nIndex)
        {
            return GetPartParameterFirstAttribute(nIndex, "Content-Type");
        }

        public string GetPartParameterFirstAttribute(int nIndex, string strName)
        {
            return GetParameterFirstAttribute(GetHeaderParameter(m_Parts[nIndex].Header, strName));
        }

        /// <summary>
        /// Writes the decoded body of a part into the folder, under strFileName or else the name
        /// the part gives, and returns its path in strFullPath.
        /// </summary>
        public bool WritePartToFile2(int nIndex, string strFolder, string strFileName, ref string strFullPath)
        {
            Part part = m_Parts[nIndex];
            if (string.IsNullOrEmpty(strFileName))
                strFileName = GetHeaderParameter(part.Header, "Content-Location");
            if (string.IsNullOrEmpty(strFileName))
                strFileName = GetParameterAttribute(GetHeaderParameter(part.Header, "Content-Type"), "name");
            if (string.IsNullOrEmpty(strFileName))
                strFileName = "part" + nIndex;

            string strEncoding = GetHeaderParameter(part.Header, "Transfer-Encoding");
            if (strEncoding.Length == 0)
                strEncoding = GetHeaderParameter(part.Header, "Content-Transfer-Encoding");
            byte[] bytes = strEncoding.Trim().ToLower() == "base64" ? Convert.FromBase64String(part.Body) : Encoding.Default.GetBytes(part.Body);

            Directory.CreateDirectory(strFolder);
            strFullPath = Path.Combine(strFolder, Path.GetFileName(strFileName));
            File.WriteAllBytes(strFullPath, bytes);
            return true;
        }

        #endregion

        #region Header values

        /// <summary>
        /// The value of the named field in a header block, or "" when it has none.
        /// </summary>
        public string GetHeaderParameter(string strHeader, string strName)
        {
            foreach (string strLine in UnfoldHeaderLines(strHeader))
            {
                int nColon = strLine.IndexOf(':');
                if (nColon > 0 && string.Equals(strLine.Substring(0, nColon).Trim(), strName, StringComparison.OrdinalIgnoreCase))
                    return strLine.Substring(nColon + 1).Trim();
            }
            return "";
        }

        /// <summary>
        /// The part of a field value before its first ';'.
        /// </summary>
        public string GetParameterFirstAttribute(string strValue)
        {
            if (strValue == null)
                return "";
            int nEnd = strValue.IndexOf(';');
            return (nEnd < 0 ? strValue : strValue.Substring(0, nEnd)).Trim();
        }

        /// <summary>
        /// The value of an attribute (name=value) of a field value, without quotes, or "".
        /// </summary>
        public string GetParameterAttribute(string strValue, string strAttribute)
        {
            if (strValue == null)
                return "";
            string[] items = strValue.Split(';');
            for (int i = 1; i < items.Length; i++)
            {
                int nEqual = items[i].IndexOf('=');
                if (nEqual > 0 && string.Equals(items[i].Substring(0, nEqual).Trim(), strAttribute, StringComparison.OrdinalIgnoreCase))
                    return items[i].Substring(nEqual + 1).Trim().Trim('"');
            }
            return "";
        }

        #endregion

        private static List<string> UnfoldHeaderLines(string strHeader)
        {
            List<string> lines = new List<string>();
            foreach (string strLine in (strHeader ?? "").Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None))
            {
                if (strLine.Length == 0)
                    continue;
                if ((strLine[0] == ' ' || strLine[0] == '\t') && lines.Count > 0)
                    lines[lines.Count - 1] += " " + strLine.Trim();
                else
                    lines.Add(strLine);
            }
            return lines;
        }

        private static List<string> SplitAtBoundary(string strBody, string strBoundary)
        {
            List<string> parts = new List<string>();
            string strDelimiter = "--" + strBoundary;
            int nStart = strBody.IndexOf(strDelimiter, StringComparison.Ordinal);
            while (nStart >= 0)
            {
                nStart += strDelimiter.Length;
                if (string.CompareOrdinal(strBody, nStart, "--", 0, 2) == 0)
                    break;
                int nEnd = strBody.IndexOf("\r\n" + strDelimiter, nStart, StringComparison.Ordinal);
                string strPart = nEnd < 0 ? strBody.Substring(nStart) : strBody.Substring(nStart, nEnd - nStart);
                parts.Add(strPart.StartsWith("\r\n") ? strPart.Substring(2) : strPart);
                nStart = nEnd < 0 ? -1 : nEnd + 2;
            }
            return parts;
        }

        private static byte[] HexToBytes(string strHex)
        {
            byte[] bytes = new byte[strHex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(strHex.Substring(2 * i, 2), 16);
            return bytes;
        }
    }
}
