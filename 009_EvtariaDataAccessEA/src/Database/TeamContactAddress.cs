/*
 * Maps one row of dbo.TeamContactAddresses to a LINQ to SQL entity that also serializes through
 * DataContract. It holds plain columns only, with TeamID kept as a bare integer and no association
 * objects. Each setter compares the new value with the stored one and, only when they differ,
 * raises PropertyChanging, stores it and raises PropertyChanged. The empty Initialize method is
 * still called from both the constructor and the deserialization callback.
 */
using System;
using System.Data.Linq;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;
namespace Evtaria.DataAccess.EA.Database
{
	[Table(Name="dbo.TeamContactAddresses")]
	[DataContract]
	public class TeamContactAddress : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance with an empty property name serves every PropertyChanging event.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _TeamID;
		
		private string _MediaType;
		
		private string _Site;
		
		private string _DisplayAddress;
		
		private string _Address;
		
		private string _Code;
		
		private int _Type;
		
		private int _Options;
		
		private int _EntityType;

		public TeamContactAddress()
		{
			this.Initialize();
		}
		
		/// <summary>
		/// The database assigns the identity; AutoSync.OnInsert copies the generated value back
		/// into this property after an insert is submitted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[global::System.Runtime.Serialization.DataMember(Order = 1)]
		public int ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				// Assigning the current value raises no events, so the entity is not marked as
				// changed.
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TeamID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order = 2)]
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
					this.SendPropertyChanging();
					this._TeamID = value;
					this.SendPropertyChanged("TeamID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MediaType", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMember(Order = 3)]
		public string MediaType
		{
			get
			{
				return this._MediaType;
			}
			set
			{
				// String inequality compares by content, so assigning an equal but separate string
				// raises no events.
				if ((this._MediaType != value))
				{
					this.SendPropertyChanging();
					this._MediaType = value;
					this.SendPropertyChanged("MediaType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Site", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order = 4)]
		public string Site
		{
			get
			{
				return this._Site;
			}
			set
			{
				if ((this._Site != value))
				{
					this.SendPropertyChanging();
					this._Site = value;
					this.SendPropertyChanged("Site");
				}
			}
		}
		
        /// <summary>
        /// CanBeNull=false matches the NOT NULL column; a null left here has no valid column value
        /// to be stored as.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DisplayAddress", DbType="NVarChar(MAX) NOT NULL", CanBeNull=false)]
        [global::System.Runtime.Serialization.DataMember(Order = 5)]
        public string DisplayAddress
        {
	        get
	        {
		        return this._DisplayAddress;
	        }
	        set
	        {
		        if ((this._DisplayAddress != value))
		        {
			        this.SendPropertyChanging();
			        this._DisplayAddress = value;
			        this.SendPropertyChanged("DisplayAddress");
		        }
	        }
        }

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Address", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMember(Order = 6)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Code", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order = 7)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Type", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order = 8)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order = 9)]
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
		/// No DbType is given, so the column type is inferred from the int property.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EntityType")]
		[global::System.Runtime.Serialization.DataMember(Order = 10)]
		public int EntityType
		{
			get
			{
				return this._EntityType;
			}
			set
			{
				if ((this._EntityType != value))
				{
					this.SendPropertyChanging();
					this._EntityType = value;
					this.SendPropertyChanged("EntityType");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised before every field change so change tracking sees the entity's state before the
		/// change.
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
        /// Left empty because this entity has no collections or references to build.
        /// </summary>
        private void Initialize()
        {
        }

        [OnDeserializing]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
	        // DataContractSerializer does not run constructors, so this callback runs the same
	        // setup the constructor would.
	        this.Initialize();
        } 
    }
}
