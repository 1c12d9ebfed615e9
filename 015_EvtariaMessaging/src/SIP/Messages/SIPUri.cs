using System;
using System.Net;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using System.Web;
using System.Net.Sockets;
using System.Linq;
namespace Evtaria.Messaging.SIP.Messages
{
 
    /// <summary>
    /// SIP, SIPS or tel URI split into user info, host, port, transport and parameter lists.
    /// </summary>
    public class SIPUri
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string HostorIP { get; set; }
        public int Port { get; set; }
        public bool IsSecure { get; set; }
        public bool AutoInsertUserPhone { get; set; }
        public string Transport { get; set; }

        public List<KeyValuePair<string, string>> UriParams { get; set; }
        public List<KeyValuePair<string, string>> AddressParams { get; set; }

        public SIPUri()
        {
            AddressParams = new List<KeyValuePair<string, string>>();
            UriParams = new List<KeyValuePair<string, string>>();
        }

        /// <summary>
        /// The copy takes Transport and new copies of UriParams and AddressParams;
        /// ToString skips null lists.
        /// </summary>
        public SIPUri(SIPUri uri)
        {
            UserName = uri.UserName;
            Password = uri.Password;
            HostorIP = uri.HostorIP;
            Port = uri.Port;
            IsSecure = uri.IsSecure;
            AutoInsertUserPhone = uri.AutoInsertUserPhone;
            Transport = uri.Transport;
            UriParams = uri.UriParams != null ? new List<KeyValuePair<string, string>>(uri.UriParams) : new List<KeyValuePair<string, string>>();
            AddressParams = uri.AddressParams != null ? new List<KeyValuePair<string, string>>(uri.AddressParams) : new List<KeyValuePair<string, string>>();
        }

        public static SIPUri ParseAsUserAddress(string strValue)
        {
            // Bare values such as "alice@host" get "sip:" put in front so Parse will accept them.
            if (!strValue.StartsWith("sip:") && !strValue.StartsWith("sips:") && !strValue.StartsWith("tel:"))
                strValue = "sip:" + strValue;
            return Parse(strValue);
        }

        public static SIPUri Parse(string strValue)
        {
            // tel: is accepted although the message names only sip and sips.
            if (!strValue.StartsWith("sip:") && !strValue.StartsWith("sips:") && !strValue.StartsWith("tel:"))
                throw new ArgumentException("Sip Uris must start with \"sip:\" or \"sips:\"!");

            var uriOut = new SIPUri();

            //Address Parameters: Split after first semikolon.
            string[] strAddressParts = strValue.Split(new[] {';'}, StringSplitOptions.RemoveEmptyEntries);
            if (strAddressParts.Length > 1)
            {
                strValue = string.Empty;
                foreach (string strAddressPart in strAddressParts)
                {
                    //The first part is the uri value. strValue is assigned to strAddressPart;
                    if (string.IsNullOrEmpty(strValue))
                    {
                        strValue = strAddressPart;
                    }
                    else //Read address parameters
                    {
                        string[] strValuePair = strAddressPart.Trim().Split(new[] {'='},
                                                                            StringSplitOptions.RemoveEmptyEntries);
                        if (strValuePair.Length > 0)
                        {
                            string strKey = strValuePair[0].Trim();
                            string strValue2 = strValuePair.Length > 1 && strValuePair[1] != null
                                                   ? strValuePair[1].Trim()
                                                   : null;

                            // transport goes into its own property so ToString can leave out UDP;
                            // user=phone is dropped because ToString adds it again from
                            // AutoInsertUserPhone.
                            if (strKey.Equals("transport", StringComparison.CurrentCultureIgnoreCase))
                                uriOut.Transport = strValue2;
                            else if (!strKey.Equals("user", StringComparison.CurrentCultureIgnoreCase) ||
                                     !"phone".Equals(strValue2, StringComparison.CurrentCultureIgnoreCase))
                                uriOut.AddressParams.Add(new KeyValuePair<string, string>(strKey, strValue2));
                        }
                    }
                }
            }

            uriOut.IsSecure = strValue.StartsWith("sips:");
            //remove scheme
            strValue = strValue.Substring(4).Trim(new[] {' ', ':'});

            string strUser = "";
            string strHost = "";

            //Everything after @ is the host, everything before is the user info.
            string[] strAtParts = strValue.Split(new char[] {'@'}, 2, StringSplitOptions.RemoveEmptyEntries);
            if (strAtParts.Length > 1)
            {
                strUser = strAtParts[0];
                strHost = strAtParts[1];
            }
            else if (strAtParts.Length > 0)
            {
                //extract IP if no user is set
                System.Net.IPAddress address;
                int? nPort;
                // Without '@' a literal IP is taken as the host; anything else, such as a
                // hostname, is read as the user name.
                if (ExtractIPAndPort(strAtParts[0], out address, out nPort))
                {
                    uriOut.HostorIP = address.AddressFamily == AddressFamily.InterNetworkV6 && nPort != null
                                          ? "[" + address + "]"
                                          : address.ToString();
                    if (nPort != null)
                        uriOut.Port = nPort.Value;
                    // Returns early, so address parameters are kept but the user-info and host
                    // steps are skipped.
                    return uriOut;
                }
                else
                {
                    strUser = strAtParts[0];
                }
            }

            //Extract the Username (optional) and Password(optional) from the userinfo field.
            if (!string.IsNullOrEmpty(strUser))
            {
                // First ':' splits user from password; later colons stay in the password.
                string[] strUserParts = strUser.Split(new char[] {':'}, 2, StringSplitOptions.RemoveEmptyEntries);
                if (strUserParts.Length > 0)
                {
                    uriOut.UserName = strUserParts[0];
                    if (strUserParts.Length > 1)
                    {
                        uriOut.Password = strUserParts[1];
                    }
                }
            }


            //Extract Hostname and Port
            if (!string.IsNullOrEmpty(strHost))
            {
                string[] strHostParts = strHost.Split(new[] {':'}, 2, StringSplitOptions.RemoveEmptyEntries);
                if (strHostParts.Length > 0)
                {
                    uriOut.HostorIP = strHostParts[0];

                    int nPort = 0;
                    // A port that does not parse is dropped and Port stays 0.
                    if (strHostParts.Length > 1 && int.TryParse(strHostParts[1], out nPort))
                    {
                        uriOut.Port = nPort;
                    }
                }
            }
            return uriOut;
        }

