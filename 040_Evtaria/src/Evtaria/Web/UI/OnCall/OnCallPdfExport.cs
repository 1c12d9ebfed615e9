/*
 * Builds a landscape A4 PDF on-call planner for one plan, covering either a whole year or the
 * months up to a chosen month. CreatePDF loads the plan's users, merges rotation shifts into each
 * user's own shifts, then calls AddMonthSection once per month from January. Each call computes a
 * per-day duty letter for every user and accumulates monthly and running totals on the user
 * objects. Only the rendered months add tables, legends, time info and duty counts to the shared
 * MigraDoc section, and the full-year run ends with a per-user duty summary. TimezoneDisplay and
 * DutySummaries are instance state reset by each CreatePDF call, so the private helpers only work
 * inside that call.
 */
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;
using MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes;
using PdfSharpCore.Pdf;
using PdfSharpCore.Utils;
using SixLabors.ImageSharp.PixelFormats;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using PDFTextStyle = System.Drawing.FontStyle;

using Evtaria.Common.Definitions;
using Evtaria.DataAccess.EA.OnCall;
using Evtaria.Models;
using Evtaria.Models.OnCall;
using Evtaria.Models.Profiles;

namespace Evtaria.Web.UI.OnCall
{
    public class OnCallPdfExport
    {
        /// <summary>
        /// Width in points used for full-width tables such as the legend and the header/footer row;
        /// the duty summary columns add up to the same 770 (150 + 12 × 47.5 + 50).
        /// </summary>
        private const int PAGE_WIDTH_PX = 770;

        /// <summary>
        /// Order in which contact lines are listed under a user's name; the site-less VTS entry
        /// only matches addresses whose site is also empty, so it does not repeat the Work, Mobile
        /// or Home numbers.
        /// </summary>
        public static readonly MediaType[] CONTACT_MEDIA_CHAIN_DEFAULT = new MediaType[]
        {
           new MediaType(MediaType.MediaTypes.Sms),
           new MediaType(MediaType.MediaTypes.VTS, "Work"),
           new MediaType(MediaType.MediaTypes.VTS, "Mobile"),
           new MediaType(MediaType.MediaTypes.VTS, "Home"),
           new MediaType(MediaType.MediaTypes.IM),
           new MediaType(MediaType.MediaTypes.Fax),
           new MediaType(MediaType.MediaTypes.Pager),
           new MediaType(MediaType.MediaTypes.VTS),
           new MediaType(MediaType.MediaTypes.Email),
        };
        /// <summary>
        /// Font families tried in order by GetFont.
        /// </summary>
        public static readonly string[] FONT_CHAIN_DEFAULT = new string[]
        {
           "Segoe UI", "Tahoma", "Verdana",
        };

        /// <summary>
        /// Preferred font families; the constructor starts with the shared default array.
        /// </summary>
        public string[] FontChain { get; set; }
        /// <summary>
        /// Media types, with optional site, that FormatContact prints, in this order.
        /// </summary>
        public MediaType[] ContactMediaChain { get; set; }

        public OnCallPdfExport()
        {
            this.FontChain = FONT_CHAIN_DEFAULT;
            this.ContactMediaChain = CONTACT_MEDIA_CHAIN_DEFAULT;
        }

        /// <summary>
        /// Shorthand for a regular, non-bold font of the given size.
        /// </summary>
        private Font GetFont(int nSize) { return this.GetFont(nSize, false); }

        /// <summary>
        /// Tries each family in FontChain and keeps the first font whose IsNull() is false; with an
        /// empty chain the unnamed Font created first is returned, still with the bold flag
        /// applied.
        /// </summary>
        private Font GetFont(int nSize, bool bBold)
        {
            Font font = new Font();
            foreach(string strFont in this.FontChain)
            {
                font = new Font(strFont, nSize);
                if (!font.IsNull())
                    break;
            }
            font.Bold = bBold;
            return font;
        }
        /// <summary>
        /// Time zone label shown next to the on-call times heading; set by CreatePDF and read by
        /// AddHeader and AddMonthSection.
        /// </summary>
        private String TimezoneDisplay { get; set; }

        /// <summary>
        /// Result of CreatePDF: the rendered PdfDocument plus the three title parts, which callers
        /// can reuse, for example for a file name.
        /// </summary>
        public class CreatePDFInfo
        {
            public PdfDocument Document { get; set; }
            public string TitlePart1 { get; set; }
            public string TitlePart2 { get; set; }
            public string TitlePart3 { get; set; }
        }

        /// <summary>
        /// TEST METHOD
        /// </summary>
        public void Test()
        {
            // Renders April 2013 of plan 1 in UTC and discards the result.
            this.CreatePDF(1, 2013, 4, "UTC");
        }

        /// <summary>
        /// Builds the multi-line text for a user's name cell: the name cut to 22 characters, then
        /// one labeled line per media type in ContactMediaChain for which the user has a non-empty
        /// address.
        /// </summary>
        private String FormatContact(OnCallUserInfo user)
        {
            StringBuilder strContact = new StringBuilder(CutText(user.Name, 22));
            strContact.AppendLine();
            foreach (MediaType media in this.ContactMediaChain)
            {
                ContactAddressInfo contact = null;
                // SMS is matched by type only, ignoring the site; SingleOrDefault throws if the
                // user has two non-empty SMS addresses.
                if (media.Type == MediaType.MediaTypes.Sms)
                {
                    // only one address for SMS and Mobile
                    contact = user.Contact.Addresses.SingleOrDefault(a => a.MediaType == MediaType.MediaTypesToString(MediaType.MediaTypes.Sms) && !String.IsNullOrEmpty(a.Address));
                }
                else
                {
                    // Other types must match both type and site, where two empty sites count as
                    // equal; again more than one match makes SingleOrDefault throw.
                    contact = user.Contact.Addresses.SingleOrDefault(a =>
                    {
                        if (a.MediaType == MediaType.MediaTypesToString(media.Type))
                            if (a.Site == media.Site || (String.IsNullOrEmpty(a.Site) && String.IsNullOrEmpty(media.Site)))
                                return !String.IsNullOrEmpty(a.Address);
                        return false;
                    });
                }
                if (contact != null)
                {
                    // The label comes from the address's own media type and site, so a VTS address
                    // with an unknown or empty site is labeled as a work phone.
                    String name = GetContactMediaName(MediaType.MediaTypesFromString(contact.MediaType), contact.Site);
                    if (!String.IsNullOrEmpty(name))
                        strContact.Append(name + ": ");

                    // Wraps the address into 21-character lines to fit the name column. Example: a
                    // 30-character address gives one 21-character line (j = 0), then j = 21 fails
                    // 42 < 30 and the remaining 9 characters go on a second line.
                    int j = 0, l = contact.Address.Length;
                    for (; j + 21 < l; j += 21)
                        strContact.AppendLine(contact.Address.Substring(j, 21));
                    if (j < l)
                        strContact.AppendLine(contact.Address.Substring(j));
                }
            }
            return strContact.ToString();
        }

