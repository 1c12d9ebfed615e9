/*
 * Maps rows of the dbo.MMPROFILES table for LINQ to SQL and also exposes them to DataContract
 * serialization. Scalar column properties raise PropertyChanging before and PropertyChanged after
 * each real change, which is how a LINQ to SQL change tracker learns that an entity is about to be
 * modified. Child collections are EntitySet fields whose attach and detach callbacks keep each
 * child's MMPROFILE_Min back-reference in step, and one EntityRef holds the one-to-one
 * ProfilesExtension. Initialize must run before any association is touched, so both the
 * constructor and the OnDeserializing hook call it. The serializing flag, set and cleared by the
 * serialization callbacks, makes association getters return null for anything never loaded or
 * assigned, so only populated relations are written.
 */
#pragma warning disable 1591

namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// Each instance stands for one row. DataMember orders 1 to 9 are the columns and 10 to 33 the
	/// relations, and the serialized element order comes from these Order values rather than from
	/// declaration order.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MMPROFILES")]
	[DataContract]
	public class MMPROFILE_Min : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One args object is shared by every instance and every setter. Its property name is
		/// empty, so a PropertyChanging listener learns only that this entity is about to change,
		/// not which member.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Backing field for the identity key. A new instance holds 0 here until the database
		/// assigns a value on insert.
		/// </summary>
		private int _ID;
		
		private string _PROFNAME;
		
		private string _PROFPWD;
		
		/// <summary>
		/// Nullable column storage. Null here stands for a NULL column, and the setter treats it as
		/// different from 0.
		/// </summary>
		private System.Nullable<int> _SECURITYLEVEL;

		private System.Nullable<int> _PROFACTIVE;
		
		private System.Nullable<int> _PROFSTATUS;
		
		private string _ADRNAME;
		
		private string _PRESENCE;
		
		private string _DISTNAME;
		
		/// <summary>
		/// Every EntitySet field below is created in Initialize with this instance's attach and
		/// detach callbacks. The getters and setters dereference these fields without a null check,
		/// so they must exist before any association is used.
		/// </summary>
		private EntitySet<SubscriptionFeedManager> _SubscriptionFeedManagers;
		
		private EntitySet<EmergencyCalloutInstance> _EmergencyCalloutInstances;
		
		private EntitySet<OnCallPlaner> _OnCallPlaners;
		
		private EntitySet<OnCallPlanUser> _OnCallPlanUsers;
		
		private EntitySet<MediaTypesManifest> _MediaTypesManifests;
		
		private EntitySet<Subscription> _Subscriptions;
		
		private EntitySet<MaintenanceWindow> _MaintenanceWindows;
		
		private EntitySet<ProfileRole> _ProfileRoles;
		
		/// <summary>
		/// This is a struct wrapper for a single related row and takes no callbacks. In its default
		/// state it holds no entity and reports HasLoadedOrAssignedValue as false.
		/// </summary>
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

	    /// <summary>
	    /// True only between OnSerializing and OnSerialized. The association getters read it to
	    /// hide relations that have not been loaded.
	    /// </summary>
	    private bool serializing;

		public MMPROFILE_Min()
		{
			// Without this call the EntitySet fields stay null, and the first get or set of any
			// association property would throw.
			this.Initialize();
		}

		/// <summary>
		/// AutoSync.OnInsert together with IsDbGenerated makes LINQ to SQL read the generated
		/// identity back after an insert. It writes the value into the _ID field named by Storage,
		/// so this setter and its events are bypassed for that update.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[DataMember (Order = 1)]
		public int ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				// Assigning the current value does nothing: no events fire, and change tracking is
				// not told the entity is changing.
				if ((this._ID != value))
				{
					// The changing notification has to come before the field is overwritten, so a
					// listener can still capture the old state. The changed notification follows
					// and carries the property name.
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false mirrors the NOT NULL column. The setter itself accepts null, and nothing
		/// in this class enforces the constraint.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PROFNAME", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		[DataMember (Order = 2)]
		public string PROFNAME
		{
			get
			{
				return this._PROFNAME;
			}
			set
			{
				// String != compares contents, so assigning an equal string held in a different
				// instance raises no events.
				if ((this._PROFNAME != value))
				{
					this.SendPropertyChanging();
					this._PROFNAME = value;
					this.SendPropertyChanged("PROFNAME");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PROFPWD", DbType="NVarChar(100)")]
		[DataMember (Order = 3)]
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
					this.SendPropertyChanging();
					this._PROFPWD = value;
					this.SendPropertyChanged("PROFPWD");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SECURITYLEVEL", DbType="Int")]
		[DataMember (Order = 4)]
		public System.Nullable<int> SECURITYLEVEL
		{
			get
			{
				return this._SECURITYLEVEL;
			}
			set
			{
				// This is a lifted nullable comparison. Going from null to 0 counts as a change
				// (null != 0 is true) and raises both events. Null to null, or 5 to 5, raises
				// nothing.
				if ((this._SECURITYLEVEL != value))
				{
					this.SendPropertyChanging();
					this._SECURITYLEVEL = value;
					this.SendPropertyChanged("SECURITYLEVEL");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PROFACTIVE", DbType="Int")]
		[DataMember (Order = 5)]
		public System.Nullable<int> PROFACTIVE
		{
			get
			{
				return this._PROFACTIVE;
			}
			set
			{
				// The same nullable rule applies here. Clearing a stored value by assigning null
				// is a change and fires both events.
				if ((this._PROFACTIVE != value))
				{
					this.SendPropertyChanging();
					this._PROFACTIVE = value;
					this.SendPropertyChanged("PROFACTIVE");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PROFSTATUS", DbType="Int")]
		[DataMember (Order = 6)]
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
					this.SendPropertyChanging();
					this._PROFSTATUS = value;
					this.SendPropertyChanged("PROFSTATUS");
				}
			}
		}
		
		/// <summary>
		/// The lengths in DbType (100 here, 20 for PRESENCE, 512 for DISTNAME) are not checked by
		/// these setters. A longer string is stored in the field as given.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADRNAME", DbType="NVarChar(100)")]
		[DataMember (Order = 7)]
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
					this.SendPropertyChanging();
					this._ADRNAME = value;
					this.SendPropertyChanged("ADRNAME");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PRESENCE", DbType="NVarChar(20)")]
		[DataMember (Order = 8)]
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
					this.SendPropertyChanging();
					this._PRESENCE = value;
					this.SendPropertyChanged("PRESENCE");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DISTNAME", DbType="NVarChar(512)")]
		[DataMember (Order = 9)]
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
					this.SendPropertyChanging();
					this._DISTNAME = value;
					this.SendPropertyChanged("DISTNAME");
				}
			}
		}

		/// <summary>
		/// ThisKey and OtherKey pair this row's ID with each child's MMPROFILESID. The set
		/// therefore holds the children whose MMPROFILESID equals this ID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_SubscriptionFeedManager", Storage="_SubscriptionFeedManagers", ThisKey="ID", OtherKey="MMPROFILESID")]
        [DataMember(Order = 10, EmitDefaultValue = false)]
        public EntitySet<SubscriptionFeedManager> SubscriptionFeedManagers
        {
            get
            {
                // While serializing, a set that was never loaded or assigned yields null. With
                // EmitDefaultValue=false the member is then left out instead of being enumerated,
                // and enumerating a deferred-loading set could run a query.
                if (serializing && !_SubscriptionFeedManagers.HasLoadedOrAssignedValues)
                    return null;

                return this._SubscriptionFeedManagers;
            }
            // Assign replaces the contents of the existing EntitySet rather than swapping in the
            // passed instance. The attach and detach callbacks therefore run for the entries added
            // and removed.
            set { this._SubscriptionFeedManagers.Assign(value); }
		}
		
		/// <summary>
		/// This join uses the child's StartedBy column, not a profile-named column. Children whose
		/// StartedBy equals this ID belong here.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_EmergencyCalloutInstance", Storage="_EmergencyCalloutInstances", ThisKey="ID", OtherKey="StartedBy")]
        [DataMember(Order = 11, EmitDefaultValue = false)]
        public EntitySet<EmergencyCalloutInstance> EmergencyCalloutInstances
        {
            get
            {
                if (serializing && !_EmergencyCalloutInstances.HasLoadedOrAssignedValues)
                    return null;

                return this._EmergencyCalloutInstances;
            }
            set { this._EmergencyCalloutInstances.Assign(value); }
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_OnCallPlaner", Storage="_OnCallPlaners", ThisKey="ID", OtherKey="ProfileID")]
        [DataMember(Order = 12, EmitDefaultValue = false)]
        public EntitySet<OnCallPlaner> OnCallPlaners
        {
            get
            {
                // A set that was loaded but turned out empty still has HasLoadedOrAssignedValues
                // true. It is serialized as an empty collection, and only sets that were never
                // touched become null.
                if (serializing && !_OnCallPlaners.HasLoadedOrAssignedValues)
                    return null;

                return this._OnCallPlaners;
            }
            set { this._OnCallPlaners.Assign(value); }
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_OnCallPlanUser", Storage="_OnCallPlanUsers", ThisKey="ID", OtherKey="ProfileID")]
        [DataMember(Order = 13, EmitDefaultValue = false)]
        public EntitySet<OnCallPlanUser> OnCallPlanUsers
        {
            get
            {
                if (serializing && !_OnCallPlanUsers.HasLoadedOrAssignedValues)
                    return null;

                return this._OnCallPlanUsers;
            }
            set { this._OnCallPlanUsers.Assign(value); }
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_MediaTypesManifest", Storage="_MediaTypesManifests", ThisKey="ID", OtherKey="ProfileID")]
        [DataMember(Order = 14, EmitDefaultValue = false)]
        public EntitySet<MediaTypesManifest> MediaTypesManifests
        {
            get
            {
                if (serializing && !_MediaTypesManifests.HasLoadedOrAssignedValues)
                    return null;

                return this._MediaTypesManifests;
            }
            set { this._MediaTypesManifests.Assign(value); }
		}
		
		/// <summary>
		/// OtherKey here is MMPROFILEID, spelled differently from the MMPROFILESID used by
		/// SubscriptionFeedManagers. Each key name has to match the member mapped on that child
		/// type.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_Subscription", Storage="_Subscriptions", ThisKey="ID", OtherKey="MMPROFILEID")]
        [DataMember(Order = 15, EmitDefaultValue = false)]
        public EntitySet<Subscription> Subscriptions
        {
            get
            {
                if (serializing && !_Subscriptions.HasLoadedOrAssignedValues)
                    return null;

                return this._Subscriptions;
            }
            set { this._Subscriptions.Assign(value); }
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_MaintenanceWindow", Storage="_MaintenanceWindows", ThisKey="ID", OtherKey="ProfileID")]
        [DataMember(Order = 16, EmitDefaultValue = false)]
        public EntitySet<MaintenanceWindow> MaintenanceWindows
        {
            get
            {
                if (serializing && !_MaintenanceWindows.HasLoadedOrAssignedValues)
                    return null;

                return this._MaintenanceWindows;
            }
            set { this._MaintenanceWindows.Assign(value); }
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_ProfileRole", Storage="_ProfileRoles", ThisKey="ID", OtherKey="ProfileID")]
        [DataMember(Order = 17, EmitDefaultValue = false)]
        public EntitySet<ProfileRole> ProfileRoles
        {
            get
            {
                if (serializing && !_ProfileRoles.HasLoadedOrAssignedValues)
                    return null;

                return this._ProfileRoles;
            }
            set { this._ProfileRoles.Assign(value); }
		}
		
		/// <summary>
		/// IsUnique with IsForeignKey=false marks a one-to-one link in which the extension row is
		/// matched on its own ID equal to this ID. The foreign key lives on the extension side.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_ProfilesExtension", Storage="_ProfilesExtension", ThisKey="ID", OtherKey="ID", IsUnique=true, IsForeignKey=false)]
        [DataMember(Order = 18, EmitDefaultValue = false)]
        public ProfilesExtension ProfilesExtension
        {
            get
			{
                // EntityRef uses the singular HasLoadedOrAssignedValue, but the rule is the same
                // as for the sets: null while serializing if nothing was loaded or assigned.
                if (serializing && !_ProfilesExtension.HasLoadedOrAssignedValue)
                    return null;

                return this._ProfilesExtension.Entity;
			}
			set
			{
				ProfilesExtension previousValue = this._ProfilesExtension.Entity;
				// The second test lets the first assignment through even when the value equals the
				// current entity, for example null over an untouched reference. That assignment
				// then marks the reference as assigned.
				if (((previousValue != value) 
							|| (this._ProfilesExtension.HasLoadedOrAssignedValue == false)))
				{
					// Replacing A with B clears A.MMPROFILE_Min, stores B, then sets
					// B.MMPROFILE_Min to this. One changing and one changed event cover the whole
					// swap.
					this.SendPropertyChanging();
					// This side is cleared before the old extension's back-reference is reset, so
					// neither end still points at the other afterwards.
					if ((previousValue != null))
					{
						this._ProfilesExtension.Entity = null;
						previousValue.MMPROFILE_Min = null;
					}
					this._ProfilesExtension.Entity = value;
					// With null there is nothing to link back, and the profile is left without an
					// extension.
					if ((value != null))
					{
						value.MMPROFILE_Min = this;
					}
					this.SendPropertyChanged("ProfilesExtension");
				}
			}
		}
		
		/// <summary>
		/// This set joins on the child's EntityID column against this ID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_ProfileScope", Storage="_ProfileScopes", ThisKey="ID", OtherKey="EntityID")]
        [DataMember(Order = 19, EmitDefaultValue = false)]
        public EntitySet<ProfileScope> ProfileScopes
        {
            get
            {
                if (serializing && !_ProfileScopes.HasLoadedOrAssignedValues)
                    return null;

                return this._ProfileScopes;
            }
            set { this._ProfileScopes.Assign(value); }
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_MMESCALATION", Storage="_MMESCALATIONs", ThisKey="ID", OtherKey="ProfileID")]
        [DataMember(Order = 20, EmitDefaultValue = false)]
        public EntitySet<MMESCALATION> MMESCALATIONs
        {
            get
            {
                if (serializing && !_MMESCALATIONs.HasLoadedOrAssignedValues)
                    return null;

                return this._MMESCALATIONs;
            }
            set { this._MMESCALATIONs.Assign(value); }
		}
		
		/// <summary>
		/// Roles, RemoteActions and Tenants all join on a CreatedBy column against this ID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_Role", Storage="_Roles", ThisKey="ID", OtherKey="CreatedBy")]
        [DataMember(Order = 21, EmitDefaultValue = false)]
        public EntitySet<Role> Roles
        {
            get
            {
                if (serializing && !_Roles.HasLoadedOrAssignedValues)
                    return null;

                return this._Roles;
            }
            set { this._Roles.Assign(value); }
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_FirstStepsUserRead", Storage="_FirstStepsUserReads", ThisKey="ID", OtherKey="ProfileID")]
        [DataMember(Order = 22, EmitDefaultValue = false)]
        public EntitySet<FirstStepsUserRead> FirstStepsUserReads
        {
            get
            {
                if (serializing && !_FirstStepsUserReads.HasLoadedOrAssignedValues)
                    return null;

                return this._FirstStepsUserReads;
            }
            set { this._FirstStepsUserReads.Assign(value); }
		}
		
		/// <summary>
		/// EmergencyCallouts, Policies and CloudTeams join on an OwnerID column against this ID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_EmergencyCallout", Storage="_EmergencyCallouts", ThisKey="ID", OtherKey="OwnerID")]
        [DataMember(Order = 23, EmitDefaultValue = false)]
        public EntitySet<EmergencyCallout> EmergencyCallouts
        {
            get
            {
                if (serializing && !_EmergencyCallouts.HasLoadedOrAssignedValues)
                    return null;

                return this._EmergencyCallouts;
            }
            set { this._EmergencyCallouts.Assign(value); }
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_Policy", Storage="_Policies", ThisKey="ID", OtherKey="OwnerID")]
        [DataMember(Order = 24, EmitDefaultValue = false)]
        public EntitySet<Policy> Policies
        {
            get
            {
                if (serializing && !_Policies.HasLoadedOrAssignedValues)
                    return null;

                return this._Policies;
            }
            set { this._Policies.Assign(value); }
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_RemoteAction", Storage="_RemoteActions", ThisKey="ID", OtherKey="CreatedBy")]
        [DataMember(Order = 25, EmitDefaultValue = false)]
        public EntitySet<RemoteAction> RemoteActions
        {
            get
            {
                if (serializing && !_RemoteActions.HasLoadedOrAssignedValues)
                    return null;

                return this._RemoteActions;
            }
            set { this._RemoteActions.Assign(value); }
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_ProfileContactAddress", Storage="_ProfileContactAddresses", ThisKey="ID", OtherKey="ProfileID")]
        [DataMember(Order = 26, EmitDefaultValue = false)]
        public EntitySet<ProfileContactAddress> ProfileContactAddresses
        {
            get
            {
                if (serializing && !_ProfileContactAddresses.HasLoadedOrAssignedValues)
                    return null;

                return this._ProfileContactAddresses;
            }
            set { this._ProfileContactAddresses.Assign(value); }
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_OnCallDutyReminder", Storage="_OnCallDutyReminders", ThisKey="ID", OtherKey="ProfileID")]
        [DataMember(Order = 27, EmitDefaultValue = false)]
        public EntitySet<OnCallDutyReminder> OnCallDutyReminders
        {
            get
            {
                if (serializing && !_OnCallDutyReminders.HasLoadedOrAssignedValues)
                    return null;

                return this._OnCallDutyReminders;
            }
            set { this._OnCallDutyReminders.Assign(value); }
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_UserMobileSetting", Storage="_UserMobileSettings", ThisKey="ID", OtherKey="ProfileID")]
        [DataMember(Order = 28, EmitDefaultValue = false)]
        public EntitySet<UserMobileSetting> UserMobileSettings
        {
            get
            {
                if (serializing && !_UserMobileSettings.HasLoadedOrAssignedValues)
                    return null;

                return this._UserMobileSettings;
            }
            set { this._UserMobileSettings.Assign(value); }
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_RemoteJobsHistory", Storage="_RemoteJobsHistories", ThisKey="ID", OtherKey="ProfileID")]
        [DataMember(Order = 29, EmitDefaultValue = false)]
        public EntitySet<RemoteJobsHistory> RemoteJobsHistories
        {
            get
            {
                if (serializing && !_RemoteJobsHistories.HasLoadedOrAssignedValues)
                    return null;

                return this._RemoteJobsHistories;
            }
            set { this._RemoteJobsHistories.Assign(value); }
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_AlertReportSubscriber", Storage="_AlertReportSubscribers", ThisKey="ID", OtherKey="ProfileID")]
        [DataMember(Order = 30, EmitDefaultValue = false)]
        public EntitySet<AlertReportSubscriber> AlertReportSubscribers
        {
            get
            {
                if (serializing && !_AlertReportSubscribers.HasLoadedOrAssignedValues)
                    return null;

                return this._AlertReportSubscribers;
            }
            set { this._AlertReportSubscribers.Assign(value); }
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_Tenant", Storage="_Tenants", ThisKey="ID", OtherKey="CreatedBy")]
        [DataMember(Order = 31, EmitDefaultValue = false)]
        public EntitySet<Tenant> Tenants
        {
            get
            {
                if (serializing && !_Tenants.HasLoadedOrAssignedValues)
                    return null;

                return this._Tenants;
            }
            set { this._Tenants.Assign(value); }
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_AlertResponse", Storage="_AlertResponses", ThisKey="ID", OtherKey="ProfileID")]
        [DataMember(Order = 32, EmitDefaultValue = false)]
        public EntitySet<AlertResponse> AlertResponses
        {
            get
            {
                if (serializing && !_AlertResponses.HasLoadedOrAssignedValues)
                    return null;

                return this._AlertResponses;
            }
            set { this._AlertResponses.Assign(value); }
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_CloudTeam", Storage="_CloudTeams", ThisKey="ID", OtherKey="OwnerID")]
        [DataMember(Order = 33, EmitDefaultValue = false)]
        public EntitySet<CloudTeam> CloudTeams
        {
            get
            {
                if (serializing && !_CloudTeams.HasLoadedOrAssignedValues)
                    return null;

                return this._CloudTeams;
            }
            set { this._CloudTeams.Assign(value); }
		}

		/// <summary>
		/// Raised by the scalar setters, the ProfilesExtension setter and every attach/detach
		/// callback.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// This method is virtual, so a subclass can override it. When nobody has subscribed,
		/// nothing is raised.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike the changing notification, this allocates a new args object on each call and
		/// carries the real property name.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// The EntitySet calls this when an entity is added to SubscriptionFeedManagers. It raises
		/// this profile's changing event, then points the child's MMPROFILE_Min at this instance so
		/// both sides agree.
		/// </summary>
		private void attach_SubscriptionFeedManagers(SubscriptionFeedManager entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = this;
		}
		
		/// <summary>
		/// The EntitySet calls this when an entity is removed from the set, and it clears the
		/// child's back-reference. Each attach_/detach_ pair below follows the same pattern for its
		/// own set.
		/// </summary>
		private void detach_SubscriptionFeedManagers(SubscriptionFeedManager entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = null;
		}
		
		private void attach_EmergencyCalloutInstances(EmergencyCalloutInstance entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = this;
		}
		
		private void detach_EmergencyCalloutInstances(EmergencyCalloutInstance entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = null;
		}
		
		private void attach_OnCallPlaners(OnCallPlaner entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = this;
		}
		
		private void detach_OnCallPlaners(OnCallPlaner entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = null;
		}
		
		private void attach_OnCallPlanUsers(OnCallPlanUser entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = this;
		}
		
		private void detach_OnCallPlanUsers(OnCallPlanUser entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = null;
		}
		
		private void attach_MediaTypesManifests(MediaTypesManifest entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = this;
		}
		
		private void detach_MediaTypesManifests(MediaTypesManifest entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = null;
		}
		
		private void attach_Subscriptions(Subscription entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = this;
		}
		
		private void detach_Subscriptions(Subscription entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = null;
		}
		
		private void attach_MaintenanceWindows(MaintenanceWindow entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = this;
		}
		
		private void detach_MaintenanceWindows(MaintenanceWindow entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = null;
		}
		
		private void attach_ProfileRoles(ProfileRole entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = this;
		}
		
		private void detach_ProfileRoles(ProfileRole entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = null;
		}
		
		/// <summary>
		/// This child is joined through EntityID, yet the callback still sets the same
		/// MMPROFILE_Min back-reference that the other child types use.
		/// </summary>
		private void attach_ProfileScopes(ProfileScope entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = this;
		}
		
		private void detach_ProfileScopes(ProfileScope entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = null;
		}
		
		private void attach_MMESCALATIONs(MMESCALATION entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = this;
		}
		
		private void detach_MMESCALATIONs(MMESCALATION entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = null;
		}
		
		private void attach_Roles(Role entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = this;
		}
		
		private void detach_Roles(Role entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = null;
		}
		
		private void attach_FirstStepsUserReads(FirstStepsUserRead entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = this;
		}
		
		private void detach_FirstStepsUserReads(FirstStepsUserRead entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = null;
		}
		
		private void attach_EmergencyCallouts(EmergencyCallout entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = this;
		}
		
		private void detach_EmergencyCallouts(EmergencyCallout entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = null;
		}
		
		private void attach_Policies(Policy entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = this;
		}
		
		private void detach_Policies(Policy entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = null;
		}
		
		private void attach_RemoteActions(RemoteAction entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = this;
		}
		
		private void detach_RemoteActions(RemoteAction entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = null;
		}
		
		private void attach_ProfileContactAddresses(ProfileContactAddress entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = this;
		}
		
		private void detach_ProfileContactAddresses(ProfileContactAddress entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = null;
		}
		
		private void attach_OnCallDutyReminders(OnCallDutyReminder entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = this;
		}
		
		private void detach_OnCallDutyReminders(OnCallDutyReminder entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = null;
		}
		
		private void attach_UserMobileSettings(UserMobileSetting entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = this;
		}
		
		private void detach_UserMobileSettings(UserMobileSetting entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = null;
		}
		
		private void attach_RemoteJobsHistories(RemoteJobsHistory entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = this;
		}
		
		private void detach_RemoteJobsHistories(RemoteJobsHistory entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = null;
		}
		
		private void attach_AlertReportSubscribers(AlertReportSubscriber entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = this;
		}
		
		private void detach_AlertReportSubscribers(AlertReportSubscriber entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = null;
		}
		
		private void attach_Tenants(Tenant entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = this;
		}
		
		private void detach_Tenants(Tenant entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = null;
		}
		
		private void attach_AlertResponses(AlertResponse entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = this;
		}
		
		private void detach_AlertResponses(AlertResponse entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = null;
		}
		
		private void attach_CloudTeams(CloudTeam entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = this;
		}
		
		private void detach_CloudTeams(CloudTeam entity)
		{
			this.SendPropertyChanging();
			entity.MMPROFILE_Min = null;
		}

	    /// <summary>
	    /// Builds each EntitySet with callbacks bound to this instance, so adds and removes on any
	    /// child set reach the matching attach_/detach_ method. It replaces every association
	    /// container, so it belongs at construction or before deserialization fills the object.
	    /// Calling it later would discard any children already held.
	    /// </summary>
	    private void Initialize()
	    {
	        this._SubscriptionFeedManagers = new EntitySet<SubscriptionFeedManager>(new Action<SubscriptionFeedManager>(this.attach_SubscriptionFeedManagers), new Action<SubscriptionFeedManager>(this.detach_SubscriptionFeedManagers));
	        this._EmergencyCalloutInstances = new EntitySet<EmergencyCalloutInstance>(new Action<EmergencyCalloutInstance>(this.attach_EmergencyCalloutInstances), new Action<EmergencyCalloutInstance>(this.detach_EmergencyCalloutInstances));
	        this._OnCallPlaners = new EntitySet<OnCallPlaner>(new Action<OnCallPlaner>(this.attach_OnCallPlaners), new Action<OnCallPlaner>(this.detach_OnCallPlaners));
	        this._OnCallPlanUsers = new EntitySet<OnCallPlanUser>(new Action<OnCallPlanUser>(this.attach_OnCallPlanUsers), new Action<OnCallPlanUser>(this.detach_OnCallPlanUsers));
	        this._MediaTypesManifests = new EntitySet<MediaTypesManifest>(new Action<MediaTypesManifest>(this.attach_MediaTypesManifests), new Action<MediaTypesManifest>(this.detach_MediaTypesManifests));
	        this._Subscriptions = new EntitySet<Subscription>(new Action<Subscription>(this.attach_Subscriptions), new Action<Subscription>(this.detach_Subscriptions));
	        this._MaintenanceWindows = new EntitySet<MaintenanceWindow>(new Action<MaintenanceWindow>(this.attach_MaintenanceWindows), new Action<MaintenanceWindow>(this.detach_MaintenanceWindows));
	        this._ProfileRoles = new EntitySet<ProfileRole>(new Action<ProfileRole>(this.attach_ProfileRoles), new Action<ProfileRole>(this.detach_ProfileRoles));
	        // Resetting to the default leaves no extension and marks the reference as neither
	        // loaded nor assigned.
	        this._ProfilesExtension = default(EntityRef<ProfilesExtension>);
	        this._ProfileScopes = new EntitySet<ProfileScope>(new Action<ProfileScope>(this.attach_ProfileScopes), new Action<ProfileScope>(this.detach_ProfileScopes));
	        this._MMESCALATIONs = new EntitySet<MMESCALATION>(new Action<MMESCALATION>(this.attach_MMESCALATIONs), new Action<MMESCALATION>(this.detach_MMESCALATIONs));
	        this._Roles = new EntitySet<Role>(new Action<Role>(this.attach_Roles), new Action<Role>(this.detach_Roles));
	        this._FirstStepsUserReads = new EntitySet<FirstStepsUserRead>(new Action<FirstStepsUserRead>(this.attach_FirstStepsUserReads), new Action<FirstStepsUserRead>(this.detach_FirstStepsUserReads));
	        this._EmergencyCallouts = new EntitySet<EmergencyCallout>(new Action<EmergencyCallout>(this.attach_EmergencyCallouts), new Action<EmergencyCallout>(this.detach_EmergencyCallouts));
	        this._Policies = new EntitySet<Policy>(new Action<Policy>(this.attach_Policies), new Action<Policy>(this.detach_Policies));
	        this._RemoteActions = new EntitySet<RemoteAction>(new Action<RemoteAction>(this.attach_RemoteActions), new Action<RemoteAction>(this.detach_RemoteActions));
	        this._ProfileContactAddresses = new EntitySet<ProfileContactAddress>(new Action<ProfileContactAddress>(this.attach_ProfileContactAddresses), new Action<ProfileContactAddress>(this.detach_ProfileContactAddresses));
	        this._OnCallDutyReminders = new EntitySet<OnCallDutyReminder>(new Action<OnCallDutyReminder>(this.attach_OnCallDutyReminders), new Action<OnCallDutyReminder>(this.detach_OnCallDutyReminders));
	        this._UserMobileSettings = new EntitySet<UserMobileSetting>(new Action<UserMobileSetting>(this.attach_UserMobileSettings), new Action<UserMobileSetting>(this.detach_UserMobileSettings));
	        this._RemoteJobsHistories = new EntitySet<RemoteJobsHistory>(new Action<RemoteJobsHistory>(this.attach_RemoteJobsHistories), new Action<RemoteJobsHistory>(this.detach_RemoteJobsHistories));
	        this._AlertReportSubscribers = new EntitySet<AlertReportSubscriber>(new Action<AlertReportSubscriber>(this.attach_AlertReportSubscribers), new Action<AlertReportSubscriber>(this.detach_AlertReportSubscribers));
	        this._Tenants = new EntitySet<Tenant>(new Action<Tenant>(this.attach_Tenants), new Action<Tenant>(this.detach_Tenants));
	        this._AlertResponses = new EntitySet<AlertResponse>(new Action<AlertResponse>(this.attach_AlertResponses), new Action<AlertResponse>(this.detach_AlertResponses));
	        this._CloudTeams = new EntitySet<CloudTeam>(new Action<CloudTeam>(this.attach_CloudTeams), new Action<CloudTeam>(this.detach_CloudTeams));
	    }

        /// <summary>
        /// DataContractSerializer creates objects without running the constructor, so the EntitySet
        /// fields would otherwise be null. Running Initialize here, before any members are read,
        /// gives the association setters live sets to Assign into.
        /// </summary>
        [OnDeserializing]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        /// <summary>
        /// Marks the start of serialization, so unloaded associations read as null and are omitted.
        /// </summary>
        [OnSerializing]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void OnSerializing(StreamingContext context)
        {
            serializing = true;
        }

        /// <summary>
        /// Clears the flag once writing finishes, so ordinary code sees the real EntitySets again,
        /// including empty ones.
        /// </summary>
        [OnSerialized]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void OnSerialized(StreamingContext context)
        {
            serializing = false;
        }
	}
}
#pragma warning restore 1591