        public static bool ExtractIPAndPort(string strIPAndPort, out System.Net.IPAddress ipAddress, out int? nPort)
        {
            ipAddress = null;
            nPort = null;

            if (string.IsNullOrEmpty(strIPAndPort))
                return false;

            string[] strIPAndPortParts = strIPAndPort.Split(new[] {':'});

            int nResultPort = -1;
            // One colon at most means IPv4; the '.' test keeps plain hostnames and numbers out.
            if (strIPAndPortParts.Length <= 2)
            {
                //IPv4 with or without port
                if (!strIPAndPortParts[0].Contains("."))
                {
                    return false;
                }

                if (System.Net.IPAddress.TryParse(strIPAndPortParts[0], out ipAddress))
                {
                    if (strIPAndPortParts.Length == 2)
                    {
                        if (int.TryParse(strIPAndPortParts[1], out nResultPort))
                        {
                            nPort = nResultPort;
                            return true;
                        }
                        return false; //Has IP but port is invalid
                    }
                    return true;
                }
            }
            else if (strIPAndPortParts.Length > 2)
            {
                //IPv6 with/without port
                if (strIPAndPortParts[0].StartsWith("[") && strIPAndPortParts[strIPAndPortParts.Length - 2].EndsWith("]"))
                {
                    if (
                        !System.Net.IPAddress.TryParse(
                             string.Join(":",strIPAndPortParts.Take(strIPAndPortParts.Length -1).ToArray()),
                            out ipAddress))
                        return false;

                    //is there a port? Try to parse it
                    if (int.TryParse(strIPAndPortParts[strIPAndPortParts.Length - 1], out nResultPort))
                    {
                        nPort = nResultPort;
                        return true;
                    }
                }
                else
                {
                    //IPv6 without port
                    if (System.Net.IPAddress.TryParse(strIPAndPort, out ipAddress))
                        return true;
                }
            }
            return false;
        }

        #region Override Members

