/*
 * Receives license keys from a posted file (ProcessRequest) or from a URL (UploadLink), requiring
 * the EditLicense permission. The decoded key's user and subscription-user CALs are compared with
 * the counts currently installed. A main key with too few CALs produces a warning instead of being
 * applied, and the client can then call ConfirmUpload to send the stored key anyway. Any other
 * decoded key is sent to the kernel at once through SendLicenseToKernel. The key read last is kept
 * in a static field, so it is shared by all sessions and the most recent upload from any user is
 * the one ConfirmUpload sends.
 */
using Evtaria.Common.Logging;
using Evtaria.DataAccess.EA;
using Evtaria.Web.Services;
using Evtaria.Web.UI;
using Evtaria.Web.UI.License;
using Evtaria.Web.UI.Roles;
using Resources;
using System;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;
using System.Web.Script.Serialization;
using System.Web.Script.Services;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Models.AccessControl;
using Evtaria.Net.Jalrolio;
using Evtaria.Common.Helper;

/// <summary>
/// Summary description for LicenseFileHandler
/// </summary>
public class LicenseFileHandler : BasePageSlim, IRequiresSessionState
{
    /// <summary>
    /// Written by ProcessRequest and UploadLinkAction on every read, including failed ones, and
    /// read by ConfirmUpload.
    /// </summary>
    private static LicenseManager.UploadedFileInfo UploadedFileResult;

    /// <summary>
    /// Always answers with a JSON object holding the message text and the message type as an
    /// integer. A missing permission, or a request with anything other than exactly one file,
    /// yields an error message instead of a license check.
    /// </summary>
    public override void ProcessRequest(HttpContext context)
    {
        Logger.LogDebug("UPLOAD LICENCEFILE START");
    
        context.Response.ContentType = "text/plain";
        // The user context and culture are restored first so that the permission check and the
        // localized messages below use the caller's session.
        MMIdentity.RestoreUserContextFromSession(true);
        LanguageDisplayManager.SetDefaultLanguageCulture();

        LicenseManager.HeaderMessage headerMessage;
        JavaScriptSerializer serializer = new JavaScriptSerializer();

        if (!HasPermission())
        {
            Logger.LogDebug("Not authenticated to upload license");
            headerMessage = new LicenseManager.HeaderMessage
            {
                Message = Resources.UserMessages.ERROR_PAGE_PERMISSIONS,
                MessageType = HeaderTypes.Error
            };
        }
        else if (context.Request.Files.Count == 1)
        {
            Logger.LogDebug("Process license file");
            UploadedFileResult = LicenseManager.ReadLicenseFromPostedFile(context.Request.Files[0]);
            // A null Message means the file was read successfully; otherwise the reader's message
            // is returned as is.
            if (UploadedFileResult.Message == null)
            {
                var result = LicenseManager.DecodeLicense(UploadedFileResult);
                
                // Check the license for the CAL requirements
                int installedUserCount = result.UserCount;
                // A missing key info counts as zero CALs; that case is answered by the first
                // branch below in any event.
                int licenseUserCount = result.LicenseKeyInfo?.UserCALs ?? 0;

                int installedSubscriptionUserCount = result.SubscriptionUserCount;
                int licenseSubscriptionUserCount = result.LicenseKeyInfo?.SubscriptionUserCALs ?? 0;

                // Example: 120 installed users against 100 user CALs is insufficient, and the
                // warning reports 120, 100 and a shortfall of 20.
                bool isInsufficientUserCount = (installedUserCount > licenseUserCount);
                bool isInsufficientSubscriptionUserCount = (installedSubscriptionUserCount > licenseSubscriptionUserCount);

                // We need to check this here since we need to update the the UI, so we will not be able to confirm the license through the background thread.
                // A key the kernel gave no answer for (timeout, unknown error) comes back without
                // key information: its message is shown.
                if (result.LicenseKeyInfo == null)
                {
                    headerMessage = new LicenseManager.HeaderMessage { Message = result.Message, MessageType = result.MessageType };
                }
                else if (result.LicenseKeyInfo.IsMainKey == true && (isInsufficientUserCount || isInsufficientSubscriptionUserCount))
                {
                    string msg;
                    // The combined message receives installed users, installed subscription users,
                    // user CALs, subscription-user CALs, then both shortfalls, in that order.
                    if (isInsufficientUserCount &&  isInsufficientSubscriptionUserCount)
                    {
                        msg = string.Format(Resources.UserMessages.HEADER_WARN_LICENSE_NOT_ENOUGH_USER_AND_SUBSCRIPTION_USER_CALS,
                        installedUserCount, installedSubscriptionUserCount,
                        licenseUserCount, licenseSubscriptionUserCount,
                        installedUserCount - licenseUserCount,
                        installedSubscriptionUserCount - licenseSubscriptionUserCount);
                    }
                    else
                    {
                        msg = (isInsufficientUserCount) ? string.Format(Resources.UserMessages.HEADER_WARN_LICENSE_NOT_ENOUGH_USER_CALS,
                        installedUserCount, licenseUserCount,
                        installedUserCount - licenseUserCount) : string.Format(Resources.UserMessages.HEADER_WARN_LICENSE_NOT_ENOUGH_SUBSCRIPTION_USER_CALS,
                        installedSubscriptionUserCount, licenseSubscriptionUserCount,
                        installedSubscriptionUserCount - licenseSubscriptionUserCount);
                    }

                    // Only show and give us the chance to redo this action, if it is a main license key and the CAL count does not match.
                    headerMessage = new LicenseManager.HeaderMessage()
                    {
                        MessageType = HeaderTypes.Warning,
                        Message = msg
                    };
                }
                else
                {
                    // deliver the license for verification to the background thread
                    headerMessage = LicenseManager.SendLicenseToKernel(UploadedFileResult);
                }
            }
            else
            {
                headerMessage = UploadedFileResult.Message;
            }
        }
        else
        {
            Logger.LogDebug("No license file uploaded");
            headerMessage = new LicenseManager.HeaderMessage()
            {
                Message = Resources.StringTable.LICENSE_ERROR_UNKNOWN,
                MessageType = HeaderTypes.Error
            };
        }

        Logger.LogDebug("Sending license message to client");
        // The field names mMessage and mMessageType form the JSON the client reads; the message
        // type is sent as its integer value.
        var responseMessage = new { mMessage = headerMessage.Message, mMessageType = (int)headerMessage.MessageType };
        var json = serializer.Serialize(responseMessage);
        context.Response.Write("" + json.ToString());

        Logger.LogDebug("UPLOAD LICENCEFILE FINISH");
    }

