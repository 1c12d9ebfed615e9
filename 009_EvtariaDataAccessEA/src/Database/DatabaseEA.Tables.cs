/*
 * Maps three database tables to LINQ to SQL entity classes that can also go through data contract
 * serialization. Each class keeps its column values in private fields behind properties. A
 * property raises PropertyChanging before and PropertyChanged after a real change, which lets a
 * DataContext track edits. Foreign key columns are tied to EntityRef associations: setting the
 * associated object rewrites the key field, and setting the key directly is refused once the
 * association holds a value. CloudUser owns an EntitySet of CloudTeamUser whose attach and detach
 * callbacks keep each child's back-reference in step. Deserialization skips constructors, so each
 * class's OnDeserializing hook re-runs Initialize.
 */
using Evtaria.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data.SqlTypes;
using System.Runtime.Serialization;


namespace Evtaria.DataAccess.EA.Database
{
	/// <summary>
	/// Row of dbo.CloudUsers; DataMember orders 1 to 7 fix the element order when the object is
	/// serialized.
	/// </summary>
	[Table(Name="dbo.CloudUsers")]
	[DataContract]
	public class CloudUser : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance with an empty property name, which signals that any property may be
		/// changing; reusing it avoids an allocation on every setter call.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _ExternalID;
		
		private string _Name;
		
		private string _Email;
		
		private System.DateTime _LastUpdate;
		
		private int _Options;

		/// <summary>
		/// Child rows whose UserID matches this ID; created in Initialize with the attach and
		/// detach callbacks wired in.
		/// </summary>
		private EntitySet<CloudTeamUser> _CloudTeamUsers;
		
		public CloudUser()
		{
			// Initialize must run before any member is used, because the CloudTeamUsers getter and
			// setter dereference the EntitySet without a null check.
			this.Initialize();
		}
		
