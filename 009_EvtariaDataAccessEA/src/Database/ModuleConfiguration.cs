namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ModuleConfigurations")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class ModuleConfiguration : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private string _Configuration;
		
		private int _ModuleID;
		
		private System.Nullable<int> _ServerID;
		
		private System.Nullable<int> _Options;
		
		private System.Nullable<System.DateTime> _Timestamp;
		
		private System.Nullable<int> _InstanceID;
		
		private EntityRef<Instance> _Instance;
		
		private EntityRef<Module> _Module;
		
		public ModuleConfiguration()
		{
			this.Initialize();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Configuration", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMember(Order=1)]
		public string Configuration
		{
			get
			{
				return this._Configuration;
			}
			set
			{
				if ((this._Configuration != value))
				{
					this.SendPropertyChanging();
					this._Configuration = value;
					this.SendPropertyChanged("Configuration");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModuleID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public int ModuleID
		{
			get
			{
				return this._ModuleID;
			}
			set
			{
				if ((this._ModuleID != value))
				{
					this.SendPropertyChanging();
					this._ModuleID = value;
					this.SendPropertyChanged("ModuleID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServerID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public System.Nullable<int> ServerID
		{
			get
			{
				return this._ServerID;
			}
			set
			{
				if ((this._ServerID != value))
				{
					this.SendPropertyChanging();
					this._ServerID = value;
					this.SendPropertyChanged("ServerID");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Timestamp", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public System.Nullable<System.DateTime> Timestamp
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
		
		/// <summary>
		/// Neither mapped nor a data member: the Options column as the module's configuration flags.
		/// </summary>
		public System.Nullable<Evtaria.Modules.ModuleConfigurationOptions> ConfigurationOptions
		{
			get
			{
				return (Evtaria.Modules.ModuleConfigurationOptions?)this.Options;
			}
			set
			{
				this.Options = (int?)value;
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InstanceID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
		public System.Nullable<int> InstanceID
		{
			get
			{
				return this._InstanceID;
			}
			set
			{
				if ((this._InstanceID != value))
				{
					this.SendPropertyChanging();
					this._InstanceID = value;
					this.SendPropertyChanged("InstanceID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Instance_ModuleConfiguration", Storage="_Instance", ThisKey="ServerID", OtherKey="ID", IsForeignKey=true)]
		public Instance Instance
		{
			get
			{
				return this._Instance.Entity;
			}
			set
			{
				if (((this._Instance.Entity != value) || (this._Instance.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._Instance.Entity = value;
					if ((value != null))
					{
						this._ServerID = value.ID;
					}
					else
					{
						this._ServerID = null;
					}
					this.SendPropertyChanged("Instance");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Module_ModuleConfiguration", Storage="_Module", ThisKey="ModuleID", OtherKey="ID", IsForeignKey=true)]
		public Module Module
		{
			get
			{
				return this._Module.Entity;
			}
			set
			{
				if (((this._Module.Entity != value) || (this._Module.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._Module.Entity = value;
					if ((value != null))
					{
						this._ModuleID = value.ID;
					}
					this.SendPropertyChanged("Module");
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
			this._Instance = default(EntityRef<Instance>);
			this._Module = default(EntityRef<Module>);
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
