/*
 * Builds SQL text fragments by string concatenation. Single comparisons turn a column, an operator
 * and an escaped value into a condition, splitting column names joined by OR or AND into grouped
 * conditions. Media-type filters turn MediaTypes flags into OR-ed equality or LIKE tests, with a
 * NOT branch and a 1=2 fallback that matches nothing. The paging helpers wrap a SELECT in three
 * nested TOP queries that sort forward, backward and forward again to cut out one page, reusing an
 * existing ORDER BY as tiebreakers.
 */
using System.Collections.Generic;
using System.Data.Odbc;
using System.Text;
using Evtaria.Common.Definitions;

namespace Evtaria.Database
{
    #region Enums

    /// <summary>
    /// The LIKE forms (5 to 7) always quote the value, whatever the data type.
    /// </summary>
    public enum CompareType 
	{
		Equals				    = 0, 
		EqualsOrLowerThan		= 1, 
		EqualsOrHigherThan      = 2, 
		LowerThan               = 3, 
		HigherThan              = 4,
		TextStartsWith          = 5,
		TextEndsWith            = 6,
		TextContains            = 7
	}

	/// <summary>
	/// Db field compare type.
	/// </summary>
	public enum DBFieldDataType 
	{
		/// <summary>
		/// Text and Date values are quoted in comparisons; Number and MsgType go in unquoted.
		/// </summary>
		Text	= 0,
		Date	= 1,
		Number  = 2,
		MsgType = 3
	}

	#endregion

	/// <summary>
	/// Provides helper functions for SQL queries.
	/// </summary>
	public class QueryCreationHelper
	{
		public QueryCreationHelper()
		{
		}

		/// <summary>
		/// Creates a single sql where clause part without the NOT operator.
		/// </summary>
		/// <param name="dataType"></param>
		/// <param name="compareType"></param>
		/// <param name="strColumnName"></param>
		/// <param name="strValue"></param>
		/// <returns></returns>
		public static string CreateSingleWherePart(DBFieldDataType dataType, CompareType compareType, 
			string strColumnName, string strValue)
		{
			// Allow OR clauses like: ClientID=1 OR ClientID=3
			// Note: A ClientID_NOT=1 OR ClientID_NOT=3 gets translatet into NOT(ClientID=1 OR ClientID=3)
			//       -> linked via AND to the other filter parts
			if (strColumnName.Contains(" OR "))
			{
				// OR is checked first, so "A AND B OR C" splits into "A AND B" and "C", and the
				// first part recurses into the AND branch. For example, ("ClientID OR OwnerID",
				// Number, Equals, "5") gives "(ClientID=5 OR OwnerID=5)".
				var strColumnParts = strColumnName.Split(new string[] { " OR " }, System.StringSplitOptions.RemoveEmptyEntries);
				string strOrFilter = string.Empty; 
				foreach (string strColumnPart in strColumnParts)
				{
					if (strOrFilter != string.Empty)
					{
						strOrFilter += " OR ";
					}
					strOrFilter += CreateSingleWherePart(dataType, compareType, strColumnPart, strValue);
				}
				return "(" + strOrFilter + ")";
			}

			// Same as a OR filter with "AND" instead
			if (strColumnName.Contains(" AND "))
			{
				var strColumnParts = strColumnName.Split(new string[] { " AND " }, System.StringSplitOptions.RemoveEmptyEntries);
				string strAndFilter = string.Empty;
				foreach (string strColumnPart in strColumnParts)
				{
					if (strAndFilter != string.Empty)
					{
						strAndFilter += " AND ";
					}
					strAndFilter += CreateSingleWherePart(dataType, compareType, strColumnPart, strValue);
				}
				return "(" + strAndFilter + ")";
			}

			// Only the value goes through ValidateInput; the column name is inserted as given.
			string strSqlQuoteChar = "";

			if (dataType == DBFieldDataType.Text || dataType == DBFieldDataType.Date)
			{
				strSqlQuoteChar = "'";
			}

			// Each value is escaped with ValidateInput. For example, (Text, LowerThan, "Name",
			// "O'B") gives "Name<'O''B'".
			switch (compareType)
			{
				case CompareType.Equals:
			    return strColumnName + "=" + strSqlQuoteChar + DatabaseHelper.ValidateInput(strValue) + strSqlQuoteChar;
				case CompareType.EqualsOrHigherThan: 
			    return strColumnName + ">=" + strSqlQuoteChar + DatabaseHelper.ValidateInput(strValue) + strSqlQuoteChar;
				case CompareType.EqualsOrLowerThan: 
				return strColumnName + "<=" + strSqlQuoteChar + DatabaseHelper.ValidateInput(strValue) + strSqlQuoteChar;
				case CompareType.HigherThan: 
					return strColumnName + ">" + strSqlQuoteChar + DatabaseHelper.ValidateInput(strValue) + strSqlQuoteChar;
				case CompareType.LowerThan: 
					return strColumnName + "<" + strSqlQuoteChar + DatabaseHelper.ValidateInput(strValue) + strSqlQuoteChar;
				case CompareType.TextContains: 
					// LIKE wildcards inside the value (% and _) are passed through unescaped and
					// still act as wildcards.
					return strColumnName + " LIKE '%" + DatabaseHelper.ValidateInput(strValue) + "%'";
				case CompareType.TextStartsWith: 
					return strColumnName + " LIKE '" +  DatabaseHelper.ValidateInput(strValue) + "%'";
				case CompareType.TextEndsWith: 
					return strColumnName + " LIKE '%" + DatabaseHelper.ValidateInput(strValue) + "'";
			}
			// Reached only for a CompareType outside the listed members, giving an empty fragment.
			return "";
		}

