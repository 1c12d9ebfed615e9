/*
 * Maps one row of dbo.MMGROUPUSERS, a PROFNAME entry belonging to a group named by GROUPNAME, as a
 * LINQ to SQL entity and data contract. Column setters follow the same compare, notify and store
 * order as MMGROUP. The MMGROUP reference setter keeps both sides consistent: it removes the row
 * from the old group's set, adds it to the new one and copies the group's GROUPNAME into the key.
 * Once that reference is loaded or assigned, GROUPNAME can no longer be set directly, so the key
 * and the reference cannot disagree.
 */
namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MMGROUPUSERS")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class MMGROUPUSER : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _GROUPNAME;
		
		private string _PROFNAME;
		
		private System.Nullable<int> _ADMINLEVEL;

		/// <summary>
		/// A default EntityRef holds no entity and reports HasLoadedOrAssignedValue as false until
		/// it is assigned or loaded.
		/// </summary>
		private EntityRef<MMGROUP> _MMGROUP;

		#region Extensibility Method Definitions
		partial void OnCreated();
		partial void OnIDChanging(int value);
		partial void OnIDChanged();
		partial void OnGROUPNAMEChanging(string value);
		partial void OnGROUPNAMEChanged();
		partial void OnPROFNAMEChanging(string value);
		partial void OnPROFNAMEChanged();
		partial void OnADMINLEVELChanging(System.Nullable<int> value);
		partial void OnADMINLEVELChanged();
		#endregion

		public MMGROUPUSER()
		{
			this.Initialize();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[global::System.Runtime.Serialization.DataMember(Order=1)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GROUPNAME", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public string GROUPNAME
		{
			get
			{
				return this._GROUPNAME;
			}
			set
			{
				if ((this._GROUPNAME != value))
				{
					// After the parent reference is loaded or assigned, even to null, the key can
					// only change through the MMGROUP property.
					if (this._MMGROUP.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnGROUPNAMEChanging(value);
					this.SendPropertyChanging();
					this._GROUPNAME = value;
					this.SendPropertyChanged("GROUPNAME");
					this.OnGROUPNAMEChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PROFNAME", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public string PROFNAME
		{
			get
			{
				return this._PROFNAME;
			}
			set
			{
				if ((this._PROFNAME != value))
				{
					this.OnPROFNAMEChanging(value);
					this.SendPropertyChanging();
					this._PROFNAME = value;
					this.SendPropertyChanged("PROFNAME");
					this.OnPROFNAMEChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADMINLEVEL", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public System.Nullable<int> ADMINLEVEL
		{
			get
			{
				return this._ADMINLEVEL;
			}
			set
			{
				if ((this._ADMINLEVEL != value))
				{
					this.OnADMINLEVELChanging(value);
					this.SendPropertyChanging();
					this._ADMINLEVEL = value;
					this.SendPropertyChanged("ADMINLEVEL");
					this.OnADMINLEVELChanged();
				}
			}
		}

		/// <summary>
		/// Carries no DataMember, so the parent object is not serialized; only GROUPNAME carries
		/// the link.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMGROUP_MMGROUPUSER", Storage="_MMGROUP", ThisKey="GROUPNAME", OtherKey="GROUPNAME", IsForeignKey=true)]
		public MMGROUP MMGROUP
		{
			get
			{
				return this._MMGROUP.Entity;
			}
			set
			{
				MMGROUP previousValue = this._MMGROUP.Entity;
				// The second test lets a first assignment run even when the value matches; for a
				// new row with GROUPNAME "A", setting MMGROUP to null still records the assignment
				// and sets GROUPNAME to null.
				if (((previousValue != value) 
							|| (this._MMGROUP.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Clearing Entity before Remove means that when the old group's detach
						// callback sets MMGROUP to null, this setter sees no change and returns at
						// once.
						this._MMGROUP.Entity = null;
						previousValue.MMGROUPUSERs.Remove(this);
					}
					// Set before Add so the new group's attach callback, which assigns MMGROUP =
					// this, finds the value already in place and does nothing.
					this._MMGROUP.Entity = value;
					if ((value != null))
					{
						value.MMGROUPUSERs.Add(this);
						// Writes the field directly because the GROUPNAME setter would now throw,
						// and no GROUPNAME change event is raised.
						this._GROUPNAME = value.GROUPNAME;
					}
					else
					{
						this._GROUPNAME = default(string);
					}
					this.SendPropertyChanged("MMGROUP");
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

		// Create an Initialize method that has the same signature as your constructor.
		private void Initialize()
		{
			this._MMGROUP = default(EntityRef<MMGROUP>);
			OnCreated();
		}
		/// <summary>
		/// The deserializer skips the constructor, so the EntityRef is reset here before members
		/// are read in.
		/// </summary>
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			Initialize();
		}
	}
}