        /// <summary>
        /// Shortens text longer than nMaxlength to exactly nMaxlength characters ending in "...";
        /// for example a 25-character name with limit 22 becomes its first 19 characters plus
        /// "...".
        /// </summary>
        private String CutText(String strText, int nMaxlength)
        {
            if (strText.Length <= nMaxlength)
                return strText;
            return strText.Substring(0, nMaxlength - 3) + "...";
        }

        /// <summary>
        /// Maps a media type and site to the localized label printed before a contact address;
        /// types without a case get an empty label, and FormatContact then prints the address
        /// without a prefix.
        /// </summary>
        private String GetContactMediaName(MediaType.MediaTypes media, string strSite)
        {
            switch (media)
            {
                case MediaType.MediaTypes.Sms: return Resources.StringTable.ONCALL_PDF_CONTACT_SMS;
                case MediaType.MediaTypes.VTS:
                    // Any VTS site other than Mobile or Home, including null or empty, is shown as
                    // a work phone.
                    switch (strSite)
                    {
                        case "Mobile": return Resources.StringTable.ONCALL_PDF_CONTACT_PHONE_MOBILE;
                        case "Home": return Resources.StringTable.ONCALL_PDF_CONTACT_PHONE_HOME;
                        default: return Resources.StringTable.ONCALL_PDF_CONTACT_PHONE_WORK;
                    }
                case MediaType.MediaTypes.Pager: return Resources.StringTable.ONCALL_PDF_CONTACT_PAGER;
                case MediaType.MediaTypes.Fax: return Resources.StringTable.ONCALL_PDF_CONTACT_FAX;
                case MediaType.MediaTypes.Email: return Resources.StringTable.ONCALL_PDF_CONTACT_EMAIL;
                case MediaType.MediaTypes.IM: return Resources.StringTable.ONCALL_PDF_CONTACT_SIP;
                case MediaType.MediaTypes.Push: return Resources.StringTable.ONCALL_PDF_CONTACT_PUSH;
            }
            return "";
        }

        /// <summary>
        /// Creates PDF and return it.
        /// </summary>
        /// <param name="nPlanID"></param>
        /// <param name="nYear"></param>
        /// <param name="nMonth">If month is null, the whole year will be returned</param>
        /// <returns></returns>
        public CreatePDFInfo CreatePDF(int nPlanID, int nYear, int? nMonth, String strTimezoneDisplay)
        {
            // Stored on the instance because AddHeader and the time-info heading in
            // AddMonthSection read it later in this call.
            this.TimezoneDisplay = strTimezoneDisplay;
            // Reset on each call; AddNumberOfDutiesTable adds one month count per user for every
            // rendered month.
            this.DutySummaries = new Dictionary<int, UserDutySummary>();

            CreatePDFInfo info = new CreatePDFInfo();

            // Data is loaded from 1 January even for a single month, because the month loop below
            // starts in January to build the running yearly totals.
            DateTime dtStart = new DateTime(nYear, 1, 1);
            DateTime dtEnd;
            if (!nMonth.HasValue)
                dtEnd = new DateTime(nYear + 1, 1, 1);
            else
            {
                // For a month request the range ends on the last day of that month, e.g. nMonth =
                // 2 in 2013 gives 1 March minus one day = 28 February.
                DateTime dtTemp = new DateTime(nYear, nMonth.Value, 1);
                dtTemp = dtTemp.AddMonths(1);
                dtEnd = dtTemp.Subtract(TimeSpan.FromDays(1));
            }

            // Loads the plan with its users, their shifts, times and holidays for the whole range.
            OnCallPlanInfo plan = OnCallDataManager.GetPlanWithShifts(nPlanID, dtStart, dtEnd, false);
            // Rotation shifts are expanded per user over the same range and collected in one list.
            List<OnCallRotationInfo> listRotations = OnCallManager.GetRotations(nPlanID, dtStart, dtEnd);
            List<OnCallShiftInfo> listShiftsRotations = new List<OnCallShiftInfo>();
            foreach (OnCallRotationInfo rotation in listRotations)
            {
                List<OnCallShiftInfo> list = OnCallManager.ExtractUserShiftsOfRotation(rotation, dtStart, dtEnd);
                listShiftsRotations.AddRange(list);
                
            }

            // All shifts already attached directly to users, used as the second input to
            // CreateShiftsDifference.
            List<OnCallShiftInfo> listUserShifts = new List<OnCallShiftInfo>();
            foreach (OnCallUserInfo userInfo in plan.Users)
            {
                 listUserShifts.AddRange(userInfo.Shifts);
            }

            // The rotation shift list is replaced by the result of CreateShiftsDifference before
            // being handed to users.
            listShiftsRotations = OnCallManager.CreateShiftsDifference(listShiftsRotations, listUserShifts);

            // Counters are reset here because AddMonthSection sets NumberShifts per month and adds
            // it to NumberPassedShiftsThisYear; the remaining rotation shifts are attached to the
            // user with the matching ProfileID.
            foreach (OnCallUserInfo user in plan.Users)
            {
                user.NumberShifts = 0;
                user.NumberPassedShiftsThisYear = 0;
                user.Shifts.AddRange(listShiftsRotations.Where(r => r.ProfileID == user.ProfileID));
            }

            // Create a MigraDoc document
            Document document = new Document();
            // A4 landscape; the tables below are sized in points to fit this width.
            document.DefaultPageSetup.PageFormat = PageFormat.A4;
            document.DefaultPageSetup.Orientation = MigraDocCore.DocumentObjectModel.Orientation.Landscape;
            document.DefaultPageSetup.TopMargin = Unit.FromPoint(30); // leave some room for the header left. Original was 50, but 30 seems optimal.
            document.DefaultPageSetup.LeftMargin = Unit.FromPoint(40); // align with page width

            // Named styles referenced by AddHeader, the legend, the duty tables and the shift
            // cells; they must exist before those methods run.
            document.AddStyle("TitleBold", "Normal").Font = GetFont(18, true);
            document.AddStyle("Title", "Normal").Font = GetFont(18);
            document.AddStyle("SubTitle", "Normal").Font = GetFont(14);
            document.AddStyle("SubSubTitle", "Normal").Font = GetFont(12);
            document.AddStyle("Text", "Normal").Font = GetFont(11);
            document.AddStyle("TextBold", "Normal").Font = GetFont(11, true);

            // A single section holds all months; page breaks, not new sections, separate them.
            Section section = document.AddSection();
            // Apply template (this will also allow page groups)
            this.ApplyPDFTemplate(section);

            /// Prepare Title strings
            info.TitlePart1 = plan.Name + " ";
            // TitlePart1 (plan name plus a space) goes in the bold title style and TitlePart2 in
            // the regular one, see AddHeader.
            info.TitlePart2 = Resources.StringTable.ONCALL_PDF_PLANNER_TITLE2;
            string strTitlePart3;
            // For a month request only months 1 to nMonth are processed; earlier months are
            // computed without output so the yearly totals reach the chosen month.
            int nStopMonth = 12;
            if (!nMonth.HasValue)
                strTitlePart3 = String.Format(" {0}", nYear);
            else
            {
                // The month name comes from the current culture.
                nStopMonth = nMonth.Value;
                strTitlePart3 = String.Format(" {0} {1}", CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(nMonth.Value), nYear);
            }
            info.TitlePart3 = strTitlePart3;

            /// Create ShiftMonths
            for (int nPage = 1; nPage <= nStopMonth; nPage++)
            {
                // dtMonthEnd is the last day of month nPage; its Day is the number of day columns
                // used by AddMonthSection.
                DateTime dtMonthStart = new DateTime(nYear, nPage, 1);
                DateTime dtMonthEnd = (new DateTime(nYear, nPage, 1)).AddMonths(1).Subtract(TimeSpan.FromDays(1));
                // The following creates the print only once
                bool bRenderToPDF = (!nMonth.HasValue || nPage == nStopMonth);
                // With bRenderToPDF false the call only updates the users' shift counters and adds
                // nothing to the document or to DutySummaries.
                this.AddMonthSection(section, info.TitlePart1, info.TitlePart2, plan, document, nYear, nPage, dtMonthStart, dtMonthEnd, bRenderToPDF);

                // PAGEBREAK
                if (bRenderToPDF && !nMonth.HasValue)
                    section.AddPageBreak();
            }

            // Add a duty summary if the full year is shown
            if (!nMonth.HasValue)
            {
                // Only the full-year run has 12 month counts per user in DutySummaries, which the
                // summary table indexes as months 1 to 12.
                AddDutySummary(section, document);
            }

            // Create a renderer for the MigraDoc document.
            PdfDocumentRenderer renderer = new PdfDocumentRenderer(true);
            // Associate the MigraDoc document with a renderer
            renderer.Document = document;
            // Layout and render document to PDF
            renderer.RenderDocument();

            // The rendered PdfSharpCore document is returned to the caller in info, which then
            // owns it.
            PdfDocument pdf = renderer.PdfDocument;
            info.Document = pdf;

            // add document infos
            pdf.Info.Creator = "Enterprise Alert";
            // Title and subject both join the three title parts, e.g. "Plan A " + title text + "
            // 2013".
            pdf.Info.Title = info.TitlePart1 + info.TitlePart2 + strTitlePart3;
            pdf.Info.Author = "Evtaria GmbH";
            pdf.Info.Subject = info.TitlePart1 + info.TitlePart2 + strTitlePart3;
            pdf.Info.Keywords = "Enterprise Alert, Evtaria";
            return info;
        }

