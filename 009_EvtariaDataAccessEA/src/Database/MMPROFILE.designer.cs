#pragma warning disable 1591

namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	using Evtaria.DataAccess.EA;

	/// <summary>
	/// Profile
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MMPROFILES")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class MMPROFILE : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _PROFNAME;
		
		private string _PROFPWD;
		
		private string _DESCRIPTION;
		
		private string _COSTCENTER;
		
		private System.Nullable<int> _SECURITYLEVEL;
		
		private System.Nullable<int> _PROFACTIVE;
		
		private System.Nullable<int> _PROFSTATUS;
		
		private string _DEFAULTSERVICE;
		
		private System.Nullable<System.DateTime> _VALIDFROM;
		
		private System.Nullable<System.DateTime> _VALIDUNTIL;
		
		private System.Nullable<decimal> _CREDITS;
		
		private string _ADRNAME;
		
		private string _ADRDEPARTMENT;
		
		private string _ADRMOBILE;
		
		private string _ADREMAIL;
		
		private string _ADRWEB;
		
		private string _INTERFACES;
		
		private string _ACCESSRIGHTS;
		
		private System.Nullable<int> _NEWINFO;
		
		private System.Nullable<int> _NOTIFICATIONS;
		
		private System.Nullable<int> _OPTIONS;
		
		private string _PROFMETA;
		
		private string _XTRANSFORM;
		
		private System.Nullable<int> _DEFPRIORITY;
		
		private System.Nullable<int> _MSGTHROUGHPUT;
		
		private System.Nullable<int> _DATATHROUGHPUT;
		
		private string _DEVICETYPE;
		
		private string _ALLOWEDCLIENTS;
		
		private System.Nullable<int> _MAXSESSIONS;
		
		private string _RECEIVEFILTER;
		
		private string _ADRSIP;
		
		private string _PRESENCE;
		
		private string _MEDIACHAIN;
		
		private string _SIPSERVICE;
		
		private string _ADRPAGER;
		
		private string _ADRPHONE;
		
		private string _DISTNAME;
		
		private string _ADRFAX;
		
		private System.Nullable<int> _TimeZoneID;
		
		private string _ADRFNAME;
		
		private EntitySet<RemoteJob> _RemoteJobs;
		
		private EntitySet<NotificationProfile> _NotificationProfiles;
		
		private EntitySet<MMESCSGROUPUSER> _MMESCSGROUPUSERs;
		
		private EntitySet<EventProvider> _EventProviders;
		
		private EntitySet<RemoteActionsHistory> _RemoteActionsHistories;
		
		private EntitySet<MMINBOUND> _MMINBOUNDs;
		
		private EntitySet<SubscriptionFeedManager> _SubscriptionFeedManagers;
		
		private EntitySet<EmergencyCalloutInstance> _EmergencyCalloutInstances;
		
		private EntitySet<OnCallPlaner> _OnCallPlaners;
		
		private EntitySet<OnCallPlanUser> _OnCallPlanUsers;
		
		private EntitySet<MediaTypesManifest> _MediaTypesManifests;
		
		private EntitySet<Subscription> _Subscriptions;
		
		private EntitySet<MaintenanceWindow> _MaintenanceWindows;
		
		private EntitySet<ProfileRole> _ProfileRoles;
		
		private EntityRef<ProfilesExtension> _ProfilesExtension;
		
		private EntitySet<ProfileScope> _ProfileScopes;
		
		private EntitySet<MMESCALATION> _MMESCALATIONs;
		
		private EntitySet<Role> _Roles;
		
		private EntitySet<FirstStepsUserRead> _FirstStepsUserReads;
		
		private EntitySet<EmergencyCallout> _EmergencyCallouts;
		
		private EntitySet<Policy> _Policies;
		
		private EntitySet<RemoteAction> _RemoteActions;
		
		private EntitySet<ProfileContactAddress> _ProfileContactAddresses;
		
		private EntitySet<OnCallDutyReminder> _OnCallDutyReminders;
		
		private EntitySet<UserMobileSetting> _UserMobileSettings;
		
		private EntitySet<RemoteJobsHistory> _RemoteJobsHistories;
		
		private EntitySet<AlertReportSubscriber> _AlertReportSubscribers;
		
		private EntitySet<Tenant> _Tenants;
		
		private EntitySet<AlertResponse> _AlertResponses;
		
		private EntitySet<CloudTeam> _CloudTeams;
		
		private EntityRef<TimeZone> _TimeZone;

	    private bool serializing = false;

    #region Extensibility Method Definitions
    partial void OnCreated();
    partial void OnIDChanging(int value);
    partial void OnIDChanged();
    partial void OnPROFNAMEChanging(string value);
    partial void OnPROFNAMEChanged();
    partial void OnPROFPWDChanging(string value);
    partial void OnPROFPWDChanged();
    partial void OnDESCRIPTIONChanging(string value);
    partial void OnDESCRIPTIONChanged();
    partial void OnCOSTCENTERChanging(string value);
    partial void OnCOSTCENTERChanged();
    partial void OnSECURITYLEVELChanging(System.Nullable<int> value);
    partial void OnSECURITYLEVELChanged();
    partial void OnPROFACTIVEChanging(System.Nullable<int> value);
    partial void OnPROFACTIVEChanged();
    partial void OnPROFSTATUSChanging(System.Nullable<int> value);
    partial void OnPROFSTATUSChanged();
    partial void OnDEFAULTSERVICEChanging(string value);
    partial void OnDEFAULTSERVICEChanged();
    partial void OnVALIDFROMChanging(System.Nullable<System.DateTime> value);
    partial void OnVALIDFROMChanged();
    partial void OnVALIDUNTILChanging(System.Nullable<System.DateTime> value);
    partial void OnVALIDUNTILChanged();
    partial void OnCREDITSChanging(System.Nullable<decimal> value);
    partial void OnCREDITSChanged();
    partial void OnADRNAMEChanging(string value);
    partial void OnADRNAMEChanged();
    partial void OnADRDEPARTMENTChanging(string value);
    partial void OnADRDEPARTMENTChanged();
    partial void OnADRMOBILEChanging(string value);
    partial void OnADRMOBILEChanged();
    partial void OnADREMAILChanging(string value);
    partial void OnADREMAILChanged();
    partial void OnADRWEBChanging(string value);
    partial void OnADRWEBChanged();
    partial void OnINTERFACESChanging(string value);
    partial void OnINTERFACESChanged();
    partial void OnACCESSRIGHTSChanging(string value);
    partial void OnACCESSRIGHTSChanged();
    partial void OnNEWINFOChanging(System.Nullable<int> value);
    partial void OnNEWINFOChanged();
    partial void OnNOTIFICATIONSChanging(System.Nullable<int> value);
    partial void OnNOTIFICATIONSChanged();
    partial void OnOPTIONSChanging(System.Nullable<int> value);
    partial void OnOPTIONSChanged();
    partial void OnPROFMETAChanging(string value);
    partial void OnPROFMETAChanged();
    partial void OnXTRANSFORMChanging(string value);
    partial void OnXTRANSFORMChanged();
    partial void OnDEFPRIORITYChanging(System.Nullable<int> value);
    partial void OnDEFPRIORITYChanged();
    partial void OnMSGTHROUGHPUTChanging(System.Nullable<int> value);
    partial void OnMSGTHROUGHPUTChanged();
    partial void OnDATATHROUGHPUTChanging(System.Nullable<int> value);
    partial void OnDATATHROUGHPUTChanged();
    partial void OnDEVICETYPEChanging(string value);
    partial void OnDEVICETYPEChanged();
    partial void OnALLOWEDCLIENTSChanging(string value);
    partial void OnALLOWEDCLIENTSChanged();
    partial void OnMAXSESSIONSChanging(System.Nullable<int> value);
    partial void OnMAXSESSIONSChanged();
    partial void OnRECEIVEFILTERChanging(string value);
    partial void OnRECEIVEFILTERChanged();
    partial void OnADRSIPChanging(string value);
    partial void OnADRSIPChanged();
    partial void OnPRESENCEChanging(string value);
    partial void OnPRESENCEChanged();
    partial void OnMEDIACHAINChanging(string value);
    partial void OnMEDIACHAINChanged();
    partial void OnSIPSERVICEChanging(string value);
    partial void OnSIPSERVICEChanged();
    partial void OnADRPAGERChanging(string value);
    partial void OnADRPAGERChanged();
    partial void OnADRPHONEChanging(string value);
    partial void OnADRPHONEChanged();
    partial void OnDISTNAMEChanging(string value);
    partial void OnDISTNAMEChanged();
    partial void OnADRFAXChanging(string value);
    partial void OnADRFAXChanged();
    partial void OnTimeZoneIDChanging(System.Nullable<int> value);
    partial void OnTimeZoneIDChanged();
    #endregion

    public Profiles.ProfileOptions ProfileOptions
    {
        get
        {
            return this.NEWINFO.HasValue
                       ? Common.Conversion.EnumHelper.ParseToEnum<Profiles.ProfileOptions>(
                           this.NEWINFO, Profiles.ProfileOptions.None)
                       : Profiles.ProfileOptions.None;
        }
        set
        {
            this.NEWINFO = (int)value;
        }
    }
    
    public MMPROFILE()
    {
        this.Initialize();
    }

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=1)]
		public int ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				if ((this._ID != value))
				{
					this.OnIDChanging(value);
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
					this.OnIDChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the user's name
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PROFNAME", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
		public string PROFNAME
		{
			get
			{
				return this._PROFNAME;
			}
			set
			{
				if ((this._PROFNAME != value))
				{
					this.OnPROFNAMEChanging(value);
					this.SendPropertyChanging();
					this._PROFNAME = value;
					this.SendPropertyChanged("PROFNAME");
					this.OnPROFNAMEChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the user's password
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PROFPWD", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
		public string PROFPWD
		{
			get
			{
				return this._PROFPWD;
			}
			set
			{
				if ((this._PROFPWD != value))
				{
					this.OnPROFPWDChanging(value);
					this.SendPropertyChanging();
					this._PROFPWD = value;
					this.SendPropertyChanged("PROFPWD");
					this.OnPROFPWDChanged();
				}
			}
		}
		
		/// <summary>
		/// Gets or sets a description for this user profile
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DESCRIPTION", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
		public string DESCRIPTION
		{
			get
			{
				return this._DESCRIPTION;
			}
			set
			{
				if ((this._DESCRIPTION != value))
				{
					this.OnDESCRIPTIONChanging(value);
					this.SendPropertyChanging();
					this._DESCRIPTION = value;
					this.SendPropertyChanged("DESCRIPTION");
					this.OnDESCRIPTIONChanged();
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the cost center for this user profile
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_COSTCENTER", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=5)]
		public string COSTCENTER
		{
			get
			{
				return this._COSTCENTER;
			}
			set
			{
				if ((this._COSTCENTER != value))
				{
					this.OnCOSTCENTERChanging(value);
					this.SendPropertyChanging();
					this._COSTCENTER = value;
					this.SendPropertyChanged("COSTCENTER");
					this.OnCOSTCENTERChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SECURITYLEVEL", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=6)]
		public System.Nullable<int> SECURITYLEVEL
		{
			get
			{
				return this._SECURITYLEVEL;
			}
			set
			{
				if ((this._SECURITYLEVEL != value))
				{
					this.OnSECURITYLEVELChanging(value);
					this.SendPropertyChanging();
					this._SECURITYLEVEL = value;
					this.SendPropertyChanged("SECURITYLEVEL");
					this.OnSECURITYLEVELChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PROFACTIVE", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=7)]
		public System.Nullable<int> PROFACTIVE
		{
			get
			{
				return this._PROFACTIVE;
			}
			set
			{
				if ((this._PROFACTIVE != value))
				{
					this.OnPROFACTIVEChanging(value);
					this.SendPropertyChanging();
					this._PROFACTIVE = value;
					this.SendPropertyChanged("PROFACTIVE");
					this.OnPROFACTIVEChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PROFSTATUS", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=8)]
		public System.Nullable<int> PROFSTATUS
		{
			get
			{
				return this._PROFSTATUS;
			}
			set
			{
				if ((this._PROFSTATUS != value))
				{
					this.OnPROFSTATUSChanging(value);
					this.SendPropertyChanging();
					this._PROFSTATUS = value;
					this.SendPropertyChanged("PROFSTATUS");
					this.OnPROFSTATUSChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DEFAULTSERVICE", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=9)]
		public string DEFAULTSERVICE
		{
			get
			{
				return this._DEFAULTSERVICE;
			}
			set
			{
				if ((this._DEFAULTSERVICE != value))
				{
					this.OnDEFAULTSERVICEChanging(value);
					this.SendPropertyChanging();
					this._DEFAULTSERVICE = value;
					this.SendPropertyChanged("DEFAULTSERVICE");
					this.OnDEFAULTSERVICEChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_VALIDFROM", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=10)]
		public System.Nullable<System.DateTime> VALIDFROM
		{
			get
			{
				return this._VALIDFROM;
			}
			set
			{
				if ((this._VALIDFROM != value))
				{
					this.OnVALIDFROMChanging(value);
					this.SendPropertyChanging();
					this._VALIDFROM = value;
					this.SendPropertyChanged("VALIDFROM");
					this.OnVALIDFROMChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_VALIDUNTIL", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=11)]
		public System.Nullable<System.DateTime> VALIDUNTIL
		{
			get
			{
				return this._VALIDUNTIL;
			}
			set
			{
				if ((this._VALIDUNTIL != value))
				{
					this.OnVALIDUNTILChanging(value);
					this.SendPropertyChanging();
					this._VALIDUNTIL = value;
					this.SendPropertyChanged("VALIDUNTIL");
					this.OnVALIDUNTILChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CREDITS", DbType="Money")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=12)]
		public System.Nullable<decimal> CREDITS
		{
			get
			{
				return this._CREDITS;
			}
			set
			{
				if ((this._CREDITS != value))
				{
					this.OnCREDITSChanging(value);
					this.SendPropertyChanging();
					this._CREDITS = value;
					this.SendPropertyChanged("CREDITS");
					this.OnCREDITSChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADRNAME", DbType="NVarChar(100)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=13)]
		public string ADRNAME
		{
			get
			{
				return this._ADRNAME;
			}
			set
			{
				if ((this._ADRNAME != value))
				{
					this.OnADRNAMEChanging(value);
					this.SendPropertyChanging();
					this._ADRNAME = value;
					this.SendPropertyChanged("ADRNAME");
					this.OnADRNAMEChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADRDEPARTMENT", DbType="NVarChar(100)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=14)]
		public string ADRDEPARTMENT
		{
			get
			{
				return this._ADRDEPARTMENT;
			}
			set
			{
				if ((this._ADRDEPARTMENT != value))
				{
					this.OnADRDEPARTMENTChanging(value);
					this.SendPropertyChanging();
					this._ADRDEPARTMENT = value;
					this.SendPropertyChanged("ADRDEPARTMENT");
					this.OnADRDEPARTMENTChanged();
				}
			}
		}
		/// <summary>
		/// Gets or sets the user's mobile number
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADRMOBILE", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=15)]
		public string ADRMOBILE
		{
			get
			{
				return this._ADRMOBILE;
			}
			set
			{
				if ((this._ADRMOBILE != value))
				{
					this.OnADRMOBILEChanging(value);
					this.SendPropertyChanging();
					this._ADRMOBILE = value;
					this.SendPropertyChanged("ADRMOBILE");
					this.OnADRMOBILEChanged();
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the user's email address.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADREMAIL", DbType="NVarChar(100)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=16)]
		public string ADREMAIL
		{
			get
			{
				return this._ADREMAIL;
			}
			set
			{
				if ((this._ADREMAIL != value))
				{
					this.OnADREMAILChanging(value);
					this.SendPropertyChanging();
					this._ADREMAIL = value;
					this.SendPropertyChanged("ADREMAIL");
					this.OnADREMAILChanged();
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the user's web resource
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADRWEB", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=17)]
		public string ADRWEB
		{
			get
			{
				return this._ADRWEB;
			}
			set
			{
				if ((this._ADRWEB != value))
				{
					this.OnADRWEBChanging(value);
					this.SendPropertyChanging();
					this._ADRWEB = value;
					this.SendPropertyChanged("ADRWEB");
					this.OnADRWEBChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_INTERFACES", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=18)]
		public string INTERFACES
		{
			get
			{
				return this._INTERFACES;
			}
			set
			{
				if ((this._INTERFACES != value))
				{
					this.OnINTERFACESChanging(value);
					this.SendPropertyChanging();
					this._INTERFACES = value;
					this.SendPropertyChanged("INTERFACES");
					this.OnINTERFACESChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ACCESSRIGHTS", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=19)]
		public string ACCESSRIGHTS
		{
			get
			{
				return this._ACCESSRIGHTS;
			}
			set
			{
				if ((this._ACCESSRIGHTS != value))
				{
					this.OnACCESSRIGHTSChanging(value);
					this.SendPropertyChanging();
					this._ACCESSRIGHTS = value;
					this.SendPropertyChanged("ACCESSRIGHTS");
					this.OnACCESSRIGHTSChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NEWINFO", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=20)]
		public System.Nullable<int> NEWINFO
		{
			get
			{
				return this._NEWINFO;
			}
			set
			{
				if ((this._NEWINFO != value))
				{
					this.OnNEWINFOChanging(value);
					this.SendPropertyChanging();
					this._NEWINFO = value;
					this.SendPropertyChanged("NEWINFO");
					this.OnNEWINFOChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NOTIFICATIONS", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=21)]
		public System.Nullable<int> NOTIFICATIONS
		{
			get
			{
				return this._NOTIFICATIONS;
			}
			set
			{
				if ((this._NOTIFICATIONS != value))
				{
					this.OnNOTIFICATIONSChanging(value);
					this.SendPropertyChanging();
					this._NOTIFICATIONS = value;
					this.SendPropertyChanged("NOTIFICATIONS");
					this.OnNOTIFICATIONSChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OPTIONS", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=22)]
		public System.Nullable<int> OPTIONS
		{
			get
			{
				return this._OPTIONS;
			}
			set
			{
				if ((this._OPTIONS != value))
				{
					this.OnOPTIONSChanging(value);
					this.SendPropertyChanging();
					this._OPTIONS = value;
					this.SendPropertyChanged("OPTIONS");
					this.OnOPTIONSChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PROFMETA", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=23)]
		public string PROFMETA
		{
			get
			{
				return this._PROFMETA;
			}
			set
			{
				if ((this._PROFMETA != value))
				{
					this.OnPROFMETAChanging(value);
					this.SendPropertyChanging();
					this._PROFMETA = value;
					this.SendPropertyChanged("PROFMETA");
					this.OnPROFMETAChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_XTRANSFORM", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=24)]
		public string XTRANSFORM
		{
			get
			{
				return this._XTRANSFORM;
			}
			set
			{
				if ((this._XTRANSFORM != value))
				{
					this.OnXTRANSFORMChanging(value);
					this.SendPropertyChanging();
					this._XTRANSFORM = value;
					this.SendPropertyChanged("XTRANSFORM");
					this.OnXTRANSFORMChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DEFPRIORITY", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=25)]
		public System.Nullable<int> DEFPRIORITY
		{
			get
			{
				return this._DEFPRIORITY;
			}
			set
			{
				if ((this._DEFPRIORITY != value))
				{
					this.OnDEFPRIORITYChanging(value);
					this.SendPropertyChanging();
					this._DEFPRIORITY = value;
					this.SendPropertyChanged("DEFPRIORITY");
					this.OnDEFPRIORITYChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MSGTHROUGHPUT", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=26)]
		public System.Nullable<int> MSGTHROUGHPUT
		{
			get
			{
				return this._MSGTHROUGHPUT;
			}
			set
			{
				if ((this._MSGTHROUGHPUT != value))
				{
					this.OnMSGTHROUGHPUTChanging(value);
					this.SendPropertyChanging();
					this._MSGTHROUGHPUT = value;
					this.SendPropertyChanged("MSGTHROUGHPUT");
					this.OnMSGTHROUGHPUTChanged();
				}
			}
		}
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DATATHROUGHPUT", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=27)]
		public System.Nullable<int> DATATHROUGHPUT
		{
			get
			{
				return this._DATATHROUGHPUT;
			}
			set
			{
				if ((this._DATATHROUGHPUT != value))
				{
					this.OnDATATHROUGHPUTChanging(value);
					this.SendPropertyChanging();
					this._DATATHROUGHPUT = value;
					this.SendPropertyChanged("DATATHROUGHPUT");
					this.OnDATATHROUGHPUTChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DEVICETYPE", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=28)]
		public string DEVICETYPE
		{
			get
			{
				return this._DEVICETYPE;
			}
			set
			{
				if ((this._DEVICETYPE != value))
				{
					this.OnDEVICETYPEChanging(value);
					this.SendPropertyChanging();
					this._DEVICETYPE = value;
					this.SendPropertyChanged("DEVICETYPE");
					this.OnDEVICETYPEChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ALLOWEDCLIENTS", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=29)]
		public string ALLOWEDCLIENTS
		{
			get
			{
				return this._ALLOWEDCLIENTS;
			}
			set
			{
				if ((this._ALLOWEDCLIENTS != value))
				{
					this.OnALLOWEDCLIENTSChanging(value);
					this.SendPropertyChanging();
					this._ALLOWEDCLIENTS = value;
					this.SendPropertyChanged("ALLOWEDCLIENTS");
					this.OnALLOWEDCLIENTSChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MAXSESSIONS", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=30)]
		public System.Nullable<int> MAXSESSIONS
		{
			get
			{
				return this._MAXSESSIONS;
			}
			set
			{
				if ((this._MAXSESSIONS != value))
				{
					this.OnMAXSESSIONSChanging(value);
					this.SendPropertyChanging();
					this._MAXSESSIONS = value;
					this.SendPropertyChanged("MAXSESSIONS");
					this.OnMAXSESSIONSChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RECEIVEFILTER", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=31)]
		public string RECEIVEFILTER
		{
			get
			{
				return this._RECEIVEFILTER;
			}
			set
			{
				if ((this._RECEIVEFILTER != value))
				{
					this.OnRECEIVEFILTERChanging(value);
					this.SendPropertyChanging();
					this._RECEIVEFILTER = value;
					this.SendPropertyChanged("RECEIVEFILTER");
					this.OnRECEIVEFILTERChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADRSIP", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=32)]
		public string ADRSIP
		{
			get
			{
				return this._ADRSIP;
			}
			set
			{
				if ((this._ADRSIP != value))
				{
					this.OnADRSIPChanging(value);
					this.SendPropertyChanging();
					this._ADRSIP = value;
					this.SendPropertyChanged("ADRSIP");
					this.OnADRSIPChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PRESENCE", DbType="NVarChar(20)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=33)]
		public string PRESENCE
		{
			get
			{
				return this._PRESENCE;
			}
			set
			{
				if ((this._PRESENCE != value))
				{
					this.OnPRESENCEChanging(value);
					this.SendPropertyChanging();
					this._PRESENCE = value;
					this.SendPropertyChanged("PRESENCE");
					this.OnPRESENCEChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MEDIACHAIN", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=34)]
		public string MEDIACHAIN
		{
			get
			{
				return this._MEDIACHAIN;
			}
			set
			{
				if ((this._MEDIACHAIN != value))
				{
					this.OnMEDIACHAINChanging(value);
					this.SendPropertyChanging();
					this._MEDIACHAIN = value;
					this.SendPropertyChanged("MEDIACHAIN");
					this.OnMEDIACHAINChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SIPSERVICE", DbType="NVarChar(50)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=35)]
		public string SIPSERVICE
		{
			get
			{
				return this._SIPSERVICE;
			}
			set
			{
				if ((this._SIPSERVICE != value))
				{
					this.OnSIPSERVICEChanging(value);
					this.SendPropertyChanging();
					this._SIPSERVICE = value;
					this.SendPropertyChanged("SIPSERVICE");
					this.OnSIPSERVICEChanged();
				}
			}
		}
		/// <summary>
		/// Gets or sets the user's pager number
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADRPAGER", DbType="NVarChar(100)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=36)]
		public string ADRPAGER
		{
			get
			{
				return this._ADRPAGER;
			}
			set
			{
				if ((this._ADRPAGER != value))
				{
					this.OnADRPAGERChanging(value);
					this.SendPropertyChanging();
					this._ADRPAGER = value;
					this.SendPropertyChanged("ADRPAGER");
					this.OnADRPAGERChanged();
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the user's phone number
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADRPHONE", DbType="NVarChar(100)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=37)]
		public string ADRPHONE
		{
			get
			{
				return this._ADRPHONE;
			}
			set
			{
				if ((this._ADRPHONE != value))
				{
					this.OnADRPHONEChanging(value);
					this.SendPropertyChanging();
					this._ADRPHONE = value;
					this.SendPropertyChanged("ADRPHONE");
					this.OnADRPHONEChanged();
				}
			}
		}
		/// <summary>
		/// When using LDAP, this contains the user's LDAP distinct name: ou=sales,dc=admin,dc=net
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DISTNAME", DbType="NVarChar(512)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=38)]
		public string DISTNAME
		{
			get
			{
				return this._DISTNAME;
			}
			set
			{
				if ((this._DISTNAME != value))
				{
					this.OnDISTNAMEChanging(value);
					this.SendPropertyChanging();
					this._DISTNAME = value;
					this.SendPropertyChanged("DISTNAME");
					this.OnDISTNAMEChanged();
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the user's fax number
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADRFAX", DbType="NVarChar(100)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=39)]
		public string ADRFAX
		{
			get
			{
				return this._ADRFAX;
			}
			set
			{
				if ((this._ADRFAX != value))
				{
					this.OnADRFAXChanging(value);
					this.SendPropertyChanging();
					this._ADRFAX = value;
					this.SendPropertyChanged("ADRFAX");
					this.OnADRFAXChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TimeZoneID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=40)]
		public System.Nullable<int> TimeZoneID
		{
			get
			{
				return this._TimeZoneID;
			}
			set
			{
				if ((this._TimeZoneID != value))
				{
					if (this._TimeZone.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnTimeZoneIDChanging(value);
					this.SendPropertyChanging();
					this._TimeZoneID = value;
					this.SendPropertyChanged("TimeZoneID");
					this.OnTimeZoneIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADRFNAME", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=1)]
		public string ADRFNAME
		{
			get
			{
				return this._ADRFNAME;
			}
			set
			{
				if ((this._ADRFNAME != value))
				{
					this.SendPropertyChanging();
					this._ADRFNAME = value;
					this.SendPropertyChanged("ADRFNAME");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_RemoteJob", Storage="_RemoteJobs", ThisKey="ID", OtherKey="ProfileID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=41, EmitDefaultValue=false)]
		public EntitySet<RemoteJob> RemoteJobs
		{
			get
			{
          if (serializing && !_RemoteJobs.HasLoadedOrAssignedValues)
            return null;
				return this._RemoteJobs;
			}
			set
			{
				this._RemoteJobs.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_NotificationProfile", Storage="_NotificationProfiles", ThisKey="ID", OtherKey="ProfileID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=42, EmitDefaultValue=false)]
		public EntitySet<NotificationProfile> NotificationProfiles
		{
			get
			{
          if (serializing && !_NotificationProfiles.HasLoadedOrAssignedValues)
            return null;
				return this._NotificationProfiles;
			}
			set
			{
				this._NotificationProfiles.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_MMESCSGROUPUSER", Storage="_MMESCSGROUPUSERs", ThisKey="ID", OtherKey="IDPROFILE")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=43, EmitDefaultValue=false)]
		public EntitySet<MMESCSGROUPUSER> MMESCSGROUPUSERs
		{
			get
			{
          if (serializing && !_MMESCSGROUPUSERs.HasLoadedOrAssignedValues)
            return null;
				return this._MMESCSGROUPUSERs;
			}
			set
			{
				this._MMESCSGROUPUSERs.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_EventProvider", Storage="_EventProviders", ThisKey="ID", OtherKey="UserID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=44, EmitDefaultValue=false)]
		public EntitySet<EventProvider> EventProviders
		{
			get
			{
          if (serializing && !_EventProviders.HasLoadedOrAssignedValues)
            return null;
				return this._EventProviders;
			}
			set
			{
				this._EventProviders.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_RemoteActionsHistory", Storage="_RemoteActionsHistories", ThisKey="ID", OtherKey="CreatedBy")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=45, EmitDefaultValue=false)]
		public EntitySet<RemoteActionsHistory> RemoteActionsHistories
		{
			get
			{
          if (serializing && !_RemoteActionsHistories.HasLoadedOrAssignedValues)
            return null;
				return this._RemoteActionsHistories;
			}
			set
			{
				this._RemoteActionsHistories.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_MMINBOUND", Storage="_MMINBOUNDs", ThisKey="ID", OtherKey="USERID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=46, EmitDefaultValue=false)]
		public EntitySet<MMINBOUND> MMINBOUNDs
		{
			get
			{
          if (serializing && !_MMINBOUNDs.HasLoadedOrAssignedValues)
            return null;
				return this._MMINBOUNDs;
			}
			set
			{
				this._MMINBOUNDs.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_SubscriptionFeedManager", Storage="_SubscriptionFeedManagers", ThisKey="ID", OtherKey="MMPROFILESID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=47, EmitDefaultValue=false)]
		public EntitySet<SubscriptionFeedManager> SubscriptionFeedManagers
		{
			get
			{
          if (serializing && !_SubscriptionFeedManagers.HasLoadedOrAssignedValues)
            return null;
				return this._SubscriptionFeedManagers;
			}
			set
			{
				this._SubscriptionFeedManagers.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_EmergencyCalloutInstance", Storage="_EmergencyCalloutInstances", ThisKey="ID", OtherKey="StartedBy")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=48, EmitDefaultValue=false)]
		public EntitySet<EmergencyCalloutInstance> EmergencyCalloutInstances
		{
			get
			{
          if (serializing && !_EmergencyCalloutInstances.HasLoadedOrAssignedValues)
            return null;
				return this._EmergencyCalloutInstances;
			}
			set
			{
				this._EmergencyCalloutInstances.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_OnCallPlaner", Storage="_OnCallPlaners", ThisKey="ID", OtherKey="ProfileID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=49, EmitDefaultValue=false)]
		public EntitySet<OnCallPlaner> OnCallPlaners
		{
			get
			{
          if (serializing && !_OnCallPlaners.HasLoadedOrAssignedValues)
            return null;
				return this._OnCallPlaners;
			}
			set
			{
				this._OnCallPlaners.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_OnCallPlanUser", Storage="_OnCallPlanUsers", ThisKey="ID", OtherKey="ProfileID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=50, EmitDefaultValue=false)]
		public EntitySet<OnCallPlanUser> OnCallPlanUsers
		{
			get
			{
          if (serializing && !_OnCallPlanUsers.HasLoadedOrAssignedValues)
            return null;
				return this._OnCallPlanUsers;
			}
			set
			{
				this._OnCallPlanUsers.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_MediaTypesManifest", Storage="_MediaTypesManifests", ThisKey="ID", OtherKey="ProfileID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=51, EmitDefaultValue=false)]
		public EntitySet<MediaTypesManifest> MediaTypesManifests
		{
			get
			{
          if (serializing && !_MediaTypesManifests.HasLoadedOrAssignedValues)
            return null;
				return this._MediaTypesManifests;
			}
			set
			{
				this._MediaTypesManifests.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Subscription", Storage="_Subscriptions", ThisKey="ID", OtherKey="MMPROFILEID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=52, EmitDefaultValue=false)]
		public EntitySet<Subscription> Subscriptions
		{
			get
			{
          if (serializing && !_Subscriptions.HasLoadedOrAssignedValues)
            return null;
				return this._Subscriptions;
			}
			set
			{
				this._Subscriptions.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_MaintenanceWindow", Storage="_MaintenanceWindows", ThisKey="ID", OtherKey="ProfileID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=53, EmitDefaultValue=false)]
		public EntitySet<MaintenanceWindow> MaintenanceWindows
		{
			get
			{
          if (serializing && !_MaintenanceWindows.HasLoadedOrAssignedValues)
            return null;
				return this._MaintenanceWindows;
			}
			set
			{
				this._MaintenanceWindows.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_ProfileRole", Storage="_ProfileRoles", ThisKey="ID", OtherKey="ProfileID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=54, EmitDefaultValue=false)]
		public EntitySet<ProfileRole> ProfileRoles
		{
			get
			{
          if (serializing && !_ProfileRoles.HasLoadedOrAssignedValues)
            return null;
				return this._ProfileRoles;
			}
			set
			{
				this._ProfileRoles.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_ProfilesExtension", Storage="_ProfilesExtension", ThisKey="ID", OtherKey="ID", IsUnique=true, IsForeignKey=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=55, EmitDefaultValue=false)]
		public ProfilesExtension ProfilesExtension
		{
			get
			{
          if (serializing && !_ProfilesExtension.HasLoadedOrAssignedValue)
            return null;
				return this._ProfilesExtension.Entity;
			}
			set
			{
				ProfilesExtension previousValue = this._ProfilesExtension.Entity;
				if (((previousValue != value) 
							|| (this._ProfilesExtension.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._ProfilesExtension.Entity = null;
						previousValue.MMPROFILE = null;
					}
					this._ProfilesExtension.Entity = value;
					if ((value != null))
					{
						value.MMPROFILE = this;
					}
					this.SendPropertyChanged("ProfilesExtension");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_ProfileScope", Storage="_ProfileScopes", ThisKey="ID", OtherKey="EntityID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=56, EmitDefaultValue=false)]
		public EntitySet<ProfileScope> ProfileScopes
		{
			get
			{
          if (serializing && !_ProfileScopes.HasLoadedOrAssignedValues)
            return null;
				return this._ProfileScopes;
			}
			set
			{
				this._ProfileScopes.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_MMESCALATION", Storage="_MMESCALATIONs", ThisKey="ID", OtherKey="ProfileID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=57, EmitDefaultValue=false)]
		public EntitySet<MMESCALATION> MMESCALATIONs
		{
			get
			{
          if (serializing && !_MMESCALATIONs.HasLoadedOrAssignedValues)
            return null;
				return this._MMESCALATIONs;
			}
			set
			{
				this._MMESCALATIONs.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Role", Storage="_Roles", ThisKey="ID", OtherKey="CreatedBy")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=58, EmitDefaultValue=false)]
		public EntitySet<Role> Roles
		{
			get
			{
          if (serializing && !_Roles.HasLoadedOrAssignedValues)
            return null;
				return this._Roles;
			}
			set
			{
				this._Roles.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_FirstStepsUserRead", Storage="_FirstStepsUserReads", ThisKey="ID", OtherKey="ProfileID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=59, EmitDefaultValue=false)]
		public EntitySet<FirstStepsUserRead> FirstStepsUserReads
		{
			get
			{
          if (serializing && !_FirstStepsUserReads.HasLoadedOrAssignedValues)
            return null;
				return this._FirstStepsUserReads;
			}
			set
			{
				this._FirstStepsUserReads.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_EmergencyCallout", Storage="_EmergencyCallouts", ThisKey="ID", OtherKey="OwnerID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=60, EmitDefaultValue=false)]
		public EntitySet<EmergencyCallout> EmergencyCallouts
		{
			get
			{
          if (serializing && !_EmergencyCallouts.HasLoadedOrAssignedValues)
            return null;
				return this._EmergencyCallouts;
			}
			set
			{
				this._EmergencyCallouts.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Policy", Storage="_Policies", ThisKey="ID", OtherKey="OwnerID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=61, EmitDefaultValue=false)]
		public EntitySet<Policy> Policies
		{
			get
			{
          if (serializing && !_Policies.HasLoadedOrAssignedValues)
            return null;
				return this._Policies;
			}
			set
			{
				this._Policies.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_RemoteAction", Storage="_RemoteActions", ThisKey="ID", OtherKey="CreatedBy")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=62, EmitDefaultValue=false)]
		public EntitySet<RemoteAction> RemoteActions
		{
			get
			{
          if (serializing && !_RemoteActions.HasLoadedOrAssignedValues)
            return null;
				return this._RemoteActions;
			}
			set
			{
				this._RemoteActions.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_ProfileContactAddress", Storage="_ProfileContactAddresses", ThisKey="ID", OtherKey="ProfileID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=63, EmitDefaultValue=false)]
		public EntitySet<ProfileContactAddress> ProfileContactAddresses
		{
			get
			{
          if (serializing && !_ProfileContactAddresses.HasLoadedOrAssignedValues)
            return null;
				return this._ProfileContactAddresses;
			}
			set
			{
				this._ProfileContactAddresses.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_OnCallDutyReminder", Storage="_OnCallDutyReminders", ThisKey="ID", OtherKey="ProfileID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=64, EmitDefaultValue=false)]
		public EntitySet<OnCallDutyReminder> OnCallDutyReminders
		{
			get
			{
          if (serializing && !_OnCallDutyReminders.HasLoadedOrAssignedValues)
            return null;
				return this._OnCallDutyReminders;
			}
			set
			{
				this._OnCallDutyReminders.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_UserMobileSetting", Storage="_UserMobileSettings", ThisKey="ID", OtherKey="ProfileID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=65, EmitDefaultValue=false)]
		public EntitySet<UserMobileSetting> UserMobileSettings
		{
			get
			{
          if (serializing && !_UserMobileSettings.HasLoadedOrAssignedValues)
            return null;
				return this._UserMobileSettings;
			}
			set
			{
				this._UserMobileSettings.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_RemoteJobsHistory", Storage="_RemoteJobsHistories", ThisKey="ID", OtherKey="ProfileID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=66, EmitDefaultValue=false)]
		public EntitySet<RemoteJobsHistory> RemoteJobsHistories
		{
			get
			{
          if (serializing && !_RemoteJobsHistories.HasLoadedOrAssignedValues)
            return null;
				return this._RemoteJobsHistories;
			}
			set
			{
				this._RemoteJobsHistories.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_AlertReportSubscriber", Storage="_AlertReportSubscribers", ThisKey="ID", OtherKey="ProfileID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=67, EmitDefaultValue=false)]
		public EntitySet<AlertReportSubscriber> AlertReportSubscribers
		{
			get
			{
          if (serializing && !_AlertReportSubscribers.HasLoadedOrAssignedValues)
            return null;
				return this._AlertReportSubscribers;
			}
			set
			{
				this._AlertReportSubscribers.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Tenant", Storage="_Tenants", ThisKey="ID", OtherKey="CreatedBy")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=68, EmitDefaultValue=false)]
		public EntitySet<Tenant> Tenants
		{
			get
			{
          if (serializing && !_Tenants.HasLoadedOrAssignedValues)
            return null;
				return this._Tenants;
			}
			set
			{
				this._Tenants.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_AlertResponse", Storage="_AlertResponses", ThisKey="ID", OtherKey="ProfileID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=69, EmitDefaultValue=false)]
		public EntitySet<AlertResponse> AlertResponses
		{
			get
			{
          if (serializing && !_AlertResponses.HasLoadedOrAssignedValues)
            return null;
				return this._AlertResponses;
			}
			set
			{
				this._AlertResponses.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_CloudTeam", Storage="_CloudTeams", ThisKey="ID", OtherKey="OwnerID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=70, EmitDefaultValue=false)]
		public EntitySet<CloudTeam> CloudTeams
		{
			get
			{
          if (serializing && !_CloudTeams.HasLoadedOrAssignedValues)
            return null;
				return this._CloudTeams;
			}
			set
			{
				this._CloudTeams.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TimeZone_MMPROFILE", Storage="_TimeZone", ThisKey="TimeZoneID", OtherKey="ID", IsForeignKey=true, DeleteRule="SET NULL")]
		public TimeZone TimeZone
		{
			get
			{
				return this._TimeZone.Entity;
			}
			set
			{
				TimeZone previousValue = this._TimeZone.Entity;
				if (((previousValue != value) 
							|| (this._TimeZone.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TimeZone.Entity = null;
                        previousValue.MMPROFILEs.Remove(this);
					}
					this._TimeZone.Entity = value;
					if ((value != null))
					{
						value.MMPROFILEs.Add(this);
						this._TimeZoneID = value.ID;
					}
					else
					{
						this._TimeZoneID = default(Nullable<int>);
					}
					this.SendPropertyChanged("TimeZone");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		private void attach_RemoteJobs(RemoteJob entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_RemoteJobs(RemoteJob entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_NotificationProfiles(NotificationProfile entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_NotificationProfiles(NotificationProfile entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_MMESCSGROUPUSERs(MMESCSGROUPUSER entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_MMESCSGROUPUSERs(MMESCSGROUPUSER entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_EventProviders(EventProvider entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_EventProviders(EventProvider entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_RemoteActionsHistories(RemoteActionsHistory entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_RemoteActionsHistories(RemoteActionsHistory entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_MMINBOUNDs(MMINBOUND entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_MMINBOUNDs(MMINBOUND entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_SubscriptionFeedManagers(SubscriptionFeedManager entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_SubscriptionFeedManagers(SubscriptionFeedManager entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_EmergencyCalloutInstances(EmergencyCalloutInstance entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_EmergencyCalloutInstances(EmergencyCalloutInstance entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_OnCallPlaners(OnCallPlaner entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_OnCallPlaners(OnCallPlaner entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_OnCallPlanUsers(OnCallPlanUser entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_OnCallPlanUsers(OnCallPlanUser entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_MediaTypesManifests(MediaTypesManifest entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_MediaTypesManifests(MediaTypesManifest entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_Subscriptions(Subscription entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_Subscriptions(Subscription entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_MaintenanceWindows(MaintenanceWindow entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_MaintenanceWindows(MaintenanceWindow entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_ProfileRoles(ProfileRole entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_ProfileRoles(ProfileRole entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_ProfileScopes(ProfileScope entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_ProfileScopes(ProfileScope entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_MMESCALATIONs(MMESCALATION entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_MMESCALATIONs(MMESCALATION entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_Roles(Role entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_Roles(Role entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_FirstStepsUserReads(FirstStepsUserRead entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_FirstStepsUserReads(FirstStepsUserRead entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_EmergencyCallouts(EmergencyCallout entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_EmergencyCallouts(EmergencyCallout entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_Policies(Policy entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_Policies(Policy entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_RemoteActions(RemoteAction entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_RemoteActions(RemoteAction entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_ProfileContactAddresses(ProfileContactAddress entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_ProfileContactAddresses(ProfileContactAddress entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_OnCallDutyReminders(OnCallDutyReminder entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_OnCallDutyReminders(OnCallDutyReminder entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_UserMobileSettings(UserMobileSetting entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_UserMobileSettings(UserMobileSetting entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_RemoteJobsHistories(RemoteJobsHistory entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_RemoteJobsHistories(RemoteJobsHistory entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_AlertReportSubscribers(AlertReportSubscriber entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_AlertReportSubscribers(AlertReportSubscriber entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_Tenants(Tenant entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_Tenants(Tenant entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_AlertResponses(AlertResponse entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_AlertResponses(AlertResponse entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}
		
		private void attach_CloudTeams(CloudTeam entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = this;
		}
		
		private void detach_CloudTeams(CloudTeam entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE = null;
		}

	     private void Initialize()
	    {
	      this._RemoteJobs = new EntitySet<RemoteJob>(attach_RemoteJobs, detach_RemoteJobs);
        this._NotificationProfiles = new EntitySet<NotificationProfile>(attach_NotificationProfiles, detach_NotificationProfiles);
        this._MMESCSGROUPUSERs = new EntitySet<MMESCSGROUPUSER>(attach_MMESCSGROUPUSERs, detach_MMESCSGROUPUSERs);
        this._EventProviders = new EntitySet<EventProvider>(attach_EventProviders, detach_EventProviders);
        this._RemoteActionsHistories = new EntitySet<RemoteActionsHistory>(attach_RemoteActionsHistories, detach_RemoteActionsHistories);
        this._MMINBOUNDs = new EntitySet<MMINBOUND>(attach_MMINBOUNDs, detach_MMINBOUNDs);
        this._SubscriptionFeedManagers = new EntitySet<SubscriptionFeedManager>(attach_SubscriptionFeedManagers, detach_SubscriptionFeedManagers);
        this._EmergencyCalloutInstances = new EntitySet<EmergencyCalloutInstance>(attach_EmergencyCalloutInstances, detach_EmergencyCalloutInstances);
        this._OnCallPlaners = new EntitySet<OnCallPlaner>(attach_OnCallPlaners, detach_OnCallPlaners);
        this._OnCallPlanUsers = new EntitySet<OnCallPlanUser>(attach_OnCallPlanUsers, detach_OnCallPlanUsers);
        this._MediaTypesManifests = new EntitySet<MediaTypesManifest>(attach_MediaTypesManifests, detach_MediaTypesManifests);
        this._Subscriptions = new EntitySet<Subscription>(attach_Subscriptions, detach_Subscriptions);
        this._MaintenanceWindows = new EntitySet<MaintenanceWindow>(attach_MaintenanceWindows, detach_MaintenanceWindows);
        this._ProfileRoles = new EntitySet<ProfileRole>(attach_ProfileRoles, detach_ProfileRoles);
        this._ProfilesExtension = default(EntityRef<ProfilesExtension>);
        this._ProfileScopes = new EntitySet<ProfileScope>(attach_ProfileScopes, detach_ProfileScopes);
        this._MMESCALATIONs = new EntitySet<MMESCALATION>(attach_MMESCALATIONs, detach_MMESCALATIONs);
        this._Roles = new EntitySet<Role>(attach_Roles, detach_Roles);
        this._FirstStepsUserReads = new EntitySet<FirstStepsUserRead>(attach_FirstStepsUserReads, detach_FirstStepsUserReads);
        this._EmergencyCallouts = new EntitySet<EmergencyCallout>(attach_EmergencyCallouts, detach_EmergencyCallouts);
        this._Policies = new EntitySet<Policy>(attach_Policies, detach_Policies);
        this._RemoteActions = new EntitySet<RemoteAction>(attach_RemoteActions, detach_RemoteActions);
        this._ProfileContactAddresses = new EntitySet<ProfileContactAddress>(attach_ProfileContactAddresses, detach_ProfileContactAddresses);
        this._OnCallDutyReminders = new EntitySet<OnCallDutyReminder>(attach_OnCallDutyReminders, detach_OnCallDutyReminders);
        this._UserMobileSettings = new EntitySet<UserMobileSetting>(attach_UserMobileSettings, detach_UserMobileSettings);
        this._RemoteJobsHistories = new EntitySet<RemoteJobsHistory>(attach_RemoteJobsHistories, detach_RemoteJobsHistories);
        this._AlertReportSubscribers = new EntitySet<AlertReportSubscriber>(attach_AlertReportSubscribers, detach_AlertReportSubscribers);
        this._Tenants = new EntitySet<Tenant>(attach_Tenants, detach_Tenants);
        this._AlertResponses = new EntitySet<AlertResponse>(attach_AlertResponses, detach_AlertResponses);
        this._CloudTeams = new EntitySet<CloudTeam>(attach_CloudTeams, detach_CloudTeams);
        this._TimeZone = default(EntityRef<TimeZone>);
	      OnCreated();
	    }

	     [global::System.Runtime.Serialization.OnDeserializing]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context)
    {
      Initialize();
    }
    [global::System.Runtime.Serialization.OnSerializing]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    public void OnSerializing(global::System.Runtime.Serialization.StreamingContext context)
    {
      this.serializing = true;
    }

    [global::System.Runtime.Serialization.OnSerialized]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    public void OnSerialized(global::System.Runtime.Serialization.StreamingContext context)
    {
      this.serializing = false;
    }
	}
}
#pragma warning restore 1591
