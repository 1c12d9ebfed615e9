/*
 * Represents a Via header as version, transport, sent-by text, and the branch and rport
 * parameters. Parsing splits "SIP/2.0/UDP host:port" into the version pair and the transport.
 * Writing rebuilds the same shape, then sets the branch and, when requested, the bare rport flag.
 */
using System;

namespace Evtaria.Messaging.SIP.Messages
{
    public class Via : SIPHeaderFieldBase
    {
        public string SipVersion { get; set; }

        public string Protocol { get; set; }

        public string Uri { get; set; }

        public string Branch { get; set; }

        public bool RPort { get; set; }

        public Via()
            : base("Via")
        {
            // With these defaults, setting only Uri and Branch yields "SIP/2.0/UDP".
            SipVersion = "SIP/2.0";
            Protocol = "UDP";
        }

        public Via(string strProtocol, string strUri)
            : base("Via")
        {
            SipVersion = "SIP/2.0";
            Protocol = strProtocol;
            Uri = strUri;
        }

        public void GenerateBranch()
        {
            // The branch starts with the fixed z9hG4bK prefix that SIP uses for branch IDs,
            // followed by 32 hex digits from a GUID.
            Branch = "z9hG4bK-" + Guid.NewGuid().ToString().Replace("-", "");
        }

        protected override void ParseInternal(SIPHeaderField headerField)
        {
            // Splits the value once, at the first space. Fewer than two parts throws, as does a
            // protocol part with fewer than two '/' pieces. "SIP/2.0 host" is accepted and keeps
            // Protocol at its current value.
            var arrValues = headerField.Value.Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (arrValues.Length < 2)
                throw new ArgumentException("Invalid Via String");

            var arrVersionProtocol = arrValues[0].Split(new char[] { '/' }, 3, StringSplitOptions.RemoveEmptyEntries);

            if (arrVersionProtocol.Length < 2)
                throw new ArgumentException("Invalid Via String");

            SipVersion = string.Format("{0}/{1}", arrVersionProtocol[0], arrVersionProtocol[1]);
            if(arrVersionProtocol.Length > 2)
                Protocol = arrVersionProtocol[2];

            // Uri is the value without parameters, so ";branch=..." and ";rport" are not part of
            // it.
            Uri = arrValues[1];
            Branch = headerField.GetParameterValue("branch", true);

            RPort = headerField.HasParameter("rport");
        }

        protected override void UpdateHeaderField(SIPHeaderField headerField)
        {
            headerField.Value = string.Format("{0}/{1} {2}", SipVersion, Protocol, Uri);
            // A null branch is written as an empty "branch=" parameter.
            headerField.SetParameter("branch", Branch);

            if (RPort)
            {
                // rport is only ever added here, so a false RPort leaves an existing flag on the
                // field in place.
                headerField.SetParameter("rport", true);
            }
        }
    }
}