        /// <summary>
        /// Returns SIP-Header compliant string of the URI
        /// </summary>
        /// <returns>The SIP-Header compliant string</returns>
        public override string ToString()
        {
            StringBuilder strBuffer = new StringBuilder();
            #region Determine the URI scheme
            // tel: replaces this scheme only for phone-number users without a host.
            string scheme = IsSecure ? "sips:" : "sip:";
            bool insertUserPhone = false;
            if (string.IsNullOrEmpty(UserName))
            {
                strBuffer.Append(scheme);
            }
            else //UserInfo part: There are some special cases when appending userinfo
            {
                if (AutoInsertUserPhone)
                {
                    // Check wether userpart is a phone number
                    if (Regex.IsMatch(UserName, @"^\+?\d+$"))
                    {
                        if (!string.IsNullOrEmpty(HostorIP))
                        {
                            //we have a host or ip , add ;user=phone to the end of the the uri
                            insertUserPhone = true;
                        }
                        else
                        {
                            //no host or ip is set, use the tel: uri scheme
                            scheme = "tel:";
                        }
                    }
                }
                strBuffer.Append(scheme);

                strBuffer.Append(UserName);
                if (!string.IsNullOrEmpty(Password))
                {
                    strBuffer.Append(":");
                    strBuffer.Append(Password);
                }

                // '@' is written only when a host follows; a user with no host prints as
                // "sip:user".
                if (!string.IsNullOrEmpty(HostorIP))
                    strBuffer.Append("@");
            }
            #endregion

            //add host and port info
            if (!string.IsNullOrEmpty(HostorIP))
            {
                strBuffer.Append(HostorIP);
                // Port 0 or below is treated as unset and not written.
                if (Port > 0)
                {
                    strBuffer.Append(":");
                    strBuffer.Append(Port);
                }
            }

            //add user=phone
            if (insertUserPhone)
            {
                strBuffer.Append(";user=phone");
            }

            // Transport is appended if it is a value different from udp.
            if (!string.IsNullOrEmpty(Transport) && !Transport.Equals("UDP", StringComparison.CurrentCultureIgnoreCase))
            {
                strBuffer.Append(";transport=").Append(Transport);
            }

            //add address parameters
            if (AddressParams != null && AddressParams.Count > 0)
            {
                // Address params keep their order; keys with an empty value are written without
                // "=".
                foreach (KeyValuePair<string, string> addressParam in AddressParams)
                {
                    strBuffer.Append(";");
                    strBuffer.Append(addressParam.Key);
                    if (!string.IsNullOrEmpty(addressParam.Value))
                    {
                        strBuffer.Append("=");
                        strBuffer.Append(addressParam.Value);
                    }
                }
            }

            //add uri parameters
            if (UriParams != null && UriParams.Count > 0)
            {
                // Header parameters come after '?' and are joined with '&'; values are URL-encoded
                // and keys are not.
                string paramSeperator = "?";
                foreach (KeyValuePair<string, string> uriParam in UriParams)
                {
                    strBuffer.Append(paramSeperator);
                    strBuffer.Append(uriParam.Key);
                    strBuffer.Append("=");
                    strBuffer.Append(HttpUtility.UrlEncode(uriParam.Value));
                    paramSeperator = "&";
                }
            }

            return strBuffer.ToString();
        }

