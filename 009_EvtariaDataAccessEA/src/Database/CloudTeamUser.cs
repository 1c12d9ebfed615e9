/*
 * Maps one row of dbo.CloudTeamUsers, which links a CloudTeam to a CloudUser and carries an
 * Options value. Scalar setters raise PropertyChanging and PropertyChanged only when the value
 * really changes. TeamID and UserID are each tied to an EntityRef: assigning CloudTeam or
 * CloudUser rewrites the matching key and updates the other side's CloudTeamUsers collection.
 * Changing a key directly throws once its reference is loaded or assigned. Initialize resets both
 * references from the constructor and before deserialization.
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
	[Table(Name="dbo.CloudTeamUsers")]
	[DataContract]
	public class CloudTeamUser : INotifyPropertyChanging, INotifyPropertyChanged
	{

		private int _ID;

		private int _TeamID;

		private int _UserID;

		private int _Options;

		/// <summary>
		/// Paired with _UserID, and only the CloudUser setter updates both together.
		/// </summary>
		private EntityRef<CloudUser> _CloudUser;

		private EntityRef<CloudTeam> _CloudTeam;

		public CloudTeamUser()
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
					// A loaded or assigned CloudTeam pins TeamID: a direct change throws
					// ForeignKeyReferenceAlreadyHasValueException, so the key can only move
					// through the CloudTeam property.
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

		[Column(Storage="_UserID", DbType="Int NOT NULL")]
		[DataMember(Order=3)]
		public int UserID
		{
			get
			{
				return this._UserID;
			}
			set
			{
				if ((this._UserID != value))
				{
					// The same rule applies to UserID and the CloudUser reference.
					if (this._CloudUser.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._UserID = value;
					this.SendPropertyChanged("UserID");
				}
			}
		}

		[Column(Storage="_Options", DbType="Int NOT NULL")]
		[DataMember(Order=4)]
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
		/// With DeleteOnNull=true, nulling CloudUser and then submitting deletes this link row
		/// rather than saving a user key of 0.
		/// </summary>
		[Association(Name="CloudUser_CloudTeamUser", Storage="_CloudUser", ThisKey="UserID", OtherKey="ID", IsForeignKey=true, DeleteRule="CASCADE", DeleteOnNull=true)]
		public CloudUser CloudUser
		{
			get
			{
				return this._CloudUser.Entity;
			}
			set
			{
				CloudUser previousValue = this._CloudUser.Entity;
				// Also passes on the first assignment to an unloaded reference, even if the value
				// matches, so that the reference becomes marked as assigned.
				if (((previousValue != value) 
							|| (this._CloudUser.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Clearing first means that any callback from the old user's collection
						// re-enters this setter with null and stops at the check above.
						this._CloudUser.Entity = null;
						previousValue.CloudTeamUsers.Remove(this);
					}
					this._CloudUser.Entity = value;
					if ((value != null))
					{
						value.CloudTeamUsers.Add(this);
						// The key field is written directly to the new user's ID, bypassing the
						// UserID guard that would throw now that the reference is assigned.
						this._UserID = value.ID;
					}
					else
					{
						// Removing the user resets UserID to 0.
						this._UserID = default(int);
					}
					this.SendPropertyChanged("CloudUser");
				}
			}
		}

		[Association(Name="CloudTeam_CloudTeamUser", Storage="_CloudTeam", ThisKey="TeamID", OtherKey="ID", IsForeignKey=true, DeleteRule="CASCADE", DeleteOnNull=true)]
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
						previousValue.CloudTeamUsers.Remove(this);
					}
					this._CloudTeam.Entity = value;
					if ((value != null))
					{
						value.CloudTeamUsers.Add(this);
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
		/// Deserialization skips the constructor, so this restores empty EntityRef fields before
		/// members are read.
		/// </summary>
		[OnDeserializing()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}

		/// <summary>
		/// Shared static args with an empty name, reused for every PropertyChanging event.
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
			this._CloudUser = default(EntityRef<CloudUser>);
			this._CloudTeam = default(EntityRef<CloudTeam>);
		}
	}

}
