/*
 * Exposes a block of localized text entries as static read-only properties, each fetching its
 * string by a fixed key through the class's ResourceManager and resourceCulture members. A caller
 * reads a property, the getter hands its key literal and that culture to GetString, and the string
 * found goes back unchanged, or null when no entry matches. None of these getters stores anything,
 * so the only state they share is the resource manager and culture they read. No call order is
 * needed beyond those two being ready when a property is first read. The properties are laid out
 * in ordinal order of their keys.
 */
namespace Resources {
    internal partial class StringTable {
        /// <summary>
        /// Each read of this or any sibling property performs a fresh lookup; nothing is cached in
        /// a field. If resourceCulture changes between two reads, the second read returns text for
        /// the new culture. With ResourceManager.GetString, a null culture means the current
        /// thread's UI culture is used, so the same property can return different text on different
        /// threads.
        /// </summary>
        internal static string MATCHFIELD_HPOM_SOLUTION {
            get {
                // The key literal is the only link to the resource entry and must match the entry
                // name exactly. Renaming the property alone leaves lookups working, but editing
                // the literal without renaming the entry makes GetString return null.
                // ResourceManager.GetString searches the given culture first, then its parent
                // cultures, then the neutral resources, so a missing translation falls back rather
                // than failing.
                return ResourceManager.GetString("MATCHFIELD_HPOM_SOLUTION", resourceCulture);
            }
        }
        /// <summary>
        /// Like every getter here, this one returns the text exactly as stored, with no trimming,
        /// formatting or null substitution. A caller that concatenates or measures the result
        /// should expect null when the entry is absent from every culture in the fallback chain.
        /// </summary>
        internal static string MATCHFIELD_HPOM_SOURCE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_SOURCE", resourceCulture);
            }
        }
        /// <summary>
        /// The key differs from MATCHFIELD_HPOM_SOURCE only after the common prefix, so each entry
        /// stays independent. Changing one resource value never affects another even when their
        /// names look related.
        /// </summary>
        internal static string MATCHFIELD_HPOM_SUBCATEGORY {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_SUBCATEGORY", resourceCulture);
            }
        }
        /// <summary>
        /// The value is resource text, not a time. No date parsing or time-zone handling happens in
        /// this getter, whatever the key suggests.
        /// </summary>
        internal static string MATCHFIELD_HPOM_TIMERAISED {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_TIMERAISED", resourceCulture);
            }
        }
        /// <summary>
        /// TIMERECEIVED sorts after TIMERAISED because at the first differing character 'C' comes
        /// before 'I'. In "TIMERAISED" against "TIMERECEIVED", 'A' is below 'E' at the sixth
        /// character of the suffix, which settles the order. New keys should be placed by the same
        /// comparison.
        /// </summary>
        internal static string MATCHFIELD_HPOM_TIMERECEIVED {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_TIMERECEIVED", resourceCulture);
            }
        }
        /// <summary>
        /// Returns a stored string only. GetString throws InvalidOperationException if the entry
        /// under this key exists but holds a non-string object, so resource entries for these keys
        /// must be string values.
        /// </summary>
        internal static string MATCHFIELD_HPOM_TITLE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_TITLE", resourceCulture);
            }
        }
        /// <summary>
        /// This is the last entry with the MATCHFIELD_HPOM_ prefix. Because "HPOM" sorts before
        /// "HPSM" ('O' is below 'S'), every HPSM entry follows it.
        /// </summary>
        internal static string MATCHFIELD_HPOM_TYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_TYPE", resourceCulture);
            }
        }
        /// <summary>
        /// The MATCHFIELD_HPSM_ entries start here and run in ordinal key order. For example,
        /// AFFECTEDCI precedes ALERTCHANGETYPE because 'F' is below 'L'. Keeping this order lets a
        /// maintainer find an entry, or check that a key is absent, by scanning one sorted run
        /// instead of the whole class.
        /// </summary>
        internal static string MATCHFIELD_HPSM_AFFECTEDCI {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_AFFECTEDCI", resourceCulture);
            }
        }
        /// <summary>
        /// ALERTCHANGETYPE and ALERTSTATUS share the "ALERT" prefix, and 'C' below 'S' orders them.
        /// Each still resolves through its own full key, so a prefix shared in names means nothing
        /// to the lookup.
        /// </summary>
        internal static string MATCHFIELD_HPSM_ALERTCHANGETYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_ALERTCHANGETYPE", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_ALERTSTATUS {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_ALERTSTATUS", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_AREA {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_AREA", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_ASSIGNEE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_ASSIGNEE", resourceCulture);
            }
        }
        /// <summary>
        /// ASSIGNMENTGROUP follows ASSIGNEE because the two keys first differ at the seventh suffix
        /// character, and 'E' is below 'M'.
        /// </summary>
        internal static string MATCHFIELD_HPSM_ASSIGNMENTGROUP {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_ASSIGNMENTGROUP", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_CATEGORY {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_CATEGORY", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_CLOSEDBY {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_CLOSEDBY", resourceCulture);
            }
        }
        /// <summary>
        /// CLOSEDTIME sorts after CLOSEDBY since 'T' is above 'B' at the first differing character.
        /// Like the other time-named keys, it yields text and not a parsed time value.
        /// </summary>
        internal static string MATCHFIELD_HPSM_CLOSEDTIME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_CLOSEDTIME", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_CLOSURECODE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_CLOSURECODE", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_COMPANY {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_COMPANY", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_CONTACT {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_CONTACT", resourceCulture);
            }
        }
        /// <summary>
        /// CONTACTFIRSTNAME comes after CONTACT because a key that extends another key sorts after
        /// it in ordinal order. The two lookups are separate, so translating one never fills in the
        /// other.
        /// </summary>
        internal static string MATCHFIELD_HPSM_CONTACTFIRSTNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_CONTACTFIRSTNAME", resourceCulture);
            }
        }
        /// <summary>
        /// CONTACTLASTNAME follows CONTACTFIRSTNAME because 'L' is above 'F'. A missing entry for
        /// either one yields null on its own, independent of its sibling.
        /// </summary>
        internal static string MATCHFIELD_HPSM_CONTACTLASTNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_CONTACTLASTNAME", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_DESCRIPTION {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_DESCRIPTION", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_EXPLANATION {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_EXPLANATION", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_FOLDER {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_FOLDER", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_IMPACT {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_IMPACT", resourceCulture);
            }
        }
        /// <summary>
        /// INCIDENTID sorts after IMPACT because 'N' is above 'M' at the second suffix character.
        /// </summary>
        internal static string MATCHFIELD_HPSM_INCIDENTID {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_INCIDENTID", resourceCulture);
            }
        }
        /// <summary>
        /// IS_NEW_ALERT sorts after INCIDENTID because 'S' is above 'N', and before JOURNALUPDATES
        /// because 'I' is below 'J'. Underscores inside a key are ordinary characters to both
        /// GetString and the ordering.
        /// </summary>
        internal static string MATCHFIELD_HPSM_IS_NEW_ALERT {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_IS_NEW_ALERT", resourceCulture);
            }
        }
        /// <summary>
        /// IS_UPDATED_ALERT follows IS_NEW_ALERT because 'U' is above 'N' after the shared "IS_"
        /// prefix.
        /// </summary>
        internal static string MATCHFIELD_HPSM_IS_UPDATED_ALERT {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_IS_UPDATED_ALERT", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_JOURNALUPDATES {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_JOURNALUPDATES", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_LOCATION {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_LOCATION", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_OPENEDBY {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_OPENEDBY", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_OPENTIME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_OPENTIME", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_PROBLEMTYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_PROBLEMTYPE", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_RESOLUTIONFIXTYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_RESOLUTIONFIXTYPE", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_SERVICE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_SERVICE", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_SITECATEGORY {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_SITECATEGORY", resourceCulture);
            }
        }
        /// <summary>
        /// SLAAGREEMENTID sits between SITECATEGORY and SOLUTION because 'L' falls between 'I' and
        /// 'O' at the second suffix character.
        /// </summary>
        internal static string MATCHFIELD_HPSM_SLAAGREEMENTID {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_SLAAGREEMENTID", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_SOLUTION {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_SOLUTION", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_STATUS {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_STATUS", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_SUBAREA {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_SUBAREA", resourceCulture);
            }
        }
        /// <summary>
        /// TICKETOWNER precedes TITLE because 'C' is below 'T' at the third suffix character.
        /// </summary>
        internal static string MATCHFIELD_HPSM_TICKETOWNER {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_TICKETOWNER", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_TITLE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_TITLE", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_UPDATEDBY {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_UPDATEDBY", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_UPDATEDTIME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_UPDATEDTIME", resourceCulture);
            }
        }
        internal static string MATCHFIELD_HPSM_URGENCY {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_URGENCY", resourceCulture);
            }
        }
        /// <summary>
        /// USERPRIORITY is the last MATCHFIELD_HPSM_ entry. The next keys drop the source-style
        /// segment and continue the ordinal run directly.
        /// </summary>
        internal static string MATCHFIELD_HPSM_USERPRIORITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPSM_USERPRIORITY", resourceCulture);
            }
        }
        /// <summary>
        /// MATCHFIELD_IS_EVENT_NEW has no HPOM, HPSM or ITM segment, yet it sorts between the HPSM
        /// and ITM runs. "IS" is above "HP" and below "IT" because 'S' is below 'T'.
        /// </summary>
        internal static string MATCHFIELD_IS_EVENT_NEW {
            get {
                return ResourceManager.GetString("MATCHFIELD_IS_EVENT_NEW", resourceCulture);
            }
        }
        /// <summary>
        /// EVENT_UPDATE follows EVENT_NEW because 'U' is above 'N'. The two keys resolve
        /// independently.
        /// </summary>
        internal static string MATCHFIELD_IS_EVENT_UPDATE {
            get {
                return ResourceManager.GetString("MATCHFIELD_IS_EVENT_UPDATE", resourceCulture);
            }
        }
        /// <summary>
        /// IS_MODIFIED_BY_SCRIPT sorts after IS_EVENT_UPDATE because 'M' is above 'E' after "IS_".
        /// </summary>
        internal static string MATCHFIELD_IS_MODIFIED_BY_SCRIPT {
            get {
                return ResourceManager.GetString("MATCHFIELD_IS_MODIFIED_BY_SCRIPT", resourceCulture);
            }
        }
        /// <summary>
        /// The MATCHFIELD_ITM_ entries start here. The MANAGEDSYSTEM keys come first because
        /// "MANAGEDSYSTEM" is below "SITUATION" ('M' is below 'S'), followed by SITUATION keys and
        /// then UNASSOCIATEDEVENT.
        /// </summary>
        internal static string MATCHFIELD_ITM_MANAGEDSYSTEMAFFINITIES {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_MANAGEDSYSTEMAFFINITIES", resourceCulture);
            }
        }
        /// <summary>
        /// HOSTADDR precedes HOSTINFO because 'A' is below 'I'. Each entry is fetched on every read
        /// with nothing kept between reads.
        /// </summary>
        internal static string MATCHFIELD_ITM_MANAGEDSYSTEMHOSTADDR {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_MANAGEDSYSTEMHOSTADDR", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_MANAGEDSYSTEMHOSTINFO {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_MANAGEDSYSTEMHOSTINFO", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_MANAGEDSYSTEMKEY {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_MANAGEDSYSTEMKEY", resourceCulture);
            }
        }
        /// <summary>
        /// LOCFLAG sorts after KEY and before NODETYPE by the letters 'L' against 'K' and 'N'.
        /// </summary>
        internal static string MATCHFIELD_ITM_MANAGEDSYSTEMLOCFLAG {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_MANAGEDSYSTEMLOCFLAG", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_MANAGEDSYSTEMNODETYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_MANAGEDSYSTEMNODETYPE", resourceCulture);
            }
        }
        /// <summary>
        /// O4ONLINE comes before ONLINE because the digit '4' (0x34) is below the letter 'N' (0x4E)
        /// in ordinal comparison. Digits inside keys therefore sort ahead of letters.
        /// </summary>
        internal static string MATCHFIELD_ITM_MANAGEDSYSTEMO4ONLINE {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_MANAGEDSYSTEMO4ONLINE", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_MANAGEDSYSTEMONLINE {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_MANAGEDSYSTEMONLINE", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_MANAGEDSYSTEMPRODUCT {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_MANAGEDSYSTEMPRODUCT", resourceCulture);
            }
        }
        /// <summary>
        /// THRUNODE comes after PRODUCT and before VERSION, following the letters 'P', 'T' and 'V'.
        /// </summary>
        internal static string MATCHFIELD_ITM_MANAGEDSYSTEMTHRUNODE {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_MANAGEDSYSTEMTHRUNODE", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_MANAGEDSYSTEMVERSION {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_MANAGEDSYSTEMVERSION", resourceCulture);
            }
        }
        /// <summary>
        /// The SITUATION keys begin here in the same ordinal run. ADVISE, AFFINITIES and ALERTLIST
        /// are ordered by their second letters 'D', 'F' and 'L'.
        /// </summary>
        internal static string MATCHFIELD_ITM_SITUATIONADVISE {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONADVISE", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_SITUATIONAFFINITIES {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONAFFINITIES", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_SITUATIONALERTLIST {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONALERTLIST", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_SITUATIONATOMIZE {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONATOMIZE", resourceCulture);
            }
        }
        /// <summary>
        /// AUTOSOPT precedes AUTOSTART because after "AUTOS" the letter 'O' is below 'T'. Both keys
        /// resolve separately even though they differ by only a few characters.
        /// </summary>
        internal static string MATCHFIELD_ITM_SITUATIONAUTOSOPT {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONAUTOSOPT", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_SITUATIONAUTOSTART {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONAUTOSTART", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_SITUATIONCMD {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONCMD", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_SITUATIONEXPIRED {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONEXPIRED", resourceCulture);
            }
        }
        /// <summary>
        /// GBLTMSTMP returns stored text. No time conversion happens here.
        /// </summary>
        internal static string MATCHFIELD_ITM_SITUATIONGBLTMSTMP {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONGBLTMSTMP", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_SITUATIONINFO {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONINFO", resourceCulture);
            }
        }
        /// <summary>
        /// The four LST keys, CCSID, DATE, RELEASE and USRPRF, are ordered by the letter after
        /// "LST": 'C', 'D', 'R', 'U'.
        /// </summary>
        internal static string MATCHFIELD_ITM_SITUATIONLSTCCSID {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONLSTCCSID", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_SITUATIONLSTDATE {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONLSTDATE", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_SITUATIONLSTRELEASE {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONLSTRELEASE", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_SITUATIONLSTUSRPRF {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONLSTUSRPRF", resourceCulture);
            }
        }
        /// <summary>
        /// NAME, NODE, NOTIFYARGS and NOTIFYOPTS sort by the third character ('M', 'D', 'T'), and
        /// the last two by 'A' against 'O' after "NOTIFY".
        /// </summary>
        internal static string MATCHFIELD_ITM_SITUATIONNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONNAME", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_SITUATIONNODE {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONNODE", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_SITUATIONNOTIFYARGS {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONNOTIFYARGS", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_SITUATIONNOTIFYOPTS {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONNOTIFYOPTS", resourceCulture);
            }
        }
        /// <summary>
        /// OBJECTLOCK precedes ORIGINNODE because 'B' is below 'R'.
        /// </summary>
        internal static string MATCHFIELD_ITM_SITUATIONOBJECTLOCK {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONOBJECTLOCK", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_SITUATIONORIGINNODE {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONORIGINNODE", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_SITUATIONPDT {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONPDT", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_SITUATIONPRNAMES {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONPRNAMES", resourceCulture);
            }
        }
        /// <summary>
        /// QIBCLASSID precedes QIBSCOPE because 'C' is below 'S'. Each key is looked up on its own.
        /// </summary>
        internal static string MATCHFIELD_ITM_SITUATIONQIBCLASSID {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONQIBCLASSID", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_SITUATIONQIBSCOPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONQIBSCOPE", resourceCulture);
            }
        }
        /// <summary>
        /// REEVDAYS, REEVTIME, REFLEXOK and REOPENED sort by their third and fifth characters.
        /// "REEV" is below "REF", and "REF" is below "REO".
        /// </summary>
        internal static string MATCHFIELD_ITM_SITUATIONREEVDAYS {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONREEVDAYS", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_SITUATIONREEVTIME {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONREEVTIME", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_SITUATIONREFLEXOK {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONREFLEXOK", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_SITUATIONREOPENED {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONREOPENED", resourceCulture);
            }
        }
        /// <summary>
        /// SENDMSGQ, TEXT and TYPE close the SITUATION keys. TEXT precedes TYPE because 'E' is
        /// below 'Y'.
        /// </summary>
        internal static string MATCHFIELD_ITM_SITUATIONSENDMSGQ {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONSENDMSGQ", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_SITUATIONTEXT {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONTEXT", resourceCulture);
            }
        }
        internal static string MATCHFIELD_ITM_SITUATIONTYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_SITUATIONTYPE", resourceCulture);
            }
        }
        /// <summary>
        /// UNASSOCIATEDEVENT is the last MATCHFIELD_ITM_ entry, since 'U' is above 'S'.
        /// </summary>
        internal static string MATCHFIELD_ITM_UNASSOCIATEDEVENT {
            get {
                return ResourceManager.GetString("MATCHFIELD_ITM_UNASSOCIATEDEVENT", resourceCulture);
            }
        }
        /// <summary>
        /// The LINK keys follow the ITM run because "LINK" is above "ITM" ('L' is above 'I').
        /// MODIFY precedes SELECT by 'M' against 'S'.
        /// </summary>
        internal static string MATCHFIELD_LINK_MODIFY {
            get {
                return ResourceManager.GetString("MATCHFIELD_LINK_MODIFY", resourceCulture);
            }
        }
        internal static string MATCHFIELD_LINK_SELECT {
            get {
                return ResourceManager.GetString("MATCHFIELD_LINK_SELECT", resourceCulture);
            }
        }
        /// <summary>
        /// MEDIATYPE_FROM sorts before the MESSAGE keys because 'D' is below 'S' at the third
        /// character.
        /// </summary>
        internal static string MATCHFIELD_MEDIATYPE_FROM {
            get {
                return ResourceManager.GetString("MATCHFIELD_MEDIATYPE_FROM", resourceCulture);
            }
        }
        /// <summary>
        /// The four MESSAGE keys are ordered OPTIONS, PRIORITY, TEXT, TYPE. TEXT precedes TYPE by
        /// 'E' against 'Y'.
        /// </summary>
        internal static string MATCHFIELD_MESSAGE_OPTIONS {
            get {
                return ResourceManager.GetString("MATCHFIELD_MESSAGE_OPTIONS", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MESSAGE_PRIORITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_MESSAGE_PRIORITY", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MESSAGE_TEXT {
            get {
                return ResourceManager.GetString("MATCHFIELD_MESSAGE_TEXT", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MESSAGE_TYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_MESSAGE_TYPE", resourceCulture);
            }
        }
        /// <summary>
        /// The MATCHFIELD_MOM_ entries start here and run to the end in ordinal key order. "MOM"
        /// sorts after "MESSAGE" because 'O' is above 'E'.
        /// </summary>
        internal static string MATCHFIELD_MOM_ALERTID {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_ALERTID", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_ALERTPARAMS {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_ALERTPARAMS", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_CATEGORY {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_CATEGORY", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_CLASSES {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_CLASSES", resourceCulture);
            }
        }
        /// <summary>
        /// COMPUTERDOMAIN, COMPUTERID and COMPUTERNAME are ordered by the letter after "COMPUTER":
        /// 'D', 'I', 'N'.
        /// </summary>
        internal static string MATCHFIELD_MOM_COMPUTERDOMAIN {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_COMPUTERDOMAIN", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_COMPUTERID {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_COMPUTERID", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_COMPUTERNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_COMPUTERNAME", resourceCulture);
            }
        }
        /// <summary>
        /// The custom-field keys follow ordinal and not numeric order. CUSTOMFIELD10 sits between
        /// CUSTOMFIELD1 and CUSTOMFIELD2, because "1" is a prefix of "10" and '1' is below '2'. A
        /// new CUSTOMFIELD11 would go directly after CUSTOMFIELD10, before CUSTOMFIELD2.
        /// </summary>
        internal static string MATCHFIELD_MOM_CUSTOMFIELD1 {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_CUSTOMFIELD1", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_CUSTOMFIELD10 {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_CUSTOMFIELD10", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_CUSTOMFIELD2 {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_CUSTOMFIELD2", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_CUSTOMFIELD3 {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_CUSTOMFIELD3", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_CUSTOMFIELD4 {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_CUSTOMFIELD4", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_CUSTOMFIELD5 {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_CUSTOMFIELD5", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_CUSTOMFIELD6 {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_CUSTOMFIELD6", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_CUSTOMFIELD7 {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_CUSTOMFIELD7", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_CUSTOMFIELD8 {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_CUSTOMFIELD8", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_CUSTOMFIELD9 {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_CUSTOMFIELD9", resourceCulture);
            }
        }
        /// <summary>
        /// DISPLAYSTRING, EVENTTEXT and GROUPS follow the custom fields by their first letters 'D',
        /// 'E' and 'G'.
        /// </summary>
        internal static string MATCHFIELD_MOM_DISPLAYSTRING {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_DISPLAYSTRING", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_EVENTTEXT {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_EVENTTEXT", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_GROUPS {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_GROUPS", resourceCulture);
            }
        }
        /// <summary>
        /// ISMONITORALERT comes before IS_NEW_ALERT because 'M' (0x4D) is below '_' (0x5F).
        /// Underscore-separated keys therefore sort after letter-continued keys sharing the same
        /// prefix.
        /// </summary>
        internal static string MATCHFIELD_MOM_ISMONITORALERT {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_ISMONITORALERT", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_IS_NEW_ALERT {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_IS_NEW_ALERT", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_IS_UPDATED_ALERT {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_IS_UPDATED_ALERT", resourceCulture);
            }
        }
        /// <summary>
        /// MGMTGROUPID precedes MGMTGROUPNAME because 'I' is below 'N'. Both fall after
        /// LANGUAGECODE because 'M' is above 'L'.
        /// </summary>
        internal static string MATCHFIELD_MOM_LANGUAGECODE {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_LANGUAGECODE", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_MGMTGROUPID {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_MGMTGROUPID", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_MGMTGROUPNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_MGMTGROUPNAME", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_MONITORINGCLASSID {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_MONITORINGCLASSID", resourceCulture);
            }
        }
        /// <summary>
        /// The MONITORINGOBJ keys, DISPLAYNAME, FULLNAME, HEALTHSTATE, ID, INMAINTENANCE, NAME and
        /// PATH, are ordered by their first differing letters. ID precedes INMAINTENANCE because
        /// 'D' is below 'N'.
        /// </summary>
        internal static string MATCHFIELD_MOM_MONITORINGOBJDISPLAYNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_MONITORINGOBJDISPLAYNAME", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_MONITORINGOBJFULLNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_MONITORINGOBJFULLNAME", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_MONITORINGOBJHEALTHSTATE {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_MONITORINGOBJHEALTHSTATE", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_MONITORINGOBJID {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_MONITORINGOBJID", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_MONITORINGOBJINMAINTENANCE {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_MONITORINGOBJINMAINTENANCE", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_MONITORINGOBJNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_MONITORINGOBJNAME", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_MONITORINGOBJPATH {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_MONITORINGOBJPATH", resourceCulture);
            }
        }
        /// <summary>
        /// NAME, OWNERNAME, PARAMETERS, PRINCIPALNAME and PRIORITY follow. PRINCIPALNAME precedes
        /// PRIORITY because 'N' is below 'O' at the fourth character.
        /// </summary>
        internal static string MATCHFIELD_MOM_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_NAME", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_OWNERNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_OWNERNAME", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_PARAMETERS {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_PARAMETERS", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_PRINCIPALNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_PRINCIPALNAME", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_PRIORITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_PRIORITY", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_PROBLEMID {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_PROBLEMID", resourceCulture);
            }
        }
        /// <summary>
        /// REPEATCOUNT and RESOLUTIONSTATE sort by 'P' against 'S'. RULEGROUPID precedes RULEID
        /// because 'G' is below 'I'.
        /// </summary>
        internal static string MATCHFIELD_MOM_REPEATCOUNT {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_REPEATCOUNT", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_RESOLUTIONSTATE {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_RESOLUTIONSTATE", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_RULEGROUPID {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_RULEGROUPID", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_RULEID {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_RULEID", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_SEVERITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_SEVERITY", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_SITENAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_SITENAME", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_SOURCE {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_SOURCE", resourceCulture);
            }
        }
        /// <summary>
        /// TIMEADDED comes first among the time keys. TIMELAST... follows because 'L' is above 'A'.
        /// </summary>
        internal static string MATCHFIELD_MOM_TIMEADDED {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_TIMEADDED", resourceCulture);
            }
        }
        /// <summary>
        /// TIMELASTMAINTENANCEMODEMODIFIED precedes TIMELASTMODIFIED because 'A' is below 'O' right
        /// after "TIMELASTM".
        /// </summary>
        internal static string MATCHFIELD_MOM_TIMELASTMAINTENANCEMODEMODIFIED {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_TIMELASTMAINTENANCEMODEMODIFIED", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_TIMELASTMODIFIED {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_TIMELASTMODIFIED", resourceCulture);
            }
        }
        /// <summary>
        /// TIMELASTMODIFIEDBYNONCONNECTOR follows TIMELASTMODIFIED because it extends that key. It
        /// precedes TIMELASTSTATEMODIFIED because 'M' is below 'S'.
        /// </summary>
        internal static string MATCHFIELD_MOM_TIMELASTMODIFIEDBYNONCONNECTOR {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_TIMELASTMODIFIEDBYNONCONNECTOR", resourceCulture);
            }
        }
        internal static string MATCHFIELD_MOM_TIMELASTSTATEMODIFIED {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_TIMELASTSTATEMODIFIED", resourceCulture);
            }
        }
        /// <summary>
        /// TIMERAISED is the final entry, since "TIMER" is above "TIMEL". Like every other getter
        /// here, it returns whatever GetString finds for the current resourceCulture, or null when
        /// no culture in the fallback chain defines the key.
        /// </summary>
        internal static string MATCHFIELD_MOM_TIMERAISED {
            get {
                return ResourceManager.GetString("MATCHFIELD_MOM_TIMERAISED", resourceCulture);
            }
        }
    }
}