        /// <summary>
        /// Tests wether an object represents the same uri
        /// </summary>
        /// <param name="obj">The object to test, should be a SipUri</param>
        /// <returns>TRUE if <paramref name="obj"/> equals this URI</returns>
        /// <seealso cref="Object.Equals(Object)"/>
        public override bool Equals(object obj)
        {
            SIPUri uri = obj as SIPUri;
            if (uri == null)
                return false;

            // Compares the formatted strings, so URIs that print the same are equal. GetHashCode
            // uses the same string, so equal URIs give equal hash codes.
            return ToString() == uri.ToString();
        }

      
        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="SIPUri"/>.
        /// </returns>
        /// <seealso cref="Object.GetHashCode"/>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        #endregion
    }
    /// <summary>
    /// Encapsulates a ContactInfo and Display Name as used in SIP Headers
    /// </summary>
    public class SIPUserAddress
    {
        #region Properties

        /// <summary>
        /// Get or Sets the DisplayName for this address
        /// </summary>
        public string DisplayName
        {
            get { return m_strDisplayName; }
            set { m_strDisplayName = value; }
        }

        /// <summary>
        /// Gets or sets the outgoing sip URI.
        /// </summary>
        /// <value>A reference to a <see cref="SIPUri"/> instance</value>
        public SIPUri Address { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SIPUserAddress"/> class.
        /// </summary>
        public SIPUserAddress()
        {
            Address = new SIPUri();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SIPUserAddress"/> class from a reference Instance.
        /// </summary>
        /// <param name="userAddress">User to copy information from</param>
        public SIPUserAddress(SIPUserAddress userAddress)
        {
            DisplayName = userAddress.DisplayName;
            // The copy constructor of SIPUri copies transport and parameters as well.
            Address = new SIPUri(userAddress.Address);
        }

        #endregion
        #region	Parsing Capabilities

        /// <summary>
        /// Parses a UserAddress from a SIP compatible string
        /// </summary>
        /// <param name="strValue">The string to parse</param>
        /// <returns>The initialized SipUserAddress</returns>
        public static SIPUserAddress Parse(string strValue)
        {
            return Parse(strValue, "");
        }

        /// <summary>
        /// Parses a UserAddress from a SIP compatible string
        /// </summary>
        /// <param name="strValue">The string to parse</param>
        /// <param name="strDefaultHost">The default host to insert if none is given</param>
        /// <returns>The initialized SipUserAddress</returns>
        public static SIPUserAddress Parse(string strValue, string strDefaultHost)
        {
            SIPUserAddress result = new SIPUserAddress();

            // Text before '<' is the display name. A '<' at index 0 means no display name, and
            // then the brackets are trimmed off below.
            int nUriStart = strValue.IndexOf('<');
            if (nUriStart > 0)
            {
                result.DisplayName = strValue.Substring(0, nUriStart).Trim();
                strValue = strValue.Substring(nUriStart).Trim();
            }

            int nUriEnd = strValue.IndexOf('>');
            if (nUriEnd >= 0)
                strValue = strValue.Remove(nUriEnd, 1);

            //Remove <> Brackets and whitespaces from the uri
            result.Address = SIPUri.ParseAsUserAddress(strValue.Trim(new[] {'<', ' ', '>'}));

            // A missing host is filled from the default; with the one-argument overload that is
            // "".
            if (string.IsNullOrEmpty(result.Address.HostorIP))
                result.Address.HostorIP = strDefaultHost;

            return result;
        }
        #endregion

        #region Override members

        /// <summary>
        /// Returns <b>True</b> if addresses are the same. 
        /// </summary>
        /// <returns><b>True</b> if object equals this object</returns>
        /// <remarks>This also tests the <see cref="DisplayName"/> property of the other object</remarks>
        public override bool Equals(object obj)
        {
            SIPUserAddress ia = obj as SIPUserAddress;
            if (ia == null)
                return false;

            // Throws if either Address is null; the display name is compared exactly, with case.
            return ia.Address.Equals(Address) && (ia.DisplayName == DisplayName);
        }

        /// <summary>
        /// Returns <b>True</b> if hosts and username part of the address is the same.
        /// </summary>
        /// <param name="obj">The object to compare with.</param>
        /// <param name="bHostAndUserOnly">TRUE if only the hostname adn the username should be compared</param>
        /// <returns><b>True</b> if only hostname and user are</returns>
        /// <remarks>Without <paramref name="bHostAndUserOnly"/> this also tests the <see cref="DisplayName"/> property of the other object</remarks>
        public bool Equals(object obj, bool bHostAndUserOnly)
        {
            SIPUserAddress ia = obj as SIPUserAddress;
            if (ia == null)
                return false;
            if (bHostAndUserOnly)
            {
                // Host and user are compared case-insensitively; password, port and parameters are
                // ignored.
                return String.Equals(ia.Address.HostorIP, Address.HostorIP, StringComparison.CurrentCultureIgnoreCase) &&
                       String.Equals(ia.Address.UserName, Address.UserName, StringComparison.CurrentCultureIgnoreCase);
            }
            return ia.Address.Equals(Address) && (ia.DisplayName == DisplayName);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="SIPUserAddress"/>.
        /// </returns>
        /// <seealso cref="Object.GetHashCode"/>
        public override int GetHashCode()
        {
            return (Address != null ? Address.GetHashCode() : 0) ^ (DisplayName != null ? DisplayName.GetHashCode() : 0);
        }

        /// <summary>
        /// Returns a SIP-Compatible string that can be used as a header value
        /// </summary>
        /// <returns>A SIP-Compatible string</returns>
        public override string ToString()
        {
            //do not output leading/trailing whitespaces in displayname;
            if (!string.IsNullOrEmpty(DisplayName))
                return string.Format("{0} <{1}>", DisplayName.Trim(), Address.ToString().Trim());
            // Always uses angle brackets, so URI parameters are not mistaken for header
            // parameters.
            return string.Format("<{0}>", Address.ToString().Trim());
        }

        #endregion
        #region private variables

        /// <summary>
        /// displayname
        /// </summary>
        private string m_strDisplayName;
        #endregion
    }
}
