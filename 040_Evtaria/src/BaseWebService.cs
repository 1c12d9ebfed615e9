using Evtaria.Common.Logging;
using Evtaria.Messaging;
using Evtaria.Models;
using Evtaria.Models.AccessControl;
using Evtaria.Net.Jalrolio;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Roles;
using Evtaria.Configuration;
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Threading;
using System.Web;
using System.Web.Configuration;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// Base class for all Web Services
/// </summary>
[WebService(Namespace = "http://localhost")]
[System.Web.Script.Services.ScriptService]
public class BaseWebService : System.Web.Services.WebService
{
    /// <summary>
    /// These match the PageMethodResult constants of the same names; client script compares the
    /// status strings.
    /// </summary>
    public const string PAGE_METHOD_STATUS_OK = "OK";
    public const string PAGE_METHOD_STATUS_ERROR = "ERROR";
    public const string PAGE_METHOD_RESULT_UNAUTHENTICATED = "UNAUTHENTICATED";

    /// <summary>
    /// Logger (if not yet present, will create one)
    /// </summary>
    public static CTraceLogger Logger
    {
        get
        {
            // Without diagnostics for the request, a new logger is created on every access.
            if (WebDiagnostics.Current != null)
            {
                return WebDiagnostics.Current.Logger;
            }
            return new CTraceLogger();
        }
    }

    /// <summary>
    /// Syncro context to perform operations Authentication->Action->Result with common exceptions handling, logs and multi lingual error messages
    /// </summary>
    public static PageMethodResult PerformWebMethodAction(WebMethodAction action)
    {
        return PerformWebMethodAction(action, false, null);
    }

    /// <summary>
    /// Synchro context to perform operations Authentication->Action->Result with common exceptions handling, logs and multi lingual error messages
    /// </summary>
    /// <param name="action">Content to perform. Implements disposable so that context is automatically closed.</param>
    public static PageMethodResult PerformWebMethodAction(WebMethodAction action, bool bValidateAuthentication)
    {
        return PerformWebMethodAction(action, bValidateAuthentication, null);
    }

    /// <summary>
    /// Synchro context connected to permission, which validates the permission before execution and aborts with UI Message if the session is not appropriate
    /// </summary>
    public static PageMethodResult PerformWebMethodAction(WebMethodAction action, PermissionTypes permission, ScopeTypes scope)
    {
        return PerformWebMethodAction(action, true, new List<PermissionRequirement>()
                {
                    new PermissionRequirement()
                    {
                        Type = permission,
                        Scope = scope
                    }
                }
            );
    }
    
    /// <summary>
    /// Synchro context connected to permission, which validates the permission before execution and aborts with UI Message if the session is not appropriate
    /// </summary>
    public static PageMethodResult PerformWebMethodAction(WebMethodAction action, List<PermissionRequirement> requiredPermissions)
    {
        return PerformWebMethodAction(action, true, requiredPermissions);
    }

    /// <summary>
    /// Syncro context to perform operations Authentication->Action->Result with common exceptions handling, logs and multi lingual error messages
    /// </summary>
    public static PageMethodResult PerformWebMethodAction(WebMethodAction action, bool bValidateAuthentication, List<PermissionRequirement> requiredPermissions)
    {
        try
        {
            // Restores the session user and culture before any check, so the identity and the
            // localized messages reflect this request.
            MMIdentity.RestoreUserContextFromSession(true);
            LanguageDisplayManager.SetDefaultLanguageCulture();
            MMIdentity currentAppIdentity = MMIdentity.Current;

            if (bValidateAuthentication)
            {
                // An unauthenticated call gets an ERROR status with Result UNAUTHENTICATED, which
                // client script can test for.
                if (currentAppIdentity == null || !currentAppIdentity.IsAuthenticated)
                {
                    //Not authenticated, abort
                    return new PageMethodResult()
                    {
                        Status = PAGE_METHOD_STATUS_ERROR,
                        Result = PAGE_METHOD_RESULT_UNAUTHENTICATED,
                        StatusDescription = Resources.UserMessages.ERROR_PAGE_PERMISSIONS
                    };
                }
            }

            // The permission check runs even when authentication checks are off; any required
            // permissions imply a non-null identity.
            if (requiredPermissions != null
                && requiredPermissions.Count > 0)
            {
                // All requirements must hold (And); a missing permission also reports
                // UNAUTHENTICATED, not UNAUTHORIZED.
                if (currentAppIdentity == null || !RoleManager.ValidatePermissions(currentAppIdentity.UserInfo, requiredPermissions, RequirementOperation.And))
                {
                    //No connect permissions, abort
                    return new PageMethodResult()
                    {
                        Status = PAGE_METHOD_STATUS_ERROR,
                        Result = PAGE_METHOD_RESULT_UNAUTHENTICATED,
                        StatusDescription = Resources.UserMessages.ERROR_PAGE_PERMISSIONS
                    };
                }
            }

            //Execute the performed action and return the result
            Object result = null;
            // A null action yields OK with a null Result.
            if (action != null)
            {
                result = action.Invoke();
            }
            // An action returning its own PageMethodResult is passed through as is, keeping its
            // status, instead of being wrapped in OK.
            if (result is PageMethodResult)
            {
                return result as PageMethodResult;
            }
            return new PageMethodResult()
            {
                Status = PAGE_METHOD_STATUS_OK,
                Result = result
            };
        }
        catch (ThreadAbortException)
        {
            //This exception can happen if this method is called within a "logout-freeze-request"
            Thread.ResetAbort();
            return new PageMethodResult()
            {
                Status = PAGE_METHOD_STATUS_OK,
                StatusDescription = "Request thread successfully canceled." // Only to appear in the javascript debug log.
            };
        }
        catch (Exception ex)
        {
            // Frame 1 is the direct caller of this overload, which may be another overload and not
            // the page method itself.
            string strExecutingMethodName = new StackFrame(1).GetMethod().Name;
            Logger.LogErrorFormat("Error executing {0}: {1}", strExecutingMethodName, Logger.FormatExceptionLogString(ex));

            String strResultText;
            // Database errors map to a generic database message, and portal or UI exceptions pass
            // their message to the client.
            if (ex is OdbcException
               || ex is SqlException)
            {
                strResultText = Resources.UserMessages.ERROR_DB_GENERAL;
            }
            else
                if (ex is WebPortalException
                    || ex is WebUIException)
                {
                    strResultText = ex.Message;
                }
                else
                {
                    //Working with errors generated by runtime. In order to prevent any safety issues, no data will be returned to the client
                    strResultText = Resources.UserMessages.ERROR_INTERNAL_ERROR;
                }

            // The mapped text goes in Result, while StatusDescription is always the internal error
            // message.
            return new PageMethodResult()
            {
                Status = PAGE_METHOD_STATUS_ERROR,
                Result = strResultText,
                StatusDescription = Resources.UserMessages.ERROR_INTERNAL_ERROR
            };
        }
    }

    protected virtual bool AuthenticationDisabled
    {
        get { return false; }
    }

    /// <summary>
    /// Work run by PerformWebMethodAction; its return value becomes the Result or is used as the
    /// whole reply.
    /// </summary>
    public delegate object WebMethodAction();
}
