using System;
using System.Data;
using System.Text;
using System.Runtime.InteropServices;
using System.Security;


namespace Evtaria.Common.Conversion
{
	/// <summary>
	/// Static conversion helpers; the public constructor creates an instance with no state, and
	/// every member here is static.
	/// </summary>
	public class Converter
	{
		public Converter()
		{
		}
        ///<summary>
        ///Determines if a string is a valid Guid.
        ///</summary>
        public static bool IsGuid( string strPath )
        {
            if( string.IsNullOrEmpty( strPath ) )
                return false;

            // Only the 36-character hyphenated form passes this gate, so braced, parenthesised or
            // 32-digit forms are reported as not a Guid before any parsing is tried.
            if( strPath.Length == 36 && strPath[8] == '-' )
            {
                try
                {
                    Guid guid = new Guid( strPath );
                    // Guid.Empty is treated as invalid even though it parses.
                    if( guid == Guid.Empty )
                        return false;
                    return true;
                }
                catch( Exception )
                {
                }
            }
            return false;
        }


        /// <summary>
        /// Converts an Object to a String.
        /// </summary>
        /// <param name="objValue">The value (e.g. an Object).</param>
        /// <returns>The (converted) value as a String.</returns>
        public static string GetString(object objValue)
        {
            // Null and DBNull both map to an empty string, so callers cannot tell them apart from
            // an empty value.
            if(objValue == null)
                return string.Empty;

            if(Convert.IsDBNull(objValue))
                return string.Empty;

            return objValue.ToString();
        }

        /// <summary>
        /// Converts a String to a Guid.
        /// </summary>
        /// <param name="strValue">The value to be converted.</param>
        /// <returns>The value as a Guid, or null if it is empty or not a valid Guid.</returns>
        public static Guid? GetGuid(string strValue)
        {
            if(string.IsNullOrEmpty( strValue ) )
            { return null; }

            // Same rules as IsGuid: only the 36-character hyphenated form is parsed, and
            // Guid.Empty yields null.
            if( strValue.Length == 36 && strValue[8] == '-' )
            {
                try
                {
                    Guid guid = new Guid( strValue ); 
                    if( guid == Guid.Empty )
                        return null;
                    return guid;
                }
                catch( Exception )
                {
                }
            }
            return null;
        }


        /// <summary>
        /// Converts an object to an Integer.
        /// </summary>
        /// <param name="objValue">The value to be converted.</param>
        /// <returns>The value as an Integer, or null if the conversion was not possible.</returns>
        public static int? GetInt(object objValue)
        {
            if(objValue == null)
                return null;

            if(Convert.IsDBNull(objValue))
                return null;

            Type typeObject = objValue.GetType();

            if( typeObject == typeof(Int32) )
                return (Int32)objValue;
            if( typeObject == typeof(Int32?) )
                return (Int32?)objValue;

            // Strings are parsed with int.TryParse under the current culture; unparsable or
            // out-of-range text yields null rather than an exception.
            if( typeObject == typeof(string) )
            {
                int nParsedValue;
                if( int.TryParse( (string)objValue, out nParsedValue ) )
                    return nParsedValue;
                return null;
            }

            // Any other type goes through Convert.ToInt32, which can throw on unconvertible or
            // overflowing values. Doubles round to the nearest even integer, so 2.5 gives 2 and
            // 3.5 gives 4.
            return Convert.ToInt32( objValue );
        }

        /// <summary>
        /// Converts an object to an Integer.
        /// </summary>
        /// <param name="objValue">The value to be converted.</param>
        /// <returns>The value as an Integer.</returns>
        public static int GetInt(object objValue, int nDefaultValue)
        {
            if(objValue == null)
                return nDefaultValue;

            if(Convert.IsDBNull(objValue))
                return nDefaultValue;

            Type typeObject = objValue.GetType();

            if( typeObject == typeof(Int32) )
                return (Int32)objValue;
            if( typeObject == typeof(Int32?) )
                return ((Int32?)objValue).Value;

            if( typeObject == typeof(string) )
            {
                int nParsedValue;
                if( int.TryParse( (string)objValue, out nParsedValue ) )
                    return nParsedValue;
                return nDefaultValue;
            }

            // As above, other types can throw here instead of falling back to nDefaultValue.
            return Convert.ToInt32( objValue );
        }

         

		#region Conversions

        #region Hex/String-Conversions

