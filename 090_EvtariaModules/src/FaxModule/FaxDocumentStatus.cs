/*
 * Holds an immutable snapshot of a fax job's status and turns it into readable text. Three
 * constructors cover an error message alone, raw job and extended status values with the summary
 * derived from them, and a summary chosen by the caller. HasFatalError tests the raw values and
 * the summary, and ToString picks a message template by summary. The two static helpers map raw
 * values to localized text from StringTable, giving an empty string for anything not listed.
 */
using Evtaria.Common;
using FAXCOMEXLib;

namespace Evtaria.Modules.FaxModule
{
	public class FaxDocumentStatus
	{
		/// <summary>
		/// Summary state used to choose the message template; only the five-argument constructor
		/// can set OK.
		/// </summary>
		public enum STATUS_ENUM
		{
			OUTGOING	= 0,	//Document is in processing
			OK			= 1,	//Completed successfully
			ERROR		= 2		//Something went wrong
		}

		/// <summary>
		/// Summary derived or given at construction; HasFatalError and ToString both branch on it.
		/// </summary>
		public readonly STATUS_ENUM Status;
        public readonly FAX_JOB_STATUS_ENUM StatusValue;
        public readonly FAX_JOB_EXTENDED_STATUS_ENUM ExtendedStatusValue;
		/// <summary>
		/// Raw extended status text, inserted unchanged into the OUTGOING message and the generic
		/// ERROR message.
		/// </summary>
		public readonly string ExtendedStatus;
		public readonly string ErrorString;

		/// <summary>
		/// Marks the status as a failed job with no extended detail, so HasFatalError is true and
		/// ToString shows the given error text when it is not empty.
		/// </summary>
		public FaxDocumentStatus(string errorString)
		{
            StatusValue = FAX_JOB_STATUS_ENUM.fjsFAILED;
            ExtendedStatusValue = FAX_JOB_EXTENDED_STATUS_ENUM.fjesNONE;
			ExtendedStatus = "";
			ErrorString = errorString;
			Status = STATUS_ENUM.ERROR;
		}
        public FaxDocumentStatus(FAX_JOB_STATUS_ENUM statusValue,
                                 FAX_JOB_EXTENDED_STATUS_ENUM extendedStatusValue,
								 string extendedStatus,
								 string errorString)
		{
            StatusValue = statusValue;
            ExtendedStatusValue = extendedStatusValue;
			ExtendedStatus = extendedStatus;
			ErrorString = errorString;

			// Status has not been assigned yet and still holds its default, OUTGOING, so this
			// check depends only on the raw values. The result is ERROR or OUTGOING, never OK.
			if(HasFatalError)
			{
				Status = STATUS_ENUM.ERROR;
			}
			else
			{
				Status = STATUS_ENUM.OUTGOING;
			}
		}
		
		/// <summary>
		/// Takes the summary as given without checking it against the raw values, so for example
		/// ERROR together with fjsCOMPLETED is kept as it is.
		/// </summary>
		public FaxDocumentStatus(STATUS_ENUM    status,
			                     FAX_JOB_STATUS_ENUM    statusValue,
                                 FAX_JOB_EXTENDED_STATUS_ENUM    extendedStatusValue,
								 string             extendedStatus,
								 string             errorString)
		{
			Status = status;
            StatusValue = statusValue;
            ExtendedStatusValue = extendedStatusValue;
			ExtendedStatus = extendedStatus;
			ErrorString = errorString;
		}

        /// <summary>
        /// The job status checks are bit tests; the extended status is compared exactly. A
        /// fatal-error extended status, or a canceled, failed or retries-exceeded job status bit,
        /// counts as fatal, the bits even when other bits are also set. An ERROR
        /// summary is always fatal.
        /// </summary>
        public bool HasFatalError
		{
			get
			{
                if (Status == STATUS_ENUM.ERROR ||
                        ExtendedStatusValue == FAX_JOB_EXTENDED_STATUS_ENUM.fjesFATAL_ERROR ||
                        (StatusValue & FAX_JOB_STATUS_ENUM.fjsCANCELED) == FAX_JOB_STATUS_ENUM.fjsCANCELED ||
                        (StatusValue & FAX_JOB_STATUS_ENUM.fjsFAILED) == FAX_JOB_STATUS_ENUM.fjsFAILED ||
                        (StatusValue & FAX_JOB_STATUS_ENUM.fjsRETRIES_EXCEEDED) == FAX_JOB_STATUS_ENUM.fjsRETRIES_EXCEEDED)
                    return true;
                else
                    return false;

			}
		}

