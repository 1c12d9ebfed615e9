namespace Evtaria.DataAccess.EA.Database
{
	using System;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.Runtime.Serialization;
	using System.ComponentModel;
	
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.OnCallRotationUsers")]
	[DataContractAttribute()]
	public class OnCallRotationUser : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _OnCallRotationID;
		
		private int _OnCallPlanUserID;
		
		private int _Hierarchy;
		
		private int _Options;
		
		private EntityRef<OnCallPlanUser> _OnCallPlanUser;
		
		private EntityRef<OnCallRotation> _OnCallRotation;
		
		public OnCallRotationUser()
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
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OnCallRotationID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
		public int OnCallRotationID
		{
			get
			{
				return this._OnCallRotationID;
			}
			set
			{
				if ((this._OnCallRotationID != value))
				{
					if (this._OnCallRotation.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._OnCallRotationID = value;
					this.SendPropertyChanged("OnCallRotationID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OnCallPlanUserID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
		public int OnCallPlanUserID
		{
			get
			{
				return this._OnCallPlanUserID;
			}
			set
			{
				if ((this._OnCallPlanUserID != value))
				{
					if (this._OnCallPlanUser.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._OnCallPlanUserID = value;
					this.SendPropertyChanged("OnCallPlanUserID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Hierarchy", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
		public int Hierarchy
		{
			get
			{
				return this._Hierarchy;
			}
			set
			{
				if ((this._Hierarchy != value))
				{
					this.SendPropertyChanging();
					this._Hierarchy = value;
					this.SendPropertyChanged("Hierarchy");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=5)]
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
					this.SendPropertyChanging();
					this._Options = value;
					this.SendPropertyChanged("Options");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="OnCallPlanUser_OnCallRotationUser", Storage="_OnCallPlanUser", ThisKey="OnCallPlanUserID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public OnCallPlanUser OnCallPlanUser
		{
			get
			{
				return this._OnCallPlanUser.Entity;
			}
			set
			{
				OnCallPlanUser previousValue = this._OnCallPlanUser.Entity;
				if (((previousValue != value) 
							|| (this._OnCallPlanUser.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._OnCallPlanUser.Entity = null;
						previousValue.OnCallRotationUsers.Remove(this);
					}
					this._OnCallPlanUser.Entity = value;
					if ((value != null))
					{
						value.OnCallRotationUsers.Add(this);
						this._OnCallPlanUserID = value.ID;
					}
					else
					{
						this._OnCallPlanUserID = default(int);
					}
					this.SendPropertyChanged("OnCallPlanUser");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="OnCallRotation_OnCallRotationUser", Storage="_OnCallRotation", ThisKey="OnCallRotationID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public OnCallRotation OnCallRotation
		{
			get
			{
				return this._OnCallRotation.Entity;
			}
			set
			{
				OnCallRotation previousValue = this._OnCallRotation.Entity;
				if (((previousValue != value) 
							|| (this._OnCallRotation.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._OnCallRotation.Entity = null;
						previousValue.OnCallRotationUsers.Remove(this);
					}
					this._OnCallRotation.Entity = value;
					if ((value != null))
					{
						value.OnCallRotationUsers.Add(this);
						this._OnCallRotationID = value.ID;
					}
					else
					{
						this._OnCallRotationID = default(int);
					}
					this.SendPropertyChanged("OnCallRotation");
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
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		private void Initialize()
		{
			this._OnCallPlanUser = default(EntityRef<OnCallPlanUser>);
			this._OnCallRotation = default(EntityRef<OnCallRotation>);
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			Initialize();
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.SubscriptionUsers")]
	[DataContractAttribute()]
	public class SubscriptionUser : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _UserName;
		
		private string _Password;
		
		private string _Name;
		
		private string _Address;
		
		private string _PhoneNumber;
		
		private string _MobileNumber;
		
		private string _EmailAddress;
		
		private string _PagerNumber;
		
		private string _FaxNumber;
		
		private string _MediaChain;
		
		private System.Nullable<int> _Options;
		
		private System.Nullable<int> _Status;
		
		private string _Description;
		
		private string _DisplayLanguage;
		
		private System.Nullable<int> _DashboardOptions;
		
		private System.Nullable<int> _TimeZoneID;
		
		private System.Nullable<int> _ColorTheme;
		
		private EntitySet<SubscriptionUserContactAddress> _SubscriptionUserContactAddresses;
		
		private EntitySet<Subscription> _Subscriptions;
		
		private EntitySet<SubscriptionUserScope> _SubscriptionUserScopes;
		
		private EntitySet<SubscriptionTeamMemberShip> _SubscriptionTeamMemberShips;
		
		private EntityRef<TimeZone> _TimeZone;
		
		private bool serializing;
		
		public SubscriptionUser()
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
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserName", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
		public string UserName
		{
			get
			{
				return this._UserName;
			}
			set
			{
				if ((this._UserName != value))
				{
					this.SendPropertyChanging();
					this._UserName = value;
					this.SendPropertyChanged("UserName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Password", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
		public string Password
		{
			get
			{
				return this._Password;
			}
			set
			{
				if ((this._Password != value))
				{
					this.SendPropertyChanging();
					this._Password = value;
					this.SendPropertyChanged("Password");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(100)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				if ((this._Name != value))
				{
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Address", DbType="NVarChar(1000)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=5)]
		public string Address
		{
			get
			{
				return this._Address;
			}
			set
			{
				if ((this._Address != value))
				{
					this.SendPropertyChanging();
					this._Address = value;
					this.SendPropertyChanged("Address");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PhoneNumber", DbType="NVarChar(30)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=6)]
		public string PhoneNumber
		{
			get
			{
				return this._PhoneNumber;
			}
			set
			{
				if ((this._PhoneNumber != value))
				{
					this.SendPropertyChanging();
					this._PhoneNumber = value;
					this.SendPropertyChanged("PhoneNumber");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MobileNumber", DbType="NVarChar(30)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=7)]
		public string MobileNumber
		{
			get
			{
				return this._MobileNumber;
			}
			set
			{
				if ((this._MobileNumber != value))
				{
					this.SendPropertyChanging();
					this._MobileNumber = value;
					this.SendPropertyChanged("MobileNumber");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EmailAddress", DbType="NVarChar(100)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=8)]
		public string EmailAddress
		{
			get
			{
				return this._EmailAddress;
			}
			set
			{
				if ((this._EmailAddress != value))
				{
					this.SendPropertyChanging();
					this._EmailAddress = value;
					this.SendPropertyChanged("EmailAddress");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PagerNumber", DbType="NVarChar(30)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=9)]
		public string PagerNumber
		{
			get
			{
				return this._PagerNumber;
			}
			set
			{
				if ((this._PagerNumber != value))
				{
					this.SendPropertyChanging();
					this._PagerNumber = value;
					this.SendPropertyChanged("PagerNumber");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FaxNumber", DbType="NVarChar(30)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=10)]
		public string FaxNumber
		{
			get
			{
				return this._FaxNumber;
			}
			set
			{
				if ((this._FaxNumber != value))
				{
					this.SendPropertyChanging();
					this._FaxNumber = value;
					this.SendPropertyChanged("FaxNumber");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MediaChain", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=11)]
		public string MediaChain
		{
			get
			{
				return this._MediaChain;
			}
			set
			{
				if ((this._MediaChain != value))
				{
					this.SendPropertyChanging();
					this._MediaChain = value;
					this.SendPropertyChanged("MediaChain");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=12)]
		public System.Nullable<int> Options
		{
			get
			{
				return this._Options;
			}
			set
			{
				if ((this._Options != value))
				{
					this.SendPropertyChanging();
					this._Options = value;
					this.SendPropertyChanged("Options");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Status", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=13)]
		public System.Nullable<int> Status
		{
			get
			{
				return this._Status;
			}
			set
			{
				if ((this._Status != value))
				{
					this.SendPropertyChanging();
					this._Status = value;
					this.SendPropertyChanged("Status");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=14)]
		public string Description
		{
			get
			{
				return this._Description;
			}
			set
			{
				if ((this._Description != value))
				{
					this.SendPropertyChanging();
					this._Description = value;
					this.SendPropertyChanged("Description");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DisplayLanguage", DbType="NVarChar(10)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=15)]
		public string DisplayLanguage
		{
			get
			{
				return this._DisplayLanguage;
			}
			set
			{
				if ((this._DisplayLanguage != value))
				{
					this.SendPropertyChanging();
					this._DisplayLanguage = value;
					this.SendPropertyChanged("DisplayLanguage");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DashboardOptions", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=16)]
		public System.Nullable<int> DashboardOptions
		{
			get
			{
				return this._DashboardOptions;
			}
			set
			{
				if ((this._DashboardOptions != value))
				{
					this.SendPropertyChanging();
					this._DashboardOptions = value;
					this.SendPropertyChanged("DashboardOptions");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TimeZoneID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=17)]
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
					this.SendPropertyChanging();
					this._TimeZoneID = value;
					this.SendPropertyChanged("TimeZoneID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ColorTheme", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=18)]
		public System.Nullable<int> ColorTheme
		{
			get
			{
				return this._ColorTheme;
			}
			set
			{
				if ((this._ColorTheme != value))
				{
					this.SendPropertyChanging();
					this._ColorTheme = value;
					this.SendPropertyChanged("ColorTheme");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="SubscriptionUser_SubscriptionUserContactAddress", Storage="_SubscriptionUserContactAddresses", ThisKey="ID", OtherKey="SubscriptionUserID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=19, EmitDefaultValue=false)]
		public EntitySet<SubscriptionUserContactAddress> SubscriptionUserContactAddresses
		{
			get
			{
				if ((this.serializing 
							&& (this._SubscriptionUserContactAddresses.HasLoadedOrAssignedValues == false)))
				{
					return null;
				}
				return this._SubscriptionUserContactAddresses;
			}
			set
			{
				this._SubscriptionUserContactAddresses.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="SubscriptionUser_Subscription", Storage="_Subscriptions", ThisKey="ID", OtherKey="SubscriptionUserID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=20, EmitDefaultValue=false)]
		public EntitySet<Subscription> Subscriptions
		{
			get
			{
				if ((this.serializing 
							&& (this._Subscriptions.HasLoadedOrAssignedValues == false)))
				{
					return null;
				}
				return this._Subscriptions;
			}
			set
			{
				this._Subscriptions.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="SubscriptionUser_SubscriptionUserScope", Storage="_SubscriptionUserScopes", ThisKey="ID", OtherKey="EntityID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=21, EmitDefaultValue=false)]
		public EntitySet<SubscriptionUserScope> SubscriptionUserScopes
		{
			get
			{
				if ((this.serializing 
							&& (this._SubscriptionUserScopes.HasLoadedOrAssignedValues == false)))
				{
					return null;
				}
				return this._SubscriptionUserScopes;
			}
			set
			{
				this._SubscriptionUserScopes.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="SubscriptionUser_SubscriptionTeamMemberShip", Storage="_SubscriptionTeamMemberShips", ThisKey="ID", OtherKey="SubscriptionUserID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=22, EmitDefaultValue=false)]
		public EntitySet<SubscriptionTeamMemberShip> SubscriptionTeamMemberShips
		{
			get
			{
				if ((this.serializing 
							&& (this._SubscriptionTeamMemberShips.HasLoadedOrAssignedValues == false)))
				{
					return null;
				}
				return this._SubscriptionTeamMemberShips;
			}
			set
			{
				this._SubscriptionTeamMemberShips.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TimeZone_SubscriptionUser", Storage="_TimeZone", ThisKey="TimeZoneID", OtherKey="ID", IsForeignKey=true, DeleteRule="SET NULL")]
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
						previousValue.SubscriptionUsers.Remove(this);
					}
					this._TimeZone.Entity = value;
					if ((value != null))
					{
						value.SubscriptionUsers.Add(this);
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
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		private void attach_SubscriptionUserContactAddresses(SubscriptionUserContactAddress entity)
		{
			this.SendPropertyChanging();
			entity.SubscriptionUser = this;
		}
		
		private void detach_SubscriptionUserContactAddresses(SubscriptionUserContactAddress entity)
		{
			this.SendPropertyChanging();
			entity.SubscriptionUser = null;
		}
		
		private void attach_Subscriptions(Subscription entity)
		{
			this.SendPropertyChanging();
			entity.SubscriptionUser = this;
		}
		
		private void detach_Subscriptions(Subscription entity)
		{
			this.SendPropertyChanging();
			entity.SubscriptionUser = null;
		}
		
		private void attach_SubscriptionUserScopes(SubscriptionUserScope entity)
		{
			this.SendPropertyChanging();
			entity.SubscriptionUser = this;
		}
		
		private void detach_SubscriptionUserScopes(SubscriptionUserScope entity)
		{
			this.SendPropertyChanging();
			entity.SubscriptionUser = null;
		}
		
		private void attach_SubscriptionTeamMemberShips(SubscriptionTeamMemberShip entity)
		{
			this.SendPropertyChanging();
			entity.SubscriptionUser = this;
		}
		
		private void detach_SubscriptionTeamMemberShips(SubscriptionTeamMemberShip entity)
		{
			this.SendPropertyChanging();
			entity.SubscriptionUser = null;
		}
		
		private void Initialize()
		{
			this._SubscriptionUserContactAddresses = new EntitySet<SubscriptionUserContactAddress>(new Action<SubscriptionUserContactAddress>(this.attach_SubscriptionUserContactAddresses), new Action<SubscriptionUserContactAddress>(this.detach_SubscriptionUserContactAddresses));
			this._Subscriptions = new EntitySet<Subscription>(new Action<Subscription>(this.attach_Subscriptions), new Action<Subscription>(this.detach_Subscriptions));
			this._SubscriptionUserScopes = new EntitySet<SubscriptionUserScope>(new Action<SubscriptionUserScope>(this.attach_SubscriptionUserScopes), new Action<SubscriptionUserScope>(this.detach_SubscriptionUserScopes));
			this._SubscriptionTeamMemberShips = new EntitySet<SubscriptionTeamMemberShip>(new Action<SubscriptionTeamMemberShip>(this.attach_SubscriptionTeamMemberShips), new Action<SubscriptionTeamMemberShip>(this.detach_SubscriptionTeamMemberShips));
			this._TimeZone = default(EntityRef<TimeZone>);
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			Initialize();
		}
		
		[global::System.Runtime.Serialization.OnSerializingAttribute()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnSerializing(StreamingContext context)
		{
			this.serializing = true;
		}
		
		[global::System.Runtime.Serialization.OnSerializedAttribute()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnSerialized(StreamingContext context)
		{
			this.serializing = false;
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MaintenanceWindowPolicies")]
	[DataContractAttribute()]
	public class MaintenanceWindowPolicy : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _MaintenanceWindowID;
		
		private int _PolicyID;
		
		private int _Options;
		
		private EntityRef<MaintenanceWindow> _MaintenanceWindow;
		
		private EntityRef<Policy> _Policy;
		
		public MaintenanceWindowPolicy()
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
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MaintenanceWindowID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
		public int MaintenanceWindowID
		{
			get
			{
				return this._MaintenanceWindowID;
			}
			set
			{
				if ((this._MaintenanceWindowID != value))
				{
					if (this._MaintenanceWindow.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._MaintenanceWindowID = value;
					this.SendPropertyChanged("MaintenanceWindowID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PolicyID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
		public int PolicyID
		{
			get
			{
				return this._PolicyID;
			}
			set
			{
				if ((this._PolicyID != value))
				{
					if (this._Policy.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._PolicyID = value;
					this.SendPropertyChanged("PolicyID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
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
					this.SendPropertyChanging();
					this._Options = value;
					this.SendPropertyChanged("Options");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MaintenanceWindow_MaintenanceWindowPolicy", Storage="_MaintenanceWindow", ThisKey="MaintenanceWindowID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public MaintenanceWindow MaintenanceWindow
		{
			get
			{
				return this._MaintenanceWindow.Entity;
			}
			set
			{
				MaintenanceWindow previousValue = this._MaintenanceWindow.Entity;
				if (((previousValue != value) 
							|| (this._MaintenanceWindow.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._MaintenanceWindow.Entity = null;
						previousValue.MaintenanceWindowPolicies.Remove(this);
					}
					this._MaintenanceWindow.Entity = value;
					if ((value != null))
					{
						value.MaintenanceWindowPolicies.Add(this);
						this._MaintenanceWindowID = value.ID;
					}
					else
					{
						this._MaintenanceWindowID = default(int);
					}
					this.SendPropertyChanged("MaintenanceWindow");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Policy_MaintenanceWindowPolicy", Storage="_Policy", ThisKey="PolicyID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public Policy Policy
		{
			get
			{
				return this._Policy.Entity;
			}
			set
			{
				Policy previousValue = this._Policy.Entity;
				if (((previousValue != value) 
							|| (this._Policy.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Policy.Entity = null;
						previousValue.MaintenanceWindowPolicies.Remove(this);
					}
					this._Policy.Entity = value;
					if ((value != null))
					{
						value.MaintenanceWindowPolicies.Add(this);
						this._PolicyID = value.ID;
					}
					else
					{
						this._PolicyID = default(int);
					}
					this.SendPropertyChanged("Policy");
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
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		private void Initialize()
		{
			this._MaintenanceWindow = default(EntityRef<MaintenanceWindow>);
			this._Policy = default(EntityRef<Policy>);
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			Initialize();
		}
	}
}
#pragma warning restore 1591
