/*
 * Maps one row of dbo.Subscriptions for LINQ to SQL and data-contract serialization. Each of the
 * seven columns uses the notify-then-write setter sequence, and five parent references are kept in
 * step with their key columns. A subscription points to a SubscriptionTag and, through nullable
 * keys, to a SubscriptionUser, an MMESCGROUP team and a profile; MMPROFILEID is the key behind two
 * references, MMPROFILE_Min and MMPROFILE. Options holds bit flags that the computed
 * SubscriptionOptions and IsADSynchronized properties read. Profile, Team and SubscriberType are
 * in-memory properties that are neither columns nor data members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;

using INotifyPropertyChanging = global::System.ComponentModel.INotifyPropertyChanging;
using INotifyPropertyChanged = global::System.ComponentModel.INotifyPropertyChanged;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.DataAccess.EA.Teams;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Models.Feeds;

namespace Evtaria.DataAccess.EA.Database
{
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "dbo.Subscriptions")]
    [DataContract]
    public partial class Subscription : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Validations

        /// <summary>
        /// Neither a column nor a DataMember, so it is never loaded, saved or serialized with the
        /// row and holds only what a caller sets.
        /// </summary>
        public Profile Profile { get; set; }
        public ServiceTeam Team { get; set; }

        #endregion Validations

        #region Additional Properties

        public EntityTypes SubscriberType { get; set; }
        /// <summary>
        /// Recomputed on every read from the Options column through EnumHelper.ParseToEnum, with
        /// SubscriptionOptions.None as its second argument. There is no setter, so the flags change
        /// only by writing Options.
        /// </summary>
        public Models.Feeds.SubscriptionOptions SubscriptionOptions { get { return EnumHelper.ParseToEnum(Options, Models.Feeds.SubscriptionOptions.None); } }
        /// <summary>
        /// Enum.HasFlag checks that every bit of AD_Synchronized is set in the parsed options, so
        /// other flags set alongside it do not affect the result.
        /// </summary>
        public bool IsADSynchronized { get { return SubscriptionOptions.HasFlag(Models.Feeds.SubscriptionOptions.AD_Synchronized); } }

        #endregion Additional Properties

        /// <summary>
        /// Shared empty-name argument reused by every SendPropertyChanging call.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _ID;
		
		private int _SubscriptionTagID;
		
		private System.Nullable<int> _SubscriptionUserID;
		
		private System.Nullable<int> _MMPROFILEID;
		
		/// <summary>
		/// A non-nullable int because the column is NOT NULL, so a new subscription starts with 0.
		/// </summary>
		private int _Options;
		
		private System.Nullable<int> _TeamID;
		
		private System.Nullable<int> _SubscribedBy;
		
		/// <summary>
		/// This reference and _MMPROFILE both hang off the single MMPROFILEID column.
		/// </summary>
		private EntityRef<MMPROFILE_Min> _MMPROFILE_Min;
		
		private EntityRef<SubscriptionTag> _SubscriptionTag;
		
		private EntityRef<MMPROFILE> _MMPROFILE;
		
		private EntityRef<SubscriptionUser> _SubscriptionUser;
		
		private EntityRef<MMESCGROUP> _MMESCGROUP;
		
		#region Extensibility Method Definitions
		partial void OnLoaded();
		partial void OnValidate(System.Data.Linq.ChangeAction action);
		partial void OnCreated();
		partial void OnIDChanging(int value);
		partial void OnIDChanged();
		partial void OnSubscriptionTagIDChanging(int value);
		partial void OnSubscriptionTagIDChanged();
		partial void OnSubscriptionUserIDChanging(System.Nullable<int> value);
		partial void OnSubscriptionUserIDChanged();
		partial void OnMMPROFILEIDChanging(System.Nullable<int> value);
		partial void OnMMPROFILEIDChanged();
		partial void OnOptionsChanging(int value);
		partial void OnOptionsChanged();
		partial void OnTeamIDChanging(System.Nullable<int> value);
		partial void OnTeamIDChanged();
		partial void OnSubscribedByChanging(System.Nullable<int> value);
		partial void OnSubscribedByChanged();
		#endregion
		
		public Subscription()
		{
			this.Initialize();
		}
		
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        [global::System.Runtime.Serialization.DataMember(Order = 1)]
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
		
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SubscriptionTagID", DbType="Int NOT NULL")]
        [global::System.Runtime.Serialization.DataMember(Order = 2)]
        public int SubscriptionTagID
		{
			get
			{
				return this._SubscriptionTagID;
			}
			set
			{
				if ((this._SubscriptionTagID != value))
				{
					// Once SubscriptionTag is loaded or assigned, the key must change through that
					// property; writing it here throws
					// ForeignKeyReferenceAlreadyHasValueException.
					if (this._SubscriptionTag.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnSubscriptionTagIDChanging(value);
					this.SendPropertyChanging();
					this._SubscriptionTagID = value;
					this.SendPropertyChanged("SubscriptionTagID");
					this.OnSubscriptionTagIDChanged();
				}
			}
		}
		
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SubscriptionUserID", DbType="Int")]
        [global::System.Runtime.Serialization.DataMember(Order = 3)]
        public System.Nullable<int> SubscriptionUserID
		{
			get
			{
				return this._SubscriptionUserID;
			}
			set
			{
				if ((this._SubscriptionUserID != value))
				{
					if (this._SubscriptionUser.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnSubscriptionUserIDChanging(value);
					this.SendPropertyChanging();
					this._SubscriptionUserID = value;
					this.SendPropertyChanged("SubscriptionUserID");
					this.OnSubscriptionUserIDChanged();
				}
			}
		}
		
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MMPROFILEID", DbType="Int")]
        [global::System.Runtime.Serialization.DataMember(Order = 4)]
        public System.Nullable<int> MMPROFILEID
		{
			get
			{
				return this._MMPROFILEID;
			}
			set
			{
				if ((this._MMPROFILEID != value))
				{
					// MMPROFILEID backs two associations, so it is locked as soon as either one
					// has been loaded or assigned.
					if (this._MMPROFILE_Min.HasLoadedOrAssignedValue || this._MMPROFILE.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnMMPROFILEIDChanging(value);
					this.SendPropertyChanging();
					this._MMPROFILEID = value;
					this.SendPropertyChanged("MMPROFILEID");
					this.OnMMPROFILEIDChanged();
				}
			}
		}
		
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
        [global::System.Runtime.Serialization.DataMember(Order = 5)]
        public int Options
		{
			get
			{
				return this._Options;
			}
			set
			{
				if ((this._Options != value))
				{
					this.OnOptionsChanging(value);
					this.SendPropertyChanging();
					this._Options = value;
					this.SendPropertyChanged("Options");
					this.OnOptionsChanged();
				}
			}
		}
		
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TeamID", DbType="Int")]
        [global::System.Runtime.Serialization.DataMember(Order = 6)]
        public System.Nullable<int> TeamID
		{
			get
			{
				return this._TeamID;
			}
			set
			{
				if ((this._TeamID != value))
				{
					// TeamID is the key of the MMESCGROUP reference, so this guard checks that
					// reference.
					if (this._MMESCGROUP.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnTeamIDChanging(value);
					this.SendPropertyChanging();
					this._TeamID = value;
					this.SendPropertyChanged("TeamID");
					this.OnTeamIDChanged();
				}
			}
		}
		
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SubscribedBy", DbType="Int")]
        [global::System.Runtime.Serialization.DataMember(Order = 7)]
        public System.Nullable<int> SubscribedBy
		{
			get
			{
				return this._SubscribedBy;
			}
			set
			{
				if ((this._SubscribedBy != value))
				{
					this.OnSubscribedByChanging(value);
					this.SendPropertyChanging();
					this._SubscribedBy = value;
					this.SendPropertyChanged("SubscribedBy");
					this.OnSubscribedByChanged();
				}
			}
		}
		
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_Subscription", Storage="_MMPROFILE_Min", ThisKey="MMPROFILEID", OtherKey="ID", IsForeignKey=true, DeleteRule="CASCADE")]
        public MMPROFILE_Min MMPROFILE_Min
		{
			get
			{
				return this._MMPROFILE_Min.Entity;
			}
			set
			{
				MMPROFILE_Min previousValue = this._MMPROFILE_Min.Entity;
				// As with the other references, a first assignment is let through even when it
				// equals the current entity, so the reference gets marked as assigned.
				if (((previousValue != value) 
							|| (this._MMPROFILE_Min.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Clearing the reference before removing this subscription from the old
						// parent means that a call back into this setter with null finds nothing
						// left to detach.
						this._MMPROFILE_Min.Entity = null;
						previousValue.Subscriptions.Remove(this);
					}
					this._MMPROFILE_Min.Entity = value;
					if ((value != null))
					{
						value.Subscriptions.Add(this);
						// Writes the shared MMPROFILEID field directly; the _MMPROFILE reference
						// is left as it is by this setter.
						this._MMPROFILEID = value.ID;
					}
					else
					{
						this._MMPROFILEID = default(Nullable<int>);
					}
					this.SendPropertyChanged("MMPROFILE_Min");
				}
			}
		}
		
        /// <summary>
        /// DeleteOnNull=true makes LINQ to SQL delete this subscription when its SubscriptionTag is
        /// set to null and the changes are submitted.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="SubscriptionTag_Subscription", Storage="_SubscriptionTag", ThisKey="SubscriptionTagID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
        public SubscriptionTag SubscriptionTag
		{
			get
			{
				return this._SubscriptionTag.Entity;
			}
			set
			{
				SubscriptionTag previousValue = this._SubscriptionTag.Entity;
				if (((previousValue != value) 
							|| (this._SubscriptionTag.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._SubscriptionTag.Entity = null;
						previousValue.Subscriptions.Remove(this);
					}
					this._SubscriptionTag.Entity = value;
					if ((value != null))
					{
						value.Subscriptions.Add(this);
						this._SubscriptionTagID = value.ID;
					}
					else
					{
						// SubscriptionTagID is a non-nullable int, so detaching the tag sets it to
						// 0 rather than null.
						this._SubscriptionTagID = default(int);
					}
					this.SendPropertyChanged("SubscriptionTag");
				}
			}
		}
		
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Subscription", Storage="_MMPROFILE", ThisKey="MMPROFILEID", OtherKey="ID", IsForeignKey=true, DeleteRule="CASCADE")]
        public MMPROFILE MMPROFILE
		{
			get
			{
				return this._MMPROFILE.Entity;
			}
			set
			{
				MMPROFILE previousValue = this._MMPROFILE.Entity;
				if (((previousValue != value) 
							|| (this._MMPROFILE.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._MMPROFILE.Entity = null;
						previousValue.Subscriptions.Remove(this);
					}
					this._MMPROFILE.Entity = value;
					if ((value != null))
					{
						value.Subscriptions.Add(this);
						this._MMPROFILEID = value.ID;
					}
					else
					{
						this._MMPROFILEID = default(Nullable<int>);
					}
					this.SendPropertyChanged("MMPROFILE");
				}
			}
		}
		
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="SubscriptionUser_Subscription", Storage="_SubscriptionUser", ThisKey="SubscriptionUserID", OtherKey="ID", IsForeignKey=true, DeleteRule="CASCADE")]
        public SubscriptionUser SubscriptionUser
		{
			get
			{
				return this._SubscriptionUser.Entity;
			}
			set
			{
				SubscriptionUser previousValue = this._SubscriptionUser.Entity;
				if (((previousValue != value) 
							|| (this._SubscriptionUser.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._SubscriptionUser.Entity = null;
						previousValue.Subscriptions.Remove(this);
					}
					this._SubscriptionUser.Entity = value;
					if ((value != null))
					{
						value.Subscriptions.Add(this);
						this._SubscriptionUserID = value.ID;
					}
					else
					{
						this._SubscriptionUserID = default(Nullable<int>);
					}
					this.SendPropertyChanged("SubscriptionUser");
				}
			}
		}
		
        /// <summary>
        /// This reference is keyed by TeamID, so assigning a group here is how TeamID changes once
        /// the reference has been loaded.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMESCGROUP_Subscription", Storage="_MMESCGROUP", ThisKey="TeamID", OtherKey="ID", IsForeignKey=true, DeleteRule="CASCADE")]
        public MMESCGROUP MMESCGROUP
		{
			get
			{
				return this._MMESCGROUP.Entity;
			}
			set
			{
				MMESCGROUP previousValue = this._MMESCGROUP.Entity;
				if (((previousValue != value) 
							|| (this._MMESCGROUP.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._MMESCGROUP.Entity = null;
						previousValue.Subscriptions.Remove(this);
					}
					this._MMESCGROUP.Entity = value;
					if ((value != null))
					{
						value.Subscriptions.Add(this);
						// Keeps TeamID in step with the group without going through the TeamID
						// setter, whose guard would throw now that this reference is assigned.
						this._TeamID = value.ID;
					}
					else
					{
						this._TeamID = default(Nullable<int>);
					}
					this.SendPropertyChanged("MMESCGROUP");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging() {
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName) {
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		private void Initialize()
		{
			// All five references start unloaded, so each key setter stays writable on a fresh or
			// just-deserialized object until its reference is loaded or assigned.
			this._MMPROFILE_Min = default(EntityRef<MMPROFILE_Min>);
			this._SubscriptionTag = default(EntityRef<SubscriptionTag>);
			this._MMPROFILE = default(EntityRef<MMPROFILE>);
			this._SubscriptionUser = default(EntityRef<SubscriptionUser>);
			this._MMESCGROUP = default(EntityRef<MMESCGROUP>);
			OnCreated();
		}

		/// <summary>
		/// The serializer skips the constructor, so this callback runs Initialize before members
		/// are read, giving the five references the same starting state as a constructed instance.
		/// </summary>
		[global::System.Runtime.Serialization.OnDeserializing()]
		[global::System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			Initialize();
		}
	}

}

#pragma warning restore 1591
