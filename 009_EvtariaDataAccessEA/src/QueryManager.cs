/*
 * Parses a display string of the form "Component (Connection)" into its two parts.
 */
using System;

namespace Evtaria.DataAccess.EA
{
    public class QueryManager
    {
        /// <summary>
        /// Examples: "Svc (db1)" gives "Svc" and "db1"; "(db1)" gives null and "db1"; "Svc" or "Svc
        /// ()" gives "Svc" unchanged and null. A null input throws NullReferenceException.
        /// </summary>
        public static void SplitServiceAddressParts(String strServiceDisplay, out String strComponent, out String strConnection)
        {
            strComponent = strServiceDisplay;
            strConnection = null;

            int nIndexFirstBracket = strServiceDisplay.IndexOf("(");
            int nIndexSecondBracket = strServiceDisplay.IndexOf(")");
            // Uses the first "(" and the first ")", and requires at least one character between
            // them.
            if (nIndexFirstBracket != -1 && nIndexSecondBracket != -1 && nIndexFirstBracket < (nIndexSecondBracket - 1))
            {
                strComponent = null;
                if (nIndexFirstBracket != 0)
                {
                    strComponent = strServiceDisplay.Substring(0, nIndexFirstBracket).Trim();
                }
                strConnection = strServiceDisplay.Substring(nIndexFirstBracket + 1, (nIndexSecondBracket - nIndexFirstBracket - 1)).Trim();
            }
        }
    }
}
