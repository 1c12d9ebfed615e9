/*
 * Answers feature questions for the UI from the module license that GetLicenseRestrictions fetches
 * from ComponentManagerProxy when it creates an instance. Flag properties read numeric restriction
 * values and are true only for exactly 1. Limits fall back to INFINITE when the license or value
 * is missing. Some answers instead ask the proxy whether a named component is licensed, and every
 * property call queries again.
 */
using System;
using Evtaria.Common.Conversion;
using Evtaria.Common.Licensing;
using Evtaria.Web.UI.Modules;

namespace Evtaria.Web.UI.License
{
    public class LicenseRestrictions
    {
        #region Constants

        /// <summary>
        /// Means no limit; callers must test for it before comparing counts against a limit.
        /// </summary>
        public const int INFINITE = -1;

        private const string MODULE_RESTRICTION_ALLOWED_REPORTS = "AllowedReports";
        private const string MODULE_RESTRICTION_DISABLE_TICKETING = "DisableTicketing";

        private const string MODULE_RESTRICTION_DISABLE_ESCALATIONS = "DisableEscalations";
        private const string MODULE_RESTRICTION_DISABLE_SUBSCRIPTIONS = "DisableSubscriptions";
        private const string MODULE_RESTRICTION_DISABLE_SCHEDULES = "DisableSchedules";

        private const string MODULE_RESTRICTION_LIMITED_VERSION = "LimitedVersion";

        private const string MODULE_RESTRICTION_LOCAL_DATABASEONLY = "LocalDatabaseOnly";

        private const string MODULE_RESTRICTION_MAX_ALERT_POLICIES = "MaxAlertPolicies";
        private const string MODULE_RESTRICTION_MAX_REMOTE_ACTIONS = "MaxRemoteActions";
        private const string MODULE_RESTRICTION_MAX_JOURNAL_ENTRIES = "MaxJournalEntries";

        private const string MODULE_RESTRICTION_ENABLE_USER_ROLES = "EnableUserRoles";
        private const string MODULE_RESTRICTION_ENABLE_MULTI_TENANCY = "EnableMultiTenancy";
        private const string MODULE_RESTRICTION_ENABLE_CRISIS_CONFERENCE = "EnableCrisisConference";
        private const string MODULE_RESTRICTION_ENABLE_PERIODIC_ALERT_REPORTING = "EnablePeriodicAlertReporting";

        #endregion Constants

        #region Enumeration
        /// <summary>
        /// Zero is the default group, so a license without a report restriction yields Basic.
        /// </summary>
        [Flags]
        public enum ReportingGroups
        {
            // The value zero is used to define a default value for a feature
            Basic = 0,
            EA_Extended = 1,
        }
        #endregion Enumeration

        #region Properties

        private ModuleLicense ModuleLicense { get; set; }

        public bool IsTicketingDisabled
        {
            get { return this.IsRestrictionTrue(MODULE_RESTRICTION_DISABLE_TICKETING); }
        }

        public bool IsEscalationDisabled
        {
            get { return this.IsRestrictionTrue(MODULE_RESTRICTION_DISABLE_ESCALATIONS); }
        }

        public bool IsSubscriptionDisabled
        {
            get { return this.IsRestrictionTrue(MODULE_RESTRICTION_DISABLE_SUBSCRIPTIONS); }
        }

        public bool IsScheduleDisabled
        {
            get { return this.IsRestrictionTrue(MODULE_RESTRICTION_DISABLE_SCHEDULES); }
        }

        public bool IsLimitedVersion
        {
            get { return this.IsRestrictionTrue(MODULE_RESTRICTION_LIMITED_VERSION); }
        }

        public bool IsLocalDatabaseOnly
        {
            get { return this.IsRestrictionTrue(MODULE_RESTRICTION_LOCAL_DATABASEONLY); }
        }

        /// <summary>
        /// Also true for INFINITE, since only a limit of 0 turns remote actions off.
        /// </summary>
        public bool IsRemoteActionsEnabled
        {
            get { return (this.MaxRemoteActions != 0) ? true : false; }
        }