        /// <summary>
        /// Per-user month duty counts keyed by user ID, filled by AddNumberOfDutiesTable in month
        /// order and read by AddDutySummary.
        /// </summary>
        Dictionary<int, UserDutySummary> DutySummaries;
        /// <summary>
        /// Appends the yearly overview table: one header row with abbreviated month names, then one
        /// row per DutySummaries entry showing each month's primary-duty count and the total, with
        /// "-" for zero.
        /// </summary>
        void AddDutySummary(Section section, Document doc)
        {
            var culture = CultureInfo.CurrentCulture;
            var table = section.AddTable();
            table.Borders = new MigraDocCore.DocumentObjectModel.Borders();
            Border noBorder = new Border() { Visible = false };
            // Black 1 pt line; the cloned border sets below give vertical lines on the left of
            // each cell and a top line between data rows.
            Border fullBorder = new Border() { Color = Color.FromCmyk(0, 0, 0, 100), Style = BorderStyle.Single, Visible = true, Width = Unit.FromPoint(1) };
            Borders bordersHeader = new Borders() { Left = fullBorder.Clone(), Right = noBorder.Clone(), Bottom = noBorder.Clone(), Top = noBorder.Clone() };
            Borders bordersRows = new Borders() { Left = fullBorder.Clone(), Right = noBorder.Clone(), Bottom = noBorder.Clone(), Top = fullBorder.Clone() };

            var padding = Unit.FromPoint(5);

            // Name column plus 12 month columns plus a total column, 14 in all, matching cells 0
            // to 13 below.
            table.AddColumn(Unit.FromPoint(150));
            for (int i = 0; i < 12; i++)
            {
                table.AddColumn(Unit.FromPoint(47.5));
            }
            // Only the total column gets the header border set, which draws its left separator.
            table.AddColumn(Unit.FromPoint(50)).Borders = bordersHeader.Clone();

            var headerRow = table.AddRow();
            headerRow.BottomPadding = padding;
            headerRow.TopPadding = padding;
            headerRow.Borders = bordersHeader.Clone();
            headerRow.Cells[0].AddParagraph(Resources.StringTable.ONCALL_PDF_DUTIES_USERS);
            // The name column has no left line, so the table starts without an outer border.
            headerRow.Cells[0].Borders.Left.Visible = false;
            for (int i = 1; i < 13; i++)
            {
                headerRow.Cells[i].AddParagraph(culture.DateTimeFormat.GetAbbreviatedMonthName(i));
                headerRow.Cells[i].Format.Alignment = ParagraphAlignment.Center;
            }
            headerRow.Cells[13].AddParagraph(Resources.StringTable.ONCALL_PDF_DUTIES_TOTAL);
            headerRow.Cells[13].Format.Alignment = ParagraphAlignment.Center;

            // Rows follow the dictionary's key order, i.e. the order users were first added in
            // January.
            foreach (int userId in DutySummaries.Keys)
            {
                var summary = DutySummaries[userId];
                var row = table.AddRow();
                row.BottomPadding = padding;
                row.TopPadding = padding;
                row.Borders = bordersRows.Clone();
                row.Cells[0].AddParagraph(summary.UserName);
                row.Cells[0].Borders.Left.Visible = false;
                for (int i = 1; i < 13; i++)
                {
                    // MonthCounts[0] is January; this needs at least 12 entries, which the
                    // full-year run provides with one entry per rendered month.
                    int count = summary.MonthCounts[i - 1];
                    row.Cells[i].AddParagraph(count > 0 ? count.ToString() : "-");
                    row.Cells[i].Format.Alignment = ParagraphAlignment.Center;
                }
                // TotalCount is the sum of all month entries, e.g. 3, 0, 5 and nine zeros give 8.
                row.Cells[13].AddParagraph(summary.TotalCount > 0 ? summary.TotalCount.ToString() : "-");
                row.Cells[13].Format.Alignment = ParagraphAlignment.Center;
            }
        }