		/// <summary>
		/// Identity column filled by the database; AutoSync.OnInsert copies the generated value
		/// back after insert, so a new object reads 0 until its changes are submitted.
		/// </summary>
		[Column(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[DataMember(Order=1)]
		public int ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				// The inequality check means assigning the current value raises no events and
				// leaves the object unchanged in the tracker.
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		/// <summary>
		/// NOT NULL with CanBeNull=false, so the mapping treats null as invalid for this column.
		/// </summary>
		[Column(Storage="_ExternalID", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		[DataMember(Order=2)]
		public string ExternalID
		{
			get
			{
				return this._ExternalID;
			}
			set
			{
				if ((this._ExternalID != value))
				{
					this.SendPropertyChanging();
					this._ExternalID = value;
					this.SendPropertyChanged("ExternalID");
				}
			}
		}
		
		[Column(Storage="_Name", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		[DataMember(Order=3)]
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
		
		/// <summary>
		/// Unlike Name, Email has no NOT NULL in its DbType, so null is stored as-is.
		/// </summary>
		[Column(Storage="_Email", DbType="NVarChar(100)")]
		[DataMember(Order=4)]
		public string Email
		{
			get
			{
				return this._Email;
			}
			set
			{
				if ((this._Email != value))
				{
					this.SendPropertyChanging();
					this._Email = value;
					this.SendPropertyChanged("Email");
				}
			}
		}
		
		[Column(Storage="_LastUpdate", DbType="DateTime NOT NULL")]
		[DataMember(Order=5)]
		public System.DateTime LastUpdate
		{
			get
			{
				return this._LastUpdate;
			}
			set
			{
				if ((this._LastUpdate != value))
				{
					this.SendPropertyChanging();
					this._LastUpdate = value;
					this.SendPropertyChanged("LastUpdate");
				}
			}
		}
		
		[Column(Storage="_Options", DbType="Int NOT NULL")]
		[DataMember(Order=6)]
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

		/// <summary>
		/// ThisKey ID is matched against UserID on CloudTeamUser. EmitDefaultValue=false leaves the
		/// member out of the serialized output whenever the getter returns null.
		/// </summary>
		[Association(Name="CloudUser_CloudTeamUser", Storage="_CloudTeamUsers", ThisKey="ID", OtherKey="UserID")]
		[DataMember(Order=7, EmitDefaultValue=false)]
		public EntitySet<CloudTeamUser> CloudTeamUsers
		{
			get
			{
				// While serializing, an unloaded set yields null instead of being enumerated,
				// because enumerating it could load the children from the database just to write
				// them out.
				if ((this.serializing && (this._CloudTeamUsers.HasLoadedOrAssignedValues == false)))
				{
					return null;
				}
				return this._CloudTeamUsers;
			}
			set
			{
				// Assign replaces the contents of the existing set rather than the field itself,
				// so the attach and detach callbacks stay wired and run for the entities moved in
				// and out.
				this._CloudTeamUsers.Assign(value);
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised before a field changes so a change tracker can snapshot the original values; a
		/// no-op when nobody has subscribed.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// A new args object is built per call because it carries the name of the property that
		/// changed.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Runs when a CloudTeamUser is added to CloudTeamUsers; the parent first announces a
		/// change, then points the child at itself so both sides of the relation agree.
		/// </summary>
		private void attach_CloudTeamUsers(CloudTeamUser entity)
		{
			this.SendPropertyChanging();
			entity.CloudUser = this;
		}
		
		private void detach_CloudTeamUsers(CloudTeamUser entity)
		{
			this.SendPropertyChanging();
			// Runs on removal from the set and clears the child's reference to this user.
			entity.CloudUser = null;
		}
		
		private void Initialize()
		{
			// The callbacks are bound to this instance, so the set must be created per object,
			// both in the constructor and again after deserialization.
			this._CloudTeamUsers = new EntitySet<CloudTeamUser>(new Action<CloudTeamUser>(this.attach_CloudTeamUsers), new Action<CloudTeamUser>(this.detach_CloudTeamUsers));
		}
		#region Serialization

		[OnDeserializing]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			// The data contract deserializer does not call the constructor, so without this the
			// EntitySet field would stay null and the first access to CloudTeamUsers would throw.
			Initialize();
		}

		/// <summary>
		/// True only between the OnSerializing and OnSerialized callbacks; read by the
		/// CloudTeamUsers getter.
		/// </summary>
		private bool serializing;

		[OnSerializing]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnSerializing(StreamingContext context)
		{
			// Set before any member is read by the serializer, so the CloudTeamUsers getter sees
			// it.
			this.serializing = true;
		}

		[OnSerialized]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnSerialized(StreamingContext context)
		{
			// Cleared afterwards so ordinary reads of CloudTeamUsers again return the live set and
			// allow it to load.
			this.serializing = false;
		}
		#endregion
	}
	
	/// <summary>
	/// Row of dbo.AlertResponses with four outgoing associations. Only the key columns carry
	/// DataMember, so serialized copies hold key values but no related objects.
	/// </summary>
	[Table(Name="dbo.AlertResponses")]
	[DataContract]
	public class AlertResponse : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _AlertID;
		
		private int _Type;
		
		/// <summary>
		/// Nullable key shared by both the MMPROFILE_Min and MMPROFILE associations.
		/// </summary>
		private System.Nullable<int> _ProfileID;
		
		private string _ProfileName;
		
		private string _MediaType;
		
		private string _ServiceFrom;
		
		private System.DateTime _Timestamp;
		
		private int _AlertAction;
		
		private int _AlertActionStatus;
		
		private string _ResponseText;
		
		private string _MsgData;
		
		private int _Options;
		
		private System.Nullable<int> _ResultAlertId;
		
		private int _AlertDestinationID;

        /// <summary>
        /// Nullable key for the Entity association; null means no related Entity.
        /// </summary>
        private int? _EntityID;
		
		/// <summary>
		/// Each EntityRef starts unloaded; HasLoadedOrAssignedValue turns true once it is loaded or
		/// set through its property.
		/// </summary>
		private EntityRef<Entity> _Entity;
		
		private EntityRef<MMPROFILE_Min> _MMPROFILE_Min;
		
		private EntityRef<MMPROFILE> _MMPROFILE;
		
		private EntityRef<MMTICKET> _MMTICKET;
		
		public AlertResponse()
		{
			this.Initialize();
		}
		
		[Column(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[DataMember(Order=1)]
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
		
		[Column(Storage="_AlertID", DbType="Int NOT NULL")]
		[DataMember(Order=2)]
		public int AlertID
		{
			get
			{
				return this._AlertID;
			}
			set
			{
				if ((this._AlertID != value))
				{
					// Once MMTICKET is loaded or assigned, the key can only change by assigning a
					// different MMTICKET. For example, reading MMTICKET and then setting AlertID
					// to 7 throws instead of leaving the key and the reference out of step.
					if (this._MMTICKET.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._AlertID = value;
					this.SendPropertyChanged("AlertID");
				}
			}
		}
		
		[Column(Storage="_Type", DbType="Int NOT NULL")]
		[DataMember(Order=3)]
		public int Type
		{
			get
			{
				return this._Type;
			}
			set
			{
				if ((this._Type != value))
				{
					this.SendPropertyChanging();
					this._Type = value;
					this.SendPropertyChanged("Type");
				}
			}
		}
		
		[Column(Storage="_ProfileID", DbType="Int")]
		[DataMember(Order=4)]
		public System.Nullable<int> ProfileID
		{
			get
			{
				return this._ProfileID;
			}
			set
			{
				if ((this._ProfileID != value))
				{
					// Either profile association being loaded or assigned blocks a direct change,
					// because both read their target from this one key.
					if ((this._MMPROFILE_Min.HasLoadedOrAssignedValue || this._MMPROFILE.HasLoadedOrAssignedValue))
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ProfileID = value;
					this.SendPropertyChanged("ProfileID");
				}
			}
		}
		
		[Column(Storage="_ProfileName", DbType="NVarChar(255)")]
		[DataMember(Order=5)]
		public string ProfileName
		{
			get
			{
				return this._ProfileName;
			}
			set
			{
				if ((this._ProfileName != value))
				{
					this.SendPropertyChanging();
					this._ProfileName = value;
					this.SendPropertyChanged("ProfileName");
				}
			}
		}
		
		[Column(Storage="_MediaType", DbType="NVarChar(255)")]
		[DataMember(Order=6)]
		public string MediaType
		{
			get
			{
				return this._MediaType;
			}
			set
			{
				if ((this._MediaType != value))
				{
					this.SendPropertyChanging();
					this._MediaType = value;
					this.SendPropertyChanged("MediaType");
				}
			}
		}
		
		[Column(Storage="_ServiceFrom", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		[DataMember(Order=7)]
		public string ServiceFrom
		{
			get
			{
				return this._ServiceFrom;
			}
			set
			{
				if ((this._ServiceFrom != value))
				{
					this.SendPropertyChanging();
					this._ServiceFrom = value;
					this.SendPropertyChanged("ServiceFrom");
				}
			}
		}
		
		[Column(Storage="_Timestamp", DbType="DateTime NOT NULL")]
		[DataMember(Order=8)]
		public System.DateTime Timestamp
		{
			get
			{
				return this._Timestamp;
			}
			set
			{
				if ((this._Timestamp != value))
				{
					this.SendPropertyChanging();
					this._Timestamp = value;
					this.SendPropertyChanged("Timestamp");
				}
			}
		}
		
		[Column(Storage="_AlertAction", DbType="Int NOT NULL")]
		[DataMember(Order=9)]
		public int AlertAction
		{
			get
			{
				return this._AlertAction;
			}
			set
			{
				if ((this._AlertAction != value))
				{
					this.SendPropertyChanging();
					this._AlertAction = value;
					this.SendPropertyChanged("AlertAction");
				}
			}
		}
		
		[Column(Storage="_AlertActionStatus", DbType="Int NOT NULL")]
		[DataMember(Order=10)]
		public int AlertActionStatus
		{
			get
			{
				return this._AlertActionStatus;
			}
			set
			{
				if ((this._AlertActionStatus != value))
				{
					this.SendPropertyChanging();
					this._AlertActionStatus = value;
					this.SendPropertyChanged("AlertActionStatus");
				}
			}
		}
		
		[Column(Storage="_ResponseText", DbType="NVarChar(MAX)")]
		[DataMember(Order=11)]
		public string ResponseText
		{
			get
			{
				return this._ResponseText;
			}
			set
			{
				if ((this._ResponseText != value))
				{
					this.SendPropertyChanging();
					this._ResponseText = value;
					this.SendPropertyChanged("ResponseText");
				}
			}
		}
		
		[Column(Storage="_MsgData", DbType="NVarChar(MAX)")]
		[DataMember(Order=12)]
		public string MsgData
		{
			get
			{
				return this._MsgData;
			}
			set
			{
				if ((this._MsgData != value))
				{
					this.SendPropertyChanging();
					this._MsgData = value;
					this.SendPropertyChanged("MsgData");
				}
			}
		}
		
		[Column(Storage="_Options", DbType="Int NOT NULL")]
		[DataMember(Order=13)]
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
		
		[Column(Storage="_ResultAlertId", DbType="Int")]
		[DataMember(Order=14)]
		public System.Nullable<int> ResultAlertId
		{
			get
			{
				return this._ResultAlertId;
			}
			set
			{
				if ((this._ResultAlertId != value))
				{
					this.SendPropertyChanging();
					this._ResultAlertId = value;
					this.SendPropertyChanged("ResultAlertId");
				}
			}
		}
		
		[Column(Storage="_AlertDestinationID", DbType="Int NOT NULL")]
		[DataMember(Order=15)]
		public int AlertDestinationID
		{
			get
			{
				return this._AlertDestinationID;
			}
			set
			{
				if ((this._AlertDestinationID != value))
				{
					this.SendPropertyChanging();
					this._AlertDestinationID = value;
					this.SendPropertyChanged("AlertDestinationID");
				}
			}
		}

        /// <summary>
        /// Nullable key; the association below cascades deletes from Entity to these rows.
        /// </summary>
        [Column(Storage="_EntityID", DbType="Int")]
        [DataMember(Order = 16)]
		public System.Nullable<int> EntityID
		{
			get
			{
				return this._EntityID;
			}
			set
			{
				if ((this._EntityID != value))
				{
					if (this._Entity.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._EntityID = value;
					this.SendPropertyChanged("EntityID");
				}
			}
		}
		
		/// <summary>
		/// No DataMember, so the related Entity itself is never serialized.
		/// </summary>
		[Association(Name="Entity_AlertResponse", Storage="_Entity", ThisKey="EntityID", OtherKey="ID", IsForeignKey=true, DeleteRule="CASCADE")]
		public Entity Entity
		{
			get
			{
				return this._Entity.Entity;
			}
			set
			{
				Entity previousValue = this._Entity.Entity;
				// Also runs when the reference is still unloaded, even for an equal value.
				// Assigning null to a fresh object therefore marks the reference as assigned and
				// sets EntityID to null.
				if (((previousValue != value) 
							|| (this._Entity.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before the old parent's collection is changed,
						// so any re-entry into this setter from that collection sees no previous
						// value and does no further work.
						this._Entity.Entity = null;
						previousValue.AlertResponses.Remove(this);
					}
					this._Entity.Entity = value;
					if ((value != null))
					{
						value.AlertResponses.Add(this);
						// Writes the field rather than the EntityID property, whose setter would
						// now throw because the reference is assigned; no EntityID change event is
						// raised for this.
						this._EntityID = value.ID;
					}
					else
					{
						// Null parent gives a null key, which the nullable column permits.
						this._EntityID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Entity");
				}
			}
		}
		
		/// <summary>
		/// Maps the same ProfileID key as MMPROFILE; SET NULL means deleting the profile nulls the
		/// key rather than deleting this row.
		/// </summary>
		[Association(Name="MMPROFILE_Min_AlertResponse", Storage="_MMPROFILE_Min", ThisKey="ProfileID", OtherKey="ID", IsForeignKey=true, DeleteRule="SET NULL")]
		public MMPROFILE_Min MMPROFILE_Min
		{
			get
			{
				return this._MMPROFILE_Min.Entity;
			}
			set
			{
				MMPROFILE_Min previousValue = this._MMPROFILE_Min.Entity;
				if (((previousValue != value) 
							|| (this._MMPROFILE_Min.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._MMPROFILE_Min.Entity = null;
						previousValue.AlertResponses.Remove(this);
					}
					this._MMPROFILE_Min.Entity = value;
					if ((value != null))
					{
						value.AlertResponses.Add(this);
						// Setting this association rewrites ProfileID, the field the MMPROFILE
						// association also reads; the _MMPROFILE reference itself is left as it
						// is.
						this._ProfileID = value.ID;
					}
					else
					{
						this._ProfileID = default(Nullable<int>);
					}
					this.SendPropertyChanged("MMPROFILE_Min");
				}
			}
		}
		
		[Association(Name="MMPROFILE_AlertResponse", Storage="_MMPROFILE", ThisKey="ProfileID", OtherKey="ID", IsForeignKey=true, DeleteRule="SET NULL")]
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
						previousValue.AlertResponses.Remove(this);
					}
					this._MMPROFILE.Entity = value;
					if ((value != null))
					{
						value.AlertResponses.Add(this);
						// Same shared key write as in MMPROFILE_Min, here driven by the full
						// profile type.
						this._ProfileID = value.ID;
					}
					else
					{
						this._ProfileID = default(Nullable<int>);
					}
					this.SendPropertyChanged("MMPROFILE");
				}
			}
		}
		
		/// <summary>
		/// DeleteOnNull makes setting this reference to null mark the row for deletion on the next
		/// submit, since AlertID cannot be null.
		/// </summary>
		[Association(Name="MMTICKET_AlertResponse", Storage="_MMTICKET", ThisKey="AlertID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public MMTICKET MMTICKET
		{
			get
			{
				return this._MMTICKET.Entity;
			}
			set
			{
				MMTICKET previousValue = this._MMTICKET.Entity;
				if (((previousValue != value) 
							|| (this._MMTICKET.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._MMTICKET.Entity = null;
						previousValue.AlertResponses.Remove(this);
					}
					this._MMTICKET.Entity = value;
					if ((value != null))
					{
						value.AlertResponses.Add(this);
						this._AlertID = value.ID;
					}
					else
					{
						// AlertID is NOT NULL, so clearing the ticket stores 0 rather than null.
						this._AlertID = default(int);
					}
					this.SendPropertyChanged("MMTICKET");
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
			// Resets every reference to an empty, unloaded EntityRef; OnDeserializing relies on
			// this to give deserialized copies the same starting state as new ones.
			this._Entity = default(EntityRef<Entity>);
			this._MMPROFILE_Min = default(EntityRef<MMPROFILE_Min>);
			this._MMPROFILE = default(EntityRef<MMPROFILE>);
			this._MMTICKET = default(EntityRef<MMTICKET>);
		}
		#region Serialization

		[OnDeserializing]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			// Runs in place of the constructor during deserialization so the association
			// references start unloaded.
			Initialize();
		}
		#endregion
	}
	
	/// <summary>
	/// Row of dbo.CloudTeamConfigurations, linking one CloudTeam to one Instance through TeamID and
	/// ServerID.
	/// </summary>
	[Table(Name="dbo.CloudTeamConfigurations")]
	[DataContract]
	public class CloudTeamConfiguration : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _TeamID;
		
		private int _ServerID;
		
		/// <summary>
		/// Nullable NVarChar(500) column; it has a DataMember, so its value is included whenever
		/// the object is serialized.
		/// </summary>
		private string _APIKey;
		
		private int _StatusCode;
		
		private System.DateTime _LastUpdate;
		
		private int _Options;
		
		private EntityRef<Instance> _Instance;
		
		private EntityRef<CloudTeam> _CloudTeam;
		
		public CloudTeamConfiguration()
		{
			this.Initialize();
		}
		
		[Column(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[DataMember(Order=1)]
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
		
		[Column(Storage="_TeamID", DbType="Int NOT NULL")]
		[DataMember(Order=2)]
		public int TeamID
		{
			get
			{
				return this._TeamID;
			}
			set
			{
				if ((this._TeamID != value))
				{
					// A direct TeamID change is refused once CloudTeam is loaded or assigned;
					// change the team through the CloudTeam property instead.
					if (this._CloudTeam.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._TeamID = value;
					this.SendPropertyChanged("TeamID");
				}
			}
		}
		
		[Column(Storage="_ServerID", DbType="Int NOT NULL")]
		[DataMember(Order=3)]
		public int ServerID
		{
			get
			{
				return this._ServerID;
			}
			set
			{
				if ((this._ServerID != value))
				{
					// Same rule for ServerID against the Instance association.
					if (this._Instance.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ServerID = value;
					this.SendPropertyChanged("ServerID");
				}
			}
		}
		
		[Column(Storage="_APIKey", DbType="NVarChar(500)")]
		[DataMember(Order=4)]
		public string APIKey
		{
			get
			{
				return this._APIKey;
			}
			set
			{
				if ((this._APIKey != value))
				{
					this.SendPropertyChanging();
					this._APIKey = value;
					this.SendPropertyChanged("APIKey");
				}
			}
		}
		
		[Column(Storage="_StatusCode", DbType="Int NOT NULL")]
		[DataMember(Order=5)]
		public int StatusCode
		{
			get
			{
				return this._StatusCode;
			}
			set
			{
				if ((this._StatusCode != value))
				{
					this.SendPropertyChanging();
					this._StatusCode = value;
					this.SendPropertyChanged("StatusCode");
				}
			}
		}
		
		[Column(Storage="_LastUpdate", DbType="DateTime NOT NULL")]
		[DataMember(Order=6)]
		public System.DateTime LastUpdate
		{
			get
			{
				return this._LastUpdate;
			}
			set
			{
				if ((this._LastUpdate != value))
				{
					this.SendPropertyChanging();
					this._LastUpdate = value;
					this.SendPropertyChanged("LastUpdate");
				}
			}
		}
		
		[Column(Storage="_Options", DbType="Int NOT NULL")]
		[DataMember(Order=7)]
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
		
		/// <summary>
		/// Maps ServerID to Instance.ID. Deleting the Instance cascades to this row, and setting
		/// this reference to null marks the row for deletion.
		/// </summary>
		[Association(Name="Instance_CloudTeamConfiguration", Storage="_Instance", ThisKey="ServerID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public Instance Instance
		{
			get
			{
				return this._Instance.Entity;
			}
			set
			{
				Instance previousValue = this._Instance.Entity;
				if (((previousValue != value) 
							|| (this._Instance.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Instance.Entity = null;
						// Clearing the reference before Remove keeps any re-entry into this setter
						// from acting on the old Instance a second time.
						previousValue.CloudTeamConfigurations.Remove(this);
					}
					this._Instance.Entity = value;
					if ((value != null))
					{
						value.CloudTeamConfigurations.Add(this);
						// Copies the Instance's current ID into ServerID. If that Instance has not
						// been inserted yet, the value copied is whatever its ID holds at this
						// moment.
						this._ServerID = value.ID;
					}
					else
					{
						// ServerID is NOT NULL, so clearing the Instance leaves 0 in the key.
						this._ServerID = default(int);
					}
					this.SendPropertyChanged("Instance");
				}
			}
		}
		
		/// <summary>
		/// Maps TeamID to CloudTeam.ID with cascade delete, and DeleteOnNull marks the row for
		/// deletion when the team is cleared.
		/// </summary>
		[Association(Name="CloudTeam_CloudTeamConfiguration", Storage="_CloudTeam", ThisKey="TeamID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public CloudTeam CloudTeam
		{
			get
			{
				return this._CloudTeam.Entity;
			}
			set
			{
				CloudTeam previousValue = this._CloudTeam.Entity;
				if (((previousValue != value) 
							|| (this._CloudTeam.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._CloudTeam.Entity = null;
						previousValue.CloudTeamConfigurations.Remove(this);
					}
					this._CloudTeam.Entity = value;
					if ((value != null))
					{
						value.CloudTeamConfigurations.Add(this);
						// Field write keeps the key in step without tripping the TeamID guard,
						// which would throw now that the reference is assigned.
						this._TeamID = value.ID;
					}
					else
					{
						// Clearing the team stores 0, since TeamID cannot be null.
						this._TeamID = default(int);
					}
					this.SendPropertyChanged("CloudTeam");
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
			// Both references start unloaded, so the key setters accept changes until an
			// association is read or assigned.
			this._Instance = default(EntityRef<Instance>);
			this._CloudTeam = default(EntityRef<CloudTeam>);
		}
		#region Serialization

		[OnDeserializing]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			// Restores unloaded references on deserialized copies, because the constructor is
			// skipped.
			Initialize();
		}
		#endregion
	}
}
#pragma warning restore 1591
