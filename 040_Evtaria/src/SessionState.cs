/*
 * Typed wrapper over the ASP.NET session. Its string constants name session slots, and its
 * properties read and write selected-member arrays under those keys. Current builds a fresh
 * instance on every call, capturing HttpContext.Current at construction, so each instance is bound
 * to the request it was made on and must be created where an HTTP context exists. The getters use
 * "as string[]", so a missing key or a value of another type yields null rather than an exception.
 */
using System.Web;

public class SessionState
{
    public const string LOGIN_LOCKED = "LOGIN_LOCKED";

    public const string SESSION_KEY_SECURITY_CONTEXT = "SESSION_KEY_SECURITY_CONTEXT";

    public const string SESSION_KEY_UPLOADED_FILE_CONTENT = "SESSION_KEY_UPLOADED_FILE_CONTENT";

    public const string SESSION_KEY_DOWNLOADABLE_FILE_CONTENT = "SESSION_KEY_DOWNLOADABLE_FILE_CONTENT";

    public const string SESSION_KEY_REPORTS_CSV_CONTENT = "SESSION_KEY_REPORTS_CSV_CONTENT";

    public const string SESSION_KEY_REPORTS_CSV_FILENAME = "SESSION_KEY_REPORTS_CSV_FILENAME";

    public const string SESSION_KEY_ORIGINAL_CONNECTORTEMPLATENAME = "SESSION_KEY_ORIGINAL_CONNECTORTEMPLATENAME";

    public const string MEMBER_GROUP_MGR = "MEMBER_GROUP_MGR";

    public const string MEMBER_GROUP_MEMBERS = "MEMBER_GROUP_MEMBERS";

    public const string MEMBER_ESC_MGR = "MEMBER_ESC_MGR";

    public const string MEMBER_ESC_MEMBERS = "MEMBER_ESC_MEMBERS";

    public const string MEMBER_SCH_MGR = "MEMBER_SCH_MGR";

    public const string PERMISSION_REMOTE_ACTIONS = "PERMISSION_REMOTE_ACTIONS";

    /// <summary>
    /// Constant name and value differ: ROUTING_DEVICE_TYPE stores under the key ROUTING_DEVICE_ID.
    /// </summary>
    public const string ROUTING_DEVICE_TYPE = "ROUTING_DEVICE_ID";

    /// <summary>
    /// Captured once in the constructor; every property reads this context's session rather than
    /// re-reading HttpContext.Current.
    /// </summary>
    private HttpContext m_httpContext;

    public static SessionState Current
    {
        get
        {
            return new SessionState();
        }
    }

    /// <summary>
    /// A missing key reads as false; a non-bool value stored under the key throws
    /// InvalidCastException when unboxed.
    /// </summary>
    private bool GetBool(string strKey)
    {
        if (m_httpContext.Session[strKey] == null) return false;
        return (bool)m_httpContext.Session[strKey];
    }

    public string[] SelectedGroupManagers
    {
        get { return m_httpContext.Session[MEMBER_GROUP_MGR] as string[]; }
        set { m_httpContext.Session[MEMBER_GROUP_MGR] = value; }
    }
    public string[] SelectedGroupMembers
    {
        get { return m_httpContext.Session[MEMBER_GROUP_MEMBERS] as string[]; }
        set { m_httpContext.Session[MEMBER_GROUP_MEMBERS] = value; }
    }
    public string[] SelectedEscalationManagers
    {
        get { return m_httpContext.Session[MEMBER_ESC_MGR] as string[]; }
        set { m_httpContext.Session[MEMBER_ESC_MGR] = value; }
    }
    public string[] SelectedRemoteActionPermissions
    {
        get { return m_httpContext.Session[PERMISSION_REMOTE_ACTIONS] as string[]; }
        set { m_httpContext.Session[PERMISSION_REMOTE_ACTIONS] = value; }
    }
    public string[] SelectedEscalationMembers
    {
        get { return m_httpContext.Session[MEMBER_ESC_MEMBERS] as string[]; }
        set { m_httpContext.Session[MEMBER_ESC_MEMBERS] = value; }
    }
    public string[] SelectedScheduleManagers
    {
        get { return m_httpContext.Session[MEMBER_SCH_MGR] as string[]; }
        set { m_httpContext.Session[MEMBER_SCH_MGR] = value; }
    }

    /// <summary>
    /// Private so that instances come only from Current.
    /// </summary>
    private SessionState()
    {
        m_httpContext = HttpContext.Current;
    }
}