        /// <summary>
        /// Computes each user's day letters and primary-duty count for one month and, when
        /// bRenderToPDF is true, writes the month's header, one two-row table per user, the legend,
        /// the on-call times, holiday and hand-over info and the duty counts table.
        /// </summary>
        void AddMonthSection(Section section, String strTitle1, String strTitle2, OnCallPlanInfo plan, Document doc, int nYear, int nMonth, DateTime dtStart, DateTime dtEnd, bool bRenderToPDF)
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Subtitle built from the localized format with the month name and year.
            String strTitle3 = String.Format(Resources.StringTable.ONCALL_PDF_PLANNER_SUBTITLE, culture.DateTimeFormat.GetMonthName(nMonth), nYear);

            /// ***********************************************
            /// Shift Table
            /// ***********************************************
            if (bRenderToPDF)
                this.AddHeader(section, strTitle1, strTitle2, strTitle3, false);

            // Counts the user tables already written for this month; it drives the page breaks
            // between user tables and the layout choice for the time-info block.
            int nPage = 0;
            foreach (OnCallUserInfo user in plan.Users)
            {
                // only show it if there are shifts
                if (!user.Shifts.Exists(shift => (shift.Options & OnCallShiftOptions.StandIn) == 0))
                    continue;

                // calculate characters for shifts
                char[] shifts = new char[dtEnd.Day];
                // One character per day; dtEnd.Day is the month length, e.g. 30 for April.
                for (int nDay = 0; nDay < dtEnd.Day; nDay++)
                {
                    // dt is midnight of the day; the shift times are compared against it.
                    DateTime dt = dtStart.AddDays(nDay);
                    // Normal shifts count on a day if they cover that date and the plan is on call
                    // that date. AbsoluteTimes shifts ignore the plan's on-call days: they count if
                    // they start within the day (up to and including midnight of the next day) or
                    // run across the whole day.
                    var foundShifts = user.Shifts.Where(
                        s => ((s.Options & OnCallShiftOptions.AbsoluteTimes) == 0 && s.DateStart <= dt
                            && s.DateEnd >= dt && OnCallDataManager.IsOnCallDate(plan, dt))
                            || ((s.Options & OnCallShiftOptions.AbsoluteTimes) > 0
                                && ((s.DateStart >= dt && s.DateStart <= dt.AddDays(1)) || (s.DateStart < dt && s.DateEnd >= dt.AddDays(1))))
                    ).OrderBy(s => s.Hierarchy);

                    // Primary duty (Hierarchy 0) takes precedence over backup (Hierarchy 1).
                    // Stand-in shifts are never picked, so a day with only those stays blank.
                    OnCallShiftInfo nextShift = foundShifts.FirstOrDefault(s => s.Hierarchy == 0 && (s.Options & OnCallShiftOptions.StandIn) == 0);
                    // Falls back to a backup shift only if no primary shift covers the day.
                    if (nextShift == null)
                        nextShift = foundShifts.FirstOrDefault(s => s.Hierarchy == 1 && (s.Options & OnCallShiftOptions.StandIn) == 0);
                    // The letter is the first character of the localized primary or backup string,
                    // the same characters that AddLegend prints as keys.
                    shifts[nDay] = nextShift == null ? ' '
                        : (nextShift.Options & OnCallShiftOptions.StandIn) > 0 ? 'S'
                        : nextShift.Hierarchy == 0 ? Resources.StringTable.ONCALL_PDF_PRIMARY[0] : Resources.StringTable.ONCALL_PDF_BACKUP[0];
                }
                // Only primary days count as duties, so the primary and backup strings need
                // different first letters for this count to be right.
                user.NumberShifts = shifts.Count(s => s.Equals(Resources.StringTable.ONCALL_PDF_PRIMARY[0]));
                // Running total over all processed months, shown in the Total column of the duty
                // counts table.
                user.NumberPassedShiftsThisYear += user.NumberShifts;

                if (bRenderToPDF)
                {
                    // After every fifth user table (nPage 5, 10, 15, ...) the legend closes the
                    // page and a new header starts the next page; for 12 users the breaks come
                    // before the 6th and 11th tables.
                    if (nPage == 5 || (nPage > 5 && (nPage - 5) % 5 == 0))
                    {
                        this.AddLegend(section);
                        section.AddPageBreak();
                        this.AddHeader(section, strTitle1, strTitle2, strTitle3, false);
                    }
                    else if (nPage > 0)
                    {
                        // Blank line between consecutive user tables on the same page.
                        section.AddParagraph().AddLineBreak();
                    }

                    // Black by default; a valid "#RRGGBB" UserColor replaces it, e.g. "#FF8000"
                    // gives red 255, green 128, blue 0.
                    System.Drawing.Color rgbColor = System.Drawing.Color.Black;
                    MigraDocCore.DocumentObjectModel.Color color = new MigraDocCore.DocumentObjectModel.Color((uint)rgbColor.ToArgb());
                    byte r, g, b;
                    if (user.UserColor != null && user.UserColor.Length == 7 &&
                        user.UserColor.StartsWith("#") && byte.TryParse(user.UserColor.Substring(1, 2), NumberStyles.HexNumber, null, out r) &&
                        byte.TryParse(user.UserColor.Substring(3, 2), NumberStyles.HexNumber, null, out g) &&
                        byte.TryParse(user.UserColor.Substring(5, 2), NumberStyles.HexNumber, null, out b))
                    {
                        // This color is only used for the border of the name cell.
                        color = new MigraDocCore.DocumentObjectModel.Color(r, g, b);
                    }

                    // Contact text for the merged name cell spanning both rows.
                    String strContact = FormatContact(user);

                    // 150 pt name column plus 31 day columns of 20 pt; shorter months leave their
                    // last columns empty.
                    Table table = section.AddTable();
                    table.AddColumn(Unit.FromPoint(150)); // name only
                    for (int i = 1; i < 32; i++)
                    {
                        Column column = table.AddColumn(Unit.FromPoint(20));
                        column.Style = "Text";
                        column.Format.Alignment = MigraDocCore.DocumentObjectModel.ParagraphAlignment.Center;
                    }

                    /// weekdays row
                    Row row = table.AddRow();
                    row.Height = (Unit)30;
                    row.VerticalAlignment = MigraDocCore.DocumentObjectModel.Tables.VerticalAlignment.Center;
                    row.Cells[0].Borders.Color = color;
                    row.Cells[0].Borders.Left.Width = 1;
                    row.Cells[0].Borders.Right.Width = 1;
                    row.Cells[0].Borders.Top.Width = 1;
                    row.Cells[0].Borders.Bottom.Width = 1;
                    row.Cells[0].Format.Alignment = MigraDocCore.DocumentObjectModel.ParagraphAlignment.Left;
                    row.Cells[0].AddParagraph(strContact);
                    // The name cell covers the weekday row and the shift row below it.
                    row.Cells[0].MergeDown = 1;
                    // First row: day numbers 1 to the month length, with thin inner lines and a 1
                    // pt right line on column 31.
                    for (int i = 1; i < dtEnd.Day + 1; i++)
                    {
                        row.Cells[i].AddParagraph(i.ToString());
                        row.Cells[i].Borders.Color = new MigraDocCore.DocumentObjectModel.Color((uint)System.Drawing.Color.Black.ToArgb());
                        row.Cells[i].Borders.Left.Width = 0;
                        row.Cells[i].Borders.Right.Width = (i == 31 ? 1f : 0.5f);
                        row.Cells[i].Borders.Top.Width = 1f;
                        row.Cells[i].Borders.Bottom.Width = 0.5f;

                        // Saturdays and Sundays ((int)DayOfWeek 0) and days that fall within a
                        // plan holiday's 24 hours are shaded light gray.
                        if (i <= dtEnd.Day)
                        {
                            DateTime dtCurrent = new DateTime(nYear, nMonth, i);

                            // Weekends gray
                            if (dtCurrent.DayOfWeek == DayOfWeek.Saturday || (int)dtCurrent.DayOfWeek == 0)
                                row.Cells[i].Shading.Color = new MigraDocCore.DocumentObjectModel.Color((uint)System.Drawing.Color.LightGray.ToArgb());

                            //  Holidays gray
                            if (plan.Holidays.Exists(h => h.Holiday <= dtCurrent && (h.Holiday.AddDays(1)) > dtCurrent))
                                row.Cells[i].Shading.Color = new MigraDocCore.DocumentObjectModel.Color((uint)System.Drawing.Color.LightGray.ToArgb());
                        }
                    }

                    /// shifts row
                    row = table.AddRow();
                    // Second row of the user table: the duty letter for each day, shaded the same
                    // way as the day numbers above.
                    row.Height = (Unit)30;
                    row.VerticalAlignment = MigraDocCore.DocumentObjectModel.Tables.VerticalAlignment.Center;
                    // Closes the bottom of the merged name cell.
                    row.Cells[0].Borders.Bottom.Width = 1;
                    for (int i = 1; i < dtEnd.Day + 1; i++)
                    {
                        // shifts is zero-based, so column i shows day i.
                        row.Cells[i].AddParagraph(shifts[i - 1].ToString());
                        row.Cells[i].Borders.Color = new MigraDocCore.DocumentObjectModel.Color((uint)System.Drawing.Color.Black.ToArgb());
                        row.Cells[i].Borders.Left.Width = 0;
                        row.Cells[i].Borders.Right.Width = (i == 31 ? 1f : 0.5f);
                        row.Cells[i].Borders.Top.Width = 0;
                        row.Cells[i].Borders.Bottom.Width = 1;
                        // Primary days are printed bold, making them stand out from backup days.
                        if (shifts[i - 1] == Resources.StringTable.ONCALL_PDF_PRIMARY[0])
                            row.Cells[i].Style = "TextBold";

                        if (i <= dtEnd.Day)
                        {
                            DateTime dtCurrent = new DateTime(nYear, nMonth, i);

                            /// gray range for weekends
                            if (dtCurrent.DayOfWeek == DayOfWeek.Saturday || (int)dtCurrent.DayOfWeek == 0)
                                row.Cells[i].Shading.Color = new MigraDocCore.DocumentObjectModel.Color((uint)System.Drawing.Color.LightGray.ToArgb());

                            //  Holidays
                            if (plan.Holidays.Exists(h => h.Holiday <= dtCurrent && (h.Holiday.AddDays(1)) > dtCurrent))
                                row.Cells[i].Shading.Color = new MigraDocCore.DocumentObjectModel.Color((uint)System.Drawing.Color.LightGray.ToArgb());
                        }

                    }
                    nPage++;
                }
            } // foreach

