namespace Evtaria.Common.Text
{   
    using System;
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// A CSVBuilder is a .NET specific implementation of the CSV standard convention
    /// which uses an internal StringBuilder object to append Items to.
    /// 
    /// 
    /// A CSV raw line is composed out of a array of items that are seperated by a
    /// defined seperator (';' by default). If an item value contains the seperator
    /// character or it doesnt allow to put the seperator character inside,
    /// the seperator char has to be escaped using backslashes '\' 
    /// e.g. two items seperated by seperator ';' : (item1)\;(item2)= "item1\;item2"
    /// 
    /// Alternatively, a complete item can be enclosed in quotes
    /// e.g. "Item1;Item2"
    /// 
    /// If the item itself contains quotes, the quote can be escaped in the same way
    /// as the seperator character.
    /// e.g. Item1andHalf\";Item2=
    /// "Item1andHalf\";Item2"
    /// or
    /// Item1andHal\"f\";Item2=
    /// "Item1andHal\"f\";Item2"
    /// 
    /// </summary>
    public class CSVBuilder
    {
        /// <summary>
        /// Output modes for items
        /// </summary>
        public enum QuotesEnclosingModes
        {
            /// <summary>
            /// Output the item as it is
            /// </summary>
            Off = 0,
            /// <summary>
            /// If item is a string, enclose it in quotes
            /// </summary>
            StringItemsOnly = 1,
            /// <summary>
            /// Enclose all items in quotes
            /// </summary>
            AllItems = 2
        };

        /// <summary>
        /// Row state: m_nItemsOfCurrentRow counts items since the last NewLine, m_nRows counts
        /// finished rows, and m_nItemsPerRow is the target width used for padding.
        /// </summary>
        private StringBuilder m_StringBuilder = new StringBuilder();
        private int m_nItemsOfCurrentRow = 0;
        private int m_nRows = 0;
        private int m_nItemsPerRow = 0;
        private bool m_bFillRowWithEmptyValuesOnNewLine = false;
        /// <summary>
        /// Seperator character used 
        /// </summary>
        private string m_strCSVSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;

        private string m_strDefaultItem = string.Empty;
        public string CSVSeparator
        {
            get
            {
                return m_strCSVSeparator;
            }
            set
            {
                m_strCSVSeparator = value;
            }
        }
        /// <summary>
        /// Default item, if nothing was provided on appending items..
        /// </summary>
        public string DefaultItem
        {
            get
            {
                return m_strDefaultItem;
            }
            set
            {
                m_strDefaultItem = value;
            }
        }

        QuotesEnclosingModes m_QuotesEnclosingMode = QuotesEnclosingModes.AllItems;

        /// <summary>
        /// Get or set default QuotesEnclosingMode
        /// </summary>
        public QuotesEnclosingModes DefaultQuotesEnclosingMode
        {
            get
            {
                return m_QuotesEnclosingMode;
            }
            set
            {
                m_QuotesEnclosingMode = value;
            }
        }

        string m_QuotesChar = "\"";

        /// <summary>
        /// Get or set quotes char used in export
        /// </summary>
        public string QuotesChar
        {
            get
            {
                return m_QuotesChar;
            }
            set
            {
                m_QuotesChar = value;
            }
        }

        /// <summary>
        /// Get or set the number of items per row
        /// </summary>
        public int ItemsPerRow
        {
            get
            {
                return m_nItemsPerRow;
            }
            set
            {
                m_nItemsPerRow = value;
            }
        }

        /// <summary>
        /// Get or set whether a row is filled up with default items on a new line
        /// </summary>
        public bool FillRowWithEmptyValuesOnNewLine
        {
            get
            {
                return m_bFillRowWithEmptyValuesOnNewLine;
            }
            set
            {
                m_bFillRowWithEmptyValuesOnNewLine = value;
            }
        }

        /// <summary>
        /// Reset the CSVBuilder object
        /// </summary>
        public void Reset()
        {
            // Only the buffer and the row counters are cleared. Separator, DefaultItem, quote mode
            // and the fill flag keep their values. Because ItemsPerRow goes back to 0, the next
            // first row sets the width again.
            m_StringBuilder = new StringBuilder("");
            m_nItemsOfCurrentRow = 0;
            m_nItemsPerRow = 0;
            m_nRows = 0;
        }


