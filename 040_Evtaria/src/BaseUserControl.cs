/*
 * Base user control that lazily resolves the current user's identity from the session and, from
 * it, a time-zone-aware DateTimeManager. DateTimeManager reads CurrentDisplayTimeZone, which reads
 * MMIdentity. The first access to any of them therefore restores the user context. Both resolved
 * objects are cached per control instance.
 */
using Evtaria.Models;
using Evtaria.Net.Jalrolio;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI;
using System;
using System.Data.Odbc;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

public class BaseUserControl : UserControl
{
    private DateTimeManager _dateTimeManager = null;
    private MMIdentity _identity = null;

    protected MMIdentity MMIdentity
    {
        get
        {
            if (_identity == null)
            {
                // Restores the session's user context first so the principal check below sees the
                // session's user.
                MMIdentity.RestoreUserContextFromSession(true);
                if (HttpContext.Current.User is MMPrincipal)
                    _identity = ((MMPrincipal)HttpContext.Current.User).MMIdentity;
                else
                    _identity = new MMIdentity();
            }
            return _identity;
        }
    }

    protected DateTimeManager DateTimeManager
    {
        get
        {
            if (_dateTimeManager == null)
            {
                _dateTimeManager = DateTimeManager.Create(this.CurrentDisplayTimeZone);
            }

            return _dateTimeManager;
        }
    }

    protected TimeZoneInfo CurrentDisplayTimeZone
    {
        get
        {
            if (this.MMIdentity == null
                || this.MMIdentity.TimeZone == null)
            {
                // Used when the identity carries no time zone of its own.
                return DateTimeManager.DEFAULT_TIMEZONE_DISPLAY;
            }

            return this.MMIdentity.TimeZone;
        }
    }
}