            // After the last user table: legend, then the on-call times, holiday and hand-over
            // info and duty counts.
            if (bRenderToPDF)
            {
                // ***********************************************
                // Legend
                // ***********************************************
                this.AddLegend(section);

                // ***********************************************
                // Time-Area-Info
                // ***********************************************
                if (nPage >= 4 && nPage <= 5 || // after 4 or 5 users there is always a line-break from the shift table
                    (nPage > 5 && ((nPage - 5) % 5 >= 4 || (nPage - 5) % 5 == 0)) ||
                    (nPage % 5 == 3 && plan.Users.Count > 4) ||
                    (nPage % 5 == 2 && plan.Users.Count > 8) ||
                    (nPage % 5 == 1 && plan.Users.Count > 12))
                {
                    // Counts of rendered user tables and plan users for which the block is
                    // expected not to fit start a new page with a header carrying the times title
                    // and time zone; e.g. nPage = 4 always breaks, nPage = 3 breaks only if the
                    // plan has more than 4 users.
                    section.AddPageBreak();
                    this.AddHeader(section, strTitle1, strTitle2, Resources.StringTable.ONCALL_PDF_TIMES, true);
                }
                else
                {
                    // Only add space and title if there is enough room below
                    section.AddParagraph().AddLineBreak();
                    Paragraph paragraph = section.AddParagraph();
                    paragraph.AddFormattedText(Resources.StringTable.ONCALL_PDF_TIMES, "SubTitle");
                    paragraph.AddTab();
                    paragraph.AddFormattedText(TimezoneDisplay, "SubSubTitle");
                    paragraph.AddLineBreak();
                    paragraph.AddLineBreak();
                }

                // Three side-by-side cells 286 + 256 + 226 = 768 pt wide: on-call times, holiday
                // and hand-over info, and duty counts.
                Table tableTimeAreaInfo = section.AddTable();
                tableTimeAreaInfo.Borders.SetNull();
                tableTimeAreaInfo.AddColumn(Unit.FromPoint(286));
                tableTimeAreaInfo.AddColumn(Unit.FromPoint(256));
                tableTimeAreaInfo.AddColumn(Unit.FromPoint(226));

                // Every block below is placed in this single row.
                Row row1 = tableTimeAreaInfo.AddRow();

                /// Active Time Table
                if ((plan.Options & OnCallPlanOptions.AlldayOnCall) > 0 || plan.Times.Exists(t => t.DayStart != WeekDays.Holiday && (int)t.DayStart * 24 * 60 * 60 + t.TimeStart.TotalSeconds == (int)t.DayEnd * 24 * 60 * 60 + t.TimeEnd.TotalSeconds))
                {
                    // round the clock
                    row1.Cells[0].AddParagraph(Resources.StringTable.ONCALL_PDF_24H);
                }
                else
                {
                    // The on-call times are a nested table inside a text frame in the first cell,
                    // one row per time entry: start day, start time, "-", end day, end time.
                    Table tableActiveTime = row1.Cells[0].AddTextFrame().AddTable();
                    tableActiveTime.Borders.SetNull();
                    tableActiveTime.AddColumn(Unit.FromPoint(70));
                    tableActiveTime.AddColumn(Unit.FromPoint(35));
                    Column separatorColumn = tableActiveTime.AddColumn(Unit.FromPoint(10));
                    tableActiveTime.AddColumn(Unit.FromPoint(70));
                    tableActiveTime.AddColumn(Unit.FromPoint(60));
                    separatorColumn.Format.Alignment = MigraDocCore.DocumentObjectModel.ParagraphAlignment.Center;
                    foreach (OnCallTimeInfo timeInfo in plan.Times)
                    {
                        // WeekDays.Sunday is shown using DayNames[0]. Other values index DayNames
                        // directly, so they must stay within 0 to 6.
                        int nWeekDay = timeInfo.DayStart == WeekDays.Sunday ? 0 : (int)timeInfo.DayStart;
                        int nWeekDayEnd = timeInfo.DayEnd == WeekDays.Sunday ? 0 : (int)timeInfo.DayEnd;
                        // Entries reaching here print their start and end day names from DayNames.
                        if (nWeekDay >= 0)
                        {
                            Row row = tableActiveTime.AddRow();
                            row.Cells[0].AddParagraph(culture.DateTimeFormat.DayNames[nWeekDay]);
                            // TotalHours is used, so a start of exactly one day prints as 24:00
                            // rather than 00:00.
                            row.Cells[1].AddParagraph(String.Format("{0:D2}:{1:D2}", (int)timeInfo.TimeStart.TotalHours, timeInfo.TimeStart.Minutes));
                            row.Cells[2].AddParagraph("-");
                            row.Cells[3].AddParagraph(culture.DateTimeFormat.DayNames[nWeekDayEnd]);
                            row.Cells[4].AddParagraph(String.Format("{0:D2}:{1:D2} {2}", (int)timeInfo.TimeEnd.TotalHours, timeInfo.TimeEnd.Minutes, Resources.StringTable.ONCALL_PDF_OCLOCK));
                        }
                    }
                }
                Table tableSecond = row1.Cells[1].AddTextFrame().AddTable();
                tableSecond.Borders.SetNull();
                tableSecond.AddColumn(Unit.FromPoint(90));
                tableSecond.AddColumn(Unit.FromPoint(150));
                /// Holiday table
                OnCallTimeInfo holidayTimeInfo = plan.Times.SingleOrDefault(t => t.DayStart == WeekDays.Holiday);
                // The single holiday entry (SingleOrDefault throws if there are several) is
                // printed as its time range, or as no on-call when its duration is zero.
                if (holidayTimeInfo != null)
                {
                    Row row = tableSecond.AddRow();
                    row.Cells[0].AddParagraph(Resources.StringTable.ONCALL_PDF_HOLIDAY + ":");
                    if (holidayTimeInfo.Duration == TimeSpan.Zero)
                        row.Cells[1].AddParagraph(Resources.StringTable.ONCALL_PDF_NO_ONCALL);
                    else
                        row.Cells[1].AddParagraph(String.Format("{0:D2}:{1:D2} - {2:D2}:{3:D2} {4}",
                            (int)holidayTimeInfo.TimeStart.TotalHours, holidayTimeInfo.TimeStart.Minutes,
                            (int)holidayTimeInfo.TimeEnd.TotalHours, holidayTimeInfo.TimeEnd.Minutes, Resources.StringTable.ONCALL_PDF_OCLOCK));
                    // Empty row as spacing before the hand-over line.
                    tableSecond.AddRow();
                }

                /// Hand-Over-Time
                TimeSpan handOverTime = plan.HandoverTime;
                // Hand-over time uses Hours, not TotalHours, so it always prints within 00:00 to
                // 23:59.
                Row rowHanbOverTime = tableSecond.AddRow();
                rowHanbOverTime.Cells[0].AddParagraph(Resources.StringTable.ONCALL_PDF_HANDOVER + ":");
                rowHanbOverTime.Cells[1].AddParagraph(String.Format("{0:D2}:{1:D2} {2}", handOverTime.Hours, handOverTime.Minutes, Resources.StringTable.ONCALL_PDF_OCLOCK));

                // Fills the third cell and records this month's counts in DutySummaries; this only
                // happens for rendered months.
                this.AddNumberOfDutiesTable(row1, plan.Users);
            }
        }

