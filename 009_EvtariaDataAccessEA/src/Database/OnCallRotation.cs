/*
 * Maps one row of dbo.OnCallRotations to a LINQ to SQL entity that also serializes through
 * DataContract and raises change notifications. Every column setter raises PropertyChanging,
 * stores the new value, then raises PropertyChanged, and does nothing when the value is unchanged.
 * The rotation links to one OnCallPlan through OnCallPlanID and to many OnCallRotationUser rows.
 * Setting OnCallPlan keeps the foreign key and both sides of that link in step. The serializing
 * flag, set and cleared by the serialization callbacks, stops an unloaded user set from being
 * written out.
 */
using System;
using System.Data.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;
namespace Evtaria.DataAccess.EA.Database
{
	[Table(Name="dbo.OnCallRotations")]
	[DataContract]
	public class OnCallRotation : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name serves every PropertyChanging event, so
		/// the event does not say which property changed and no new object is allocated per change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		private int _ID;
		private int? _OnCallPlanID;
		private System.DateTime _DateStart;
		private System.Nullable<System.DateTime> _DateEnd;
		private int _Interval;
		private int _StartHierarchy;
		private int _StartIntervalPos;
		private int _Options;
		private EntitySet<OnCallRotationUser> _OnCallRotationUsers;
		private EntityRef<OnCallPlan> _OnCallPlan;
		/// <summary>
		/// True only between OnSerializing and OnSerialized; the OnCallRotationUsers getter reads
		/// it.
		/// </summary>
		private bool serializing = false;
		public OnCallRotation()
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
				// The equality check means assigning the current value raises no events and does
				// not mark the entity as changed.
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		[Column(Storage="_OnCallPlanID", DbType="Int")]
		[DataMember(Order=2)]
		public int? OnCallPlanID
		{
			get
			{
				return this._OnCallPlanID;
			}
			set
			{
				if ((this._OnCallPlanID != value))
				{
					// Once the OnCallPlan reference is loaded or assigned, the key can only change
					// through the OnCallPlan property; writing it here would let the key and the
					// reference disagree, so this throws
					// ForeignKeyReferenceAlreadyHasValueException.
					if (this._OnCallPlan.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._OnCallPlanID = value;
					this.SendPropertyChanged("OnCallPlanID");
				}
			}
		}
		[Column(Storage="_DateStart", DbType="DateTime NOT NULL")]
		[DataMember(Order=3)]
		public System.DateTime DateStart
		{
			get
			{
				return this._DateStart;
			}
			set
			{
				if ((this._DateStart != value))
				{
					this.SendPropertyChanging();
					this._DateStart = value;
					this.SendPropertyChanged("DateStart");
				}
			}
		}
		[Column(Storage="_DateEnd", DbType="DateTime")]
		[DataMember(Order=4)]
		public System.Nullable<System.DateTime> DateEnd
		{
			get
			{
				return this._DateEnd;
			}
			set
			{
				if ((this._DateEnd != value))
				{
					this.SendPropertyChanging();
					this._DateEnd = value;
					this.SendPropertyChanged("DateEnd");
				}
			}
		}
		[Column(Storage="_Interval", DbType="Int NOT NULL")]
		[DataMember(Order=5)]
		public int Interval
		{
			get
			{
				return this._Interval;
			}
			set
			{
				if ((this._Interval != value))
				{
					this.SendPropertyChanging();
					this._Interval = value;
					this.SendPropertyChanged("Interval");
				}
			}
		}
		[Column(Storage="_StartHierarchy", DbType="Int NOT NULL")]
		[DataMember(Order=6)]
		public int StartHierarchy
		{
			get
			{
				return this._StartHierarchy;
			}
			set
			{
				if ((this._StartHierarchy != value))
				{
					this.SendPropertyChanging();
					this._StartHierarchy = value;
					this.SendPropertyChanged("StartHierarchy");
				}
			}
		}
		[Column(Storage="_StartIntervalPos", DbType="Int NOT NULL")]
		[DataMember(Order=7)]
		public int StartIntervalPos
		{
			get
			{
				return this._StartIntervalPos;
			}
			set
			{
				if ((this._StartIntervalPos != value))
				{
					this.SendPropertyChanging();
					this._StartIntervalPos = value;
					this.SendPropertyChanged("StartIntervalPos");
				}
			}
		}
		[Column(Storage="_Options", DbType="Int NOT NULL")]
		[DataMember(Order=8)]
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
		[Association(Name="OnCallRotation_OnCallRotationUser", Storage="_OnCallRotationUsers", ThisKey="ID", OtherKey="OnCallRotationID")]
		[DataMember(Order=9, EmitDefaultValue = false)]
		public EntitySet<OnCallRotationUser> OnCallRotationUsers
		{
			get
			{
				// During serialization an unloaded set returns null, so with
				// EmitDefaultValue=false the member is left out instead of being loaded; at any
				// other time the live set is returned.
				return this.serializing && !this._OnCallRotationUsers.HasLoadedOrAssignedValues ? null : this._OnCallRotationUsers;
			}
			set
			{
				this._OnCallRotationUsers.Assign(value);
			}
		}
		[Association(Name="OnCallPlan_OnCallRotation", Storage="_OnCallPlan", ThisKey="OnCallPlanID", OtherKey="ID", IsForeignKey=true)]
		public OnCallPlan OnCallPlan
		{
			get
			{
				return this._OnCallPlan.Entity;
			}
			set
			{
				OnCallPlan previousValue = this._OnCallPlan.Entity;
				// The second test lets an assignment run even when it equals the current value, as
				// long as the reference was never loaded or assigned (for example assigning null
				// to a fresh entity).
				if (((previousValue != value) 
							|| (this._OnCallPlan.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before Remove so that, while the old plan's
						// collection handles the removal, this rotation already reports no plan.
						this._OnCallPlan.Entity = null;
						previousValue.OnCallRotations.Remove(this);
					}
					this._OnCallPlan.Entity = value;
					if ((value != null))
					{
						value.OnCallRotations.Add(this);
						// The key is written to the field directly because the OnCallPlanID setter
						// would throw now that the reference holds a value.
						this._OnCallPlanID = value.ID;
					}
					else
					{
						this._OnCallPlanID = default(Nullable<int>);
					}
					this.SendPropertyChanged("OnCallPlan");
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
		private void attach_OnCallRotationUsers(OnCallRotationUser entity)
		{
			this.SendPropertyChanging();
			// Called by the EntitySet when a user is added, so the child's back-reference always
			// points at the rotation whose collection holds it.
			entity.OnCallRotation = this;
		}
		private void detach_OnCallRotationUsers(OnCallRotationUser entity)
		{
			this.SendPropertyChanging();
			entity.OnCallRotation = null;
		}

        private void Initialize()
        {
	        // The set is built with the attach and detach callbacks so adding or removing users
	        // updates each user's OnCallRotation.
	        this._OnCallRotationUsers = new EntitySet<OnCallRotationUser>(new Action<OnCallRotationUser>(this.attach_OnCallRotationUsers), new Action<OnCallRotationUser>(this.detach_OnCallRotationUsers));
	        this._OnCallPlan = default(EntityRef<OnCallPlan>);
        }

        [OnDeserializing]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
	        // DataContractSerializer does not run constructors, so the collection and reference
	        // must be rebuilt here or they would be left uninitialized after deserialization.
	        this.Initialize();
        }

        [OnSerializing]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void OnSerializing(StreamingContext context)
        {
	        this.serializing = true; 
        }

        [OnSerialized]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void OnSerialized(StreamingContext context)
        {
	        this.serializing = false; 
        }
    }
}