        /// <summary>
        /// Returns the same text as ToString(bool); bIgnoreBody selects the variant that also lists
        /// the supported attachments.
        /// </summary>
        public string GetStatusDescription(bool bIgnoreBody)
        {
            return ToString(bIgnoreBody);
        }
        public override string ToString()
        {
            return ToString(false);
        }
		public string ToString(bool bIgnoreBody)
		{
			// OK and OUTGOING each have a body-ignored variant that also names the supported
			// attachment types; the ERROR branch ignores the flag.
			if(Status == STATUS_ENUM.OK)
			{
                if (bIgnoreBody == false)
                {
                    return StringTable.STATUS_OK_MESSAGE_SENT;
                }
                else
                {
                    return string.Format(StringTable.STATUS_OK_MESSAGE_SENT_BODY_IGNORED, SupportedAttachments.GetFormattedAttachmentsString());
                }
			}
			else if(Status == STATUS_ENUM.OUTGOING)
			{
                if (bIgnoreBody == false)
                {
                    // The template gets the status text, the extended status text and the raw
                    // extended status string, in that order. Either lookup may yield an empty
                    // string for values that are not listed.
                    return string.Format(StringTable.STATUS_OK_OUTGOING,
                                        GetStatusString(StatusValue),
                                        GetExStatusString(ExtendedStatusValue),
                                        ExtendedStatus);
                }
                else
                {
                    return string.Format(StringTable.STATUS_OK_OUTGOING_BODY_IGNORED,
                                        SupportedAttachments.GetFormattedAttachmentsString(),
                                        GetStatusString(StatusValue),
                                        GetExStatusString(ExtendedStatusValue),
                                        ExtendedStatus);
                }
			}
			else if (Status == STATUS_ENUM.ERROR)
			{
				// A caller-supplied error text takes precedence over the raw values; null and
				// empty both fall through to the generic failure message.
				if(ErrorString != null && ErrorString.Length > 0)
				{
					return string.Format(StringTable.STATUS_ERROR_WITH_DESCRIPTION, ErrorString);
				}
				else
				{
					return string.Format(StringTable.STATUS_ERROR_SENDING_FAILED,
                                        GetStatusString(StatusValue),
                                        GetExStatusString(ExtendedStatusValue),
                                        ExtendedStatus);

				}
			}
			else
			{
				// Reached only when Status holds a value outside the three named members, which
				// only the five-argument constructor can pass in.
				return StringTable.STATUS_ERROR_UNKNOWN;
			}
		}

