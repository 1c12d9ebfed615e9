namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.RestAPIEventParameters")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class RestAPIEventParameter : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _Path;
		
		private System.Nullable<int> _Options;
		
		private int _RestAPIClientID;
		
		private System.Nullable<int> _EventParameterID;
		
		private EntityRef<EventParameter> _EventParameter;
		
		public RestAPIEventParameter()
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
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Path", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public string Path
		{
			get
			{
				return this._Path;
			}
			set
			{
				if ((this._Path != value))
				{
					this.SendPropertyChanging();
					this._Path = value;
					this.SendPropertyChanged("Path");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public System.Nullable<int> Options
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RestAPIClientID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public int RestAPIClientID
		{
			get
			{
				return this._RestAPIClientID;
			}
			set
			{
				if ((this._RestAPIClientID != value))
				{
					this.SendPropertyChanging();
					this._RestAPIClientID = value;
					this.SendPropertyChanged("RestAPIClientID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EventParameterID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public System.Nullable<int> EventParameterID
		{
			get
			{
				return this._EventParameterID;
			}
			set
			{
				if ((this._EventParameterID != value))
				{
					this.SendPropertyChanging();
					this._EventParameterID = value;
					this.SendPropertyChanged("EventParameterID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EventParameter_RestAPIEventParameter", Storage="_EventParameter", ThisKey="EventParameterID", OtherKey="ID", IsForeignKey=true)]
		public EventParameter EventParameter
		{
			get
			{
				return this._EventParameter.Entity;
			}
			set
			{
				if (((this._EventParameter.Entity != value) || (this._EventParameter.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._EventParameter.Entity = value;
					if ((value != null))
					{
						this._EventParameterID = value.ID;
					}
					else
					{
						this._EventParameterID = null;
					}
					this.SendPropertyChanged("EventParameter");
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
			this._EventParameter = default(EntityRef<EventParameter>);
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
