/*
 * Holds the status, title, description and payload of a page-method response for JSON
 * serialization. The enum-based constructors all chain to the four-argument one, which maps
 * PageMethodStatusTypes to one of the status string constants. The parameterless constructor
 * leaves every property null, for use with object initializers.
 */
using Evtaria.Web.UI;
/// <summary>
/// Summary description for PageMethodResult for JSON serialization
/// </summary>
public class PageMethodResult
{
    public PageMethodResult()
    {
    }

    public PageMethodResult(PageMethodStatusTypes status)
        : this(status, null, null, null)
    {
    }
    public PageMethodResult(PageMethodStatusTypes status, string strStatusDescription)
        : this(status, null, strStatusDescription, null)
    {
    }
    public PageMethodResult(PageMethodStatusTypes status, string strStatusTitle, string strStatusDescription)
        : this(status, strStatusTitle, strStatusDescription, null)
    {
    }
    public PageMethodResult(PageMethodStatusTypes status, string strStatusTitle, string strStatusDescription, object objResult)
    {
        // An enum value other than OK, Warning or Error falls to OK, so these constructors always
        // set Status.
        switch (status)
        {
            case PageMethodStatusTypes.OK:
                this.Status = PAGE_METHOD_STATUS_OK;
                break;
            case PageMethodStatusTypes.Warning:
                this.Status = PAGE_METHOD_STATUS_WARNING;
                break;
            case PageMethodStatusTypes.Error:
                this.Status = PAGE_METHOD_STATUS_ERROR;
                break;
            default:
                this.Status = PAGE_METHOD_STATUS_OK;
                break;
        }

        this.StatusTitle = strStatusTitle;
        this.StatusDescription = strStatusDescription;
        this.Result = objResult;
    }

    public string Status { get; set; }
    public string StatusDescription { get; set; }
    public string StatusTitle { get; set; }
    public object Result { get; set; }

    public const string PAGE_METHOD_STATUS_OK = "OK";
    public const string PAGE_METHOD_STATUS_WARNING = "WARNING";
    public const string PAGE_METHOD_STATUS_ERROR = "ERROR";
    /// <summary>
    /// These are values for Result rather than Status; BaseWebService, for example, pairs an ERROR
    /// status with UNAUTHENTICATED.
    /// </summary>
    public const string PAGE_METHOD_RESULT_UNAUTHENTICATED = "UNAUTHENTICATED";
    public const string PAGE_METHOD_RESULT_UNAUTHORIZED = "UNAUTHORIZED";
    public const string PAGE_METHOD_RESULT_FORBIDDEN = "FORBIDDEN";
    public const string PAGE_METHOD_RESULT_CONFIRM = "CONFIRM";
}
