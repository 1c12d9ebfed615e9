/*
 * Builds and reads the query strings, JavaScript call strings and postback fields of ASP.NET pages
 * for the current request. RequestParam pairs a member of the fixed ReqParams enum with a string
 * value. The member's name becomes the query key both when URLs are built and when values are read
 * back from Request.Params, so the two sides agree on spelling. JSObject passes a bare script
 * expression into generated calls without quotes. WebIOHelper, a lazily created shared instance,
 * turns parameter lists into "path?key=value&..." strings, wraps them as quoted arguments of
 * "JavaScript:fn(...)" calls, parses typed values with -1 or null defaults, edits query strings by
 * text search and inspects the __EVENTTARGET and __EVENTARGUMENT form fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Evtaria.Web.Helper
{
    public class RequestParam
    {
        private ReqParams m_ParamName;
        public ReqParams ParamName { get { return m_ParamName; } set { m_ParamName = value; } }

        private string m_strParamValue;
        public string ParamValue { get { return m_strParamValue; } set { m_strParamValue = value; } }

        /// <summary>
        /// A value left null by the one-argument constructor adds nothing after '=' when the URL is
        /// built without encoding, because string concatenation treats null as empty.
        /// </summary>
        public RequestParam(ReqParams paramName, string paramValue)
        {
            ParamName = paramName;
            ParamValue = paramValue;
        }

        public RequestParam(ReqParams paramName)
        {
            ParamName = paramName;
        }

        /// <summary>
        /// Member names are used verbatim through ToString as query keys, so renaming a member
        /// changes both the generated URL key and the Request.Params lookup.
        /// </summary>
        public enum ReqParams
        {
            control,
            webpage,
            action,
            id,
            ids,
            scheduleid,
            condID,
            condIDs,
            currentValue,
            name,
            type,
            task,
            position,
            sessionkey,
            nodeexpand,
            contextmenu,
            objectref,
            page,
            pagePrev,
            entryID,
            user,
            blog,
            pageRecSub,
            pageMostVisited,
            pageRecCom,
            date,
            item,
            idFrom,
            idUntil,
            valueFrom,
            valueUntil,
            status,
            selectedTab,
            startTab,
            searchText,
            tag,
            teamIds,
            severity,
            tagIds,
            tags,
            tenantIds,
            error,
            TabControlSelectionChangedGET,
            MMShadowedIDs,
            MMTaskMode,
            MMTABLE_TAG,
            SUBID,
            SUBEXTID,
            LISTID,
            ACTIVE_INPUT,
            ADDITIONAL,
            ADDITIONAL_REPLACETARGET,
            DutyAccount,
            EnumTask,
            InputName,
            PageNavigation,
            SCHEDULEPAGINGPAGE,
            SchedulerParams,
            SchedulerTime,
            WP_MANAGEHOLIDAYS_ACTION,
            WP_MANAGEHOLIDAYS_ACTIVEINPUT,
            WP_MANAGEHOLIDAYS_POST_ID,
            PAGE_SECURITY_TOKEN,
            RoleHint,
            subaction,
            AlertCenter_Filter,
            EntityId,
            EntityType,
            SelectedMessageType,
            View,
            ViewNumber,
            pageIndex,
            ref_id,
            CUR_SUBTAB_ID,
            CompleteMessage,
            CurrentListelementID,
            teamid,
            referstate,
            referstateposition,
            stateposition,
            DeleteItemIndex,
            PagingIndex,
            createTabRequests,
            anchorPageIndex,
        }
    }

    //represents a Javascript-Object and acts as a compiletime-save name-string and as a typesafe argument for GetCompiledRequestUrl
    public class JSObject
    {
        //i.e. 'this' or 'document'
        public string Name { get { return m_strName; } set { m_strName = value; } }
        /// <summary>
        /// ToString returns this text unquoted and unescaped, so it lands in generated script as
        /// code rather than as a string literal.
        /// </summary>
        string m_strName = "";

        public JSObject(string strName)
        {
            m_strName = strName;
        }

        public override string ToString()
        {
            return m_strName;
        }
    }

    public class WebIOHelper
    {
        /// <summary>
        /// The code is passed as the String.Format argument, so braces inside the script are not
        /// treated as format placeholders.
        /// </summary>
        private const string SCRIPT_CODE_TEMPLATE = "<script language=\"javascript\" type=\"text/javascript\">{0}</script>";

        public delegate void EventRaiseDelegate(string strEventArg);

        /// <summary>
        /// Created on the first GetInstance call and reused afterwards; every method reads
        /// HttpContext.Current instead of instance fields.
        /// </summary>
        private static WebIOHelper m_Instance;

        public static WebIOHelper GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new WebIOHelper();
            }

            return m_Instance;
        }

        /// <summary>
        /// Use this for retrieving a compiled request url for navigation in the Frontend with certain parameters
        /// </summary>
        /// <param name="arrayParams"></param>
        /// <returns></returns>
        public string GetCompiledRequestUrl(RequestParam[] arrayParams)
        {
            // The array is copied into a list and built against the current page path without
            // encoding the values.
            List<RequestParam> listParams = new List<RequestParam>();
            listParams.AddRange(arrayParams);
            return GetCompiledRequestUrl(listParams);
        }

        public string GetCompiledRequestUrl(List<RequestParam> requestParams)
        {
            return GetCompiledRequestUrl(requestParams, false);
        }

        /// <summary>
        /// Compiles a request url for the current page, optionally encoding the parameter values.
        /// </summary>
        /// <param name="requestParams"></param>
        /// <param name="bEncodeParamValues">For avoiding errors with @user@domain.com parameters in mailto links, etc.</param>
        /// <returns></returns>
        public string GetCompiledRequestUrl(List<RequestParam> requestParams, bool bEncodeParamValues)
        {
            // CurrentExecutionFilePath holds no query string, so the current request's parameters
            // are not carried over; e.g. a request to /app/Page.aspx?id=5 with [action=edit] gives
            // /app/Page.aspx?action=edit.
            return GetRequestUrl(HttpContext.Current.Request.CurrentExecutionFilePath, requestParams, bEncodeParamValues);
        }

        public string GetCompiledRequestUrl(List<RequestParam> requestParams, string strWebSiteName)
        {
            // strWebSiteName is used as the URL base as it stands, with values left unencoded.
            return GetRequestUrl(strWebSiteName, requestParams);
        }

        public string GetCompiledRequestUrl(string strJSFunctionName)
        {
            // With no arguments the result is "JavaScript:" plus the function name plus "();".
            return GetRequestUrlJavaScript(strJSFunctionName, null, null, true);
        }

        public string GetCompiledRequestUrl(string strJSFunctionName, object[] functionArguments)
        {
            return GetRequestUrlJavaScript(strJSFunctionName, functionArguments, null, true);
        }

        public string GetCompiledRequestUrl(string strJSFunctionName, object[] functionArguments, bool bAppendJavaScriptPrefix)
        {
            return GetRequestUrlJavaScript(strJSFunctionName, functionArguments, null, bAppendJavaScriptPrefix);
        }

        public string GetCompiledRequestUrl(string strJSFunctionName, object[] functionArguments, string strWebSiteName)
        {
            return GetRequestUrlJavaScript(strJSFunctionName, functionArguments, strWebSiteName, true);
        }

        public string GetCompiledRequestUrl(string strJSFunctionName, object[] functionArguments, string strWebSiteName, bool bAppendJavaScriptPrefix)
        {
            return GetRequestUrlJavaScript(strJSFunctionName, functionArguments, strWebSiteName, bAppendJavaScriptPrefix);
        }


        #region implementation

        /// <summary>
        /// An empty list returns the base unchanged with no '?'. Otherwise the parameters are
        /// joined with '&amp;' in list order; e.g. base "/p.aspx" with id=3 and action=edit gives
        /// "/p.aspx?id=3&amp;action=edit".
        /// </summary>
        private string GetRequestUrl(string strUrlBase, List<RequestParam> requestParams, bool bEncodeParamValues)
        {
            if (requestParams.Count == 0)
            {
                return strUrlBase;
            }

            bool bAddDelimiter = false;
            string strRequestUrl = "";
            strRequestUrl += strUrlBase;
            strRequestUrl += "?";
            foreach (RequestParam param in requestParams)
            {
                if (bAddDelimiter)
                {
                    strRequestUrl += "&";
                }

                strRequestUrl += param.ParamName.ToString();
                strRequestUrl += "=";
                if (bEncodeParamValues)
                {
                    // Worked example: the value "a&b" becomes "a%26b" after the first pass and
                    // "a%2526b" after the second, because '%' itself encodes as %25.
                    strRequestUrl += HttpContext.Current.Server.UrlEncode(HttpContext.Current.Server.UrlEncode(param.ParamValue));//IMPORTANT: double encode otherwise the & will destroy the url
                }
                else
                {
                    strRequestUrl += param.ParamValue;
                }
                
                bAddDelimiter = true;
            }

            return strRequestUrl;
        }

        private string GetRequestUrl(string strUrlBase, List<RequestParam> requestParams)
        {
            return GetRequestUrl(strUrlBase, requestParams, false);
        }

        /// <summary>
        /// Produces a call expression with the arguments joined by ',', e.g. "load" with {5, "x",
        /// true} and the prefix gives "JavaScript:load(5,'x',true);".
        /// </summary>
        private string GetRequestUrlJavaScript(string strJSFunctionName, object[] functionArguments, string strUrlBase, bool bAppendJavaScriptPrefix)
        {
            bool bAddDelimiter = false;
            string strFinalString = "";
            if (bAppendJavaScriptPrefix)
            {
                strFinalString += "JavaScript:";
            }
            strFinalString += strJSFunctionName;
            strFinalString += "(";

            if (functionArguments == null)
                return strFinalString += ");";

            foreach (object obj in functionArguments)
            {
                if (bAddDelimiter)
                {
                    strFinalString += ",";
                }

                // A parameter list becomes one quoted URL argument with its values double-encoded.
                if (obj is List<RequestParam> || obj is RequestParam[])
                {
                    List<RequestParam> requestParams = null;

                    if (obj is RequestParam[])
                    {
                        requestParams = new List<RequestParam>(obj as RequestParam[]);
                    }
                    else
                    {
                        requestParams = (List<RequestParam>)obj;
                    }

                    string strUrl = "";
                    // A non-empty strUrlBase replaces the current page path as the URL base.
                    if (strUrlBase != null && strUrlBase.Length > 0)
                    {
                        strUrl = GetRequestUrl(strUrlBase, requestParams, true);
                    }
                    else
                    {
                        // Calls the public overload, which uses the current
                        // CurrentExecutionFilePath as base.
                        strUrl = GetCompiledRequestUrl(requestParams, true);
                    }

                    // Escaping after URL building keeps any quote or backslash left in the base
                    // path from ending the JavaScript string literal.
                    strUrl = HttpUtility.JavaScriptStringEncode(strUrl); //escape for a JavaScript string literal

                    strFinalString += String.Format("'{0}'", strUrl);
                }
                else if (obj is string)
                {
                    string strParam = obj as string;
                    strParam = HttpUtility.JavaScriptStringEncode(strParam); //escape for a JavaScript string literal

                    strFinalString += String.Format("'{0}'", strParam);
                }
                else if (obj is int)
                {
                    // Only a boxed int matches here; long, short and other numeric types do not
                    // take this branch.
                    strFinalString += obj.ToString();
                }
                else if (obj is JSObject)
                {
                    strFinalString += obj.ToString();
                }
                else if (obj is bool)
                {
                    // bool.ToString yields "True" or "False"; lowering gives the JavaScript
                    // literals true and false.
                    strFinalString += obj.ToString().ToLower();
                }
                else if (obj is string[])
                {
                    string[] arrayStr = (string[])obj;
                    // Emits "new Array('a', 'b')", with each element escaped and quoted and
                    // elements separated by ", ", unlike the plain ',' between top-level
                    // arguments.
                    strFinalString += "new Array(";
                    int i = 0;
                    foreach (string str in arrayStr)
                    {
                        if (i > 0)
                        {
                            strFinalString += ", ";
                        }
                        strFinalString += String.Format("'{0}'", HttpUtility.JavaScriptStringEncode(str));
                        i++;
                    }

                    strFinalString += ")";
                }
                else if (obj is int[])
                {
                    int[] arrayObj = (int[])obj;
                    // Integers are written unquoted, e.g. {1, 2} gives "new Array(1, 2)".
                    strFinalString += "new Array(";
                    int i = 0;
                    foreach (int integer in arrayObj)
                    {
                        if (i > 0)
                        {
                            strFinalString += ", ";
                        }
                        strFinalString += integer.ToString();
                        i++;
                    }

                    strFinalString += ")";
                }

                bAddDelimiter = true;
            }
            strFinalString += ");";

            return strFinalString;
        }

        private string MakeUrlBase(string strWebSiteName)
        {
            string strBase = "";
            for (int i = 0; i < HttpContext.Current.Request.Url.Segments.Length - 1; i++)
            {
                strBase += HttpContext.Current.Request.Url.Segments[i];
            }
            strBase += strWebSiteName;
            return strBase;
        }

        #endregion

        /// <summary>
        /// Request.Params searches the query string, form, cookies and server variables; a missing
        /// name gives "".
        /// </summary>
        public string GetRequestParamString(RequestParam.ReqParams requestParameter)
        {
            return GetStringFromRequest(requestParameter.ToString());
        }

        /// <summary>
        /// Returns -1 when the name is missing or its value does not parse, so a posted "-1" looks
        /// the same as a missing value.
        /// </summary>
        public int GetRequestParamInt(RequestParam.ReqParams requestParameter)
        {
            return GetIntegerFromRequest(requestParameter.ToString());
        }

        public long GetRequestParamLong(RequestParam.ReqParams requestParameter)
        {
            return GetLongFromRequest(requestParameter.ToString());
        }

        public object GetRequestParamEnum(Type enumType, RequestParam.ReqParams requestParameter)
        {
            try
            {
                // Enum.Parse accepts member names and numeric strings; a number with no matching
                // member still parses. An empty or unknown value throws and ends as null.
                return Enum.Parse(enumType, GetRequestParamString(requestParameter));
                    }
            catch (Exception)
            {
            }

            return null;
        }

        public Nullable<T> GetRequestParamEnum<T>(RequestParam.ReqParams requestParameter) where T : struct
        {
            try
            {
                T enumValue;
                // Enum.TryParse returns false for unknown text and throws only when T is not an
                // enum type; both paths end as null.
                return Enum.TryParse<T>(GetRequestParamString(requestParameter), out enumValue)
                    ? new Nullable<T>(enumValue)
                    : null;
            }
            catch (Exception)
            {
            }

            return null;
        }
        
        public string[] GetRequestParamStringArray(RequestParam.ReqParams requestParameter, char separator)
        {
            return GetRequestParamStringArray(requestParameter, new char[] { separator });
        }

        public string[] GetRequestParamStringArray(RequestParam.ReqParams requestParameter, char[] separators)
        {
            string strParamString = GetStringFromRequest(requestParameter.ToString());
            // A missing or empty parameter gives null rather than an empty array.
            if (strParamString.Length == 0)
            {
                return null;
            }

            // Empty entries are dropped, so "1,,2," with ',' gives ["1", "2"].
            return strParamString.Split(separators, StringSplitOptions.RemoveEmptyEntries);
        }

        public int[] GetRequestParamIntArray(RequestParam.ReqParams requestParameter, char separator)
        {
            return GetRequestParamIntArray(requestParameter, new char[] { separator});
        }

        public int[] GetRequestParamIntArray(RequestParam.ReqParams requestParameter, char[] separators)
        {
            string[] split = GetRequestParamStringArray(requestParameter, separators);
            if (split == null)
                return null;

            List<int> lstInts = new List<int>();
            foreach (string idString in split)
            {
                try
                {
                    // Entries that fail int.Parse are skipped silently, e.g. "3,x,7" gives [3, 7].
                    lstInts.Add(int.Parse(idString));
                }
                catch (Exception) { }
            }

            return lstInts.ToArray();
        }

        /// <summary>
        /// Parses the text after the last separator, e.g. "row_12" with "_" gives 12. Without a
        /// separator the whole string is parsed, and non-numeric text gives -1.
        /// </summary>
        public int GetSeperatedIntFromString(string strID, string strseparator)
        {
            int iResult = -1;
            string[] parts = strID.Split(new string[] { strseparator }, StringSplitOptions.None);
            try
            {
                iResult = int.Parse(parts[parts.Length - 1]);
            }
            catch (Exception) { }

            return iResult;
        }

        public string GetStringFromRequest(string strParamName)
        {
            string strParamValue = HttpContext.Current.Request.Params[strParamName];
            if (strParamValue == null)
            {
                strParamValue = "";
            }

            return strParamValue;
        }

        /// <summary>
        /// Same -1 rule as GetRequestParamInt; GetLongFromRequest below repeats it for long values.
        /// </summary>
        private int GetIntegerFromRequest(string strParamName)
        {
            string strParamValue = HttpContext.Current.Request.Params[strParamName];
            int iParamValue = -1;

            if (strParamValue == null)
            {
                return iParamValue;
            }

            try
            {
                iParamValue = int.Parse(strParamValue);
            }
            catch (Exception) { }

            return iParamValue;
        }

        private long GetLongFromRequest(string strParamName)
        {
            string strParamValue = HttpContext.Current.Request.Params[strParamName];
            long iParamValue = -1;

            if (strParamValue == null)
            {
                return iParamValue;
            }

            try
            {
                iParamValue = long.Parse(strParamValue);
            }
            catch (Exception) { }

            return iParamValue;
        }

        #region URL HANDLING

        /// <summary>
        /// Removes the specified parameter from the URI
        /// </summary>
        /// <param name="strUri"></param>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public string RemoveRequestParameterFromURI(string strUri, string strKey)
        {
            //remove param and its value if it's in string
            int idxFirst = strUri.IndexOf("?" + strKey + "=");
            // Position 0 is treated as not found too, so a URI that starts with "?key=" is
            // searched again for "&key=". Both searches need the delimiter before the key, so
            // removing "b" never touches "bb=".
            if (idxFirst <= 0)
            {
                idxFirst = strUri.IndexOf("&" + strKey + "=");
            }

            if (idxFirst > 0)
            {
                // Only the first match is removed. With "/p.aspx?a=1&b=2&c=3", removing b keeps
                // text up to and including the '&' at 11 and resumes after the '&' at 15, giving
                // "/p.aspx?a=1&c=3".
                int idxLast = strUri.IndexOf("&", idxFirst + 1);
                if (idxLast > idxFirst)
                {
                    strUri = strUri.Substring(0, idxFirst + 1) + strUri.Substring(idxLast + 1);
                }
                else
                {
                    // A last parameter is cut together with its leading delimiter, e.g. removing c
                    // gives "/p.aspx?a=1&b=2", and removing the only parameter from "/p?a=1" gives
                    // "/p".
                    strUri = strUri.Substring(0, idxFirst);
                }
            }

            return strUri;
        }

        /// <summary>
        /// Removes the specified parameters from the current URI
        /// </summary>
        /// <param name="arrayParamNamesToRemove"></param>
        /// <returns></returns>
        public string RemoveRequestParamsFromActualUrl(string[] arrayParamNamesToRemove)
        {
            // Returns the path plus the still-encoded query, while the ReqParams overload below
            // works on AbsoluteUri and so keeps scheme and host.
            string strCurUri = HttpContext.Current.Request.CurrentExecutionFilePath + HttpContext.Current.Request.Url.Query;

            foreach (string strParamName in arrayParamNamesToRemove)
            {
                strCurUri = RemoveRequestParameterFromURI(strCurUri, strParamName);
            }

            return strCurUri;
        }

        /// <summary>
        /// Removes the specified parameters from the current URI
        /// </summary>
        /// <param name="arrayReqParamToRemove"></param>
        /// <returns></returns>
        public string RemoveRequestParamsFromActualUrl(params RequestParam.ReqParams[] arrayReqParamToRemove)
        {
            string strCurrentUri = HttpContext.Current.Request.Url.AbsoluteUri;

            foreach (RequestParam.ReqParams param in arrayReqParamToRemove)
            {
                strCurrentUri = RemoveRequestParameterFromURI(strCurrentUri, param.ToString());
            }

            return strCurrentUri;
        }

        /// <summary>
        /// Adds the specified parameter to the existing url
        /// </summary>
        /// <param name="reqParamName"></param>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public string AddRequestParamToExistingUrl(RequestParam.ReqParams reqParamName, string strValue)
        {
            return AddRequestParamToExistingUrl(new RequestParam(reqParamName, strValue));
        }

        public string AddRequestParamToExistingUrl(RequestParam.ReqParams reqParamName, string strValue, string strUrl)
        {
            return AddRequestParamToExistingUrl(new RequestParam(reqParamName, strValue), strUrl);
        }

        public string AddRequestParamToExistingUrl(RequestParam param)
        {
            // The query is URL-decoded before editing, so the returned URL holds decoded values of
            // the other parameters.
            return AddRequestParamToExistingUrl(param, HttpContext.Current.Request.CurrentExecutionFilePath + HttpContext.Current.Server.UrlDecode(HttpContext.Current.Request.Url.Query));
        }

        public string AddRequestParamToExistingUrl(string strParamName, string strParamValue, string strUrl)
        {
            int idxFirst = -1;
            // If "?name=" is found, the second search is skipped; otherwise idxFirst takes the
            // "&name=" result.
            if ((idxFirst = strUrl.IndexOf(String.Format("?{0}=", strParamName))) != -1 ||
                (idxFirst = strUrl.IndexOf(String.Format("&{0}=", strParamName))) != -1)
            {
                // Skips the delimiter, the name and '=' to reach the value; in "/p.aspx?id=3&x=1"
                // the value of id starts at 11, so setting 9 gives "/p.aspx?id=9&x=1".
                idxFirst = idxFirst + 2 + strParamName.ToString().Length;//?=, &=
                int idxLast = strUrl.IndexOfAny(new char[] { '&' }, idxFirst);
                if (idxLast == -1)
                {
                    idxLast = strUrl.Length;
                }
                strUrl = strUrl.Remove(idxFirst, idxLast - idxFirst);
                strUrl = strUrl.Insert(idxFirst, strParamValue);
            }
            else
            {
                // A missing parameter is appended with '&' when the URL already has a query, or
                // with '?' when it has none.
                if (strUrl.IndexOf("?") != -1)
                {
                    strUrl += String.Format("&{0}={1}", strParamName, strParamValue);
                }
                else
                {
                    strUrl += String.Format("?{0}={1}", strParamName, strParamValue);
                }
            }

            return strUrl;
        }

        public string AddRequestParamToExistingUrl(RequestParam param, string strUrl)
        {
            return AddRequestParamToExistingUrl(param.ParamName.ToString(), param.ParamValue, strUrl);
        }

        /// <summary>
        /// Removes the specified parameter from the URI and adds it at the end of the URI
        /// </summary>
        /// <param name="strUri"></param>
        /// <param name="strFullParam"></param>
        /// <returns></returns>
        public string AddRequestParameterToURI(string strUri, string strFullParam)
        {
            if (strFullParam == "")
                return strUri;

            // The key is the text before the first '='. Any existing copy is removed and the new
            // pair is appended last, e.g. "/p?a=1&b=2" with "a=5" gives "/p?b=2&a=5".
            string strKey = strFullParam.Split(new char[] { '=' })[0];

            strUri = RemoveRequestParameterFromURI(strUri, strKey);
            //add parameter depending on whether there's already a parameter or not
            return strUri + (strUri.Contains("?") ? "&" : "?") + strFullParam;
        }

        /// <summary>
        /// Removes the specified parameter from the URI and adds it at the end of the URI
        /// </summary>
        /// <param name="strUri"></param>
        /// <param name="strKey"></param>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public string AddRequestParameterToURI(string strUri, string strKey, string strValue)
        {
            // Same removal and append as the overload above, with the pair built from key and
            // value; the value is not encoded.
            strUri = RemoveRequestParameterFromURI(strUri, strKey);
            //add parameter depending on whether there's already a parameter or not
            return strUri + (strUri.Contains("?") ? "&" : "?") + strKey + "=" + strValue;
        }

        public string AddIndexToExistingUrl(string strIdentifier, string strUrl)
        {
            return strUrl + "#" + strIdentifier;
        }

        #endregion

        #region Asp.net postback simulation functions

        public void RaiseEventHandler(string strControlID, EventRaiseDelegate eventHanlderToCall)
        {
            // Reads __EVENTARGUMENT only for a POST whose form has that field, then lets the
            // overload below check the target.
            if (HttpContext.Current.Request.HttpMethod == "POST" && Array.IndexOf(HttpContext.Current.Request.Form.AllKeys, "__EVENTARGUMENT") != -1)
            {
                string strEventArgument = HttpContext.Current.Request.Form["__EVENTARGUMENT"].ToString();
                RaiseEventHandler(strControlID, strEventArgument, eventHanlderToCall);
            }

        }

        public void RaiseEventHandler(string strControlID, string strEventArg, EventRaiseDelegate eventHanlderToCall)
        {
            // The target check is a substring match, e.g. "ctl00$grid" contains "grid" and fires
            // the handler, whereas IsUserEventAvailable needs the exact ID.
            if (HttpContext.Current.Request.HttpMethod == "POST" && Array.IndexOf(HttpContext.Current.Request.Form.AllKeys, "__EVENTTARGET") != -1 && HttpContext.Current.Request.Form["__EVENTTARGET"].ToString().Contains(strControlID))
            {
                eventHanlderToCall(strEventArg);
            }
        }

        public bool IsUserEventAvailable(string strControlID)
        {
            if (HttpContext.Current.Request.HttpMethod == "POST" && 
                Array.IndexOf(HttpContext.Current.Request.Form.AllKeys, "__EVENTTARGET") != -1 && 
                HttpContext.Current.Request.Form["__EVENTTARGET"].ToString() == strControlID)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Javascript functions

        public void RegisterStartupScript(string strScriptCode)
        {
            // Assumes the current handler is a Page whose head is a server control, because
            // Page.Header is null otherwise.
            System.Web.UI.Page currentPage = (System.Web.UI.Page)HttpContext.Current.Handler;
            string strScript = String.Format(SCRIPT_CODE_TEMPLATE, strScriptCode);
            currentPage.Header.Controls.Add(new System.Web.UI.LiteralControl(strScript));
        }

        /// <summary>
        /// Keys mapped to true become escaped, quoted strings, and keys mapped to false are emitted
        /// raw as code; e.g. {"a": true, "x": false} gives "new Array('a', x)". Element order
        /// follows the dictionary's enumeration.
        /// </summary>
        public string GetJSArray(System.Collections.Generic.Dictionary<string, bool> arrayItems)
        {
            string strJSArray = "new Array(";
            int i = 0;
            foreach (string strKey in arrayItems.Keys)
            {
                if (i > 0)
                {
                    strJSArray += ", ";
                }
                string strValue = strKey;
                string strFormat = "{0}";
                if (arrayItems[strKey])
                {
                    strValue = HttpUtility.JavaScriptStringEncode(strKey); //escape for a JavaScript string literal
                    strFormat = "'{0}'";
                }
                strJSArray += String.Format(strFormat, strValue);
                i++;
            }
            strJSArray += ")";

            return strJSArray;
        }

        #endregion

        public string CleanString(string strString)
        {
            // Only tabs, carriage returns and line feeds are trimmed from both ends; spaces are
            // kept.
            return strString.Trim(new char[] { '\t', '\n', '\r' });
        }

        /// <summary>
        /// Returns the value of the first form field whose key contains the text anywhere, or ""
        /// when none does.
        /// </summary>
        public string SearchValueInForm(string strStringToSearch)
        {
            for (int i = 0; i < HttpContext.Current.Request.Form.Count; i++)
            {
                string key = HttpContext.Current.Request.Form.GetKey(i);
                if (key != null && key.IndexOf(strStringToSearch) != -1)
                {
                    return HttpContext.Current.Request.Form.Get(i);
                }
            }

            return "";
        }

        /// <summary>
        /// Returns the first form key where both the key and its posted value start with the
        /// prefix, or "" when none matches.
        /// </summary>
        public string SearchPressedMenuButton(string strButtonIDStartsWith)
        {
            for (int i = 0; i < HttpContext.Current.Request.Form.Count; i++)
            {
                var formKeyCurrent = HttpContext.Current.Request.Form.GetKey(i);

                if (formKeyCurrent.StartsWith(strButtonIDStartsWith) &&
                    HttpContext.Current.Request.Form[formKeyCurrent].StartsWith(strButtonIDStartsWith))
                    return formKeyCurrent;
            }

            return "";
        }

        /// <summary>
        /// Returns the first form key starting with the prefix; unlike SearchPressedMenuButton, the
        /// value is not checked.
        /// </summary>
        public string SearchParamInForm(string strParamStartsWith)
        {
            for (int i = 0; i < HttpContext.Current.Request.Form.Count; i++)
            {
                var formKeyCurrent = HttpContext.Current.Request.Form.GetKey(i);

                if (formKeyCurrent.StartsWith(strParamStartsWith))
                    return formKeyCurrent;
            }

            return "";
        }

        //urlencode all parameter values
        public string UrlEncodeParameterValues(string strUrl)
        {
            string encodedUrl = "";
            int indexParamsStart = -1;

            if ((indexParamsStart = strUrl.IndexOf("?")) == -1)
            {
                //incorrect url formatting, urls must contain '?' 
                throw new FormatException();
            }

            encodedUrl += strUrl.Substring(0, indexParamsStart);

            string strParams = strUrl.Substring(indexParamsStart);
            if (strParams.Length == 0)
            {
                return encodedUrl;
            }

            string[] parameters = strParams.Split(new string[] { "&" }, StringSplitOptions.RemoveEmptyEntries);
            if (parameters.Length == 0)
            {
                parameters = new string[] { strParams };
            }

            int index = 0;
            foreach (string param in parameters)
            {
                if (!param.Contains("="))
                {
                    //incorrect url formatting, if a request parameter/parameter delimiter (=, &) is encountered, there must be parameter name and a parameter value
                    throw new FormatException();
                }

                string[] arrayParamWithValue = param.Split(new string[] { "=" }, StringSplitOptions.None);
                // A value that itself contains '=' splits into more than two parts and also throws
                // FormatException.
                if (arrayParamWithValue.Length != 2)
                {
                    //incorrect url formatting, if a request parameter/parameter delimiter (=, &) is encountered, there must be parameter name and a parameter value
                    throw new FormatException();
                }

                if (index > 0)
                {
                    encodedUrl += "&";
                }
                encodedUrl += String.Format("{0}={1}", arrayParamWithValue[0], HttpContext.Current.Server.UrlEncode(arrayParamWithValue[1]));

                ++index;
            }

            return encodedUrl;

        }

        /// <summary>
        /// Returns an empty collection unless the URL has exactly one '?'. The first occurrence of
        /// each key wins, empty keys are skipped, and a key without '=' maps to ""; e.g.
        /// "/p?id=3&amp;id=4&amp;x" gives id=3 and x="".
        /// </summary>
        public System.Collections.Specialized.NameValueCollection GetAllURLParameters (string strUrl)
        {
            System.Collections.Specialized.NameValueCollection parameters = new System.Collections.Specialized.NameValueCollection();

            string[] arraySplits = strUrl.Split(new char[] { '?' });
            if (arraySplits.Length != 2)
                return parameters;

            string[] keyValues =  arraySplits[1].Split(new char[] { '&' });
            foreach (string keyvalue in keyValues)
            {
                //fix of exception that occured when accessing attachments, e.g. reports, the decoded value went to the key of the parameter and was added again, which resulted in an exception regarding an identical key
                string[] arrayKeyVal = keyvalue.Split(new char[] { '=' });
                string key = arrayKeyVal[0];
                if (key != "" && parameters[key] == null)
                {
                    string val = "";
                    if (arrayKeyVal.Length > 1)
                        val = arrayKeyVal[1];
                    // Values are decoded only while a request context exists; otherwise they stay
                    // as written in the URL.
                    if (HttpContext.Current != null && HttpContext.Current.Server != null)
                    {
                        val = HttpContext.Current.Server.UrlDecode(val);
                    }
                    parameters.Add(key, val);
                }
            }

            return parameters;
        }
    }
}