        /// <summary>
        /// Writes the duties heading and a table of each plan user's month count and running total
        /// into the third cell, and appends the month count to that user's DutySummaries entry.
        /// </summary>
        void AddNumberOfDutiesTable(Row rowTimeInfos, List<OnCallUserInfo> listUsers)
        {
            /// Number-Of-Shifts Table
            rowTimeInfos.Cells[2].AddParagraph().AddFormattedText(Resources.StringTable.ONCALL_PDF_DUTIES, "SubTitle");
            // Columns of 125 + 50 + 50 pt fit the 226 pt cell.
            Table tableNumberOfShifts = rowTimeInfos.Cells[2].AddTextFrame().AddTable();
            tableNumberOfShifts.Borders = new MigraDocCore.DocumentObjectModel.Borders();
            tableNumberOfShifts.AddColumn(Unit.FromPoint(125));
            tableNumberOfShifts.AddColumn(Unit.FromPoint(50));
            tableNumberOfShifts.AddColumn(Unit.FromPoint(50));
            Border noBorder = new Border() { Visible = false };
            Border fullBorder = new Border() { Color = Color.FromCmyk(0, 0, 0, 100), Style = BorderStyle.Single, Visible = true, Width = Unit.FromPoint(1) };
            Unit padding = Unit.FromPoint(5);

            Row rowHeaderNumberOfShifts = tableNumberOfShifts.AddRow();
            rowHeaderNumberOfShifts.BottomPadding = padding;
            rowHeaderNumberOfShifts.TopPadding = padding;
            rowHeaderNumberOfShifts.Cells[0].AddParagraph(Resources.StringTable.ONCALL_PDF_DUTIES_USERS);
            rowHeaderNumberOfShifts.Cells[1].AddParagraph(Resources.StringTable.ONCALL_PDF_DUTIES_MONTH);
            rowHeaderNumberOfShifts.Cells[1].Format.Alignment = MigraDocCore.DocumentObjectModel.ParagraphAlignment.Center;
            rowHeaderNumberOfShifts.Cells[2].AddParagraph(Resources.StringTable.ONCALL_PDF_DUTIES_TOTAL);
            rowHeaderNumberOfShifts.Cells[2].Format.Alignment = MigraDocCore.DocumentObjectModel.ParagraphAlignment.Center;
            // Only the Total header gets a left line separating it from the month column.
            rowHeaderNumberOfShifts.Cells[2].Borders = new Borders() { Left = fullBorder.Clone(), Right = noBorder.Clone(), Bottom = noBorder.Clone(), Top = noBorder.Clone() };

            // Each data row gets a top line as separator.
            Borders bordersRows = new Borders() { Left = noBorder.Clone(), Right = noBorder.Clone(), Bottom = noBorder.Clone(), Top = fullBorder.Clone() };
            foreach (OnCallUserInfo user in listUsers)
            {
                Row row = tableNumberOfShifts.AddRow();
                row.Borders = bordersRows.Clone();
                row.BottomPadding = padding;
                row.TopPadding = padding;
                row.Cells[0].AddParagraph(user.Name);
                // Zero is printed as "-"; users skipped in the shift tables still get a row here.
                row.Cells[1].AddParagraph(user.NumberShifts > 0 ? user.NumberShifts.ToString() : "-");
                row.Cells[1].Format.Alignment = MigraDocCore.DocumentObjectModel.ParagraphAlignment.Center;
                // Running total of primary days from January up to this month.
                row.Cells[2].AddParagraph(user.NumberPassedShiftsThisYear > 0 ? user.NumberPassedShiftsThisYear.ToString() : "-");
                row.Cells[2].Borders.Left = fullBorder.Clone();
                row.Cells[2].Format.Alignment = MigraDocCore.DocumentObjectModel.ParagraphAlignment.Center;
                // The first rendered month creates the entry with its count and later months
                // append, so for a full year MonthCounts holds January to December in order.
                if (DutySummaries.ContainsKey(user.ID))
                {
                    DutySummaries[user.ID].MonthCounts.Add(user.NumberShifts);
                }
                else {
                    DutySummaries[user.ID] = new UserDutySummary(user.Name, user.NumberShifts);
                }
            }
        }

