/*
 * Turns stored message text and contact addresses into display strings for web pages.
 * GetFormattedMessageText decodes hex-encoded Unicode text when option bit 64 is set. It then
 * wraps or trims the text through StringHelper and HTML-encodes it, keeping "<br />" breaks
 * intact. The two address methods strip a to:/cc:/bcc: prefix and look the address up with the
 * same stored procedure over ODBC. They return the stored name, or the address itself when nothing
 * is found. CutText shortens text, and GetOptionsDescriptionText lists the option bits as resource
 * strings.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Evtaria.Common.Text;
using Evtaria.Common.Definitions;

namespace Evtaria.Web.UI
{
	public class BaseConverter
	{
		public BaseConverter()
		{
		}

		/// <summary>
		/// Shortcut that limits the result to a single line by passing nMaxLines = 1.
		/// </summary>
		public string GetFormattedMessageText(string strRawMessageText, int nMessageOptions, bool bTrimLength, int nLengthPerLine)
		{
			return GetFormattedMessageText(strRawMessageText, nMessageOptions, bTrimLength, nLengthPerLine, 1);
		}

		public string GetFormattedMessageText(string strRawMessageText, int nMessageOptions, bool bTrimLength, int nLengthPerLine, int nMaxLines)
		{
			if(strRawMessageText == null || strRawMessageText.Length == 0)return("");

			// Bit 64 is the flag that GetOptionsDescriptionText labels as Unicode; such text is
			// stored as hex and decoded first, and if decoding throws, the raw text is formatted
			// as it is.
			if((nMessageOptions & 64) == 64)
			{
                Evtaria.Common.Unicode.UnicodeHelper uniHelper = new Evtaria.Common.Unicode.UnicodeHelper();
				try
				{
					strRawMessageText = uniHelper.UnicodeHexToText(strRawMessageText);
				}
				catch
				{
				}
			}
			// Wrapping runs before HTML encoding, so line lengths count raw characters, not the
			// longer entities that encoding produces.
			string strFormatedString = FormatMessageText(strRawMessageText, nLengthPerLine, nMaxLines, bTrimLength);

			// fix for a html linebreak
			strFormatedString  = strFormatedString.Replace("<br />", "[br]");
			// Needs a live HttpContext; outside a request this line has no server object to call.
			strFormatedString = System.Web.HttpContext.Current.Server.HtmlEncode(strFormatedString);
			strFormatedString = strFormatedString.Replace("[br]", "<br />");
			
			return strFormatedString;
		}

		/// <summary>
		/// Single-line overload of the formatter below.
		/// </summary>
		public string FormatMessageText(string strRawMessageText, int nLengthPerLine, bool bTrimLength)
		{
			return FormatMessageText(strRawMessageText, nLengthPerLine, 1, bTrimLength);
		}

		public string FormatMessageText(string strRawMessageText, int nLengthPerLine, int nMaxLines, bool bTrimLength)
		{
			// The one bTrimLength flag is passed to both of FormatText's boolean parameters.
			return StringHelper.FormatText(strRawMessageText, nLengthPerLine, nMaxLines, bTrimLength, bTrimLength);
		}

		/// <summary>
		/// Resolves an address, or a ';'-separated list of them, to the profile name stored for it
		/// under the given media type; nMaxLen only applies when bCutLength is true.
		/// </summary>
		public string GetUsernameFromAddress(string strAddress, int nMaxLen, bool bCutLength, MediaType.MediaTypes mediaType, bool bAddAddressInBrakets)
		{
			if(strAddress == null)return("");
			if(strAddress.Length == 0)return("");

			if(strAddress.Contains(";"))
			{
				string strProfileList = "";
				foreach(string strSingleAddress in strAddress.Split(new char[]{';'}))
				{
					if(strProfileList.Length > 0)strProfileList += ";";
					// Each part is resolved without cutting (nMaxLen 0, bCutLength false); the
					// length limit applies once to the joined list. Empty parts such as the middle
					// of "a;;b" come back as "" and leave ";;" in the result.
					strProfileList += this.GetUsernameFromAddress(strSingleAddress, 0, false, mediaType, bAddAddressInBrakets);
				}
				if(bCutLength && strProfileList.Length > nMaxLen)
				{
					// With nMaxLen 10, a joined list of 25 characters becomes its first 10
					// characters plus "...", 13 characters in all.
					return(Evtaria.Common.Text.StringHelper.SafeSubstring(strProfileList, 0, nMaxLen) + "...");
				}
				return(strProfileList);
			}
			else
			{
				strAddress = strAddress.Trim(new char[]{' ', ';'});
				string strYetAdded = "";
				// The prefixes are tested in order on the already-stripped text, so the last one
				// that matches is the one kept; for example, "bcc:123" keeps "bcc:" and looks up
				// "123".
				foreach(string s in new string[]{"to:", "bcc:", "cc:"})
				{
					if(strAddress.StartsWith(s, StringComparison.InvariantCultureIgnoreCase))
					{
						strYetAdded = s;
						if(strAddress.Length > s.Length)
						{
							strAddress = StringHelper.SafeSubstring(strAddress, s.Length);
						}
						else
						{
							strAddress = "";
						}
					}
				}

				OdbcDataReader reader	= null;
				OdbcConnection connection = null;
                
				// The ODBC provider binds parameters by position to the '?' markers, so the order
				// of the two Add calls must match the procedure's argument order; the names are
				// not used for binding.
				OdbcCommand command = new OdbcCommand();
				command.CommandType = CommandType.Text;
				command.CommandText = "EXEC sp_ProfilesOrSubscrUsersGetByAddress ?,?";
				command.Parameters.Add("@MediaType", OdbcType.NVarChar).Value = MediaType.MediaTypesToString(mediaType);
				command.Parameters.Add("@Address", OdbcType.NVarChar).Value = strAddress;

				try 
				{
					using (connection = new OdbcConnection(BasePage.Database.ConnectionString))
					{
						connection.Open();
						command.Connection = connection;
						using (reader = command.ExecuteReader())
						{
							// Starts from the address so that an empty result set still returns
							// the prefix plus the bare address.
							string strUserName = strAddress;
							if (reader != null && reader.Read())
							{
								// Only the first row is read; any further matches are ignored.
								strUserName = reader["PROFNAME"].ToString();
								// The cut is applied before the bracketed address is appended, so
								// " (address)" is not counted against nMaxLen.
								if(bCutLength && strUserName.Length > nMaxLen)
								{
									strUserName = StringHelper.SafeSubstring(strUserName, 0, nMaxLen) + "...";
								}
								if(bAddAddressInBrakets)
								{
									strUserName = strUserName + " (" + strAddress + ")";
								}
							}
							return(strYetAdded + strUserName);

						}
					}
				}
				catch (Exception )
				{
				} 
				finally
				{
					connection.Close();
				}
				// Reached only when the lookup throws, since every path through the try returns;
				// the prefix is kept and the stripped address is returned.
				return(strYetAdded + strAddress);
			}
		}
        /// <summary>
        /// Same flow as GetUsernameFromAddress, differing only in which returned column supplies
        /// the name.
        /// </summary>
        public string GetFullnameFromAddress(string strAddress, int nMaxLen, bool bCutLength, MediaType.MediaTypes mediaType, bool bAddAddressInBrakets)
        {
            if (strAddress == null) return("");
            if (strAddress.Length == 0) return("");

            if (strAddress.Contains(";"))
            {
                string strProfileList = "";
                foreach(string strSingleAddress in strAddress.Split(new char[]{';'}))
                {
                    if(strProfileList.Length > 0)strProfileList += ";";
                    strProfileList += this.GetFullnameFromAddress(strSingleAddress, 0, false, mediaType, bAddAddressInBrakets);
                }
                if (bCutLength && strProfileList.Length > nMaxLen)
                {
                    return(Evtaria.Common.Text.StringHelper.SafeSubstring(strProfileList, 0, nMaxLen) + "...");
                }
                return(strProfileList);
            }
            else
            {
                strAddress = strAddress.Trim(new char[]{' ', ';'});
                string strYetAdded = "";
                foreach(string s in new string[]{"to:", "bcc:", "cc:"})
                {
                    if(strAddress.StartsWith(s, StringComparison.InvariantCultureIgnoreCase))
                    {
                        strYetAdded = s;
                        if(strAddress.Length > s.Length)
                        {
                            strAddress = strAddress.Substring(s.Length);
                        }
                        else
                        {
                            strAddress = "";
                        }
                    }
                }

                OdbcDataReader reader	   = null;
                OdbcConnection connection = null;
                
                OdbcCommand command = new OdbcCommand();
                command.CommandType  = CommandType.Text;
                command.CommandText  = "EXEC sp_ProfilesOrSubscrUsersGetByAddress ?,?";
                command.Parameters.Add("@MediaType", OdbcType.NVarChar).Value = MediaType.MediaTypesToString(mediaType);
                command.Parameters.Add("@Address", OdbcType.NVarChar).Value = strAddress;

                try 
                {
                    using (connection = new OdbcConnection(BasePage.Database.ConnectionString))
                    {
                        connection.Open();
                        command.Connection = connection;
                        
                        using (reader = command.ExecuteReader())
                        {
                            string strUserName = strAddress;
                            if (reader != null && reader.Read())
                            {
                                // Prefers ARDNAME and falls back to PROFNAME when ARDNAME is null
                                // or empty, because a DBNull value's ToString is "".
                                strUserName = (string.IsNullOrEmpty(reader["ARDNAME"].ToString()) ? reader["PROFNAME"].ToString() : reader["ARDNAME"].ToString());
                                if(bCutLength && strUserName.Length > nMaxLen)
                                {
                                    strUserName = StringHelper.SafeSubstring(strUserName, 0, nMaxLen) + "...";
                                }
                                if(bAddAddressInBrakets)
                                {
                                    strUserName = strUserName + " (" + strAddress + ")";
                                }
                            }
                            return (strYetAdded + strUserName);
                        }
                    }
                }
                catch (Exception )
                {
                } 
                finally
                {
                    connection.Close();
                }
                return(strYetAdded + strAddress);
            }
        }

        /// <summary>
        /// Keeps nLength - 2 characters and adds "...", so nLength 10 on a 15-character text gives
        /// 8 characters plus "..." (11 in all). With nLength 2 or less, nLength characters are
        /// kept.
        /// </summary>
        public string CutText(string strRawText, int nLength)
        {
            if(strRawText.Length > nLength)
            {
                nLength = nLength > 2 ? nLength - 2 : nLength;
                return(StringHelper.SafeSubstring(strRawText, 0, nLength) + "...");
            }
            return(strRawText);
        }

        /// <summary>
        /// Builds one HTML line per set option bit, in fixed bit order; bits not tested here (1,
        /// 32, 512, 1024 and above 2048) add nothing, and 0 gives "".
        /// </summary>
        public string GetOptionsDescriptionText(int nMessageOptions)
        {
            string strOptions = "";
            string strLineBreak = "<br />";
            // Example: 66 (2 | 64) yields the DELREQ text, a break, the UNICODE text and a
            // trailing break.
            if((nMessageOptions & 2) == 2) strOptions += Resources.StringTable.MESSAGE_OPTIONS_DELREQ + strLineBreak;
            if((nMessageOptions & 4) == 4) strOptions += Resources.StringTable.MESSAGE_OPTIONS_DIRDISPLAY + strLineBreak;
            if((nMessageOptions & 8) == 8) strOptions += Resources.StringTable.MESSAGE_OPTIONS_BINARY + strLineBreak;
            if((nMessageOptions & 16) == 16) strOptions += Resources.StringTable.MESSAGE_OPTIONS_UDH + strLineBreak;
            if((nMessageOptions & 64) == 64) strOptions += Resources.StringTable.MESSAGE_OPTIONS_UNICODE + strLineBreak;
            if((nMessageOptions & 128) == 128) strOptions += Resources.StringTable.MESSAGE_OPTIONS_EMS + strLineBreak;
            if((nMessageOptions & 256) == 256) strOptions += Resources.StringTable.MESSAGE_OPTIONS_MMS + strLineBreak;
            // The 2048 text is added last and has no trailing break.
            if((nMessageOptions & 2048) == 2048) strOptions += Resources.StringTable.MESSAGE_OPTIONS_READ;
            return(strOptions);
        }
	}
}