		/// <summary>
		/// Creates a sql where clause in the form of:
		///	
		///		(messageType='value 1' OR messageType='value 2' OR ...)
		/// </summary>
		/// <param name="strMediaTypeColumnName"></param>
		/// <param name="mediaTypes"></param>
		/// <param name="mediaTypesAll">all mediatypes that are selected</param>
		/// <returns></returns>
		public static string CreateMediaTypeWherePart(string strMediaTypeColumnName, 
			MediaType.MediaTypes mediaTypes, MediaType.MediaTypes mediaTypesAll)
		{
			// With the Not flag, the result matches the chosen types OR anything outside all
			// selected types. Neither recursive call carries Not, so the recursion stops after one
			// level.
			if ((mediaTypes & MediaType.MediaTypes.Not) == MediaType.MediaTypes.Not)
			{
				string strNot = CreateMediaTypeWherePart(strMediaTypeColumnName, 
					mediaTypesAll& ~MediaType.MediaTypes.Not, mediaTypesAll);
				if (strNot != string.Empty)
					strNot = "NOT (" + strNot + ")";
				string strNorm = CreateMediaTypeWherePart(strMediaTypeColumnName,
					mediaTypes & ~MediaType.MediaTypes.Not, mediaTypesAll);
				// The non-Not path never returns empty (it falls back to 1=2), so in practice both
				// parts are present and joined.
				if (strNot == string.Empty)
					return strNorm;
				if (strNorm == string.Empty)
					return strNot;


				return "(" + strNorm + " OR " + strNot + ")";
			}

			bool bAnd = false;
			string strWhere = "";
			// Walks every defined enum value and keeps those whose bits are all contained in
			// mediaTypes; Unknown is skipped.
			foreach (MediaType.MediaTypes mediaType in System.Enum.GetValues(typeof(MediaType.MediaTypes)))
			{
				if (mediaType != MediaType.MediaTypes.Unknown
					&& (mediaType & mediaTypes) == mediaType)
				{
					if (strWhere.Length > 0)
					{
						bAnd = true;
						strWhere += " OR ";
					}

					strWhere += strMediaTypeColumnName + "='" + MediaType.MediaTypesToString(mediaType) + "'";
				}
			}

			// Parentheses are added only when two or more terms were joined, so a single match
			// comes back bare, as in "MSGTYPE='x'".
			if (bAnd)
				strWhere = "(" + strWhere + ")";

			// No matching type yields 1=2, a condition that is always false, so an empty selection
			// filters out every row.
			if (strWhere.Length == 0)
				strWhere = "1=2";

			return strWhere;
		}