        /// <summary>
        /// Right-aligned one-line key explaining the two duty letters, e.g. "P: Primary" and "B:
        /// Backup" separated by a tab.
        /// </summary>
        void AddLegend(Section section)
        {
            /// Legend
            Table table = section.AddTable();
            table.Borders.SetNull();
            // One column of the full table width, so the right alignment puts the legend at the
            // page's right edge.
            table.AddColumn(Unit.FromPoint(PAGE_WIDTH_PX)).Format.Alignment = MigraDocCore.DocumentObjectModel.ParagraphAlignment.Right;
            Row row = table.AddRow();
            row.Cells[0].AddParagraph()
                        .AddFormattedText(
                String.Format("{0}: {1}\t{2}: {3}"
                    , Resources.StringTable.ONCALL_PDF_PRIMARY[0], Resources.StringTable.ONCALL_PDF_PRIMARY // on-call
                    , Resources.StringTable.ONCALL_PDF_BACKUP[0], Resources.StringTable.ONCALL_PDF_BACKUP) // backup
                , "Text");
        }

        /// <summary>
        /// Adds the page title (bold part then regular part) and a subtitle paragraph, optionally
        /// followed by a tab and the time zone label, then three line breaks as spacing before the
        /// content.
        /// </summary>
        void AddHeader(Section section, String strTitleBold, String strTitle, String strSubTitle, bool withTimezone)
        {
            Paragraph p1 = section.AddParagraph();
            p1.AddFormattedText(strTitleBold, "TitleBold");
            p1.AddFormattedText(strTitle, "Title");

            Paragraph p2 = section.AddParagraph();
            p2.AddFormattedText(strSubTitle, "SubTitle");
            if (withTimezone)
            {
                p2.AddTab();
                p2.AddFormattedText(TimezoneDisplay, "SubSubTitle");
            }
            p2.AddLineBreak();
            p2.AddLineBreak();
            p2.AddLineBreak();
        }

        /// <summary>
        /// Resolves the folder of the current page's theme under ~/content, using "Default" when
        /// the page has no theme; it needs HttpContext.Current with a Page as handler.
        /// </summary>
        private string GetTemplateDirectory()
        {
            // The as-cast yields null for a non-Page handler, so the next line then throws;
            // callers run this inside ApplyPDFTemplate's catch.
            System.Web.UI.Page page = HttpContext.Current.CurrentHandler as System.Web.UI.Page;
            String strTheme = page.Theme;
            if (String.IsNullOrEmpty(page.Theme))
                strTheme = "Default";
            return HttpContext.Current.Server.MapPath(String.Format("~/content/{0}", strTheme));
        }

        /// <summary>
        /// Loads OnCallPdfExportTemplate.xml from the theme folder and applies its margins, header
        /// and footer to the section; any exception leaves the document as set up by CreatePDF.
        /// </summary>
        private void ApplyPDFTemplate(Section section)
        {
            // Needed for correct paging
            section.Document.DefaultPageSetup.OddAndEvenPagesHeaderFooter = false;
            // Page numbers start at 1 for the page field used in header or footer templates.
            section.Document.DefaultPageSetup.StartingNumber = 1;

            HeaderFooter header = section.Headers.Primary;
            HeaderFooter footer = section.Footers.Primary;

            try
            {
                // Fails if there is no HTTP context, no page or no template file; all such cases
                // end in the empty catch.
                PDFTemplate template = PDFTemplate.LoadFromFile(Path.Combine(this.GetTemplateDirectory(), "OnCallPdfExportTemplate.xml"));

                // A loaded template replaces the 30 pt and 40 pt margins set in CreatePDF, using
                // 50 pt when it gives no positive value.
                section.Document.DefaultPageSetup.TopMargin = Unit.FromPoint(template.TopMargin > 0 ? template.TopMargin : 50);
                section.Document.DefaultPageSetup.LeftMargin = Unit.FromPoint(template.LeftMargin > 0 ? template.LeftMargin : 50);

                // Header and footer distances default to 10 pt when the template gives no positive
                // margin.
                if (template.Header != null)
                    section.Document.DefaultPageSetup.HeaderDistance = Unit.FromPoint(template.Header.Margin > 0 ? template.Header.Margin : 10);
                if (template.Footer != null)
                    section.Document.DefaultPageSetup.FooterDistance = Unit.FromPoint(template.Footer.Margin > 0 ? template.Footer.Margin : 10);

                // Both parts are applied only after the margins; a missing part (null) adds
                // nothing.
                this.ApplyPDFTemplateHeaderFooter(header, template.Header);
                this.ApplyPDFTemplateHeaderFooter(footer, template.Footer);
            }
            catch { } // no template
        }