        /// <summary>
        /// 
        /// Example 1 - two items per row and fill row with empty items to have the same amount of items per row
        /// Hint: Call AppendItem(<EmptyValue>) to save the state of the current row!
        /// ----------
        /// AppendItem('Item1');    //saves state and items/row count  => items: 1
        /// AppendItem('Item2');    //saves state                      => items: 2
        /// NewLine();              //has to be called twice, since fillRow==true, so it has to fill the complete row with the set empty items                                      => items: 2
        /// NewLine();              //saves state and wil set items==0 => items: 0
        /// AppendItem('Item3');    //saves state   => items: 1
        /// AppendItem('');         //saves state   => items: 2
        /// Result:
        /// Item1;Item2
        /// Item3;
        /// ----------
        /// 
        /// 
        /// Example 2 - to have the same amount of items per row
        /// 
        /// Hint: Call AppendItem(<EmptyValue>) to save the state of the current row! 
        /// ----------
        /// AppendItem('Item1');    //saves state and items/row count  => items: 1
        /// AppendItem('Item2');    //saves state                      => items: 2
        /// NewLine();              //recognize first row              => items: 2
        /// AppendItem('Item3');    //saves state                      => items: 1
        /// NewLine();              //will ignore it b.c. items==1 < items/row==2   => items: 1
        /// AppendItem('');         //saves state                      => items: 2
        /// Result:
        /// Item1;Item2
        /// Item3;
        /// ----------
        /// </summary>
        public void NewLine()
        {
            // The width is taken from the first row only, and only while ItemsPerRow was never
            // set. If the first row has 3 items, every later row is padded to 3.
            if (m_nItemsPerRow == 0 && m_nRows == 0)
            {
                m_nItemsPerRow = m_nItemsOfCurrentRow;
            }

            if (m_bFillRowWithEmptyValuesOnNewLine)
            {
                // Padding adds only the missing items, from the current count up to the width. A
                // row that is already wider gets nothing added and is not cut. The padding goes
                // through AppendItem(string), so it follows the default quote mode.
                for (int nIndex = m_nItemsOfCurrentRow; nIndex < m_nItemsPerRow; nIndex++)
                {
                    //use Default Item to have a common value for none set items
                    AppendItem(DefaultItem);
                }
            }

            // AppendLine writes Environment.NewLine, so rows end in CRLF on Windows.
            m_StringBuilder.AppendLine();
            m_nItemsOfCurrentRow = 0;
            m_nRows++;
        }

        public void AppendItem(string strValue, bool bEncloseInQuotes)
        {
            //if no item == null .. then use the default item defined, usually empty..
            //this ensures equal items on each line
            if (strValue == null)
            {
                // Null becomes DefaultItem before quoting, so a missing value is still quoted when
                // quoting is on.
                strValue = DefaultItem;
            }

            // The separator is written only in front of the second and later items, so a row never
            // starts or ends with one.
            if (m_nItemsOfCurrentRow > 0)
            {
                m_StringBuilder.Append(CSVSeparator);
            }

            if(bEncloseInQuotes)
            {
                //if string is to be encoded into quotes, internal quotes have to be escaped.
                strValue = "\"" + strValue.Replace("\"", "\"\"") + "\"";
            }

            m_StringBuilder.Append(strValue);

            m_nItemsOfCurrentRow++;
        }

        /// <summary>
        /// Same as AppendItem(string item) or AppendItem(string item, bool encloseInQuotes = false)
        /// 
        /// In addition to AppendItem(string item) this function is strongly typed
        /// and a string can be passed as nullable. So also birthdate parameters that might be null can be passed.
        /// If passed nullable is null, the the defaultValue (set in Item.DefaultValue) is returned..
        /// </summary>
        /// <param name="strValue"></param>
        public void AppendItem(string strValue)
        {
            // String items are quoted in both StringItemsOnly and AllItems mode. The typed
            // overloads below quote only in AllItems.
            AppendItem(strValue, (DefaultQuotesEnclosingMode != QuotesEnclosingModes.Off) ? true : false);
        }