        /// <summary>
        /// Compares the whole value, not single bits: a single state or one of the four listed
        /// pairs maps to its text, and any other combination returns an empty string.
        /// </summary>
        public static string GetStatusString(FAX_JOB_STATUS_ENUM statusValue)
        {
            string strReturn = "";

            if (statusValue == FAX_JOB_STATUS_ENUM.fjsPENDING)
                strReturn = StringTable.FAX_COM_STAT_PENDING;

            if (statusValue == FAX_JOB_STATUS_ENUM.fjsINPROGRESS)
                strReturn = StringTable.FAX_COM_STAT_INPROGRESS;

            if (statusValue == FAX_JOB_STATUS_ENUM.fjsFAILED)
                strReturn = StringTable.FAX_COM_STAT_FAILED;

            if (statusValue == FAX_JOB_STATUS_ENUM.fjsPAUSED)
                strReturn = StringTable.FAX_COM_STAT_PAUSED;

            if (statusValue == FAX_JOB_STATUS_ENUM.fjsNOLINE)
                strReturn = StringTable.FAX_COM_STAT_NOLINE;

            if (statusValue == FAX_JOB_STATUS_ENUM.fjsRETRYING)
                strReturn = StringTable.FAX_COM_STAT_RETRYING;

            if (statusValue == FAX_JOB_STATUS_ENUM.fjsRETRIES_EXCEEDED)
                strReturn = StringTable.FAX_COM_STAT_RETRIES_EXCEEDED;

            if (statusValue == FAX_JOB_STATUS_ENUM.fjsCOMPLETED)
                strReturn = StringTable.FAX_COM_STAT_COMPLETED;

            if (statusValue == FAX_JOB_STATUS_ENUM.fjsCANCELED)
                strReturn = StringTable.FAX_COM_STAT_CANCELED;

            if (statusValue == FAX_JOB_STATUS_ENUM.fjsCANCELING)
                strReturn = StringTable.FAX_COM_STAT_CANCELLING;

            if (statusValue == FAX_JOB_STATUS_ENUM.fjsROUTING)
                strReturn = StringTable.FAX_COM_STAT_ROUTING;

            // These paired states are recognized only when exactly these two bits are set; a third
            // bit leaves the whole value unmatched.
            if (statusValue == (FAX_JOB_STATUS_ENUM.fjsPENDING | FAX_JOB_STATUS_ENUM.fjsPAUSED))
                strReturn = StringTable.FAX_COM_STAT_PENDING_PAUSED;

            if (statusValue == (FAX_JOB_STATUS_ENUM.fjsRETRYING | FAX_JOB_STATUS_ENUM.fjsPAUSED))
                strReturn = StringTable.FAX_COM_STAT_RETRYING_PAUSED;

            if (statusValue == (FAX_JOB_STATUS_ENUM.fjsPENDING | FAX_JOB_STATUS_ENUM.fjsNOLINE))
                strReturn = StringTable.FAX_COM_STAT_PENDING_NO_LINE;

            if (statusValue == (FAX_JOB_STATUS_ENUM.fjsRETRYING | FAX_JOB_STATUS_ENUM.fjsNOLINE))
                strReturn = StringTable.FAX_COM_STAT_RETRYING_NO_LINE;

            return strReturn;
        }
        /// <summary>
        /// Maps one extended status code by exact comparison; codes not listed here return an empty
        /// string.
        /// </summary>
        public static string GetExStatusString(FAX_JOB_EXTENDED_STATUS_ENUM exStatusValue)
        {
            string strReturn = "";

            if (exStatusValue == FAX_JOB_EXTENDED_STATUS_ENUM.fjesANSWERED)
                strReturn = StringTable.FAX_COM_EXSTAT_ANSWERED;

            if (exStatusValue == FAX_JOB_EXTENDED_STATUS_ENUM.fjesBAD_ADDRESS)
                strReturn = StringTable.FAX_COM_EXSTAT_BADADDRESS;

            if (exStatusValue == FAX_JOB_EXTENDED_STATUS_ENUM.fjesBUSY)
                strReturn = StringTable.FAX_COM_EXSTAT_BUSY;

            if (exStatusValue == FAX_JOB_EXTENDED_STATUS_ENUM.fjesCALL_ABORTED)
                strReturn = StringTable.FAX_COM_EXSTAT_CALLABORTED;

            if (exStatusValue == FAX_JOB_EXTENDED_STATUS_ENUM.fjesCALL_BLACKLISTED)
                strReturn = StringTable.FAX_COM_EXSTAT_CALLBLACKLISTED;

            if (exStatusValue == FAX_JOB_EXTENDED_STATUS_ENUM.fjesCALL_COMPLETED)
                strReturn = StringTable.FAX_COM_EXSTAT_CALLCOMPLETED;

            if (exStatusValue == FAX_JOB_EXTENDED_STATUS_ENUM.fjesCALL_DELAYED)
                strReturn = StringTable.FAX_COM_EXSTAT_CALLDELAYED;

            if (exStatusValue == FAX_JOB_EXTENDED_STATUS_ENUM.fjesDIALING)
                strReturn = StringTable.FAX_COM_EXSTAT_DIALING;

            if (exStatusValue == FAX_JOB_EXTENDED_STATUS_ENUM.fjesDISCONNECTED)
                strReturn = StringTable.FAX_COM_EXSTAT_DISCONNECTED;

            if (exStatusValue == FAX_JOB_EXTENDED_STATUS_ENUM.fjesFATAL_ERROR)
                strReturn = StringTable.FAX_COM_EXSTAT_FATALERROR;

            if (exStatusValue == FAX_JOB_EXTENDED_STATUS_ENUM.fjesHANDLED)
                strReturn = StringTable.FAX_COM_EXSTAT_HANDLED;

            if (exStatusValue == FAX_JOB_EXTENDED_STATUS_ENUM.fjesINITIALIZING)
                strReturn = StringTable.FAX_COM_EXSTAT_INITIALIZING;

            if (exStatusValue == FAX_JOB_EXTENDED_STATUS_ENUM.fjesLINE_UNAVAILABLE)
                strReturn = StringTable.FAX_COM_EXSTAT_LINE_UNAVAILABLE;

            if (exStatusValue == FAX_JOB_EXTENDED_STATUS_ENUM.fjesNO_ANSWER)
                strReturn = StringTable.FAX_COM_EXSTAT_NO_ANSWER;

            if (exStatusValue == FAX_JOB_EXTENDED_STATUS_ENUM.fjesNO_DIAL_TONE)
                strReturn = StringTable.FAX_COM_EXSTAT_NO_DIAL_TONE;

            if (exStatusValue == FAX_JOB_EXTENDED_STATUS_ENUM.fjesNONE)
                strReturn = StringTable.FAX_COM_EXSTAT_NONE;

            if (exStatusValue == FAX_JOB_EXTENDED_STATUS_ENUM.fjesTRANSMITTING)
                strReturn = StringTable.FAX_COM_EXSTAT_TRANSMITTING;

            return strReturn;
        }
	}
}