        /// <summary>
        /// Renders one template header or footer as a single-row borderless table, one column per
        /// present part, each holding text, page-number and image elements in order.
        /// </summary>
        private void ApplyPDFTemplateHeaderFooter(HeaderFooter headerFooter, PDFHeaderFooter headerFooterInfo)
        {
            if (headerFooterInfo != null)
            {
                Table table = headerFooter.AddTable();
                table.Borders.SetNull();

                // With a center part and any side part all three slots are kept, even a null one,
                // so the center part stays in the middle column.
                List<PDFHeaderFooterPart> cells = new List<PDFHeaderFooterPart>();
                if (headerFooterInfo.Center != null)
                {
                    if (headerFooterInfo.Left != null || headerFooterInfo.Right != null)
                    {
                        // 3 columns
                        cells.Add(headerFooterInfo.Left);
                        cells.Add(headerFooterInfo.Center);
                        cells.Add(headerFooterInfo.Right);
                    }
                    else
                    {
                        // 1 column
                        cells.Add(headerFooterInfo.Center);
                    }
                }
                else
                {
                    // 2 columns - left or right only possible
                    if (headerFooterInfo.Left != null)
                        cells.Add(headerFooterInfo.Left);
                    if (headerFooterInfo.Right != null)
                        cells.Add(headerFooterInfo.Right);
                }

                // Columns share the page width equally using integer division, e.g. 770 / 3 = 256
                // pt each.
                if (cells.Count > 0)
                {
                    for (int i = 0; i < cells.Count; i++)
                    {
                        // Each column's alignment follows whether its part is the left, center or
                        // right one.
                        table.AddColumn(Unit.FromPoint(PAGE_WIDTH_PX / cells.Count));
                        PDFHeaderFooterPart cell = cells[i];
                        if (cell == headerFooterInfo.Left)
                            table.Columns[i].Format.Alignment = MigraDocCore.DocumentObjectModel.ParagraphAlignment.Left;
                        else if (cell == headerFooterInfo.Center)
                            table.Columns[i].Format.Alignment = MigraDocCore.DocumentObjectModel.ParagraphAlignment.Center;
                        else if (cell == headerFooterInfo.Right)
                            table.Columns[i].Format.Alignment = MigraDocCore.DocumentObjectModel.ParagraphAlignment.Right;
                    }
                    Row row = table.AddRow();
                    for (int i = 0; i < cells.Count; i++)
                    {
                        PDFHeaderFooterPart cell = cells[i];
                        if (cell != null)
                        {
                            // Null slots get no paragraph and stay empty.
                            Paragraph para = row.Cells[i].AddParagraph();
                            foreach (PDFElement element in cell.Elements)
                            {
                                // Text and page-number elements share font handling: family, size,
                                // bold, italic, underline and a known color from the template.
                                if (element is PDFText)
                                {
                                    PDFText pdfText = element as PDFText;
                                    // A size of 0 or less is passed as 0.
                                    Font font = new Font(pdfText.FontFamily, pdfText.FontSize > 0 ? pdfText.FontSize : 0);
                                    font.Bold = ((pdfText.FontStyle & PDFTextStyle.Bold) > 0);
                                    font.Italic = ((pdfText.FontStyle & PDFTextStyle.Italic) > 0);
                                    font.Underline = ((pdfText.FontStyle & PDFTextStyle.Underline) > 0 ? MigraDocCore.DocumentObjectModel.Underline.Single : MigraDocCore.DocumentObjectModel.Underline.None);
                                    // FontColor is a KnownColor value, converted with its alpha to
                                    // a MigraDoc color.
                                    System.Drawing.Color rgbFontColor = System.Drawing.Color.FromKnownColor(pdfText.FontColor);
                                    font.Color = new MigraDocCore.DocumentObjectModel.Color(rgbFontColor.A, rgbFontColor.R, rgbFontColor.G, rgbFontColor.B);

                                    // A page number becomes a page field, and its font is set on
                                    // the whole paragraph rather than on a formatted run.
                                    if (element is PDFPageNumber)
                                    {
                                        para.AddPageField();
                                        para.Format.Font = font;
                                    }
                                    else if (!String.IsNullOrEmpty(pdfText.Value))
                                    {
                                        // Plain text is added as its own formatted run, so several
                                        // elements in one part can use different fonts.
                                        para.AddFormattedText(pdfText.Value, font);
                                    }
                                }
                                else if (element is PDFImage)
                                {
                                    PDFImage image = element as PDFImage;
                                    String strPath = image.Path;
                                    // Relative image paths are resolved against the theme folder;
                                    // missing files are skipped.
                                    if (!Path.IsPathRooted(strPath))
                                        strPath = Path.Combine(this.GetTemplateDirectory(), image.Path);

                                    // ImageSource.ImageSourceImpl is static, so setting it here
                                    // applies to all later image loads in the process.
                                    if (File.Exists(strPath))
                                    {
                                        // MigraDocCore reads images through an image source;
                                        // the ImageSharp one comes with PdfSharpCore.
                                        if (ImageSource.ImageSourceImpl == null)
                                            ImageSource.ImageSourceImpl = new ImageSharpImageSource<Rgba32>();
                                        // The image is placed inline in the same paragraph as the
                                        // part's text.
                                        para.AddImage(ImageSource.FromFile(strPath));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Holds a user's display name and the primary-duty counts of each rendered month in call
        /// order, for the yearly summary table.
        /// </summary>
        class UserDutySummary
        {
            /// <summary>
            /// Starts with no month counts.
            /// </summary>
            public UserDutySummary(string userName)
            {
                this.UserName = userName;
                this.MonthCounts = new List<int>();
            }

            /// <summary>
            /// Starts with the first rendered month's count.
            /// </summary>
            public UserDutySummary(string userName, int monthCount) : this(userName)
            {
                this.MonthCounts.Add(monthCount);
            }

            public string UserName { get; set; }
            public List<int> MonthCounts { get; set; }

            /// <summary>
            /// Sum of all month counts, computed on each read; 0 when the list is empty or null.
            /// </summary>
            public int TotalCount
            {
                get
                {
                    int n = 0;
                    if (this.MonthCounts != null)
                    {
                        foreach (int i in this.MonthCounts)
                        {
                            n += i;
                        }
                    }
                    return n;
                }
            }
        }
    }
}
