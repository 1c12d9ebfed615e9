/*
 * Maps one row of dbo.CloudTeamAlerts to an object that LINQ to SQL can track and
 * DataContractSerializer can carry, with nine scalar columns and two foreign-key references. Each
 * scalar setter acts only on a real change: it raises PropertyChanging before the write and
 * PropertyChanged after it, so a change tracker sees the old state first. TeamID and
 * AlertDestinationID each have both a raw key column and an EntityRef. Setting the reference
 * rewrites the key, and setting the key after the reference is loaded or assigned throws.
 * Initialize resets both references, and it runs from the constructor and again before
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
	[Table(Name="dbo.CloudTeamAlerts")]
	[DataContract]
	public class CloudTeamAlert : INotifyPropertyChanging, INotifyPropertyChanged
	{

		/// <summary>
		/// Identity value assigned by the database. AutoSync.OnInsert copies it back into this
		/// field after an insert, so a new object keeps 0 here until then unless set by hand.
		/// </summary>
		private int _ID;

		private int _TeamID;

		private int _AlertID;

		private int _AlertDestinationID;

		private int _Status;

		private string _ExternalID;

		private int _ExternalStatus;

		private System.DateTime _LastUpdate;

		private int _Options;

		/// <summary>
		/// Holds the AlertDestinationDetail row named by _AlertDestinationID. Only the
		/// AlertDestinationDetail setter changes both together.
		/// </summary>
		private EntityRef<AlertDestinationDetail> _AlertDestinationDetail;

		private EntityRef<CloudTeam> _CloudTeam;

		public CloudTeamAlert()
		{
			// Gives both EntityRef fields their empty starting state before any property is used.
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
				// Assigning the value already held raises no events and marks nothing as changed.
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
					// Once the CloudTeam reference is loaded or assigned, the key can change only
					// through the CloudTeam property. A direct change such as 5 to 7 throws
					// ForeignKeyReferenceAlreadyHasValueException instead of letting the key and
					// the reference disagree.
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

		[Column(Storage="_AlertID", DbType="Int NOT NULL")]
		[DataMember(Order=3)]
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
					this.SendPropertyChanging();
					this._AlertID = value;
					this.SendPropertyChanged("AlertID");
				}
			}
		}

		[Column(Storage="_AlertDestinationID", DbType="Int NOT NULL")]
		[DataMember(Order=4)]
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
					// Same guard as TeamID: while AlertDestinationDetail is loaded or assigned,
					// this key can move only through that property.
					if (this._AlertDestinationDetail.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._AlertDestinationID = value;
					this.SendPropertyChanged("AlertDestinationID");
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

		/// <summary>
		/// CanBeNull=false marks the column as not nullable for the mapping, even though the string
		/// field itself can hold null.
		/// </summary>
		[Column(Storage="_ExternalID", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		[DataMember(Order=6)]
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

		[Column(Storage="_ExternalStatus", DbType="Int NOT NULL")]
		[DataMember(Order=7)]
		public int ExternalStatus
		{
			get
			{
				return this._ExternalStatus;
			}
			set
			{
				if ((this._ExternalStatus != value))
				{
					this.SendPropertyChanging();
					this._ExternalStatus = value;
					this.SendPropertyChanged("ExternalStatus");
				}
			}
		}

		[Column(Storage="_LastUpdate", DbType="DateTime NOT NULL")]
		[DataMember(Order=8)]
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
		[DataMember(Order=9)]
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
		/// DeleteOnNull=true means that setting this reference to null and submitting deletes this
		/// row instead of writing a 0 key.
		/// </summary>
		[Association(Name="AlertDestinationDetail_CloudTeamAlert", Storage="_AlertDestinationDetail", ThisKey="AlertDestinationID", OtherKey="ID", IsForeignKey=true, DeleteRule="CASCADE", DeleteOnNull=true)]
		public AlertDestinationDetail AlertDestinationDetail
		{
			get
			{
				return this._AlertDestinationDetail.Entity;
			}
			set
			{
				AlertDestinationDetail previousValue = this._AlertDestinationDetail.Entity;
				// The second test lets the first assignment through even when it matches the
				// current entity (for example null on an unloaded reference), so the reference
				// becomes marked as assigned.
				if (((previousValue != value) 
							|| (this._AlertDestinationDetail.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before Remove. If the old parent's collection
						// calls back into this setter with null, the equality check then finds
						// nothing to do, and the setter does not recurse.
						this._AlertDestinationDetail.Entity = null;
						previousValue.CloudTeamAlerts.Remove(this);
					}
					this._AlertDestinationDetail.Entity = value;
					if ((value != null))
					{
						value.CloudTeamAlerts.Add(this);
						// The key is copied from the new parent's ID, for example 42, by writing
						// the field directly. This skips the AlertDestinationID guard, which would
						// throw at this point.
						this._AlertDestinationID = value.ID;
					}
					else
					{
						// With no parent, the key falls back to 0.
						this._AlertDestinationID = default(int);
					}
					this.SendPropertyChanged("AlertDestinationDetail");
				}
			}
		}

		[Association(Name="CloudTeam_CloudTeamAlert", Storage="_CloudTeam", ThisKey="TeamID", OtherKey="ID", IsForeignKey=true, DeleteRule="CASCADE", DeleteOnNull=true)]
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
						previousValue.CloudTeamAlerts.Remove(this);
					}
					this._CloudTeam.Entity = value;
					if ((value != null))
					{
						value.CloudTeamAlerts.Add(this);
						// For example, assigning a CloudTeam whose ID is 12 sets _TeamID to 12
						// without raising a separate TeamID event.
						this._TeamID = value.ID;
					}
					else
					{
						this._TeamID = default(int);
					}
					this.SendPropertyChanged("CloudTeam");
				}
			}
		}

		/// <summary>
		/// DataContractSerializer does not run the constructor, so the EntityRef fields are reset
		/// here before the members are filled in.
		/// </summary>
		[OnDeserializing()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}

		/// <summary>
		/// One shared instance with an empty name, so every PropertyChanging event here reports no
		/// specific property.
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

		/// <summary>
		/// Unlike the changing event, this builds new args on each call so that they carry the
		/// property's name.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		private void Initialize()
		{
			this._AlertDestinationDetail = default(EntityRef<AlertDestinationDetail>);
			this._CloudTeam = default(EntityRef<CloudTeam>);
		}
	}

}
