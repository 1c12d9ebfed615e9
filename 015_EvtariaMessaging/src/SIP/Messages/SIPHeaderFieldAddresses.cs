/*
 * Defines the address-style headers. AddressField reads a SIP user address from the header value
 * plus an optional tag parameter and writes them back the same way; To, From and Referred-By
 * differ only in header name. ReferTo pulls Replaces and Require out of the text after '?' or '&'
 * in the address host, and writes them back as URI parameters. Replaces reads a call ID with
 * to-tag, from-tag and early-only parameters, and ReferTo embeds it.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace Evtaria.Messaging.SIP.Messages
{
    public abstract class AddressField : SIPHeaderFieldBase
    {
        public SIPUserAddress UserAddress { get; set; }

        public string Tag { get; set; }

        /// <summary>
        /// Each instance has its own Random, used only by GenerateTag.
        /// </summary>
        private Random m_Random = new Random();

        public AddressField(string strName)
            : base(strName)
        {
            UserAddress = new SIPUserAddress();
        }

        public void GenerateTag()
        {
            // Produces a decimal tag from 10000 up to int.MaxValue - 1, so the tag always has at
            // least five digits.
            Tag = m_Random.Next(10000, int.MaxValue).ToString();
        }

        protected override void ParseInternal(SIPHeaderField headerField)
        {
            UserAddress = SIPUserAddress.Parse(headerField.Value);
            // A missing tag leaves Tag null, which UpdateHeaderField then skips.
            Tag = headerField.GetParameterValue("tag", true);
        }

        protected override void UpdateHeaderField(SIPHeaderField headerField)
        {
            // Setting Value keeps any parameters already on the field; the tag is then added or
            // replaced.
            headerField.Value = UserAddress.ToString();
            if (!string.IsNullOrEmpty(Tag))
                headerField.SetParameter("tag", Tag);
        }
    }

    public class To : AddressField
    {
        public To() : base("To")
        {
        }
    }

    public class From : AddressField
    {
        public From() : base("From")
        {
        }
    }

    public class ReferTo : SIPHeaderFieldBase
    {
        public SIPUserAddress UserAddress { get; set; }
        public Replaces Replaces { get; set; }
        public string Require { get; set; }

        public ReferTo() : base("Refer-To")
        {
            UserAddress = new SIPUserAddress();
            Replaces = new Replaces();
        }

        protected override void ParseInternal(SIPHeaderField headerField)
        {
            SIPUserAddress uri = SIPUserAddress.Parse(headerField.Value);
            
            //Replaces is used in REFER message as a Param in uri param
            //Ex: Refer-To: <sip:alice@10.1.3.34:9300?Replaces=15612585599187577res@10.1.3.34%3Bfrom-tag%3Da2e59c43-e193-4ede-ae85-3dc91cc28837%3Bto-tag%3DCDD21721-2B21-4e75-9C02-EF87885F0E0E>

            //it can also come after ? mark as parameters like this:
            //ex:Refer-To: <sip:2300@10.1.2.139;transport=UDP?require=replaces;replaces=56731020597440517984332@10.1.2.139;to-tag=9bf8c40c-5462-4bfd-b6c5-37cbb31c82ed;from-tag=a5214.eeffe8d8.9e7f2596.d96335ac>

            string[] buff = uri.Address.HostorIP.Split(new char[] { '?', '&' });
            // Only the part before any '?' or '&' is kept as the host; all the pieces are then
            // scanned as embedded headers.
            uri.Address.HostorIP = buff[0];

            UserAddress = uri;

            // Prefix matching ignores case, so both "replaces=" and "Replaces=" are recognised.
            foreach (string header in buff)
            {
                if (header.StartsWith("Replaces=", StringComparison.CurrentCultureIgnoreCase) == true)
                {
                    // The text after "Replaces=" is URL-decoded, so escaped separators such as %3B
                    // become ';' again before Replaces parses the call ID and tags.
                    SIPHeaderField replacesField = new SIPHeaderField("Replaces", header.Substring("Replaces=".Length));
                    replacesField.ValueAndParameters = HttpUtility.UrlDecode(replacesField.ValueAndParameters);

                    Replaces r = new Replaces();
                    r.Parse(replacesField);
                    Replaces = r;
                }

                if (header.StartsWith("Require=", StringComparison.CurrentCultureIgnoreCase) == true)
                {
                    SIPHeaderField requireField = new SIPHeaderField(header);
                    Require = HttpUtility.UrlDecode(requireField.Value);
                }
            }

        }

        protected override void UpdateHeaderField(SIPHeaderField headerField)
        {
            // Drops anything after '?' from the stored host before the outgoing URI is built. This
            // changes UserAddress itself.
            string[] buff = UserAddress.Address.HostorIP.Split(new char[] { '?' });
            UserAddress.Address.HostorIP = buff[0];

            SIPUserAddress uri = new SIPUserAddress(UserAddress);

            //Replaces and Require
            uri.Address.UriParams = new List<KeyValuePair<string, string>>();

            // Replaces is written only when it has a call ID. Its value and parameters come from
            // its own rendered header field.
            if (Replaces != null && !string.IsNullOrEmpty(Replaces.CallID))
                uri.Address.UriParams.Add(new KeyValuePair<string, string>("Replaces", Replaces.GetHeaderField().ValueAndParameters));

            if (!string.IsNullOrEmpty(Require))
                uri.Address.UriParams.Add(new KeyValuePair<string, string>("Require", Require));

            // The display name is cleared, so the Refer-To value is written without one.
            uri.DisplayName = "";
            headerField.Value = uri.ToString();
        }
    }

    public class ReferredBy : AddressField
    {
        public ReferredBy()
            : base("Referred-By")
        {
        }
    }

    /// <summary>
    /// http://tools.ietf.org/html/rfc3891
    /// </summary>
    public class Replaces : SIPHeaderFieldBase
    {
        public string CallID { get; set; }

        public string ToTag { get; set; }

        public string FromTag { get; set; }

        public bool EarlyFlag { get; set; }

        public Replaces() : base("Replaces")
        {
        }

        /// <summary>
        /// Any failure while reading is swallowed, leaving whichever properties were set before it.
        /// </summary>
        protected override void ParseInternal(SIPHeaderField headerField)
        {
            try
            {
                //Replaces = 67cfe3a5-6ac9-4fc1-a478-d36efba90c7c;from-tag=d9170008-356f-429f-9a9f-871de6188b63;to-tag=CE96FE75-EEE9-472E-B689-6FAC900B6F70

                CallID = headerField.Value;
                ToTag = headerField.GetParameterValue("to-tag", true);
                FromTag = headerField.GetParameterValue("from-tag", true);
                // early-only is a bare flag, so only its presence counts.
                EarlyFlag = headerField.HasParameter("early-only");
            }
            catch { }
        }

        protected override void UpdateHeaderField(SIPHeaderField headerField)
        {
            // Null tags are written as empty "to-tag=" or "from-tag=" parameters, because
            // SetParameter turns null into "".
            headerField.Value = CallID;
            headerField.SetParameter("to-tag", ToTag);
            headerField.SetParameter("from-tag", FromTag);
            headerField.SetParameter("early-only", EarlyFlag);            
        }
    }
}