        /// <summary>
        /// Converts a Hex-String to an Ascii String.
        /// </summary>
        /// <param name="strHexInput">The hex string, may not be null.</param>
        /// <param name="strTextOutput">The converted output string, may not be null.</param>
        /// <returns>If an error ocurred, false will be returned.</returns>
        public static bool ConvertHexToText( ref string strHexInput, ref string strTextOutput)
		{
            try
            {
                int k=0;
                // Reads two hex digits at a time and ignores a trailing odd digit. Each pair
                // becomes one char, so "4142" appends "AB".
                while( strHexInput.Length - k >= 2)
                {
                    string chValue = strHexInput.Substring(k,2);
                    k += 2;
                    // Output is appended to whatever strTextOutput already holds; on a bad pair
                    // the characters converted so far stay in it and false is returned.
                    strTextOutput += ((char) System.Convert.ToUInt32(chValue, 16)).ToString();
                }

                return true;
            }
            catch( Exception )
            {
                // this is NOT a MM exception!
                
                return false;
            }		
		}

        /// <summary>
        /// Converts an Ascii String to a Hex-String.
        /// </summary>
        /// <param name="strTextInput">The text string, may not be null.</param>
        /// <param name="strHexOutput">The converted output string, may not be null.</param>
        /// <returns>If an error ocurred, false will be returned.</returns>
        public static bool ConvertTextToHex(ref string strTextInput, ref string strHexOutput)
        {
            try
            {
                foreach(char ch in strTextInput)
                    strHexOutput += checked((byte)ch).ToString("x2");

                return true;
            }
            catch( Exception )
            {
                // this is NOT a MM exception!

                return false;
            }
        }



        /// <summary>
        /// Converts  a Hex-String to an Ascii String.
        /// </summary>
        /// <param name="hex">The hex string, may not be null.</param>
        /// <returns>The converted string.</returns>
        public static string HexToText(string hex, string zeroReplacement = ".")
        {
            var intv = string.Empty;
            int k = 0;
            while(hex.Length - k >= 2)
            {
                var chValue = hex.Substring(k, 2);
                k += 2;

                // A "00" pair becomes zeroReplacement instead of a NUL char. With the default,
                // "41004" gives "A.", and the trailing digit is dropped.
                if (chValue == "00") {
                    intv += zeroReplacement;
                    continue;
                }

                intv += ((char)System.Convert.ToUInt32(chValue, 16)).ToString();
            }

            return intv;
        }

        /// <summary>
        /// Converts an Ascii-String to a Hex-String.
        /// </summary>
        /// <param name="text">The ascii text string input, may not be null.</param>
        /// <returns>The converted hex string.</returns>
        public static string TextToHex(string text, bool bToLower = false)
        {
            var intv = string.Empty;
            foreach(var ch in text)
                intv += checked((byte)ch).ToString("X2");

            // Case is applied once to the whole result; "AB" yields "4142" either way, and only
            // letters among the digits follow bToLower.
            return bToLower ? intv.ToLower() : intv.ToUpper();

        }


        /// <summary>
        /// Converts a byte array into a hex string representation.
        /// </summary>
        /// <param name="bytes">The bytes to convert.</param>
        /// <param name="bToLower">If true, return representation in lower case otherwise upper case.</param>
        /// <returns>The converted hex string representation.</returns>
        /// <remarks>This is the same que System.BitConverter.ToString() however we don't need to create a new byte array with all the dashes.</remarks>
        public static string BytesToHex(byte[] bytes, bool bToLower)
        {
            // Each byte always yields two digits, e.g. {0x0A, 0xFF} becomes "0AFF" or "0aff".
            string strFormatter = bToLower ? "x2" : "X2";
            string repr = "";
            foreach(byte b in bytes)
            {
                repr += b.ToString(strFormatter);
            }
            return repr;
        }


        /// <summary>
        /// Converts a hex representation to a byte array.
        /// </summary>
        /// <param name="strHex">Hex representation string.</param>
        /// <returns>The byte array.</returns>
        /// <remarks>This is the inverse function of BytesToHex().</remarks>
        public static byte[] HexToBytes(string strHex)
        {
            // Expects an even number of hex digits: with an odd length the last Substring runs
            // past the end and throws. Invalid digits throw FormatException.
            byte[] Buffer = new byte[strHex.Length / 2];
            for (int i = 0; i < strHex.Length; i += 2)
                Buffer[i/2] = System.Convert.ToByte(strHex.Substring(i, 2), 16);
            return Buffer;
        }


