namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ModuleServices")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class ModuleService : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _ModuleID;
		
		private string _ServiceID;
		
		private System.Nullable<int> _Options;
		
		private EntityRef<Module> _Module;
		
		private EntityRef<ModuleServiceRelation> _ModuleServiceRelation;
		
		private EntityRef<ModuleServiceRelation> _ModuleServiceRelation1;
		
		public ModuleService()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModuleID", DbType="Int NOT NULL")]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServiceID", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public string ServiceID
		{
			get
			{
				return this._ServiceID;
			}
			set
			{
				if ((this._ServiceID != value))
				{
					this.SendPropertyChanging();
					this._ServiceID = value;
					this.SendPropertyChanged("ServiceID");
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Module_ModuleService", Storage="_Module", ThisKey="ModuleID", OtherKey="ID", IsForeignKey=true)]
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
					else
					{
						this._ModuleID = default(int);
					}
					this.SendPropertyChanged("Module");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ModuleServiceRelation_ModuleService", Storage="_ModuleServiceRelation", ThisKey="ID", OtherKey="RelatedModuleServiceID", IsForeignKey=true)]
		public ModuleServiceRelation ModuleServiceRelation
		{
			get
			{
				return this._ModuleServiceRelation.Entity;
			}
			set
			{
				if (((this._ModuleServiceRelation.Entity != value) || (this._ModuleServiceRelation.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._ModuleServiceRelation.Entity = value;
					this.SendPropertyChanged("ModuleServiceRelation");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ModuleServiceRelation_ModuleService", Storage="_ModuleServiceRelation1", ThisKey="ID", OtherKey="RelatedModuleServiceID", IsForeignKey=true)]
		public ModuleServiceRelation ModuleServiceRelation1
		{
			get
			{
				return this._ModuleServiceRelation1.Entity;
			}
			set
			{
				if (((this._ModuleServiceRelation1.Entity != value) || (this._ModuleServiceRelation1.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._ModuleServiceRelation1.Entity = value;
					this.SendPropertyChanged("ModuleServiceRelation1");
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
			this._Module = default(EntityRef<Module>);
			this._ModuleServiceRelation = default(EntityRef<ModuleServiceRelation>);
			this._ModuleServiceRelation1 = default(EntityRef<ModuleServiceRelation>);
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
