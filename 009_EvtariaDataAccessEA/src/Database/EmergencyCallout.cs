/*
 * Maps one row of the dbo.EmergencyCallouts table to an object that LINQ to SQL can track and that
 * a data-contract serializer can write out. Each scalar setter does nothing when the value is
 * equal. Otherwise it raises PropertyChanging, writes the backing field, then raises
 * PropertyChanged. Each foreign-key ID is paired with an EntityRef parent property: assigning the
 * parent copies its ID into the key and moves this callout between the parents' EmergencyCallouts
 * collections, and setting the raw ID once that parent is loaded or assigned throws. Three
 * EntitySet child collections keep each child's back-reference pointing here, and the
 * serialization hooks rebuild these sets and hide unloaded ones.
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
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.EmergencyCallouts")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public class EmergencyCallout : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Shared by every PropertyChanging notification, so no allocation happens per change; the
		/// empty property name means listeners are not told which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Identity primary key generated by the database; AutoSync.OnInsert copies the generated
		/// value back into this field after an insert.
		/// </summary>
		private int _ID;
		
		/// <summary>
		/// Foreign-key value behind the EventProvider reference; once that reference holds a value,
		/// change it through EventProvider, not through EventProviderID.
		/// </summary>
		private int _EventProviderID;
		
		private string _Name;
		
		private string _Code;
		
		private string _NumericCode;
		
		private string _MessageText;
		
		private System.Nullable<int> _AdHocTeamNotificationProcedure;
		
		private System.Nullable<int> _AdHocTeamWorkflow;
		
		private System.Nullable<int> _AdHocUserWorkflow;
		
		private string _AdHocServiceTo;
		
		private int _AccessControlItemID;
		
		/// <summary>
		/// Key for two associations at once, MMPROFILE_Min and MMPROFILE: either reference blocks
		/// direct edits of OwnerID, and assigning either one overwrites it.
		/// </summary>
		private System.Nullable<int> _OwnerID;
		
		private int _Options;
		
		private System.Nullable<int> _AdHocUserAckTimeout;
		
		private System.Nullable<int> _AdHocChannelTimeout;
		
		/// <summary>
		/// Child collections whose rows point back to this row's ID; they are created in Initialize
		/// with attach/detach callbacks.
		/// </summary>
		private EntitySet<EmergencyCalloutInstance> _EmergencyCalloutInstances;
		
		private EntitySet<EmergencyCalloutScope> _EmergencyCalloutScopes;
		
		private EntitySet<Policy> _Policies;
		
		/// <summary>
		/// Parent references start as default(EntityRef&lt;T&gt;): no entity, and
		/// HasLoadedOrAssignedValue false until a load or an assignment.
		/// </summary>
		private EntityRef<AccessControlItem> _AccessControlItem;
		
		private EntityRef<EventProvider> _EventProvider;
		
		private EntityRef<MMPROFILE_Min> _MMPROFILE_Min;
		
		private EntityRef<MMPROFILE> _MMPROFILE;
		
		/// <summary>
		/// True only between OnSerializing and OnSerialized; the child-collection getters read it
		/// so the serializer does not enumerate, and thereby load, sets that were never loaded.
		/// </summary>
		private bool serializing;
		/// <summary>
		/// Runs Initialize so the EntitySets exist before any property is touched.
		/// </summary>
		public EmergencyCallout()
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
				// Equal values return early with no notification, so re-assigning the current ID
				// records no change.
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EventProviderID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
		public int EventProviderID
		{
			get
			{
				return this._EventProviderID;
			}
			set
			{
				if ((this._EventProviderID != value))
				{
					// With an EventProvider already loaded or assigned, a changed raw ID would
					// disagree with that entity, so the setter throws
					// ForeignKeyReferenceAlreadyHasValueException.
					if (this._EventProvider.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._EventProviderID = value;
					this.SendPropertyChanged("EventProviderID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Code", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
		public string Code
		{
			get
			{
				return this._Code;
			}
			set
			{
				if ((this._Code != value))
				{
					this.SendPropertyChanging();
					this._Code = value;
					this.SendPropertyChanged("Code");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NumericCode", DbType="NVarChar(50)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=5)]
		public string NumericCode
		{
			get
			{
				return this._NumericCode;
			}
			set
			{
				if ((this._NumericCode != value))
				{
					this.SendPropertyChanging();
					this._NumericCode = value;
					this.SendPropertyChanged("NumericCode");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MessageText", DbType="NVarChar(MAX) NOT NULL", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=6)]
		public string MessageText
		{
			get
			{
				return this._MessageText;
			}
			set
			{
				if ((this._MessageText != value))
				{
					this.SendPropertyChanging();
					this._MessageText = value;
					this.SendPropertyChanged("MessageText");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AdHocTeamNotificationProcedure", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=7)]
		public System.Nullable<int> AdHocTeamNotificationProcedure
		{
			get
			{
				return this._AdHocTeamNotificationProcedure;
			}
			set
			{
				// Lifted != on int?: null against null counts as equal and raises nothing, but
				// null against 0 counts as a change.
				if ((this._AdHocTeamNotificationProcedure != value))
				{
					this.SendPropertyChanging();
					this._AdHocTeamNotificationProcedure = value;
					this.SendPropertyChanged("AdHocTeamNotificationProcedure");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AdHocTeamWorkflow", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=8)]
		public System.Nullable<int> AdHocTeamWorkflow
		{
			get
			{
				return this._AdHocTeamWorkflow;
			}
			set
			{
				if ((this._AdHocTeamWorkflow != value))
				{
					this.SendPropertyChanging();
					this._AdHocTeamWorkflow = value;
					this.SendPropertyChanged("AdHocTeamWorkflow");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AdHocUserWorkflow", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=9)]
		public System.Nullable<int> AdHocUserWorkflow
		{
			get
			{
				return this._AdHocUserWorkflow;
			}
			set
			{
				if ((this._AdHocUserWorkflow != value))
				{
					this.SendPropertyChanging();
					this._AdHocUserWorkflow = value;
					this.SendPropertyChanged("AdHocUserWorkflow");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AdHocServiceTo", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=10)]
		public string AdHocServiceTo
		{
			get
			{
				return this._AdHocServiceTo;
			}
			set
			{
				if ((this._AdHocServiceTo != value))
				{
					this.SendPropertyChanging();
					this._AdHocServiceTo = value;
					this.SendPropertyChanged("AdHocServiceTo");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccessControlItemID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=11)]
		public int AccessControlItemID
		{
			get
			{
				return this._AccessControlItemID;
			}
			set
			{
				if ((this._AccessControlItemID != value))
				{
					// Same rule as EventProviderID: once AccessControlItem holds a value, the key
					// can only move through that property.
					if (this._AccessControlItem.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._AccessControlItemID = value;
					this.SendPropertyChanged("AccessControlItemID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OwnerID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=12)]
		public System.Nullable<int> OwnerID
		{
			get
			{
				return this._OwnerID;
			}
			set
			{
				if ((this._OwnerID != value))
				{
					// Either of the two references over OwnerID is enough to block a direct
					// change.
					if (this._MMPROFILE_Min.HasLoadedOrAssignedValue || this._MMPROFILE.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._OwnerID = value;
					this.SendPropertyChanged("OwnerID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=13)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AdHocUserAckTimeout", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=14)]
		public System.Nullable<int> AdHocUserAckTimeout
		{
			get
			{
				return this._AdHocUserAckTimeout;
			}
			set
			{
				if ((this._AdHocUserAckTimeout != value))
				{
					this.SendPropertyChanging();
					this._AdHocUserAckTimeout = value;
					this.SendPropertyChanged("AdHocUserAckTimeout");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AdHocChannelTimeout", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=15)]
		public System.Nullable<int> AdHocChannelTimeout
		{
			get
			{
				return this._AdHocChannelTimeout;
			}
			set
			{
				if ((this._AdHocChannelTimeout != value))
				{
					this.SendPropertyChanging();
					this._AdHocChannelTimeout = value;
					this.SendPropertyChanged("AdHocChannelTimeout");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EmergencyCallout_EmergencyCalloutInstance", Storage="_EmergencyCalloutInstances", ThisKey="ID", OtherKey="EmergencyCalloutID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=16, EmitDefaultValue=false)]
		public EntitySet<EmergencyCalloutInstance> EmergencyCalloutInstances
		{
			get
			{
				// While serializing, a set that was never loaded is reported as null;
				// EmitDefaultValue=false then leaves it out of the output.
				if ((serializing 
							&& (this._EmergencyCalloutInstances.HasLoadedOrAssignedValues == false)))
				{
					return null;
				}
				return this._EmergencyCalloutInstances;
			}
			set
			{
				// Assign fills the existing EntitySet instead of replacing the field, so the
				// callbacks wired in Initialize stay attached.
				this._EmergencyCalloutInstances.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EmergencyCallout_EmergencyCalloutScope", Storage="_EmergencyCalloutScopes", ThisKey="ID", OtherKey="EntityID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=17, EmitDefaultValue=false)]
		public EntitySet<EmergencyCalloutScope> EmergencyCalloutScopes
		{
			get
			{
				if ((serializing 
							&& (this._EmergencyCalloutScopes.HasLoadedOrAssignedValues == false)))
				{
					return null;
				}
				return this._EmergencyCalloutScopes;
			}
			set
			{
				this._EmergencyCalloutScopes.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EmergencyCallout_Policy", Storage="_Policies", ThisKey="ID", OtherKey="CalloutID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=18, EmitDefaultValue=false)]
		public EntitySet<Policy> Policies
		{
			get
			{
				if ((serializing 
							&& (this._Policies.HasLoadedOrAssignedValues == false)))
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="AccessControlItem_EmergencyCallout", Storage="_AccessControlItem", ThisKey="AccessControlItemID", OtherKey="ID", IsForeignKey=true)]
		public AccessControlItem AccessControlItem
		{
			get
			{
				return this._AccessControlItem.Entity;
			}
			set
			{
				// The block runs when the entity differs, or when the reference was never loaded
				// or assigned, so a first assignment goes through even if it is null.
				AccessControlItem previousValue = this._AccessControlItem.Entity;
				if (((previousValue != value) 
							|| (this._AccessControlItem.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before Remove, so if removal calls back into
						// this setter with null, the check above finds nothing to change.
						this._AccessControlItem.Entity = null;
						previousValue.EmergencyCallouts.Remove(this);
					}
					this._AccessControlItem.Entity = value;
					if ((value != null))
					{
						value.EmergencyCallouts.Add(this);
						// The field is written directly, because the AccessControlItemID setter
						// would throw now that the reference holds a value. For example, an item
						// with ID 7 gives 7, and null gives 0, since the column is a non-null int.
						this._AccessControlItemID = value.ID;
					}
					else
					{
						this._AccessControlItemID = default(int);
					}
					this.SendPropertyChanged("AccessControlItem");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EventProvider_EmergencyCallout", Storage="_EventProvider", ThisKey="EventProviderID", OtherKey="ID", IsForeignKey=true)]
		public EventProvider EventProvider
		{
			get
			{
				return this._EventProvider.Entity;
			}
			set
			{
				EventProvider previousValue = this._EventProvider.Entity;
				if (((previousValue != value) 
							|| (this._EventProvider.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._EventProvider.Entity = null;
						previousValue.EmergencyCallouts.Remove(this);
					}
					this._EventProvider.Entity = value;
					if ((value != null))
					{
						value.EmergencyCallouts.Add(this);
						// Same pairing as AccessControlItem: the provider's ID goes straight into
						// the field, and null leaves 0.
						this._EventProviderID = value.ID;
					}
					else
					{
						this._EventProviderID = default(int);
					}
					this.SendPropertyChanged("EventProvider");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_EmergencyCallout", Storage="_MMPROFILE_Min", ThisKey="OwnerID", OtherKey="ID", IsForeignKey=true, DeleteRule="SET NULL")]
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
						previousValue.EmergencyCallouts.Remove(this);
					}
					this._MMPROFILE_Min.Entity = value;
					if ((value != null))
					{
						value.EmergencyCallouts.Add(this);
						// Only this reference is updated here, and _MMPROFILE keeps whatever it
						// held. For example, a profile with ID 12 sets OwnerID to 12.
						this._OwnerID = value.ID;
					}
					else
					{
						// Null clears OwnerID to null, which matches the nullable column and the
						// SET NULL delete rule.
						this._OwnerID = default(Nullable<int>);
					}
					this.SendPropertyChanged("MMPROFILE_Min");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_EmergencyCallout", Storage="_MMPROFILE", ThisKey="OwnerID", OtherKey="ID", IsForeignKey=true, DeleteRule="SET NULL")]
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
						previousValue.EmergencyCallouts.Remove(this);
					}
					this._MMPROFILE.Entity = value;
					if ((value != null))
					{
						value.EmergencyCallouts.Add(this);
						// Mirrors MMPROFILE_Min: OwnerID takes this profile's ID, and
						// _MMPROFILE_Min is left as it was.
						this._OwnerID = value.ID;
					}
					else
					{
						this._OwnerID = default(Nullable<int>);
					}
					this.SendPropertyChanged("MMPROFILE");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised before any field is written, so a change tracker can still read the original
		/// values.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Builds new event args for each call, carrying the changed property's name, such as
		/// "Name" or "EventProvider".
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Called by the EntitySet when a child is added; setting the child's EmergencyCallout
		/// makes that child's own foreign key follow this callout.
		/// </summary>
		private void attach_EmergencyCalloutInstances(EmergencyCalloutInstance entity)
		{
			this.SendPropertyChanging();
			entity.EmergencyCallout = this;
		}
		
		/// <summary>
		/// Called when a child is removed from the set; setting the child's EmergencyCallout to
		/// null unlinks it from this callout.
		/// </summary>
		private void detach_EmergencyCalloutInstances(EmergencyCalloutInstance entity)
		{
			this.SendPropertyChanging();
			entity.EmergencyCallout = null;
		}
		
		private void attach_EmergencyCalloutScopes(EmergencyCalloutScope entity)
		{
			this.SendPropertyChanging();
			entity.EmergencyCallout = this;
		}
		
		private void detach_EmergencyCalloutScopes(EmergencyCalloutScope entity)
		{
			this.SendPropertyChanging();
			entity.EmergencyCallout = null;
		}
		
		private void attach_Policies(Policy entity)
		{
			this.SendPropertyChanging();
			entity.EmergencyCallout = this;
		}
		
		private void detach_Policies(Policy entity)
		{
			this.SendPropertyChanging();
			entity.EmergencyCallout = null;
		}

		/// <summary>
		/// Builds the three EntitySets with their attach/detach callbacks and resets the parent
		/// references. It is called from the constructor and from OnDeserializing, because
		/// data-contract deserialization does not run constructors.
		/// </summary>
		private void Initialize()
		{
			this._EmergencyCalloutInstances = new EntitySet<EmergencyCalloutInstance>(new Action<EmergencyCalloutInstance>(this.attach_EmergencyCalloutInstances), new Action<EmergencyCalloutInstance>(this.detach_EmergencyCalloutInstances));
			this._EmergencyCalloutScopes = new EntitySet<EmergencyCalloutScope>(new Action<EmergencyCalloutScope>(this.attach_EmergencyCalloutScopes), new Action<EmergencyCalloutScope>(this.detach_EmergencyCalloutScopes));
			this._Policies = new EntitySet<Policy>(new Action<Policy>(this.attach_Policies), new Action<Policy>(this.detach_Policies));
			this._AccessControlItem = default(EntityRef<AccessControlItem>);
			this._EventProvider = default(EntityRef<EventProvider>);
			this._MMPROFILE_Min = default(EntityRef<MMPROFILE_Min>);
			this._MMPROFILE = default(EntityRef<MMPROFILE>);
		}
			[global::System.Runtime.Serialization.OnDeserializingAttribute()]
			[global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
			public void OnDeserializing(StreamingContext context) 
			{
				// Without this, a deserialized instance would have null EntitySet fields, and the
				// collection getters and setters would fail.
				Initialize();
			}
			
			[global::System.Runtime.Serialization.OnSerializingAttribute()]
			[global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
			public void OnSerializing(StreamingContext context) 
			{
				// Set before members are read, so the child getters can hide sets that were never
				// loaded.
				serializing = true;
			}
			
			[global::System.Runtime.Serialization.OnSerializedAttribute()]
			[global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
			public void OnSerialized(StreamingContext context) 
			{
				// Cleared afterwards, so normal code sees the real sets again.
				serializing = false;
			}
	}
}