        public Int64 MaxAlertPolicies
        {
            get
            {
                Int64 nValue;

                // With no license or no value the result is INFINITE, not 0.
                if (this.ModuleLicense != null && this.ModuleLicense.GetRestrictionValueMax(MODULE_RESTRICTION_MAX_ALERT_POLICIES, out nValue))
                {
                    return nValue;
                }

                return INFINITE;
            }
        }

        /// <summary>
        /// Has two gates: the license restriction, which counts as INFINITE when missing, and at
        /// least one of three named components being licensed. For example, a restriction of 5 with
        /// none of them licensed returns 0, while a missing restriction with TaskSchedulerModule
        /// licensed returns -1.
        /// </summary>
        public Int64 MaxRemoteActions
        {
            get
            {
                // Starting at INFINITE means a missing license also counts as unlimited, subject
                // to the component check below.
                Int64 nValue = INFINITE;

                if (this.ModuleLicense != null && !this.ModuleLicense.GetRestrictionValueMax(MODULE_RESTRICTION_MAX_REMOTE_ACTIONS, out nValue))
                    nValue = INFINITE;

                if (nValue == 0)
                    return 0;

                if (ComponentManagerProxy.Instance.IsComponentLicensed("TaskSchedulerModule") ||
                    ComponentManagerProxy.Instance.IsComponentLicensed("SCO Connector") ||
                    ComponentManagerProxy.Instance.IsComponentLicensed("HPOOConnector"))
                {
                    return nValue;
                }

                return 0;
            }
        }

        public Int64 MaxJournalEntries
        {
            get
            {
                Int64 nValue;

                if (this.ModuleLicense != null && this.ModuleLicense.GetRestrictionValueMax(MODULE_RESTRICTION_MAX_JOURNAL_ENTRIES, out nValue))
                {
                    return nValue;
                }

                return INFINITE;
            }
        }

        public bool IsCalloutsDisabled
        {
            get { return ComponentManagerProxy.Instance.IsComponentLicensed("EmergencyCallouts") == false; }
        }

        public bool IsHighAvailabilityDisabled
        {
            get { return ComponentManagerProxy.Instance.IsComponentLicensed("Internal Redundancy Manager") == false; }
        }

        public bool IsMultiTenancyEnabled
        {
            get { return this.IsRestrictionTrue(MODULE_RESTRICTION_ENABLE_MULTI_TENANCY); }
        }


        public bool IsUserRolesEnabled
        {
            get { return this.IsRestrictionTrue(MODULE_RESTRICTION_ENABLE_USER_ROLES); }
        }

        public bool IsCrisisConferenceEnabled
        {
            get { return this.IsRestrictionTrue(MODULE_RESTRICTION_ENABLE_CRISIS_CONFERENCE); }
        }

        public bool IsPeriodicAlertReportingEnabled
        {
            get { return true; }
        }

        #endregion Properties

        /// <summary>
        /// Private so that instances are built only through GetLicenseRestrictions.
        /// </summary>
        private LicenseRestrictions()
        { }

        public static LicenseRestrictions GetLicenseRestrictions()
        {
            // The license may be null; every member falls back to a default in that case.
            return new LicenseRestrictions()
            {
                ModuleLicense = ComponentManagerProxy.Instance.GetLicense(),
            };
        }

        /// <summary>
        /// Reads the restriction as combined by logical disjunction and maps it to ReportingGroups;
        /// a missing license or value gives Basic, and a value of 1 gives EA_Extended.
        /// </summary>
        public ReportingGroups GetAllowedReports()
        {
            if (this.ModuleLicense == null)
                return ReportingGroups.Basic;

            Int64 numVal;
            if (this.ModuleLicense.GetRestrictionValueLogicalDisjunct(MODULE_RESTRICTION_ALLOWED_REPORTS, out numVal))
                return EnumHelper.ParseToEnum(numVal.ToString(), ReportingGroups.Basic);

            return ReportingGroups.Basic;
        }

        /// <summary>
        /// A restriction is true only when its maximum value is exactly 1; 0, 2 or a missing entry
        /// all give false.
        /// </summary>
        private bool IsRestrictionTrue(string strPropertyName)
        {
            if (this.ModuleLicense == null)
            {
                return false;
            }

            Int64 nValue;

            return this.ModuleLicense.GetRestrictionValueMax(strPropertyName, out nValue) && nValue == 1;
        }
    }
}
