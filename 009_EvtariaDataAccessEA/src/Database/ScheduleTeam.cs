/*
 * Maps one row of dbo.ScheduleTeams for LINQ to SQL tracking and data-contract serialization. Each
 * row links a schedule, a team and an optional color through three foreign keys. Each key column
 * (ScheduleId, TeamId, ColorId) is paired with an EntityRef parent property. The parent setter
 * copies the parent's ID into the key and moves this row between the parents' ScheduleTeams
 * collections, while setting a key directly once its parent is loaded or assigned throws. Setters
 * raise PropertyChanging and PropertyChanged only when the value really changes.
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
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ScheduleTeams")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public class ScheduleTeam : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Shared by every PropertyChanging notification; the empty name does not say which
		/// property changes.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _ScheduleId;
		
		private int _TeamId;
		
		/// <summary>
		/// The only optional link; DeleteRule SET NULL on Color means deleting the color leaves
		/// this row with a null ColorId.
		/// </summary>
		private System.Nullable<int> _ColorId;

		private int _Options;
		
		/// <summary>
		/// Parent references only, with no child collections, so Initialize just resets these
		/// three.
		/// </summary>
		private EntityRef<Color> _Color;
		
		private EntityRef<MMESCGROUP> _MMESCGROUP;
		
		private EntityRef<MMESCSGROUP> _MMESCSGROUP;
		public ScheduleTeam()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ScheduleId", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
		public int ScheduleId
		{
			get
			{
				return this._ScheduleId;
			}
			set
			{
				if ((this._ScheduleId != value))
				{
					// ScheduleId is the key behind MMESCSGROUP, not MMESCGROUP, so that reference
					// is the one that locks it.
					if (this._MMESCSGROUP.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ScheduleId = value;
					this.SendPropertyChanged("ScheduleId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TeamId", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
		public int TeamId
		{
			get
			{
				return this._TeamId;
			}
			set
			{
				if ((this._TeamId != value))
				{
					// TeamId is the key behind MMESCGROUP; once that reference holds a value, move
					// the team through the MMESCGROUP property instead.
					if (this._MMESCGROUP.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._TeamId = value;
					this.SendPropertyChanged("TeamId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ColorId", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
		public System.Nullable<int> ColorId
		{
			get
			{
				return this._ColorId;
			}
			set
			{
				if ((this._ColorId != value))
				{
					// Once Color is loaded or assigned, ColorId can only change through the Color
					// property.
					if (this._Color.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ColorId = value;
					this.SendPropertyChanged("ColorId");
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Color_ScheduleTeam", Storage="_Color", ThisKey="ColorId", OtherKey="ID", IsForeignKey=true, DeleteRule="SET NULL")]
		public Color Color
		{
			get
			{
				return this._Color.Entity;
			}
			set
			{
				// The old color is cleared and this row is removed from its ScheduleTeams before
				// the new one is attached. For example, a Color with ID 3 sets ColorId to 3, and
				// null sets it to null.
				Color previousValue = this._Color.Entity;
				if (((previousValue != value) 
							|| (this._Color.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Color.Entity = null;
						previousValue.ScheduleTeams.Remove(this);
					}
					this._Color.Entity = value;
					if ((value != null))
					{
						value.ScheduleTeams.Add(this);
						this._ColorId = value.ID;
					}
					else
					{
						this._ColorId = default(Nullable<int>);
					}
					this.SendPropertyChanged("Color");
				}
			}
		}
		
		/// <summary>
		/// DeleteOnNull=true: in LINQ to SQL, setting this reference to null and submitting deletes
		/// the row instead of updating it; DeleteRule CASCADE mirrors the database side.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMESCGROUP_ScheduleTeam", Storage="_MMESCGROUP", ThisKey="TeamId", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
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
						previousValue.ScheduleTeams.Remove(this);
					}
					this._MMESCGROUP.Entity = value;
					if ((value != null))
					{
						value.ScheduleTeams.Add(this);
						this._TeamId = value.ID;
					}
					else
					{
						// Null writes 0 into TeamId, but with DeleteOnNull the row is deleted on
						// submit rather than saved with that value.
						this._TeamId = default(int);
					}
					this.SendPropertyChanged("MMESCGROUP");
				}
			}
		}
		
		/// <summary>
		/// Same pattern as MMESCGROUP, keyed by ScheduleId; clearing it also marks the row for
		/// deletion.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMESCSGROUP_ScheduleTeam", Storage="_MMESCSGROUP", ThisKey="ScheduleId", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public MMESCSGROUP MMESCSGROUP
		{
			get
			{
				return this._MMESCSGROUP.Entity;
			}
			set
			{
				MMESCSGROUP previousValue = this._MMESCSGROUP.Entity;
				if (((previousValue != value) 
							|| (this._MMESCSGROUP.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._MMESCSGROUP.Entity = null;
						previousValue.ScheduleTeams.Remove(this);
					}
					this._MMESCSGROUP.Entity = value;
					if ((value != null))
					{
						value.ScheduleTeams.Add(this);
						// For example, a parent with ID 5 sets ScheduleId to 5; the field is
						// written directly because the ScheduleId setter would throw now that the
						// reference holds a value.
						this._ScheduleId = value.ID;
					}
					else
					{
						this._ScheduleId = default(int);
					}
					this.SendPropertyChanged("MMESCSGROUP");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised before a field changes, so a tracker can keep the original values.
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
		/// Resets the parent references. It is called by the constructor and by OnDeserializing,
		/// since data-contract deserialization skips constructors.
		/// </summary>
		private void Initialize()
		{
			this._Color = default(EntityRef<Color>);
			this._MMESCGROUP = default(EntityRef<MMESCGROUP>);
			this._MMESCSGROUP = default(EntityRef<MMESCSGROUP>);
		}
			[global::System.Runtime.Serialization.OnDeserializingAttribute()]
			[global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
			public void OnDeserializing(StreamingContext context) 
			{
				Initialize();
			}
	}
}
