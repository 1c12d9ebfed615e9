using System;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Evtaria.Common.Conversion
{
    /// <summary>
    /// Parse helpers return the default, null or false on failure instead of throwing, except where
    /// noted below.
    /// </summary>
    public static class EnumHelper
    {
        #region Parse Method

        ///<summary>
        ///Parses a string to a enum type without case sensetive checks and returns a defined default value if the
        ///value was not parsable or parsing fails.
        ///</summary>
        ///<param name="enumType">Enumeratation type.</param>
        ///<param name="strValue">String to be parsed.</param>
        ///<param name="bIgnoreCase">Ignores case during parsing if set to true.</param>
        ///<param name="defaultValue">Default value if string could not be parsed (may also be null).</param>
        ///<returns>The parsed object or the default value if the parsing failed.</returns>
        public static object ParseToEnum( Type enumType, string strValue, bool bIgnoreCase, object defaultValue )
        {
            if( string.IsNullOrEmpty( strValue ) )
                return defaultValue;

            try
            {
                // Enum.Parse accepts names, comma-separated names and plain numbers, and a number
                // with no matching member still parses. A null or non-enum enumType also ends in
                // defaultValue.
                return Enum.Parse( enumType, strValue, bIgnoreCase );
            }
            catch
            {
            }
            return defaultValue;
        }

        ///<summary>
        ///Parses a string to a enum type without case sensetive checks and returns a defined default value if the
        ///value was not parsable or parsing fails.
        ///</summary>
        ///<param name="enumType">Enumeratation type.</param>
        ///<param name="strValue">String to be parsed.</param>
        ///<param name="defaultValue">Default value if string could not be parsed (may also be null).</param>
        ///<returns>The parsed object or the default value if the parsing failed.</returns>
        public static object ParseToEnum( Type enumType, string strValue, object defaultValue )
        {
            return ParseToEnum( enumType, strValue, false, defaultValue );
        }



        ///<summary>
        ///Parses a string to a enum type without case sensetive checks and returns true or false if the parsing succeeded.
        ///</summary>
        ///<param name="enumType">Enumeratation type.</param>
        ///<param name="strValue">String to be parsed.</param>
        ///<param name="tValue">parsed enum or null if no parsing was possible.</param>
        ///<param name="bIgnoreCase">Ignores case during parsing if set to true.</param>
        ///<returns>True if parsing succeeded, otherwise false.</returns>
        public static bool TryParseToEnum( Type enumType, string strValue, out object tValue, bool bIgnoreCase )
        {
            if( string.IsNullOrEmpty( strValue ) )
            {
                tValue = null;
                return false;
            }
            try
            {
                tValue = Enum.Parse( enumType, strValue, bIgnoreCase );
                return true;
            }
            catch
            {
            }
            tValue = null;
            return false;
        }
        ///<summary>
        ///Parses a string to a enum type without case sensetive checks and returns true or false if the parsing succeeded.
        ///</summary>
        ///<param name="enumType">Enumeratation type.</param>
        ///<param name="strValue">String to be parsed.</param>
        ///<param name="tValue">parsed enum or null if no parsing was possible.</param>
        ///<returns>True if parsing succeeded, otherwise false.</returns>
        public static bool TryParseToEnum( Type enumType, string strValue, out object tValue )
        {
            return TryParseToEnum( enumType, strValue, out tValue, false );
        }


        public static T? TryParseToEnum<T>(string strValue) where T : struct
        {
            return TryParseToEnum<T>( strValue, false );
        }
        public static T? TryParseToEnum<T>(string strValue, bool bIgnoreCase) where T : struct
        {
            // Only null is checked up front; empty or blank text fails inside Enum.Parse and
            // yields null.
            if (strValue == null)
                return null;
            try
            {
                return (T)Enum.Parse( typeof(T), strValue, bIgnoreCase );
            }
            catch { }
            return null;
        }


        /// <summary>
        /// Converts an object to a Enum Value
        /// </summary>
        /// <typeparam name="T">Enum type</typeparam>
        /// <param name="iValue">Value to convert</param>
        /// <param name="defaultValue">Default value to use if the value could not converted</param>
        /// <returns>Returns the converted value</returns>
        public static T ConvertEnum<T>( int? iValue, T defaultValue )
        {
            if( !iValue.HasValue )
                return defaultValue;

            try
            {
                // Unboxing succeeds only when T is int or an enum whose underlying type is int;
                // any other T yields defaultValue. Undefined numbers pass through unchanged.
                return (T)((object)iValue);
            }
            catch { }

            return defaultValue;
        }


        /// <summary>
        /// Converts an Integer to an enum value.
        /// </summary>
        /// <param name="nValue">The value to be converted.</param>
        /// <returns>The enum value, or the default value if the conversion was not possible.</returns>
        public static T ParseToEnum<T>( this int nValue, T defaultValue ) where T : struct
        {
            // Negative numbers return defaultValue, so negative members cannot be reached through
            // this overload.
            if( nValue < 0 )
                return defaultValue;

            // The number is parsed as text, so any non-negative value is accepted even without a
            // matching member; 99 gives (T)99.
            return ParseToEnum(nValue.ToString(), false, defaultValue);
        }
        /// <summary>
        /// Converts a nullable Integer to an enum value.
        /// </summary>
        /// <param name="iValue">The value to be converted.</param>
        /// <returns>The enum value, or the default value if the conversion was not possible.</returns>
        public static T ParseToEnum<T>(this int? iValue, T defaultValue) where T : struct
        {
            if (!iValue.HasValue)
                return defaultValue;

            return ParseToEnum( iValue.Value, defaultValue );
        }




        /// <summary>
        /// Returns the -Value of an enum and returns either the actual value of the 
        /// enum or a default value. The string is not treated case sensetive.
        /// </summary>
        /// <typeparam name="T">Generic params.</typeparam>
        /// <param name="strValue">Value to parse.</param>
        /// <param name="defaultValue">Default to be to use in case of failure.</param>
        /// <returns>The actual enum value or the default value.</returns>
        public static T ParseToEnum<T>(string strValue, T defaultValue) where T : struct
        {
            return ParseToEnum<T>( strValue, false, defaultValue );
        }

        public static T ParseToEnum<T>( string strValue, bool bIgnoreCase, T defaultValue ) where T : struct
        {
            if( string.IsNullOrEmpty( strValue ) )
                return defaultValue;

            T result;
            // T must be an enum; for any other struct Enum.TryParse throws instead of returning
            // false.
            if( Enum.TryParse<T>( strValue, bIgnoreCase, out result ) )
                return result;

            return defaultValue;
        }


        ///<summary>
        ///Parses a string to a enum type without case sensetive checks and returns true or false if the parsing succeeded.
        ///</summary>
        ///<param name="enumType">Enumeratation type.</param>
        ///<param name="strValue">String to be parsed.</param>
        ///<param name="tValue">parsed enum or null if no parsing was possible.</param>
        ///<param name="bIgnoreCase">Ignores case during parsing if set to true.</param>
        ///<returns>True if parsing succeeded, otherwise false.</returns>
        public static bool TryParseToEnum<T>( string strValue, out T tValue, bool bIgnoreCase )
        {
            if( string.IsNullOrEmpty( strValue ) )
            {
                tValue = default(T);
                return false;
            }
            try
            {
                tValue = (T)Enum.Parse( typeof(T), strValue, bIgnoreCase );
                return true;
            }
            catch
            {
            }
            tValue = default(T);
            return false;
        }
        ///<summary>
        ///Parses a string to a enum type without case sensetive checks and returns true or false if the parsing succeeded.
        ///</summary>
        ///<param name="enumType">Enumeratation type.</param>
        ///<param name="strValue">String to be parsed.</param>
        ///<param name="tValue">parsed enum or null if no parsing was possible.</param>
        ///<returns>True if parsing succeeded, otherwise false.</returns>
        public static bool TryParseToEnum<T>( string strValue, out T tValue )
        {
            return TryParseToEnum<T>( strValue, out tValue, false );
        }


        ///<summary>
        ///Parses a integer value to a enum type without case sensetive checks and returns a defined default value if the
        ///value was not parsable or parsing fails.
        ///</summary>
        ///<param name="enumType">Enumeratation type.</param>
        ///<param name="nValue">Integer to be parsed.</param>
        ///<param name="defaultValue">Default value if string could not be parsed (may also be null).</param>
        ///<returns>The parsed object or the default value if the parsing failed.</returns>
        public static object ParseToEnum( Type enumType, int nValue, object defaultValue )
        {
            // Same rule as the generic overload: negatives are rejected, and any other number
            // parses even if no member has it.
            if( nValue < 0 )
                return defaultValue;

            try
            {
                return Enum.Parse( enumType, nValue.ToString() );
            }
            catch
            {
            }
            return defaultValue;
        }


        ///<summary>
        ///Parses a integer value to a enum type and returns true or false if the parsing succeeded.
        ///</summary>
        ///<param name="enumType">Enumeratation type.</param>
        ///<param name="nValue">Integer to be parsed.</param>
        ///<param name="tValue">parsed enum or null if no parsing was possible.</param>
        ///<returns>True if parsing succeeded, otherwise false.</returns>
        public static bool TryParseToEnum( Type enumType, int nValue, out object tValue )
        {
            if( nValue < 0 )
            {
                tValue = null;
                return false;
            }
            try
            {
                tValue = Enum.Parse( enumType, nValue.ToString() );
                return true;
            }
            catch
            {
            }
            tValue = null;
            return false;
        }

        ///<summary>
        ///Parses a integer value to a enum type and returns true or false if the parsing succeeded.
        ///</summary>
        ///<param name="nValue">Integer to be parsed.</param>
        ///<param name="tValue">parsed enum or default if no parsing was possible.</param>
        ///<returns>True if parsing succeeded, otherwise false.</returns>
        public static bool TryParseToEnum<T>( int nValue, out T tValue )
        {
            if( nValue < 0 )
            {
                tValue = default(T);
                return false;
            }
            try
            {
                tValue = (T)Enum.Parse( typeof(T), nValue.ToString() );
                return true;
            }
            catch
            {
            }
            tValue = default(T);
            return false;
        }



        public static T? TryParseToEnum<T>(int? nValue) where T : struct
        {
            if (!nValue.HasValue)
                return null;
            try
            {
                // Unlike the int overloads, there is no negative check here; only null yields null
                // up front.
                return (T)Enum.Parse( typeof(T), nValue.ToString() );
            }
            catch { }
            return null;
        }
        #endregion


        public static string FlagsToString<T>(T enumValue) where T : struct  
        {
            var sb = new System.Text.StringBuilder();

            var enumValues = Enum.GetValues(typeof(T)).Cast<T>();
            var iAppendCounter = 0;
            foreach ( var item in enumValues )
            {
                // Casting through object to int requires an int-based enum; other underlying types
                // throw InvalidCastException. Every member sharing a bit is listed, so with Read =
                // 1, Write = 2 and ReadWrite = 3, a value of 1 gives "Read, ReadWrite".
                // Zero-valued members never match.
                if(((int)(object)item & (int)(object)enumValue) != 0)
                {
                    if(iAppendCounter > 0)
                        sb.Append(", ");

                    sb.Append(item.ToString());
                    iAppendCounter++;
                }
            }

            // When no member overlaps, the result is the text of default(T): the name of the zero
            // member, or "0" if there is none.
            if(iAppendCounter == 0)
                return (default(T)).ToString();

            return sb.ToString();
        }

        public static T FlagsCombineAll<T>() where T : struct
        {
            int iFlags = 0;
            var enumValues = Enum.GetValues(typeof(T)).Cast<T>();

            // ORs every defined member; for members 1, 2 and 8 the result is 11.
            foreach(var item in enumValues)
                iFlags |= (int)(object)item;

            return (T)((object)iFlags);
        }

        public static T FlagsInvert<T>(T enumValue) where T : struct
        {
            // Inverts only within the defined bits. With all flags at 11, inverting 2 gives 9, and
            // undefined bits in enumValue are dropped.
            return (T)(object)(((int)(object)FlagsCombineAll<T>()) & ~((int)(object)enumValue));
        }


        public static T2 ConvertEnum<T1, T2>(T1 sourceValue)
        {
            // Maps by member name, case-sensitively, so both enums need a member of the same name
            // or Enum.Parse throws. A source value without a name is carried across as its number.
            return (T2)Enum.Parse(typeof(T2), sourceValue.ToString(), false);
        }

        public static IEnumerable<T> ToEnumerable<T>(this T values) where T : Enum
        {
            // HasFlag is true for a zero-valued member, so such a member is always included;
            // combined members appear only when all their bits are set.
            return Enum.GetValues(typeof(T)).OfType<T>().Where(item => values.HasFlag((Enum)item));
        }

        public static Dictionary<string, T> ToDictionary<T>() where T : Enum
        {
            // Two members with the same value get the same name from Enum.GetName, and
            // ToDictionary then throws on the duplicate key.
            return Enum.GetValues(typeof(T)).OfType<T>().ToDictionary(item => Enum.GetName(typeof(T), item), item => item);
        }
    }
}
