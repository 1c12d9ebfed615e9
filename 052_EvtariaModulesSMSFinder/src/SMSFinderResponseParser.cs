/*
 * Turns the gateway's plain-text status reply into a dictionary by splitting on colon, space and
 * newline and pairing the pieces in order. For example, "ID: 7 Status: 0" gives ID=7 and Status=0.
 */
using System;
using System.Collections.Generic;

namespace Evtaria.Modules.SMSFinder
{
    public class SMSFinderResponseParser
    {
        public const string KEY_ID = "ID";
        public const string KEY_STATUS = "Status";
        public const string KEY_ERR = "Err";

        public static Dictionary<string, string> ParseResponse(string strResponse, out string strError)
        {
            strError = null;
            if (strResponse == null)
            {
                strError = "Response may not be null.";
                return null;
            }
            Dictionary<string, string> retDictionary = new Dictionary<string, string>();

            // Empty pieces are dropped, but carriage returns are not separators, so a value may
            // keep a trailing \r. A value that contains a space shifts every later pair.
            string[] strParts = strResponse.Split(new char[] { ':', ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (strParts.Length == 0)
            {
                strError = "Parts length may not be 0.";
                return null;
            }
            if (strParts.Length % 2 != 0)
            {
                strError = "Cannot parse because parts count is not divisible by 2.";
                return null;
            }

            for (int i = 0; i < strParts.Length; i += 2)
            {
                // A repeated key makes Add throw, and this method does not catch it.
                retDictionary.Add(strParts[i], strParts[i + 1]);
            }

            return retDictionary;
        }
    }
}