		/// <summary>
		/// ServiceAddr isn't just a service but it includes also sent message types.
		/// </summary>
		/// <param name="strServiceAddressColumnName"></param>
		/// <param name="mediaTypes"></param>
		/// <param name="mediaTypesAll">all mediatypes that are selected</param>
		/// <returns></returns>
		public static string CreateMediaTypeWherePart(string strServiceAddressColumnName, 
			MediaType.MediaTypes mediaTypes, MediaType.MediaTypes mediaTypesAll
			, Dictionary<string, MediaType.MediaTypes> dictModuleAddrToMedia
            )
		{
			// Same Not handling as the other overload, with the module dictionary passed through
			// both recursive calls.
			if ((mediaTypes & MediaType.MediaTypes.Not) == MediaType.MediaTypes.Not)
			{
				string strNot = CreateMediaTypeWherePart(strServiceAddressColumnName, 
					mediaTypesAll& ~MediaType.MediaTypes.Not, mediaTypesAll, dictModuleAddrToMedia);
				if (strNot != string.Empty)
					strNot = "NOT (" + strNot + ")";
				string strNorm = CreateMediaTypeWherePart(strServiceAddressColumnName,
					mediaTypes & ~MediaType.MediaTypes.Not, mediaTypesAll, dictModuleAddrToMedia);
				if (strNot == string.Empty)
					return strNorm;
				if (strNorm == string.Empty)
					return strNot;


				return "(" + strNorm + " OR " + strNot + ")";
			}

			string strColumn = "";
			bool bAnd = false;

			if (dictModuleAddrToMedia != null)
			{
				foreach (string strModule in dictModuleAddrToMedia.Keys)
				{
                    MediaType.MediaTypes addrMediaType = dictModuleAddrToMedia[strModule];
					// A module is included when its media flags share any bit with the requested
					// types. Its address is matched as a prefix through LIKE 'module%'.
					bool bIfFilter = ((int)(addrMediaType & mediaTypes) > 0);
					if (bIfFilter)
					{
						string strModuleColumnPart = strServiceAddressColumnName + " LIKE '" + DatabaseHelper.ValidateInput(strModule) + "%'";

						//message type colum contains certain values only if an attachment containing html exists
						if ((((int)addrMediaType & (int)(Attachments.MediaFormat.Html | Attachments.MediaFormat.PlainText))
							== (int)(Attachments.MediaFormat.Html | Attachments.MediaFormat.PlainText))
							&& (((int)mediaTypes & (int)(Attachments.MediaFormat.Html | Attachments.MediaFormat.PlainText))
								!= (int)(Attachments.MediaFormat.Html | Attachments.MediaFormat.PlainText)))
						{
							// Applies only when the module covers both the Html and PlainText
							// format bits but the request does not ask for both. A request with
							// Html keeps rows with non-empty ATTACHMENTS; otherwise only rows with
							// datalength 0 are kept.
							strModuleColumnPart = "(" + strModuleColumnPart + " AND "
								+ "datalength(ATTACHMENTS)" + (((int)mediaTypes & (int)Attachments.MediaFormat.Html) > 0 ? ">" : "=") + " 0)";						
						}

						if (strColumn.Length > 0)
						{
							bAnd = true;
							strColumn += " OR ";
						}

						strColumn += strModuleColumnPart;
					}
				}
			}

			// Only Fax, Email, Sms, VTS and IM bits produce an exact match on the routing service
			// address for that type.
			foreach (MediaType.MediaTypes mediaType in System.Enum.GetValues(typeof(MediaType.MediaTypes)))
			{
				if ((((mediaType & mediaTypes) 
					& (MediaType.MediaTypes.Fax | MediaType.MediaTypes.Email | MediaType.MediaTypes.Sms | MediaType.MediaTypes.VTS | MediaType.MediaTypes.IM)) > 0))
				{
					string strMessageServiceAddress = 
						MediaType.GetRoutingService(mediaType, null);

					string strModuleColumnPart = strServiceAddressColumnName + "='" + strMessageServiceAddress + "'";
					
					if (strColumn.Length > 0)
					{
						bAnd = true;
						strColumn += " OR ";
					}

					strColumn += strModuleColumnPart;
				}
			}
			
			if (bAnd)
				strColumn = "(" + strColumn + ")";

			// Unlike the other overload, an Unknown request with no matches returns an empty
			// string, which lets the Not branch drop that side.
			if (strColumn.Length == 0 && mediaTypes != MediaType.MediaTypes.Unknown)
				strColumn = "1=2";

			return strColumn;
		}

        #region Paging

        /// <summary>
        /// Adds a paging to a select query.
        /// </summary>
        /// <param name="commandSelect"></param>
        /// <param name="strOrderByColumn"></param>
        /// <param name="bAsc"></param>
        /// <param name="nStartIndex"></param>
        /// <param name="nMaxItems"></param>
        /// <param name="nNumItems"></param>
        /// <returns></returns>
        public static OdbcCommand AddPagingToQuery(OdbcCommand commandSelect, string strOrderByColumn, bool bAsc, int nStartIndex, int nMaxItems, int nNumItems)
		{
			// When the start lies past the last item, the caller's command comes back unchanged
			// rather than as a copy, because the string overload would return an empty text.
			if (nStartIndex >= nNumItems)
				return commandSelect;

            // Cloned so the caller's command keeps its original text and parameters.
            OdbcCommand result = OdbcCommandExtension.Clone(commandSelect);
			result.CommandText = AddPagingToQuery(commandSelect.CommandText, strOrderByColumn, bAsc, nStartIndex, nMaxItems, nNumItems);
			return result;
		}

