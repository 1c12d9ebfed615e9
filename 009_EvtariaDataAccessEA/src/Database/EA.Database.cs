/*
 * Maps four database tables to LINQ to SQL entity classes that can also be sent through
 * DataContract serialization. Scalar properties follow one pattern: when the new value differs,
 * they raise PropertyChanging with a shared empty-name argument, write the field, then raise
 * PropertyChanged with the property name. Parent-side classes hold EntitySet collections whose
 * attach and detach callbacks set the child's back-reference. Child-side classes hold EntityRef
 * references and keep the matching integer foreign key and the parent's collection in step. Each
 * class rebuilds these containers in OnDeserializing, because the constructor does not run when a
 * DataContract serializer creates the object.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Evtaria.DataAccess.EA.Database
{
	/// <summary>
	/// Parent row of dbo.AccessControlItem, linked one-to-many to four child tables, each joined
	/// from this ID to the child's AccessControlItemID.
	/// </summary>
	[Table(Name="dbo.AccessControlItem")]
	[DataContract]
	public class AccessControlItem : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Passed to every PropertyChanging raise; the empty name means no specific property, and
		/// its PropertyName cannot be changed, so one static instance serves all objects.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _ResourceType;
		
		private System.DateTime _Created;
		
		private EntitySet<AccessControlList> _AccessControlLists;

		private EntitySet<EmergencyCallout> _EmergencyCallouts;

		private EntitySet<Policy> _Policies;

		private EntitySet<RemoteAction> _RemoteActions;

		/// <summary>
		/// True only between OnSerializing and OnSerialized; the collection getters read it to
		/// decide whether to hide unloaded sets.
		/// </summary>
		private bool serializing;

		public AccessControlItem()
		{
			// The sets must exist before any association property is used, since the setters call
			// Assign on them and would fail on a null field.
			this.Initialize();
		}
			
		/// <summary>
		/// The database generates the identity value; AutoSync.OnInsert makes LINQ to SQL copy the
		/// new key back into _ID after an insert.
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
				// Assigning the value the property already holds raises no events, so an unchanged
				// entity does not look modified to change tracking.
				if ((this._ID != value))
				{
					// The changing event fires before the write, so listeners such as the change
					// tracker see the entity while it still holds its old value.
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[Column(Storage="_ResourceType", DbType="Int NOT NULL")]
		[DataMember(Order=2)]
		public int ResourceType
		{
			get
			{
				return this._ResourceType;
			}
			set
			{
				if ((this._ResourceType != value))
				{
					this.SendPropertyChanging();
					this._ResourceType = value;
					this.SendPropertyChanged("ResourceType");
				}
			}
		}
		
		[Column(Storage="_Created", DbType="DateTime NOT NULL")]
		[DataMember(Order=3)]
		public System.DateTime Created
		{
			get
			{
				return this._Created;
			}
			set
			{
				if ((this._Created != value))
				{
					this.SendPropertyChanging();
					this._Created = value;
					this.SendPropertyChanged("Created");
				}
			}
		}
		
		/// <summary>
		/// Holds the AccessControlList rows whose AccessControlItemID equals this ID.
		/// EmitDefaultValue=false means a null returned by the getter drops the member from the
		/// serialized output.
		/// </summary>
		[Association(Name="AccessControlItem_AccessControlList", Storage="_AccessControlLists", ThisKey="ID", OtherKey="AccessControlItemID")]
		[DataMember(Order=4, EmitDefaultValue=false)]
		public EntitySet<AccessControlList> AccessControlLists
		{
			get
			{
				// While serializing, a set that was never loaded or assigned returns null instead
				// of being enumerated, because enumerating an EntitySet triggers its deferred
				// load. Outside serialization the set itself is always returned.
				if ((this.serializing && (this._AccessControlLists.HasLoadedOrAssignedValues == false)))
				{
					return null;
				}
				return this._AccessControlLists;
			}
			set
			{
				// Assign replaces the contents of the existing set instead of swapping the set
				// object, so the attach and detach callbacks still run for the entities it adds
				// and removes.
				this._AccessControlLists.Assign(value);
			}
		}
		
		/// <summary>
		/// Same pattern as AccessControlLists, joined on EmergencyCallout.AccessControlItemID.
		/// </summary>
		[Association(Name="AccessControlItem_EmergencyCallout", Storage="_EmergencyCallouts", ThisKey="ID", OtherKey="AccessControlItemID")]
		[DataMember(Order=5, EmitDefaultValue=false)]
		public EntitySet<EmergencyCallout> EmergencyCallouts
		{
			get
			{
				if ((this.serializing && (this._EmergencyCallouts.HasLoadedOrAssignedValues == false)))
				{
					return null;
				}
				return this._EmergencyCallouts;
			}
			set
			{
				this._EmergencyCallouts.Assign(value);
			}
		}
		
		/// <summary>
		/// Same pattern, joined on Policy.AccessControlItemID.
		/// </summary>
		[Association(Name="AccessControlItem_Policy", Storage="_Policies", ThisKey="ID", OtherKey="AccessControlItemID")]
		[DataMember(Order=6, EmitDefaultValue=false)]
		public EntitySet<Policy> Policies
		{
			get
			{
				if ((this.serializing && (this._Policies.HasLoadedOrAssignedValues == false)))
				{
					return null;
				}
				return this._Policies;
			}
			set
			{
				this._Policies.Assign(value);
			}
		}
		
		/// <summary>
		/// Same pattern, joined on RemoteAction.AccessControlItemID.
		/// </summary>
		[Association(Name="AccessControlItem_RemoteAction", Storage="_RemoteActions", ThisKey="ID", OtherKey="AccessControlItemID")]
		[DataMember(Order=7, EmitDefaultValue=false)]
		public EntitySet<RemoteAction> RemoteActions
		{
			get
			{
				if ((this.serializing && (this._RemoteActions.HasLoadedOrAssignedValues == false)))
				{
					return null;
				}
				return this._RemoteActions;
			}
			set
			{
				this._RemoteActions.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

		
		
		
		/// <summary>
		/// Passes no property name, so a listener learns only that some change is coming; virtual,
		/// so a subclass can change how it is raised.
		/// </summary>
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

		
		
		/// <summary>
		/// EntitySet calls this when an entity is added; setting the child's AccessControlItem
		/// links it back to this item. The changing event is raised on the parent first.
		/// </summary>
		private void attach_AccessControlLists(AccessControlList entity)
		{
			this.SendPropertyChanging();
			entity.AccessControlItem = this;
		}
		
		/// <summary>
		/// EntitySet calls this when an entity is removed; the child's reference to this item is
		/// cleared.
		/// </summary>
		private void detach_AccessControlLists(AccessControlList entity)
		{
			this.SendPropertyChanging();
			entity.AccessControlItem = null;
		}

		private void attach_EmergencyCallouts(EmergencyCallout entity)
		{
			this.SendPropertyChanging();
			entity.AccessControlItem = this;
		}
		
		private void detach_EmergencyCallouts(EmergencyCallout entity)
		{
			this.SendPropertyChanging();
			entity.AccessControlItem = null;
		}

		private void attach_Policies(Policy entity)
		{
			this.SendPropertyChanging();
			entity.AccessControlItem = this;
		}
		
		private void detach_Policies(Policy entity)
		{
			this.SendPropertyChanging();
			entity.AccessControlItem = null;
		}

		private void attach_RemoteActions(RemoteAction entity)
		{
			this.SendPropertyChanging();
			entity.AccessControlItem = this;
		}
		
		private void detach_RemoteActions(RemoteAction entity)
		{
			this.SendPropertyChanging();
			entity.AccessControlItem = null;
		}

        /// <summary>
        /// Builds each set with its attach and detach callbacks. Both the constructor and
        /// OnDeserializing call it, so it must only create fresh state.
        /// </summary>
        private void Initialize()
        {
            _AccessControlLists = new EntitySet<AccessControlList>(new Action<AccessControlList>(this.attach_AccessControlLists), new Action<AccessControlList>(this.detach_AccessControlLists));
            _EmergencyCallouts = new EntitySet<EmergencyCallout>(new Action<EmergencyCallout>(this.attach_EmergencyCallouts), new Action<EmergencyCallout>(this.detach_EmergencyCallouts));
            _Policies = new EntitySet<Policy>(new Action<Policy>(this.attach_Policies), new Action<Policy>(this.detach_Policies));
            _RemoteActions = new EntitySet<RemoteAction>(new Action<RemoteAction>(this.attach_RemoteActions), new Action<RemoteAction>(this.detach_RemoteActions));
        }


        /// <summary>
        /// Runs before the serializer fills the members, so the sets exist when the incoming
        /// collection values are assigned.
        /// </summary>
        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }

        #region Serialization

        /// <summary>
        /// Turns on the null-for-unloaded behaviour of the collection getters for the length of one
        /// serialization pass.
        /// </summary>
        [global::System.Runtime.Serialization.OnSerializing]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnSerializing(StreamingContext context)
        {
            this.serializing = true;
        }

        /// <summary>
        /// Clears the flag so that normal access to the collections returns the sets again after
        /// serialization.
        /// </summary>
        [global::System.Runtime.Serialization.OnSerializedAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnSerialized(StreamingContext context)
        {
            this.serializing = false;
        }

        #endregion
	}
}
namespace Evtaria.DataAccess.EA.Database
{
	/// <summary>
	/// Row of dbo.AccountCredentials; RemoteJobs and RemoteActions rows point to it through their
	/// CredentialsID column.
	/// </summary>
	[Table(Name="dbo.AccountCredentials")]
	[DataContract]
	public class AccountCredential : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _Domain;
		
		private string _Username;
		
		/// <summary>
		/// Raw bytes of up to 500 long; UpdateCheck.Never leaves this column out of the optimistic
		/// concurrency comparison when updates are submitted.
		/// </summary>
		private System.Data.Linq.Binary _Password;
		
		private int _Options;
		
		private EntitySet<RemoteJob> _RemoteJobs;

		private EntitySet<RemoteAction> _RemoteActions;

		private bool serializing;

		public AccountCredential()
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
		
		[Column(Storage="_Domain", DbType="NVarChar(50)")]
		[DataMember(Order=2)]
		public string Domain
		{
			get
			{
				return this._Domain;
			}
			set
			{
				// String != compares contents, so assigning an equal string raises nothing, and
				// null over null is also no change.
				if ((this._Domain != value))
				{
					this.SendPropertyChanging();
					this._Domain = value;
					this.SendPropertyChanged("Domain");
				}
			}
		}
		
		[Column(Storage="_Username", DbType="NVarChar(50)")]
		[DataMember(Order=3)]
		public string Username
		{
			get
			{
				return this._Username;
			}
			set
			{
				if ((this._Username != value))
				{
					this.SendPropertyChanging();
					this._Username = value;
					this.SendPropertyChanged("Username");
				}
			}
		}
		
		[Column(Storage="_Password", DbType="VarBinary(500)", UpdateCheck=UpdateCheck.Never)]
		[DataMember(Order=4)]
		public System.Data.Linq.Binary Password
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
		
		/// <summary>
		/// Non-nullable column, so a new object stores 0 here unless it is set.
		/// </summary>
		[Column(Storage="_Options", DbType="Int NOT NULL")]
		[DataMember(Order=5)]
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
		/// RemoteJob rows whose CredentialsID equals this ID; unloaded sets are hidden during
		/// serialization as in the getter below.
		/// </summary>
		[Association(Name="AccountCredential_RemoteJob", Storage="_RemoteJobs", ThisKey="ID", OtherKey="CredentialsID")]
		[DataMember(Order=6, EmitDefaultValue=false)]
		public EntitySet<RemoteJob> RemoteJobs
		{
			get
			{
				if ((this.serializing && (this._RemoteJobs.HasLoadedOrAssignedValues == false)))
				{
					return null;
				}
				return this._RemoteJobs;
			}
			set
			{
				this._RemoteJobs.Assign(value);
			}
		}
		
		/// <summary>
		/// RemoteAction rows joined on CredentialsID, with the same serialization rule.
		/// </summary>
		[Association(Name="AccountCredential_RemoteAction", Storage="_RemoteActions", ThisKey="ID", OtherKey="CredentialsID")]
		[DataMember(Order=7, EmitDefaultValue=false)]
		public EntitySet<RemoteAction> RemoteActions
		{
			get
			{
				if ((this.serializing && (this._RemoteActions.HasLoadedOrAssignedValues == false)))
				{
					return null;
				}
				return this._RemoteActions;
			}
			set
			{
				this._RemoteActions.Assign(value);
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

		
		
		/// <summary>
		/// Called when a RemoteJob is added to RemoteJobs; points that job's AccountCredential at
		/// this object.
		/// </summary>
		private void attach_RemoteJobs(RemoteJob entity)
		{
			this.SendPropertyChanging();
			entity.AccountCredential = this;
		}
		
		/// <summary>
		/// Called when a RemoteJob is removed; clears that job's AccountCredential.
		/// </summary>
		private void detach_RemoteJobs(RemoteJob entity)
		{
			this.SendPropertyChanging();
			entity.AccountCredential = null;
		}

		/// <summary>
		/// Called when a RemoteAction is added; points its AccountCredential here.
		/// </summary>
		private void attach_RemoteActions(RemoteAction entity)
		{
			this.SendPropertyChanging();
			entity.AccountCredential = this;
		}
		
		/// <summary>
		/// Called when a RemoteAction is removed; clears its AccountCredential.
		/// </summary>
		private void detach_RemoteActions(RemoteAction entity)
		{
			this.SendPropertyChanging();
			entity.AccountCredential = null;
		}

        /// <summary>
        /// Shared by the constructor and OnDeserializing, so both paths end with wired sets.
        /// </summary>
        private void Initialize()
        {
            _RemoteJobs = new EntitySet<RemoteJob>(new Action<RemoteJob>(this.attach_RemoteJobs), new Action<RemoteJob>(this.detach_RemoteJobs));
            _RemoteActions = new EntitySet<RemoteAction>(new Action<RemoteAction>(this.attach_RemoteActions), new Action<RemoteAction>(this.detach_RemoteActions));
        }


        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }

        #region Serialization

        /// <summary>
        /// Begins the window in which unloaded collections serialize as absent.
        /// </summary>
        [global::System.Runtime.Serialization.OnSerializing]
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

        #endregion
	}
}
namespace Evtaria.DataAccess.EA.Database
{
	/// <summary>
	/// Child row of dbo.RemoteJobParameters that points to one RemoteJob through JobID and to one
	/// RemoteActionParameter through ActionParameterID. The reference properties have no
	/// DataMember, so only the scalar columns are serialized.
	/// </summary>
	[Table(Name="dbo.RemoteJobParameters")]
	[DataContract]
	public class RemoteJobParameter : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _JobID;
		
		private int _ActionParameterID;
		
		private string _Value;

		/// <summary>
		/// Reference for the ActionParameterID foreign key; the default value holds no entity and
		/// counts as not loaded.
		/// </summary>
		private EntityRef<RemoteActionParameter> _RemoteActionParameter;

		private EntityRef<RemoteJob> _RemoteJob;

		public RemoteJobParameter()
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
		
		[Column(Storage="_JobID", DbType="Int NOT NULL")]
		[DataMember(Order=2)]
		public int JobID
		{
			get
			{
				return this._JobID;
			}
			set
			{
				if ((this._JobID != value))
				{
					// Once the RemoteJob reference is loaded or assigned, the raw key is locked;
					// changing JobID here throws, so change the RemoteJob property instead, which
					// updates _JobID itself.
					if (this._RemoteJob.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._JobID = value;
					this.SendPropertyChanged("JobID");
				}
			}
		}
		
		[Column(Storage="_ActionParameterID", DbType="Int NOT NULL")]
		[DataMember(Order=3)]
		public int ActionParameterID
		{
			get
			{
				return this._ActionParameterID;
			}
			set
			{
				if ((this._ActionParameterID != value))
				{
					// Same lock for ActionParameterID once the RemoteActionParameter reference
					// holds a value.
					if (this._RemoteActionParameter.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ActionParameterID = value;
					this.SendPropertyChanged("ActionParameterID");
				}
			}
		}
		
		/// <summary>
		/// Free text of up to 50 characters; null is allowed and compares as a normal value.
		/// </summary>
		[Column(Storage="_Value", DbType="NVarChar(50)")]
		[DataMember(Order=4)]
		public string Value
		{
			get
			{
				return this._Value;
			}
			set
			{
				if ((this._Value != value))
				{
					this.SendPropertyChanging();
					this._Value = value;
					this.SendPropertyChanged("Value");
				}
			}
		}
		
		/// <summary>
		/// DeleteOnNull=true means that setting this to null marks the row for deletion on submit
		/// instead of leaving it without a parent.
		/// </summary>
		[Association(Name="RemoteActionParameter_RemoteJobParameter", Storage="_RemoteActionParameter", ThisKey="ActionParameterID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public RemoteActionParameter RemoteActionParameter
		{
			get
			{
				return this._RemoteActionParameter.Entity;
			}
			set
			{
				RemoteActionParameter previousValue = this._RemoteActionParameter.Entity;
				// Runs when the target changes, or when the reference has never been loaded or
				// assigned, so the first assignment always records the link.
				if (((previousValue != value) 
							|| (this._RemoteActionParameter.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before the parent's collection is changed. If
						// that removal calls back into this setter with null, it finds old and new
						// both null and stops there.
						this._RemoteActionParameter.Entity = null;
						previousValue.RemoteJobParameters.Remove(this);
					}
					this._RemoteActionParameter.Entity = value;
					if ((value != null))
					{
						// Adding to the new parent's collection may call back here with the same
						// value. By then the reference is assigned and equal, so the callback does
						// nothing.
						value.RemoteJobParameters.Add(this);
						// Writes the backing field directly, because the ActionParameterID setter
						// would throw now that the reference holds a value; the parent's ID is
						// copied as it is at this moment.
						this._ActionParameterID = value.ID;
					}
					else
					{
						// With no parent the key falls back to 0, the default for int.
						this._ActionParameterID = default(int);
					}
					this.SendPropertyChanged("RemoteActionParameter");
				}
			}
		}
		
		/// <summary>
		/// Unlike RemoteActionParameter, this link has no DeleteOnNull, so setting it to null only
		/// sets JobID to 0.
		/// </summary>
		[Association(Name="RemoteJob_RemoteJobParameter", Storage="_RemoteJob", ThisKey="JobID", OtherKey="ID", IsForeignKey=true)]
		public RemoteJob RemoteJob
		{
			get
			{
				return this._RemoteJob.Entity;
			}
			set
			{
				// The steps match the RemoteActionParameter setter: detach from the old job,
				// attach to the new one, then copy its ID into _JobID.
				RemoteJob previousValue = this._RemoteJob.Entity;
				if (((previousValue != value) 
							|| (this._RemoteJob.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._RemoteJob.Entity = null;
						previousValue.RemoteJobParameters.Remove(this);
					}
					this._RemoteJob.Entity = value;
					if ((value != null))
					{
						value.RemoteJobParameters.Add(this);
						this._JobID = value.ID;
					}
					else
					{
						this._JobID = default(int);
					}
					this.SendPropertyChanged("RemoteJob");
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

        /// <summary>
        /// Resets both references to empty and not loaded; this is also the state before any
        /// assignment or lazy load.
        /// </summary>
        private void Initialize()
        {
            _RemoteActionParameter = default(EntityRef<RemoteActionParameter>);
            _RemoteJob = default(EntityRef<RemoteJob>);
        }


        /// <summary>
        /// Deserialization skips the constructor, so this restores the reference fields before the
        /// scalar members are filled.
        /// </summary>
        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }
	}
}
namespace Evtaria.DataAccess.EA.Database
{
	/// <summary>
	/// Child row of dbo.MediaChainItems, tied to one MediaChain by MediaChainID and to one
	/// MediaTypesManifest by MediaTypeID.
	/// </summary>
	[Table(Name="dbo.MediaChainItems")]
	[DataContract]
	public class MediaChainItem : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _MediaChainID;
		
		private int _MediaTypeID;
		
		private int _Order;
		
		/// <summary>
		/// Maps a nullable Int column; null means the column has no value, which is not the same as
		/// 0.
		/// </summary>
		private System.Nullable<int> _Options;

		private EntityRef<MediaChain> _MediaChain;

		private EntityRef<MediaTypesManifest> _MediaTypesManifest;

		public MediaChainItem()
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
		
		[Column(Storage="_MediaChainID", DbType="Int NOT NULL")]
		[DataMember(Order=2)]
		public int MediaChainID
		{
			get
			{
				return this._MediaChainID;
			}
			set
			{
				if ((this._MediaChainID != value))
				{
					// Changing the raw key is rejected once the MediaChain reference holds a
					// value; use the MediaChain property instead.
					if (this._MediaChain.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._MediaChainID = value;
					this.SendPropertyChanged("MediaChainID");
				}
			}
		}
		
		[Column(Storage="_MediaTypeID", DbType="Int NOT NULL")]
		[DataMember(Order=3)]
		public int MediaTypeID
		{
			get
			{
				return this._MediaTypeID;
			}
			set
			{
				if ((this._MediaTypeID != value))
				{
					// Same rule for MediaTypeID while the MediaTypesManifest reference is loaded
					// or assigned.
					if (this._MediaTypesManifest.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._MediaTypeID = value;
					this.SendPropertyChanged("MediaTypeID");
				}
			}
		}

        /// <summary>
        /// Brackets are needed because ORDER is a reserved word in SQL; without them the generated
        /// queries would not parse.
        /// </summary>
        [Column(Name="[Order]", Storage="_Order", DbType="Int NOT NULL")]
        [DataMember(Order=4)]
		public int Order
		{
			get
			{
				return this._Order;
			}
			set
			{
				if ((this._Order != value))
				{
					this.SendPropertyChanging();
					this._Order = value;
					this.SendPropertyChanged("Order");
				}
			}
		}
		
		[Column(Storage="_Options", DbType="Int")]
		[DataMember(Order=5)]
		public System.Nullable<int> Options
		{
			get
			{
				return this._Options;
			}
			set
			{
				// Lifted comparison on Nullable<int>: null to 0 or 0 to null counts as a change
				// and raises events, while null to null does not.
				if ((this._Options != value))
				{
					this.SendPropertyChanging();
					this._Options = value;
					this.SendPropertyChanged("Options");
				}
			}
		}
		
		/// <summary>
		/// Setting the chain to null marks this item for deletion on submit, because of
		/// DeleteOnNull.
		/// </summary>
		[Association(Name="MediaChain_MediaChainItem", Storage="_MediaChain", ThisKey="MediaChainID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public MediaChain MediaChain
		{
			get
			{
				return this._MediaChain.Entity;
			}
			set
			{
				MediaChain previousValue = this._MediaChain.Entity;
				// Same sequence as the other reference setters: clear and detach the old chain,
				// attach the new one, then copy its ID into _MediaChainID, or 0 when it is null.
				if (((previousValue != value) 
							|| (this._MediaChain.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._MediaChain.Entity = null;
						previousValue.MediaChainItems.Remove(this);
					}
					this._MediaChain.Entity = value;
					if ((value != null))
					{
						value.MediaChainItems.Add(this);
						this._MediaChainID = value.ID;
					}
					else
					{
						this._MediaChainID = default(int);
					}
					this.SendPropertyChanged("MediaChain");
				}
			}
		}
		
		/// <summary>
		/// Also DeleteOnNull, so clearing either parent reference deletes the item.
		/// </summary>
		[Association(Name="MediaTypesManifest_MediaChainItem", Storage="_MediaTypesManifest", ThisKey="MediaTypeID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public MediaTypesManifest MediaTypesManifest
		{
			get
			{
				return this._MediaTypesManifest.Entity;
			}
			set
			{
				MediaTypesManifest previousValue = this._MediaTypesManifest.Entity;
				if (((previousValue != value) 
							|| (this._MediaTypesManifest.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._MediaTypesManifest.Entity = null;
						// The manifest's collection of dependent items is also named
						// MediaChainItems, the same name the chain uses.
						previousValue.MediaChainItems.Remove(this);
					}
					this._MediaTypesManifest.Entity = value;
					if ((value != null))
					{
						value.MediaChainItems.Add(this);
						this._MediaTypeID = value.ID;
					}
					else
					{
						// A null manifest leaves MediaTypeID at 0, which matches no row until a
						// new reference or key is set.
						this._MediaTypeID = default(int);
					}
					this.SendPropertyChanged("MediaTypesManifest");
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

        /// <summary>
        /// Leaves both references empty and not loaded, so the first assignment to either property
        /// passes the check in its setter.
        /// </summary>
        private void Initialize()
        {
            _MediaChain = default(EntityRef<MediaChain>);
            _MediaTypesManifest = default(EntityRef<MediaTypesManifest>);
        }


        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }
    }
}