        public override string ToString()
        {
            return m_StringBuilder.ToString();
        }

        public void AppendItems(string[] aItems)
        {
            // Each element goes through the string overload, so null elements become DefaultItem.
            // A null array throws.
            foreach (string strItem in aItems)
            {
                AppendItem(strItem);
            }
        }

        /// <summary>
        /// Same as AppendItem(string item) or AppendItem(string item, bool encloseInQuotes = false)
        /// 
        /// In addition to AppendItem(string item) this function is strongly typed
        /// and a int can be passed as nullable. So also int parameters that might be null can be passed.
        /// If passed nullable is null, the the defaultValue (set in Item.DefaultValue) is returned..
        /// </summary>
        /// <param name="strValue"></param>
        public void AppendItem(int? nItem)
        {
            // Null is replaced by DefaultItem. The number itself is formatted with the current
            // culture.
            AppendItem(nItem.HasValue ? nItem.Value.ToString() : DefaultItem, (DefaultQuotesEnclosingMode == QuotesEnclosingModes.AllItems) ? true : false);
        }

        /// <summary>
        /// Same as AppendItem(string item) or AppendItem(string item, bool encloseInQuotes = false)
        /// </summary>
        /// <param name="strValue"></param>
        public void AppendItem(int nItem)
        {
            AppendItem(nItem.ToString(), (DefaultQuotesEnclosingMode == QuotesEnclosingModes.AllItems) ? true : false);
        }

        /// <summary>
        /// Same as AppendItem(string item) or AppendItem(string item, bool encloseInQuotes = false)
        /// 
        /// In addition to AppendItem(string item) this function is strongly typed
        /// and a double can be passed as nullable. So also double parameters that might be null can be passed.
        /// If passed nullable is null, the the defaultValue (set in Item.DefaultValue) is returned..
        /// </summary>
        /// <param name="strValue"></param>
        public void AppendItem(double? fValue, string strFormat)
        {
            // Invariant culture keeps '.' as the decimal mark. This matters because the separator
            // may come from a culture that uses ','. For example, 1.5 with "0.00" gives 1.50.
            AppendItem(fValue.HasValue ? fValue.Value.ToString(strFormat, CultureInfo.InvariantCulture) : DefaultItem, (DefaultQuotesEnclosingMode == QuotesEnclosingModes.AllItems) ? true : false);
        }

        /// <summary>
        /// Same as AppendItem(string item) or AppendItem(string item, bool encloseInQuotes = false)
        /// </summary>
        /// <param name="strValue"></param>
        public void AppendItem(double fValue, string strFormat)
        {
            AppendItem(fValue.ToString(strFormat, CultureInfo.InvariantCulture), (DefaultQuotesEnclosingMode == QuotesEnclosingModes.AllItems) ? true : false);
        }

        /// <summary>
        /// Same as AppendItem(string item) or AppendItem(string item, bool encloseInQuotes = false)
        /// 
        /// In addition to AppendItem(string item) this function is strongly typed
        /// and a DateTime can be passed as nullable. So also DateTime parameters that might be null can be passed.
        /// If passed nullable is null, the the defaultValue (set in Item.DefaultValue) is returned..
        /// </summary>
        /// <param name="strValue"></param>
        public void AppendItem(DateTime? dtTimestamp, string strFormat)
        {
            // Dates use the current culture for names and separators. Only strFormat is fixed by
            // the caller.
            AppendItem(dtTimestamp.HasValue ? dtTimestamp.Value.ToString(strFormat) : DefaultItem, 
                (DefaultQuotesEnclosingMode == QuotesEnclosingModes.AllItems) ? true : false);
        }

        /// <summary>
        /// Same as AppendItem(string item) or AppendItem(string item, bool encloseInQuotes = false)
        /// </summary>
        /// <param name="strValue"></param>
        public void AppendItem(DateTime dtTimestamp, string strFormat)
        {
            AppendItem(dtTimestamp.ToString(strFormat),
                (DefaultQuotesEnclosingMode == QuotesEnclosingModes.AllItems) ? true : false);
        }
    }
}
