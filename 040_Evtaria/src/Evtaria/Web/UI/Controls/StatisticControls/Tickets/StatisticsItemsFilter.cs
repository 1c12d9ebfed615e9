/*
 * Serves as the base for the statistic series filters: it owns a checkbox list control, the ticket
 * table adapters and a TicketConverter, and turns the chosen checkbox IDs into a SQL WHERE
 * fragment. A derived filter supplies SeriesType, DBColumn and UseQuotesForDBValues and fills the
 * list through AddFilterItem. CreateWhereComparePart then joins one comparison per ID with OR. It
 * branches on destination series, on the literal ID NULL, and on whether values are quoted strings
 * or parsed integers. Each quoted value goes through ValidateInput first.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.UI.WebControls;
using Telerik.WebControls;

using Evtaria.Common;

using Evtaria.AppLogic;

using Evtaria.Web.UI;

using EAPortal.Data.MMEATableAdapters;
using AlertTypes = Evtaria.Common.Definitions.EnterpriseAlert.AlertTypes;

namespace Evtaria.Web.UI.Controls.StatisticControls.Tickets
{
    /// <summary>
    /// Stellt Addeimensionen für die Statistik zur Verfügung
    /// </summary>
    public abstract class StatisticsItemsFilter : IStatisticFilter
    {
        /// <summary>
        /// AddFilterItem cuts item labels to this many characters; the tooltip argument is passed
        /// on without cutting.
        /// </summary>
        protected const int MAX_TEXT_LENGTH_FILTER_ITEM = 17;

        /// <summary>
        /// The icon URLs are relative, so they resolve against the location of the rendering page;
        /// several constants point to the same file.
        /// </summary>
        protected const string IMAGE_URL_FILTER_PRIORITY = "../images/signal_flag_checkered.png";

        protected const string IMAGE_URL_FILTER_FINAL_STATE = "../images/Ticket_Messages/form.png";

        protected const string IMAGE_URL_FILTER_ALERT_RULE = "../images/Filter.gif";

        protected const string IMAGE_URL_FILTER_DESTINATION = "../images/users_family.gif";

        protected const string IMAGE_URL_FILTER_MEDIA_TYPE = "../images/Media/note_plain.png";


        protected const string IMAGE_URL_FILTER_FINAL_MSG_STATE = "../images/Ticket_Messages/form.png";

        protected const string IMAGE_URL_FILTER_FINAL_MSG_DESTINATION = "../images/UserOnline.gif";


        protected const string IMAGE_URL_FILTER_SENDING_MEDIUM = "../images/Media/note_plain.png";


        protected const string IMAGE_URL_FILTER_REPLY_MEDIUM = "../images/Media/note_plain.png";


        protected const string IMAGE_URL_FILTER_ESCALATION_CHAIN = "../images/users_into.png";

        protected const string IMAGE_URL_FILTER_GROUP = "../images/users3.png";

        protected const string IMAGE_URL_FILTER_TEAM = "../images/users_16.png";

       
        protected const string IMAGE_URL_FILTER_ITEM_NO_REPLY = "../images/Ticket_Messages/form_bullet.png";


        /// <summary>
        /// Each filter instance creates its own converter and adapters in the constructor; here the
        /// converter only shortens item labels.
        /// </summary>
        protected TicketConverter m_TicketConverter;

        protected TicketsTableAdapter m_TicketsTableAdapter;

        protected MMTICKETMESSAGESTableAdapter m_TicketsMsgsTableAdapter;


        /// <summary>
        /// Held once but exposed twice, through FilterControl and ItemsFilterControl, so both
        /// always return this same instance.
        /// </summary>
        protected StatisticsItemsFilterControl m_ItemsFilterControl;

        /// <summary>
        /// The base constructor reads this, so a derived override runs before the derived
        /// constructor body and must not depend on fields that body sets; it also selects the
        /// destination branch in CreateWhereComparePart.
        /// </summary>
        public abstract StatisticSeriesType SeriesType { get; }


        /// <summary>
        /// Concatenated into the SQL fragment as it stands, so it has to be a plain column name.
        /// </summary>
        public abstract string DBColumn { get; }


        /// <summary>
        /// True compares against quoted, escaped strings; false parses each ID as a 64-bit integer
        /// and writes it unquoted.
        /// </summary>
        public abstract bool UseQuotesForDBValues { get; }


        #region Constructor
        public StatisticsItemsFilter()
        {
            m_TicketConverter = new TicketConverter();

            m_TicketsTableAdapter = new TicketsTableAdapter();
            m_TicketsMsgsTableAdapter = new MMTICKETMESSAGESTableAdapter();

            // Must be created before the lines below, since FilterControl returns this field and
            // would otherwise yield null.
            m_ItemsFilterControl = new StatisticsItemsFilterControl();

            // The control ID is the enum name of the series type, for example Medium for a media
            // filter.
            FilterControl.ID = SeriesType.ToString();
            // Starts hidden; a caller has to set Visible for the control to show.
            FilterControl.Visible = false;
        }
        #endregion


        #region FilterControl
        /// <summary>
        /// Setzt einen neuen Filter
        /// </summary>
        /// <param name="strID"></param>
        /// <param name="strText"></param>
        /// <param name="strToolTip"></param>
        /// <param name="bChecked"></param>
        /// <param name="img"></param>
        protected void AddFilterItem(string strID, string strText, string strToolTip, bool bChecked, Image img)
        {
            // alles nicht fett
            ItemsFilterControl.FilterItems.CssClassLabel = "styleDefaultLabel";

            // The label is shortened through the converter while the tooltip stays whole; the CSS
            // class set just before applies to the whole list, not only to this item.
            ItemsFilterControl.FilterItems.AddCheckBox(strID, m_TicketConverter.CutText(strText, MAX_TEXT_LENGTH_FILTER_ITEM),
                                                strToolTip, bChecked, img);
        }

        public StatisticsFilterControl FilterControl
        {
            get { return m_ItemsFilterControl; }
        }

        public StatisticsItemsFilterControl ItemsFilterControl
        {
            get { return m_ItemsFilterControl; }
        }
        #endregion

        /// <summary>
        /// Liefert den Teil des SQl-Statements, der zum Vergleich gebraucht wird (zB Priority='JITTER' OR Priority='NORMAL')
        /// </summary>
        /// <param name="bUseInitialValues">true den unveränderten Filter liefern (bei BusinessCaseWizardSelectFilterPage)</param>
        /// <returns>SQL-Vergleich</returns>
        public string CreateWhereComparePart(bool bUseInitialValues)
        {
            string[] arrIDs = null;

            // With initial values every checkbox ID counts, checked or not, and the visibility
            // test is skipped, giving the unchanged filter.
            if (bUseInitialValues)
            {
                arrIDs = ItemsFilterControl.FilterItems.GetCheckBoxIDs();
            }
            else
            {
                // Filter aktiv?
                if (ItemsFilterControl.FilterItems.Visible == false)
                    return null;

                // Only checked boxes take part; a hidden item list has already returned null, so
                // the filter then adds no clause.
                arrIDs = ItemsFilterControl.FilterItems.GetCheckedCheckBoxIDs();
            }


            // Programmfehler?
            if (arrIDs == null)
            {
                // A missing ID array also gives null, the same result as a hidden list.
                return null;
            }


            // Built term by term; OR goes only between terms, never before the first, and there
            // are no outer parentheses, so a caller joining it with AND must wrap it.
            string strReturnValue = "";


            // Zusammenbau des dynamischen SQL-Strings

            // Jedes einzelne ID (Bsp.: Priority "NONE") muss in der DB-Tabelle vorhanden sein (Bsp. "PRIORITY")
            foreach (string strID in arrIDs)
            {
                // The total entry is no database value and yields no term; if it is the only
                // checked ID the string stays empty and the method ends with 1=2.
                if (strID == "ID_SERIES_TOTAL")
                {
                    // Verzicht auf Aggregierung der Datenserie...
                    continue;
                }

                // Wenn Wert vorhanden, dann OR einfügen, Bsp.: Priority='JITTER'
                if (strReturnValue.Length > 0)
                    strReturnValue += " OR ";



                if (SeriesType == StatisticSeriesType.Destination)
                {
                    string strDestination="";

                    // The ID starts with the numeric alert type and the rest after the first
                    // character is the destination; a user prefix admits only the user type, a
                    // team or group prefix also the STeam or SGroup type.
                    if (strID.StartsWith(((int)AlertTypes.User).ToString()))
                        strDestination= "TYPE=" + ((int)AlertTypes.User).ToString();
                    else if (strID.StartsWith(((int)AlertTypes.Team).ToString()))
                        strDestination = "TYPE=" + ((int)AlertTypes.Team).ToString() +
                            " OR TYPE=" + ((int)AlertTypes.STeam).ToString();
                    else if (strID.StartsWith(((int)AlertTypes.Group).ToString()))
                        strDestination = "TYPE=" + ((int)AlertTypes.Group).ToString() +
                            " OR TYPE=" + ((int)AlertTypes.SGroup).ToString();



                    // Hinzufügen des DestinationIDs ( Bsp.: Type=1)
                    if (strID.Length > 1)
                    {
                        // Bsp.: ... AND DestinationId=0
                        strDestination = "((" + strDestination +
                            ") AND DESTINATION='" + ValidateInput(strID.Substring(1).Replace("-quot-", "'")) + "')";
                    }

                    // For a team ID followed by abc the term is ((TYPE=<Team> OR TYPE=<STeam>) AND
                    // DESTINATION='abc'); a -quot- marker in the ID is turned back into an
                    // apostrophe before escaping doubles it.
                    strReturnValue += strDestination;
                }
                // Value IS NULL (Bsp. PRIORITY IS NULL)
                else if (strID == "NULL")
                {
                    // The literal ID NULL becomes an IS NULL test, because an equality comparison
                    // never matches NULL in SQL.
                    strReturnValue += DBColumn + " IS NULL";
                }
                // Bsp.: Priority='JITTER'
                else if (UseQuotesForDBValues)
                {
                    // Example: the ID it's gives DBColumn='it''s' once ValidateInput has doubled
                    // the apostrophe.
                    strReturnValue += DBColumn + "='" + ValidateInput(strID) + "'";
                }
                // Bsp.: TicketStatusID=5
                else
                {
                    long lValue;
                    // Example: ID 5 gives DBColumn=5, formatted with the invariant culture. An ID
                    // that does not parse gives the always-false term 1=2, which matches nothing
                    // while the other OR terms still apply.
                    if (long.TryParse(strID, NumberStyles.Integer, CultureInfo.InvariantCulture, out lValue))
                        strReturnValue += DBColumn + "=" + lValue.ToString(CultureInfo.InvariantCulture);
                    else
                        strReturnValue += "1=2";
                }
            }

            // When no usable ID was checked, the result is 1=2 instead of an empty string, so the
            // statement stays valid and selects no rows.
            if (strReturnValue == string.Empty)
                return "1=2";

            return strReturnValue;
        }


        /// <summary>
        /// Überprüft den übergebenen String auf unerlaubte Zeichen
        /// </summary>
        /// <param name="strInput">zu überprüfender String</param>
        /// <returns>bereinigter String ohne unerlaubte Zeichen</returns>
        private static string ValidateInput(string strInput)
        {
            // Empty input comes back as an empty string.
            string strOutput = "";

            // Apostrophes are doubled first, then every -- is removed; for example a'b--c becomes
            // a''bc.
            if (strInput.Length > 0)
            {
                // ' ersetzen
                strOutput = strInput.Replace("'", "''");
                // alle -- entfernen
                strOutput = strOutput.Replace("--", "");
            }

            return strOutput;
        }
    }
}