    /// <summary>
    /// Called after a CAL warning to apply the stored key without repeating the count check. If no
    /// key has been read since start-up, it returns an error; otherwise the kernel's message is
    /// returned in Result.
    /// </summary>
    [WebMethod(EnableSession = true)]
    [ScriptMethod]
    public static PageMethodResult ConfirmUpload()
    {
        if (!HasPermission())
        {
            return new PageMethodResult
            {
                Status = "ERROR",
                Result = PAGE_METHOD_RESULT_UNAUTHENTICATED,
                StatusDescription = Resources.UserMessages.ERROR_PAGE_PERMISSIONS
            };
        }

        if (UploadedFileResult == null)
        {
            return new PageMethodResult
            {
                Status = "ERROR",
                Result = Resources.StringTable.LICENSE_ERROR_UNKNOWN
            };
        }

        var result = LicenseManager.SendLicenseToKernel(UploadedFileResult);
        return new PageMethodResult
        {
            Status = PAGE_METHOD_STATUS_OK,
            Result = result
        };
    }

    /// <summary>
    /// Restores the identity from the session when none is current, then requires an authenticated
    /// user holding EditLicense in any positive scope. Any exception counts as no permission.
    /// </summary>
    private static bool HasPermission()
    {
        try
        {
            MMIdentity identity = MMIdentity.Current;
            if (identity == null)
            {
                MMIdentity.RestoreUserContextFromSession(true);
            }
            identity = MMIdentity.Current;

            if (identity == null || !identity.IsAuthenticated)
            {
                return false;
            }

            return ValidatePermissions(identity.UserInfo, new PermissionRequirement[] { new PermissionRequirement { Type = PermissionTypes.EditLicense, Scope = RoleManager.ANY_POSITIVE_SCOPE } });
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Empty overrides, with no base calls, so these page lifecycle steps do nothing for this
    /// handler.
    /// </summary>
    protected override void OnPageInit(EventArgs e)
    {
    }

    protected override void OnPageLoad(object sender, EventArgs e)
    {
    }

    protected override void OnPagePreRender(EventArgs e)
    {
    }

    /// <summary>
    /// The permission check for the URL path lives here; UploadLinkAction does not repeat it.
    /// </summary>
    [WebMethod(EnableSession = true)]
    [ScriptMethod]
    public static PageMethodResult UploadLink(string strLink)
    {
        if (!HasPermission())
        {
            return new PageMethodResult
            {
                Status = "ERROR",
                Result = PAGE_METHOD_RESULT_UNAUTHENTICATED,
                StatusDescription = Resources.UserMessages.ERROR_PAGE_PERMISSIONS
            };
        }

        return UploadLinkAction(strLink);
    }

    /// <summary>
    /// Applies the same CAL decision as ProcessRequest to a license downloaded from a URL. Unlike
    /// ProcessRequest, a read failure returns Status "ERROR" with the reader's message. A malformed
    /// URL, a download failure and any other exception each map to their own localized error
    /// description.
    /// </summary>
    public static PageMethodResult UploadLinkAction(string strLink)
    {
        try
        {
            Logger.LogDebug("UPLOAD LINK START");
            MMIdentity.RestoreUserContextFromSession(true);
            LanguageDisplayManager.SetDefaultLanguageCulture();

            // This initial message is replaced on every path that returns a header message.
            LicenseManager.HeaderMessage headerMessage = new LicenseManager.HeaderMessage
            {
                MessageType = HeaderTypes.Error,
                Message = @"Nicht Implementiert!!!"
            };

            // The URL is read before any check, so an invalid or unreachable link surfaces through
            // the exception handlers below.
            UploadedFileResult = LicenseManager.ReadLicenseFromURL(strLink);
            if (UploadedFileResult.Message == null)
            {
                var result = LicenseManager.DecodeLicense(UploadedFileResult);
                
                // Check the license for the CAL requirements
                int installedUserCount = result.UserCount;
                int licenseUserCount = result.LicenseKeyInfo?.UserCALs ?? 0;

                int installedSubscriptionUserCount = result.SubscriptionUserCount;
                int licenseSubscriptionUserCount = result.LicenseKeyInfo?.SubscriptionUserCALs ?? 0;

                bool isInsufficientUserCount = (installedUserCount > licenseUserCount);
                bool isInsufficientSubscriptionUserCount = (installedSubscriptionUserCount > licenseSubscriptionUserCount);

                // We need to check this here since we need to update the the UI, so we will not be able to confirm the license through the background thread.
                // A key the kernel gave no answer for (timeout, unknown error) comes back without
                // key information: its message is shown.
                if (result.LicenseKeyInfo == null)
                {
                    headerMessage = new LicenseManager.HeaderMessage { Message = result.Message, MessageType = result.MessageType };
                }
                else if (result.LicenseKeyInfo.IsMainKey == true && (isInsufficientUserCount || isInsufficientSubscriptionUserCount))
                {
                    // Only show and give us the chance to redo this action, if it is a main license key and the CAL count does not match.
                    string msg;
                    if (isInsufficientUserCount && isInsufficientSubscriptionUserCount)
                    {
                        msg = string.Format(Resources.UserMessages.HEADER_WARN_LICENSE_NOT_ENOUGH_USER_AND_SUBSCRIPTION_USER_CALS,
                        installedUserCount, installedSubscriptionUserCount,
                        licenseUserCount, licenseSubscriptionUserCount,
                        installedUserCount - licenseUserCount,
                        installedSubscriptionUserCount - licenseSubscriptionUserCount);
                    }
                    else
                    {
                        msg = (isInsufficientUserCount) ? string.Format(Resources.UserMessages.HEADER_WARN_LICENSE_NOT_ENOUGH_USER_CALS,
                        installedUserCount, licenseUserCount,
                        installedUserCount - licenseUserCount) : string.Format(Resources.UserMessages.HEADER_WARN_LICENSE_NOT_ENOUGH_SUBSCRIPTION_USER_CALS,
                        installedSubscriptionUserCount, licenseSubscriptionUserCount,
                        installedSubscriptionUserCount - licenseSubscriptionUserCount);
                    }
                    headerMessage = new LicenseManager.HeaderMessage()
                    {
                        MessageType = HeaderTypes.Warning,
                        Message = msg
                    };
                }
                else
                {
                    // Do not show any warnings and just call the kernel and get the license count.
                    headerMessage = LicenseManager.SendLicenseToKernel(UploadedFileResult);
                }
            }
            else
            {
                headerMessage = UploadedFileResult.Message;
                return new PageMethodResult { Status = "ERROR", Result = headerMessage };
            }
            return new PageMethodResult { Status = PAGE_METHOD_STATUS_OK, Result = headerMessage };
        }
        catch (System.Threading.ThreadAbortException)
        {
            // The result carries no header message, so the client receives only an OK status.
            return new PageMethodResult { Status = PAGE_METHOD_STATUS_OK }; //ignore on redirect
        }
        catch (UriFormatException ex)
        {
            Logger.FormatExceptionLogString(ex);
            return new PageMethodResult { Status = "ERROR", StatusDescription = Resources.StringTable.LICENSE_ERROR_INVALID_URL };
        }
        catch (System.Net.WebException ex)
        {
            Logger.FormatExceptionLogString(ex);
            return new PageMethodResult { Status = "ERROR", StatusDescription = Resources.StringTable.LICENSE_ERROR_DOWNLOAD_URL };
        }
        catch (Exception ex)
        {
            // Only this general case writes the exception to the error log.
            Logger.LogErrorFormat("Unexpected error while uploding link. Exception: {0}", Logger.FormatExceptionLogString(ex));
            return new PageMethodResult { Status = "ERROR", StatusDescription = Resources.StringTable.LICENSE_ERROR_UNKNOWN };
        }
        finally
        {
            // Logged on every exit, including returns from the exception handlers.
            Logger.LogDebug("UPLOAD LINK FINISH");
        }
    }
}
