/*
 * Holds the fields of an HTTP Digest challenge or Authorization header, parses them from a header
 * value, and writes challenge and authorization strings. When Password is set, ToAuthorization
 * computes the MD5 response from UserName, Realm, Password, Method, Uri, Nonce and the qop fields;
 * otherwise it echoes a Response read earlier. Parse never sets Method or Password, so the caller
 * must set them before a response can be computed.
 */
using Evtaria.Common.Security;
using Evtaria.Common.Text;
using System;
using System.Text;

namespace Evtaria.Messaging.HTTP.Authentication
{
    // HTTP/1.1 Digest Authentication
    public class DigestAuthentication
    {
        #region Properties

        public string Method { get; set; }

        public string Realm { get; set; }

        public string Nonce { get; set; }

        public string Opaque { get; set; }

        public string Algorithm { get; set; }

        public string Response { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string Uri { get; set; }

        public string Qop { get; set; }

        public string CNonce { get; set; }

        public int NonceCount { get; set; }

        #endregion Properties

        #region Constructor

        public DigestAuthentication() { }

        #endregion Constructor

        #region Methods

        public static DigestAuthentication Parse(string strDigestValue)
        {
            if (strDigestValue == null) // shouldn't happen, must have been checked before
                throw new ArgumentNullException("Given Digest string is not valid");

            strDigestValue = strDigestValue.Trim();
            // Splits once at the first space, so "Digest realm=\"x\", nonce=\"y\"" yields the
            // scheme and the parameter list; a bare "Digest" has one part and fails the length
            // check.
            string[] strOneCol = strDigestValue.Split(new char[] { ' ' }, 2);

            if (!strOneCol[0].Equals("digest", StringComparison.CurrentCultureIgnoreCase) || strOneCol.Length < 2)
                throw new ArgumentException("Given Digest string is not valid");

            DigestAuthentication objDigest = new DigestAuthentication();

            // Parameters are split on commas by StringHelper.SplitQuotedString and matched by
            // lower-cased name. Unknown names and entries without '=' are ignored, and a repeated
            // name overwrites the earlier value.
            foreach (var param in StringHelper.SplitQuotedString(strOneCol[1], ','))
            {
                string[] strTwoCol = param.Split(new char[] { '=' }, 2);
                string name = strTwoCol[0].Trim();

                if (strTwoCol.Length == 2)
                {
                    var value = StringHelper.UnQuote(strTwoCol[1], true);

                    // nc is read as hexadecimal, so "00000010" becomes 16.
                    if (name.ToLower() == "realm")
                        objDigest.Realm = value;
                    else if (name.ToLower() == "nonce")
                        objDigest.Nonce = value;
                    else if (name.ToLower() == "uri")
                        objDigest.Uri = value;
                    else if (name.ToLower() == "qop")
                        objDigest.Qop = value;
                    else if (name.ToLower() == "nc")
                        objDigest.NonceCount = Convert.ToInt32(value, 16);
                    else if (name.ToLower() == "cnonce")
                        objDigest.CNonce = value;
                    else if (name.ToLower() == "response")
                        objDigest.Response = value;
                    else if (name.ToLower() == "opaque")
                        objDigest.Opaque = value;
                    else if (name.ToLower() == "username")
                        objDigest.UserName = value;
                    else if (name.ToLower() == "algorithm")
                        objDigest.Algorithm = value;
                }
            }

            return objDigest;
        }

        /// <summary>
        /// Needs Method to be set, since it is upper-cased into A2. CryptHelper.ComputeMD5Hex
        /// supplies every hash, and the result becomes the response value.
        /// </summary>
        private string GenerateResponse()
        {
            var cryptHelper = new CryptHelper();

            string A1 = "";
            string A2 = "";
            // Plain MD5 hashes "user:realm:password" later; md5-sess first hashes that string and
            // appends ":nonce:cnonce".
            if (string.IsNullOrEmpty(Algorithm) || Algorithm.ToLower() == "md5")
                A1 = UserName + ":" + Realm + ":" + Password;
            else if (Algorithm.ToLower() == "md5-sess")
                A1 = cryptHelper.ComputeMD5Hex(UserName + ":" + Realm + ":" + Password, true) + ":" + Nonce + ":" + CNonce;
            else
                throw new ArgumentException("Invalid Algorithm value '" + Algorithm + "' !");

            // Only an absent qop or "auth" is handled; any other value, such as "auth-int", throws
            // ArgumentException.
            if (string.IsNullOrEmpty(Qop) || Qop.ToLower() == "auth")
                A2 = Method.ToUpper() + ":" + Uri;
            else
                throw new ArgumentException("Invalid qop value '" + Qop + "' !");

            string KD = "";
            // A missing CNonce is generated and a NonceCount of 0 or less becomes 1 on the object
            // itself, so ToAuthorization then writes the same cnonce and nc that went into the
            // hash.
            if (!string.IsNullOrEmpty(Qop))
            {
                if(string.IsNullOrEmpty(CNonce))
                    GenerateCNonce();
                if (NonceCount <= 0)
                    NonceCount = 1;
                // Builds MD5(A1):nonce:nc:cnonce:qop:MD5(A2), where nc has eight hex digits, so 1
                // becomes "00000001".
                KD = cryptHelper.ComputeMD5Hex(A1, true) + ":"
                                    + Nonce + ":"
                                    + NonceCount.ToString("x8") + ":"
                                    + CNonce + ":"
                                    + Qop + ":"
                                    + cryptHelper.ComputeMD5Hex(A2, true);
            }
            else
            {
                // Without qop the hashed string is MD5(A1):nonce:MD5(A2), with no cnonce or nc.
                KD = cryptHelper.ComputeMD5Hex(A1, true) + ":" + Nonce + ":" + cryptHelper.ComputeMD5Hex(A2, true);
            }

            return cryptHelper.ComputeMD5Hex(KD, true);
        }

        /// <summary>
        /// Writes every value quoted, nc as a decimal number and no algorithm, and has no "Digest"
        /// scheme prefix, unlike ToAuthorization.
        /// </summary>
        public override string ToString()
        {
            var str = new StringBuilder();

            str.Append("realm=\"" + Realm + "\",");
            str.Append("username=\"" + UserName + "\",");
            if (!string.IsNullOrEmpty(Qop))
                str.Append("qop=\"" + Qop + "\",");
            str.Append("nonce=\"" + Nonce + "\",");
            str.Append("nc=\"" + NonceCount.ToString() + "\",");
            str.Append("cnonce=\"" + CNonce + "\",");
            str.Append("response=\"" + Response + "\",");
            str.Append("opaque=\"" + Opaque + "\",");
            str.Append("uri=\"" + Uri + "\"");
            return str.ToString();
        }

        /// <summary>
        /// Builds a challenge from Realm, Nonce and Opaque only, so these must be filled first, for
        /// example Opaque through GenerateOpaque.
        /// </summary>
        public string ToChallange()
        {
            return "digest " +
                "realm=\"" + Realm + "\"," +
                "nonce=\"" + Nonce + "\"," +
                "opaque=\"" + Opaque + "\"";
        }

        /// <summary>
        /// Computes the response when Password is set and otherwise reuses Response as given.
        /// Optional fields are written only when non-empty, and qop and nc stay unquoted.
        /// </summary>
        public string ToAuthorization()
        {
            string responseStr = "";
            if (string.IsNullOrEmpty(Password))
                responseStr = Response;
            else
                responseStr = GenerateResponse();

            StringBuilder str = new StringBuilder();
            str.Append("Digest ");
            str.Append("realm=\"" + Realm + "\",");
            str.Append("username=\"" + UserName + "\",");
            str.Append("nonce=\"" + Nonce + "\",");

            if (!string.IsNullOrEmpty(Uri))
                str.Append("uri=\"" + Uri + "\",");

            if (!string.IsNullOrEmpty(Qop))
            {
                str.Append("qop=" + Qop + ",");
                str.Append("nc=" + NonceCount.ToString("x8") + ",");
            }

            if (!string.IsNullOrEmpty(CNonce))
                str.Append("cnonce=\"" + CNonce + "\",");

            str.Append("response=\"" + responseStr + "\",");

            if (!string.IsNullOrEmpty(Opaque))
                str.Append("opaque=\"" + Opaque + "\",");

            if (!string.IsNullOrEmpty(Algorithm))
                str.Append("algorithm=" + Algorithm + ",");

            // Each field ends with a comma, so the trailing one is trimmed off here.
            return str.ToString().Trim(' ', ',');
        }

        public void GenerateCNonce()
        {
            // A Guid without dashes gives 32 hex characters.
            CNonce = Guid.NewGuid().ToString().Replace("-", "");
        }

        public void GenerateOpaque()
        {
            Opaque = Guid.NewGuid().ToString().Replace("-", "");
        }
        #endregion
    }
}
