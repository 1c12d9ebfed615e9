/*
 * Maps one row of dbo.SystemStatus: an identity ID, the owning Instance, an object ID, a
 * timestamp, a status, a threshold and an optional Parameter string. Each scalar setter raises
 * PropertyChanging and then PropertyChanged, and only when the value differs from the stored one.
 * InstanceID shares its value with the Instance EntityRef. Assigning Instance updates the key and
 * the SystemStatus collections on both the old and the new Instance. A direct key change throws
 * once the reference is set. Initialize resets the reference both from the constructor and before
 * deserialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Evtaria.DataAccess.EA.Database
{
	[Table(Name="dbo.SystemStatus")]
	[DataContract]
	public class SystemStatus : INotifyPropertyChanging, INotifyPropertyChanged
	{

		private int _ID;

		private int _InstanceID;

		private int _ObjectID;

		private System.DateTime _Timestamp;

		private int _Status;

		private int _Threshold;

		private string _Parameter;

		/// <summary>
		/// The Instance named by _InstanceID; only the Instance setter changes both together.
		/// </summary>
		private EntityRef<Instance> _Instance;

		public SystemStatus()
		{
			this.Initialize();
		}

		/// <summary>
		/// Filled by the database on insert, and synced back into _ID through AutoSync.OnInsert.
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
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}

		[Column(Storage="_InstanceID", DbType="Int NOT NULL")]
		[DataMember(Order=2)]
		public int InstanceID
		{
			get
			{
				return this._InstanceID;
			}
			set
			{
				if ((this._InstanceID != value))
				{
					// With Instance loaded or assigned, changing InstanceID directly (for example
					// 4 to 9) throws ForeignKeyReferenceAlreadyHasValueException instead of
					// leaving the key and the reference out of step.
					if (this._Instance.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._InstanceID = value;
					this.SendPropertyChanged("InstanceID");
				}
			}
		}

		[Column(Storage="_ObjectID", DbType="Int NOT NULL")]
		[DataMember(Order=3)]
		public int ObjectID
		{
			get
			{
				return this._ObjectID;
			}
			set
			{
				if ((this._ObjectID != value))
				{
					this.SendPropertyChanging();
					this._ObjectID = value;
					this.SendPropertyChanged("ObjectID");
				}
			}
		}

		[Column(Storage="_Timestamp", DbType="DateTime NOT NULL")]
		[DataMember(Order=4)]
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

		[Column(Storage="_Status", DbType="Int NOT NULL")]
		[DataMember(Order=5)]
		public int Status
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

		[Column(Storage="_Threshold", DbType="Int NOT NULL")]
		[DataMember(Order=6)]
		public int Threshold
		{
			get
			{
				return this._Threshold;
			}
			set
			{
				if ((this._Threshold != value))
				{
					this.SendPropertyChanging();
					this._Threshold = value;
					this.SendPropertyChanged("Threshold");
				}
			}
		}

		/// <summary>
		/// The only nullable column in this row: no NOT NULL in DbType and no CanBeNull=false, so
		/// null is stored as NULL.
		/// </summary>
		[Column(Storage="_Parameter", DbType="NVarChar(255)")]
		[DataMember(Order=7)]
		public string Parameter
		{
			get
			{
				return this._Parameter;
			}
			set
			{
				if ((this._Parameter != value))
				{
					this.SendPropertyChanging();
					this._Parameter = value;
					this.SendPropertyChanged("Parameter");
				}
			}
		}

		/// <summary>
		/// DeleteOnNull=true means that nulling Instance and submitting deletes this status row
		/// instead of saving InstanceID 0.
		/// </summary>
		[Association(Name="Instance_SystemStatus", Storage="_Instance", ThisKey="InstanceID", OtherKey="ID", IsForeignKey=true, DeleteRule="CASCADE", DeleteOnNull=true)]
		public Instance Instance
		{
			get
			{
				return this._Instance.Entity;
			}
			set
			{
				Instance previousValue = this._Instance.Entity;
				// The unloaded test lets a first assignment through even when it equals the
				// current value, so that the reference gets marked as assigned.
				if (((previousValue != value) 
							|| (this._Instance.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is emptied before Remove, so a callback from the old
						// Instance's collection with null meets the equality check and stops.
						this._Instance.Entity = null;
						previousValue.SystemStatus.Remove(this);
					}
					this._Instance.Entity = value;
					if ((value != null))
					{
						value.SystemStatus.Add(this);
						// Written straight to the field from the new Instance's ID, skipping the
						// InstanceID guard that would throw here.
						this._InstanceID = value.ID;
					}
					else
					{
						// Without an Instance, the key reverts to 0.
						this._InstanceID = default(int);
					}
					this.SendPropertyChanged("Instance");
				}
			}
		}

		/// <summary>
		/// DataContractSerializer bypasses the constructor, so the Instance EntityRef is reset here
		/// before members are filled.
		/// </summary>
		[OnDeserializing()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}

		/// <summary>
		/// A single empty-named args object shared by all PropertyChanging events.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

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
			this._Instance = default(EntityRef<Instance>);
		}
	}

}