        /// <summary>
        /// Converts a char array to a string.
        /// </summary>
        /// <param name="charArray">Char array to be converted.</param>
        /// <param name="nLen">Number of valid chars in the char array.</param>
        /// <param name="strOutput">Output string.</param>
        /// <returns>True on success, otherwise false.</returns>
        public static bool ConvertCharArrayToString(ref char[] charArray, int nLen, ref string strOutput)
		{
			try
			{
				// Reading past the array end throws and is caught below; the output then keeps the
				// characters appended so far.
				for(int k=0; k<nLen; k++)
				{
					strOutput += charArray[k].ToString();
				}

				return true;
			}
			catch(Exception)
			{
				// this is NOT a MM exception!
				
				return false;
			}		
		}

        #endregion

        #region Escaping and Unescaping of Workflow Placeholders

        ///<summary>
        ///Escapes a certain part of a placeholder.
        ///</summary>
        ///<param name="strUnescapedPlaceholderPart">The unescaped part of the placeholder, may be null.</param>
        ///<returns>The escped placeholder part or null on error.</returns>
        public static string EscapeWorkflowPlaceholderPart( string strUnescapedPlaceholderPart )
        {
            try
            {
                // "%" must be escaped first. Otherwise the "%" added by the later replacements
                // would be escaped again, and "{" would end up as "%257B". A null input throws
                // inside the try and returns null.
                return strUnescapedPlaceholderPart.
                        Replace( "%", "%25" ).
                        Replace( "{", "%7B" ).
                        Replace( "}", "%7D" ).
                        Replace( "(", "%28" ).
                        Replace( ")", "%29" ).
                        Replace( "$", "%24" ).
                        Replace( ".", "%2E" ).
                        Replace( ",", "%2C" ).
                        Replace( "'", "%27" ).
                        Replace( "\"", "%22" ).
                        Replace( "<", "%3C" ).
                        Replace( ">", "%3E" );
            }
            catch( Exception )
            {
            }
            return null;
        }
        ///<summary>
        ///Unescapes a certain part of a placeholder.
        ///</summary>
        ///<param name="strEscapedPlaceholderPart">The escapted part of the placeholder, may be null.</param>
        ///<returns>The unescaped placeholder part or null on error.</returns>
        public static string UnescapeWorkflowPlaceholderPart( string strEscapedPlaceholderPart )
        {
            try
            {
                // A null input throws inside the try and returns null.
                return strEscapedPlaceholderPart.
                        Replace( "%7B", "{" ).
                        Replace( "%7D", "}" ).
                        Replace( "%28", "(" ).
                        Replace( "%29", ")" ).
                        Replace( "%24", "$" ).
                        Replace( "%2E", "." ).
                        Replace( "%2C", "," ).
                        Replace( "%27", "'" ).
                        Replace( "%22", "\"" ).
                        Replace( "%3C", "<" ).
                        Replace( "%3E", ">" ).
                        Replace( "%25", "%" );
            }
            catch( Exception )
            {
            }
            return null;
        }

        #endregion

        #region SecureString - String Conversions

        /// <summary>
        /// Converts a secure string into an unsave string (c'mon).
        /// </summary>
        /// <param name="secureString">Secure string object.</param>
        /// <returns>String object or null on error.</returns>
        public static string SecureStringToUnsaveString( SecureString secureString )
                { 
                    if( secureString == null )
                        return null;
                
                    string strUnsaveString = null;
                    IntPtr pSave = IntPtr.Zero;
                    try
                    {
                        // The unmanaged copy is zeroed and freed in finally, so after the call the
                        // plain text exists only as the returned managed string.
                        pSave = Marshal.SecureStringToGlobalAllocUnicode(secureString);
                        strUnsaveString = Marshal.PtrToStringUni( pSave );
                    }
                    finally
                    {
                        Marshal.ZeroFreeGlobalAllocUnicode(pSave);
                    }
                    return strUnsaveString;
                }
        /// <summary>
        /// Converts an unsave string into a secure string.
        /// </summary>
        /// <param name="strUnsaveString">String object.</param>
        /// <returns>Secure string object or null on error.</returns>
        public static SecureString UnsaveStringToSecureString( string strUnsaveString )
        {
            if(strUnsaveString == null)
                return null;

            // The returned SecureString stays writable and belongs to the caller, who disposes it.
            char[] ahCharacters = strUnsaveString.ToCharArray();
            SecureString result = new SecureString();
            foreach (char ch in ahCharacters)
            {
                result.AppendChar( ch );
            }
            return result;
        }
        #endregion

		#endregion
	}
}
