namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.RemoteActionParameters")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class RemoteActionParameter : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _DisplayName;
		
		private Evtaria.Models.RemoteActions.RemoteParameterTypes _ParameterType;
		
		private System.Nullable<int> _Options;
		
		private bool _IsDefinite;
		
		private string _Values;
		
		private System.Nullable<int> _Order;
		
		private string _Value;
		
		private string _Name;
		
		private bool _IsRequired;
		
		private Evtaria.Models.RemoteActions.RemoteParameterOptions _ParameterOptions;
		
		private string _DefaultValue;
		
		private int _ActionID;
		
		private int _ActionDefinitionParameterID;
		
		private EntityRef<RemoteActionDefinitionParameter> _RemoteActionDefinitionParameter;
		
		private EntitySet<RemoteJobParameter> _RemoteJobParameters;
		
		public RemoteActionParameter()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DisplayName", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public string DisplayName
		{
			get
			{
				return this._DisplayName;
			}
			set
			{
				if ((this._DisplayName != value))
				{
					this.SendPropertyChanging();
					this._DisplayName = value;
					this.SendPropertyChanged("DisplayName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParameterType", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public Evtaria.Models.RemoteActions.RemoteParameterTypes ParameterType
		{
			get
			{
				return this._ParameterType;
			}
			set
			{
				if ((this._ParameterType != value))
				{
					this.SendPropertyChanging();
					this._ParameterType = value;
					this.SendPropertyChanged("ParameterType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsDefinite", DbType="Bit NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public bool IsDefinite
		{
			get
			{
				return this._IsDefinite;
			}
			set
			{
				if ((this._IsDefinite != value))
				{
					this.SendPropertyChanging();
					this._IsDefinite = value;
					this.SendPropertyChanged("IsDefinite");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Values", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public string Values
		{
			get
			{
				return this._Values;
			}
			set
			{
				if ((this._Values != value))
				{
					this.SendPropertyChanging();
					this._Values = value;
					this.SendPropertyChanged("Values");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Order", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
		public System.Nullable<int> Order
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Value", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMember(Order=8)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=9)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsRequired", DbType="Bit NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=10)]
		public bool IsRequired
		{
			get
			{
				return this._IsRequired;
			}
			set
			{
				if ((this._IsRequired != value))
				{
					this.SendPropertyChanging();
					this._IsRequired = value;
					this.SendPropertyChanged("IsRequired");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParameterOptions", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=11)]
		public Evtaria.Models.RemoteActions.RemoteParameterOptions ParameterOptions
		{
			get
			{
				return this._ParameterOptions;
			}
			set
			{
				if ((this._ParameterOptions != value))
				{
					this.SendPropertyChanging();
					this._ParameterOptions = value;
					this.SendPropertyChanged("ParameterOptions");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DefaultValue", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=12)]
		public string DefaultValue
		{
			get
			{
				return this._DefaultValue;
			}
			set
			{
				if ((this._DefaultValue != value))
				{
					this.SendPropertyChanging();
					this._DefaultValue = value;
					this.SendPropertyChanged("DefaultValue");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ActionID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=13)]
		public int ActionID
		{
			get
			{
				return this._ActionID;
			}
			set
			{
				if ((this._ActionID != value))
				{
					this.SendPropertyChanging();
					this._ActionID = value;
					this.SendPropertyChanged("ActionID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ActionDefinitionParameterID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=14)]
		public int ActionDefinitionParameterID
		{
			get
			{
				return this._ActionDefinitionParameterID;
			}
			set
			{
				if ((this._ActionDefinitionParameterID != value))
				{
					this.SendPropertyChanging();
					this._ActionDefinitionParameterID = value;
					this.SendPropertyChanged("ActionDefinitionParameterID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="RemoteActionDefinitionParameter_RemoteActionParameter", Storage="_RemoteActionDefinitionParameter", ThisKey="ActionDefinitionParameterID", OtherKey="ID", IsForeignKey=true)]
		public RemoteActionDefinitionParameter RemoteActionDefinitionParameter
		{
			get
			{
				return this._RemoteActionDefinitionParameter.Entity;
			}
			set
			{
				if (((this._RemoteActionDefinitionParameter.Entity != value) || (this._RemoteActionDefinitionParameter.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._RemoteActionDefinitionParameter.Entity = value;
					if ((value != null))
					{
						this._ActionDefinitionParameterID = value.ID;
					}
					this.SendPropertyChanged("RemoteActionDefinitionParameter");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="RemoteActionParameter_RemoteJobParameter", Storage="_RemoteJobParameters", ThisKey="ID", OtherKey="ActionParameterID")]
		public EntitySet<RemoteJobParameter> RemoteJobParameters
		{
			get
			{
				return this._RemoteJobParameters;
			}
			set
			{
				this._RemoteJobParameters.Assign(value);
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
			this._RemoteActionDefinitionParameter = default(EntityRef<RemoteActionDefinitionParameter>);
			this._RemoteJobParameters = new EntitySet<RemoteJobParameter>();
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