		/// <summary>
		/// Adds a paging to a select query.
		/// </summary>
		/// <param name="strSelect"></param>
		/// <param name="strOrderByColumn"></param>
		/// <param name="bAsc"></param>
		/// <param name="nStartIndex"></param>
		/// <param name="nMaxItems"></param>
		/// <param name="nNumItems"></param>
		/// <returns></returns>
		public static string AddPagingToQuery(string strSelect, string strOrderByColumn, bool bAsc, int nStartIndex, int nMaxItems, int nNumItems)
		{
			// An empty string here means there is no page to fetch.
			if (nStartIndex >= nNumItems)
				return "";
			if (nStartIndex < 0)
				nStartIndex = 0;
			// Clamps the page to the remaining items. Start 20, max 10 and total 25 give max 5; a
			// max of 0 or less takes everything from the start onward.
			if (nMaxItems <= 0 || nStartIndex + nMaxItems > nNumItems)
				nMaxItems = nNumItems - nStartIndex;

			// Strips surrounding spaces and semicolons before the SELECT check, so "select ... ;"
			// is accepted.
			strSelect = strSelect.Trim(' ', ';');
			if (!strSelect.StartsWith("select", System.StringComparison.CurrentCultureIgnoreCase))
				throw new System.ArgumentException("The sql statement must start with SELECT", strSelect);

			// The paging column is bracket-quoted for every ORDER BY this method writes.
			string strQuotedOrderByColumn = QuoteIdentifier(strOrderByColumn);
			string strOrder = " ORDER BY " + strQuotedOrderByColumn + (bAsc ? " ASC" : " DESC" );
			// Only the last "order " is considered, and only when no ")" follows it past the first
			// character. That keeps an ORDER BY inside a subquery in place.
			int nIndexOfOrder = strSelect.LastIndexOf("order ", System.StringComparison.CurrentCultureIgnoreCase);
			if (nIndexOfOrder >= 0)
			{
				string strRestOfSelect = strSelect.Substring(nIndexOfOrder + 6);
				if (strRestOfSelect.IndexOf(")", System.StringComparison.CurrentCultureIgnoreCase) <= 0)
				{
					strRestOfSelect = strRestOfSelect.Trim();
					if (strRestOfSelect.StartsWith("by ", System.StringComparison.CurrentCultureIgnoreCase))
					{
						strRestOfSelect = strRestOfSelect.Substring(3);
						string[] arrayColumns = strRestOfSelect.Split(',');
						if (arrayColumns.Length > 0)
						{
							// The original ORDER BY is cut from the statement. Its columns other
							// than the paging column are appended after it as tiebreakers, each
							// keeping its own ASC or DESC.
							strSelect = strSelect.Substring(0, nIndexOfOrder);
							// the first column will be the new order by column
							// plus the original columns minus the ordered column
							foreach (string strColumn in arrayColumns)
							{
								// Compares only the first whitespace-separated token, so "Name
								// DESC" is tested as "Name", both bare and bracketed.
								string strColumnName = strColumn.Trim().Split((char[])null)[0];
								if (!string.Equals(strColumnName, strOrderByColumn, System.StringComparison.OrdinalIgnoreCase)
									&& !string.Equals(strColumnName, strQuotedOrderByColumn, System.StringComparison.OrdinalIgnoreCase))
									strOrder += ", " + strColumn;
							}
						}
					}
				}
			}

			// The middle query sorts opposite to the requested direction, so its TOP picks the
			// last rows of the inner set. The outer query then restores the requested order.
			string strFirstOrder = bAsc ? " DESC" : " ASC";
			string strLastOrder = bAsc ? " ASC" : " DESC";
			StringBuilder strReturn = new StringBuilder(strSelect.Length + strOrder.Length + 10);
			// Ascending example with start 20, max 5 and total 25: the inner TOP 25 sorts forward,
			// the middle TOP 5 sorts backward to take rows 21 to 25, and the outer query sorts
			// forward again.
			strReturn.AppendFormat("SELECT * FROM ( SELECT TOP {0} * FROM ( SELECT TOP {1}",
				nMaxItems, nStartIndex + nMaxItems);
			// Skips the six characters of the leading "select" keyword, so the rest of the
			// statement follows the inner TOP clause.
			strReturn.Append(strSelect, 6, strSelect.Length - 6);
			strReturn.Append(strOrder);
			strReturn.AppendFormat(" ) x ORDER BY {0} {1}) y ORDER BY {0} {2}",
				strQuotedOrderByColumn, strFirstOrder, strLastOrder);
			return strReturn.ToString();
		}

		/// <summary>
		/// Wraps a column name in brackets, doubling any closing bracket it contains.
		/// </summary>
		/// <param name="strName"></param>
		/// <returns></returns>
		private static string QuoteIdentifier(string strName)
		{
			// Null becomes "[]", and "a]b" becomes "[a]]b]".
			return "[" + (strName ?? string.Empty).Replace("]", "]]") + "]";
		}

		#endregion
	}
}
