/*
 * Serves one user's on-call calendar as an iCalendar download through an asynchronous HTTP
 * handler. BeginProcessRequest runs ProcessRequest through a delegate's BeginInvoke, and
 * EndProcessRequest finishes that same call with EndInvoke. ProcessRequest takes the calendar id
 * from the requested file name and resolves it to a profile. It then sets the thread culture to
 * that user's language and builds the calendar over a window of months around today, taken from
 * application settings. Finally it writes the calendar text as the whole response.
 */
using System;

using System.IO;
using System.IO.Compression;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.UI.WebControls;

using Evtaria.Common;

using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.OnCall;
using Evtaria.DataAccess.EA.Profiles;

using Evtaria.AppLogic.OnCall;
using Evtaria.ServiceModel;

using Evtaria.Messaging.ICalendar;

namespace Evtaria.Web.UI.OnCall
{
    /// <summary>
    /// Exception that carries only an optional message and adds no data of its own.
    /// </summary>
    public class ShiftConflictException : Exception
    {
        public ShiftConflictException()
        {
        }

        public ShiftConflictException(string strMessage) : base(strMessage)
        {
        }
    }

    /// <summary>
    /// Serves the on-call calendar of a user as an iCalendar file.
    /// </summary>
    public class IcsHandler : IHttpAsyncHandler
    {
        #region Construction

        public IcsHandler()
        {

        }
        #endregion Construction

        #region IHttpAsyncHandler Members
        public IAsyncResult BeginProcessRequest(HttpContext context, AsyncCallback cb, object extraData)
        {
            // BeginInvoke runs ProcessRequest on a thread-pool thread. The IAsyncResult it returns
            // is the AsyncResult that EndProcessRequest casts back to reach this delegate.
            ProcessRequestAsync asyncress = new ProcessRequestAsync(ProcessRequest);
            return asyncress.BeginInvoke(context, cb, extraData);
        }

        private delegate void ProcessRequestAsync(HttpContext context);

        /// <summary>
        /// Calls EndInvoke, so exceptions from ProcessRequest are passed back through this method.
        /// </summary>
        public void EndProcessRequest(IAsyncResult result)
        {
            ((ProcessRequestAsync)((AsyncResult)result).AsyncDelegate).EndInvoke(result);
        }
        #endregion //IHttpAsyncHandler Members

        #region IHttpHandler Members
        public bool IsReusable
        {
            get
            {
                // The handler keeps no per-request fields, so ASP.NET may reuse one instance for
                // many requests.
                return true;
            }
        }

        public void ProcessRequest(HttpContext context)
        {
            // The pool thread started by BeginInvoke has no request context of its own, so this
            // sets HttpContext.Current for the code reached from here.
            HttpContext.Current = context;

            // Read the calendar id from the requested file name
            String[] segments = context.Request.Url.Segments;
            string filename = segments[segments.Length - 1];
            // Example: a request for /cal/abc123.ics has the last segment "abc123.ics", which
            // gives the id "abc123".
            string iCalId = Path.GetFileNameWithoutExtension(filename);
            // The calendar is built before the response is touched, so an unknown id throws here
            // and the exception reaches the caller through EndProcessRequest.
            string sCalendarContent = CreateCalendar(iCalId).ToString();

            // Clear older headers
            context.Response.Clear();
            context.Response.ClearHeaders();

            // Write response
            byte[] outBuff = context.Response.ContentEncoding.GetBytes(sCalendarContent);
            context.Response.ContentType = "application/ics";
            context.Response.AddHeader("Content-Length", outBuff.Length.ToString());
            context.Response.BinaryWrite(outBuff);
            context.Response.Flush();
            context.Response.End();
        }

        public VCalendar CreateCalendar(string iCalId)
        {
            int? nProfileId = ProfileDataManager.GetProfileIdByICalId(iCalId);
            // Null means no profile has this calendar id.
            if (nProfileId == null)
            {
                throw new WebUIException(WebUIException.MMErrors.NoSpecific, "User not found by Web Cal Id.");
            }

            return CreateCalendar((int)nProfileId);
        }

        public VCalendar CreateCalendar(int nProfileID)
        {
            // Set the correct regional settings
            LanguageDisplayManager.SetThreadCulture(LanguageDisplayManager.GetUserLanguage(nProfileID));

            // Both month counts are passed unchanged to OnCallCalendarManager, which receives the
            // profile and the window around today.
            int iNumMonthsBeforeStart = ApplicationSettings.WebCalExportTimespanStartMonthsBeforeToday;
            int iNumMonthsAfterEnd = ApplicationSettings.WebCalExportTimespanEndMonthsAfterToday;

            return OnCallCalendarManager.CreateCalendar(nProfileID, iNumMonthsBeforeStart, iNumMonthsAfterEnd);
        }
        #endregion //IHttpHandler Members
    }
}
